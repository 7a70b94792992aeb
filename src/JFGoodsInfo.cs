using System.Collections.Generic;

/// <summary>
/// 京东（京粉）商品信息
/// </summary>
public class JFGoodsInfo
{
    /// <summary>
    /// 商品ID
    /// </summary>
    public long skuId;
    /// <summary>
    /// 商品名称
    /// </summary>
    public string skuName;
    /// <summary>
    /// 店铺名称
    /// </summary>
    public string shopName;
    /// <summary>
    /// 主图
    /// </summary>
    public string imageUrl;
    /// <summary>
    /// 图片列表
    /// </summary>
    public List<JDGoodImage> imageUrls;
    /// <summary>
    /// 价格
    /// </summary>
    public double price;
    /// <summary>
    /// 券后价
    /// </summary>
    public double lowestCouponPrice;
    /// <summary>
    /// 佣金
    /// </summary>
    public double couponCommission;
    /// <summary>
    /// 优惠券面额
    /// </summary>
    public double discount;
    /// <summary>
    /// 优惠券链接
    /// </summary>
    public string couponLink;
    /// <summary>
    /// 30天引单数量
    /// </summary>
    public int inOrderCount30Days;
    /// <summary>
    /// 商品落地页
    /// </summary>
    public string materialUrl;
    /// <summary>
    /// 类目名称
    /// </summary>
    public string cidName;
    /// <summary>
    /// 商品文案
    /// </summary>
    public string link_content;
}
