/// <summary>
/// 推广订单状态
/// </summary>
public enum GoodsOrderCheckStatus
{
    all,
    paid,
    completed,
    settled,
    invalid,
}
