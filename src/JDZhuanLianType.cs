/// <summary>
/// 转链用途
/// </summary>
public enum JDZhuanLianType
{
    buy,
    share,
    freeact,
    newfreeGoods,
    giftGoods,
    subsidyRed,
}
