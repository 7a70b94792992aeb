/// <summary>
/// 京东商品信息
/// </summary>
public class JDGoodsInfo
{
}
