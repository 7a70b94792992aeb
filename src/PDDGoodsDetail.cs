using System.Collections.Generic;

/// <summary>
/// 拼多多商品详情
/// </summary>
public class PDDGoodsDetail : PDDGoodsInfo
{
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
