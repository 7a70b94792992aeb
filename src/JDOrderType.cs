/// <summary>
/// 推广订单查询类型
/// </summary>
public enum JDOrderType
{
    my,
    zulao,
    zuyuan,
}
