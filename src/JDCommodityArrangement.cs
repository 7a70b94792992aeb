/// <summary>
/// 商品排序方式（s 升序，x 降序）
/// </summary>
public enum JDCommodityArrangement
{
    compres,
    comprex,
    commiss,
    commisx,
    prices,
    pricex,
    saless,
    salesx,
}
