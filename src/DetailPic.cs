/// <summary>
/// 商品详情图
/// </summary>
public class DetailPic
{
    /// <summary>
    /// 图片地址
    /// </summary>
    public string img;
    /// <summary>
    /// 宽
    /// </summary>
    public int width;
    /// <summary>
    /// 高
    /// </summary>
    public int height;
}
