/// <summary>
/// 京东关键词商品查询请求
/// </summary>
public class GoodsReqDTO
{
    /// <summary>
    /// 是否只查有券商品（1 是，0 否）
    /// </summary>
    public int isCoupon;
    /// <summary>
    /// 关键词
    /// </summary>
    public string keyword;
    /// <summary>
    /// 页码
    /// </summary>
    public int pageIndex;
    /// <summary>
    /// 每页数量
    /// </summary>
    public int pageSize;
    /// <summary>
    /// 推广位PID
    /// </summary>
    public string pid;
    /// <summary>
    /// 排序方式（asc 升序，desc 降序）
    /// </summary>
    public string sort;
    /// <summary>
    /// 排序字段
    /// </summary>
    public string sortName;
    /// <summary>
    /// 是否只查拼购商品（1 是，0 否）
    /// </summary>
    public int isPG;
    /// <summary>
    /// 是否京东自营
    /// </summary>
    public string isJD;
}
