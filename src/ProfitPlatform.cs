/// <summary>
/// 收益平台
/// </summary>
public enum ProfitPlatform
{
    gruide,
    shsj,
}
