using System.Collections.Generic;

/// <summary>
/// 淘宝商品详情
/// </summary>
public class TBGoodsDetail
{
    /// <summary>
    /// 大淘客商品ID（淘宝接口为0）
    /// </summary>
    public long dtkID;
    /// <summary>
    /// 淘宝商品ID
    /// </summary>
    public string goodsId;
    /// <summary>
    /// 短标题
    /// </summary>
    public string dtitle;
    /// <summary>
    /// 标题
    /// </summary>
    public string title;
    /// <summary>
    /// 商品链接
    /// </summary>
    public string itemLink;
    /// <summary>
    /// 推荐描述
    /// </summary>
    public string desc;
    /// <summary>
    /// 店铺名称
    /// </summary>
    public string shopName;
    /// <summary>
    /// 主图
    /// </summary>
    public string mainPic;
    /// <summary>
    /// 原价
    /// </summary>
    public float originalPrice;
    /// <summary>
    /// 券后价
    /// </summary>
    public float actualPrice;
    /// <summary>
    /// 优惠券金额
    /// </summary>
    public float couponPrice;
    /// <summary>
    /// 店铺类型（1 天猫，0 淘宝）
    /// </summary>
    public int shopType;
    /// <summary>
    /// 优惠券开始时间
    /// </summary>
    public string couponStartTime;
    /// <summary>
    /// 优惠券结束时间
    /// </summary>
    public string couponEndTime;
    /// <summary>
    /// 优惠券总量
    /// </summary>
    public long couponTotalNum;
    /// <summary>
    /// 优惠券领取量
    /// </summary>
    public long couponReceiveNum;
    /// <summary>
    /// 优惠券链接
    /// </summary>
    public string couponLink;
    /// <summary>
    /// 佣金比例
    /// </summary>
    public double commissionRate;
    /// <summary>
    /// 视频
    /// </summary>
    public string video;
    /// <summary>
    /// 月销量
    /// </summary>
    public long monthSales;
    /// <summary>
    /// 卖家ID
    /// </summary>
    public string sellerId;
    /// <summary>
    /// 一级类目
    /// </summary>
    public string cid1;
    /// <summary>
    /// 商品图片列表
    /// </summary>
    public List<string> imageUrls;
    /// <summary>
    /// 商品详情图
    /// </summary>
    public List<DetailPic> detailPics;
}
