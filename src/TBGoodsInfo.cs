/// <summary>
/// 淘宝（大淘客）商品列表信息
/// </summary>
public class TBGoodsInfo
{
    /// <summary>
    /// 大淘客商品ID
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
    public double originalPrice;
    /// <summary>
    /// 券后价
    /// </summary>
    public double actualPrice;
    /// <summary>
    /// 店铺类型（1 天猫，0 淘宝）
    /// </summary>
    public int shopType;
    /// <summary>
    /// 优惠券金额
    /// </summary>
    public double couponPrice;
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
    /// 佣金比例
    /// </summary>
    public double commissionRate;
    /// <summary>
    /// 月销量
    /// </summary>
    public long monthSales;
}
