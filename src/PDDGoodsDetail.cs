using System.Collections.Generic;

/// <summary>
/// 拼多多商品详情
/// </summary>
public class PDDGoodsDetail
{
    /// <summary>
    /// 商品ID
    /// </summary>
    public long goods_id;
    /// <summary>
    /// 商品名称
    /// </summary>
    public string goods_name;
    /// <summary>
    /// 店铺名称
    /// </summary>
    public string mall_name;
    /// <summary>
    /// 主图
    /// </summary>
    public string goods_image_url;
    /// <summary>
    /// 缩略图
    /// </summary>
    public string goods_thumbnail_url;
    /// <summary>
    /// 最低拼团价（分）
    /// </summary>
    public long min_group_price;
    /// <summary>
    /// 是否有优惠券
    /// </summary>
    public bool has_coupon;
    /// <summary>
    /// 优惠券生效时间
    /// </summary>
    public long coupon_start_time;
    /// <summary>
    /// 优惠券面额（分）
    /// </summary>
    public long coupon_discount;
    /// <summary>
    /// 优惠券失效时间
    /// </summary>
    public long coupon_end_time;
    /// <summary>
    /// 优惠券剩余数量
    /// </summary>
    public long coupon_remain_quantity;
    /// <summary>
    /// 佣金比例（千分比）
    /// </summary>
    public long promotion_rate;
    /// <summary>
    /// 搜索ID
    /// </summary>
    public string search_id;
    /// <summary>
    /// 销量描述
    /// </summary>
    public string sales_tip;
    /// <summary>
    /// 商品描述
    /// </summary>
    public string goods_desc;
    /// <summary>
    /// 类目名称
    /// </summary>
    public string optname;
    /// <summary>
    /// 商品轮播图
    /// </summary>
    public List<string> goods_gallery_urls;
    /// <summary>
    /// 商品视频
    /// </summary>
    public List<string> video_urls;
}
