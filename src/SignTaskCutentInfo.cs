/// <summary>
/// 当前签到任务信息
/// </summary>
public class SignTaskCutentInfo
{
    /// <summary>
    /// 任务ID
    /// </summary>
    public int ID;
    /// <summary>
    /// 任务类型
    /// </summary>
    public int type;
    /// <summary>
    /// 是否已完成
    /// </summary>
    public bool HasDone;
}
