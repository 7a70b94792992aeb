/// <summary>
/// 京粉商品获取类型
/// </summary>
public enum JFGetType
{
    Recommend,
    nine,
    pingou,
    todaybt,
}
