/// <summary>
/// 新手任务状态
/// </summary>
public enum NewPlayerTaskStatus
{
    doing = 0,
    complete = 1,
    failed = 2,
}
