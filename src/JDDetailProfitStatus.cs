/// <summary>
/// 收益明细时间段
/// </summary>
public enum JDDetailProfitStatus
{
    today,
    yestoday,
    thismonth,
    lastmonth,
    all,
}
