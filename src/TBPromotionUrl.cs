/// <summary>
/// 淘宝转链结果
/// </summary>
public class TBPromotionUrl
{
    /// <summary>
    /// 券链接
    /// </summary>
    public string couponClickUrl;
    /// <summary>
    /// 淘口令
    /// </summary>
    public string tpwd;
    /// <summary>
    /// 长淘口令
    /// </summary>
    public string longTpwd;
    /// <summary>
    /// 短链接
    /// </summary>
    public string shortUrl;
}
