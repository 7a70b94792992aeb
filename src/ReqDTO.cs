/// <summary>
/// 京东关键词商品查询参数（param_json）
/// </summary>
public class ReqDTO
{
    /// <summary>
    /// 商品查询条件
    /// </summary>
    public GoodsReqDTO goodsReqDTO;
}
