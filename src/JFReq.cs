/// <summary>
/// 京粉精选商品查询参数（param_json）
/// </summary>
public class JFReq
{
    /// <summary>
    /// 商品查询条件
    /// </summary>
    public JFGoodsReq goodsReq;
}
