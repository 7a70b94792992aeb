/// <summary>
/// 京粉精选商品查询请求
/// </summary>
public class JFGoodsReq
{
    /// <summary>
    /// 频道ID
    /// </summary>
    public int eliteId;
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
    /// 排序字段
    /// </summary>
    public string sortName;
    /// <summary>
    /// 排序方式（asc 升序，desc 降序）
    /// </summary>
    public string sort;
}
