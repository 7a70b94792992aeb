/*
 * Plain record of one settled payout, holding a total, per-platform amounts and date text.
 */
using UnityEngine;

public class ClearedLog 
{
	public float ClearedMoney { get; set; }
	public string ClearedMonthDate { get; set; }
	public string ClearedTime { get; set; }
	public float ClearedJDMoney { get; set; }
	public float ClearedPDDMoney { get; set; }
	public float ClearedTBMoney { get; set; }
}
