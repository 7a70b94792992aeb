/// <summary>
/// 京东商品获取类型
/// </summary>
public enum JDGetType
{
    search,
    detail,
    hall,
    subsidered,
}
