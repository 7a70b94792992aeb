/// <summary>
/// 搜索入口类型
/// </summary>
public enum SeachType
{
    search,
    tips,
}
