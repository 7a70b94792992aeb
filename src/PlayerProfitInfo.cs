using UnityEngine;

/// <summary>
/// Money totals as floats; sums built from them can show rounding error.
/// </summary>
public class PlayerProfitInfo 
{
	///<summary>
	/// 剩余可提取额度 
	///</summary> 
	public float RemainingMoney { get; set; }
	///<summary>
	/// 今天预计收益 
	///</summary> 
	public float TodayWillGetMoney { get; set; }
	///<summary>
	/// 本月预计收益 
	///</summary> 
	public float ThisMonthWillGetMoney { get; set; }
	///<summary>
	/// 总预计收益 
	///</summary> 
	public float TotalWillGetMoney { get; set; }
	///<summary>
	/// 累计平台入账 
	///</summary> 
	public float TotalPlatformMoney { get; set; }
	///<summary>
	/// 购物指南的总预计收益 
	///</summary> 
	public float ShoppingGuideTotalWillGetMoney { get; set; }
	///<summary>
	/// 奖励已提取的总金额 
	///</summary> 
	public float ClearedRewardMoney { get; set; }
	///<summary>
	/// 奖励未提取的总金额 
	///</summary> 
	public float UnClearedRewardMoney { get; set; }
}
