/// <summary>
/// 京东商品图片
/// </summary>
public class JDGoodImage
{
    /// <summary>
    /// 图片地址
    /// </summary>
    public string imageUrl;
}
