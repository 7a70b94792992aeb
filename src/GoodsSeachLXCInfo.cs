/// <summary>
/// 搜索联想词
/// </summary>
public class GoodsSeachLXCInfo
{
    /// <summary>
    /// 联想词
    /// </summary>
    public string kword;
    /// <summary>
    /// 商品数量
    /// </summary>
    public int total;
}
