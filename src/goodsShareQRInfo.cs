/// <summary>
/// 商品分享海报信息
/// </summary>
public class goodsShareQRInfo
{
    /// <summary>
    /// 海报背景
    /// </summary>
    public string ShareBg;
    /// <summary>
    /// 平台图标
    /// </summary>
    public string platformIConUrl;
    /// <summary>
    /// 商品名称
    /// </summary>
    public string GoodsName;
    /// <summary>
    /// 商品图片
    /// </summary>
    public string GoodsImgUrl;
    /// <summary>
    /// 券后价
    /// </summary>
    public string SHPrice;
    /// <summary>
    /// 原价
    /// </summary>
    public string TBPrice;
    /// <summary>
    /// 优惠券金额
    /// </summary>
    public string CoupenPrice;
    /// <summary>
    /// 二维码内容
    /// </summary>
    public string QRpath;
}
