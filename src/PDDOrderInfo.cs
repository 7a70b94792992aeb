using UnityEngine;

/// <summary>
/// OrderStatus uses negative codes for post-purchase states and 0 or 1 for review states; compare
/// against exact values, not sign.
/// </summary>
public class PDDOrderInfo 
{
	///<summary>
	/// 商品ID 
	///</summary> 
	public long GoodsID { get; set; }
	///<summary>
	/// 订单ID 
	///</summary> 
	public string OrderID { get; set; }
	///<summary>
	/// 商品名称 
	///</summary> 
	public string GoodsName { get; set; }
	///<summary>
	/// 商品数量 
	///</summary> 
	public long GoodsNum { get; set; }
	///<summary>
	/// 预计下单时间 （年月日时分秒，例如：2017-7-17 12:06:07） 
	///</summary> 
	public string OrderTime { get; set; }
	///<summary>
	/// 订单实际付款金额 
	///</summary> 
	public long OrderAmount { get; set; }
	///<summary>
	/// 订单状态,-1: 已成团；-2:确认收货 -3:审核失败（不可提现）-32:审核失败（可申诉）0：审核中 1：已通过 
	///</summary> 
	public int OrderStatus { get; set; }
	///<summary>
	/// 预计返利返金 
	///</summary> 
	public float EstimateMoney { get; set; }
	///<summary>
	/// 用户昵称 
	///</summary> 
	public string UserName { get; set; }
	///<summary>
	/// 是否免单 0-否 1-订单确认收货后商家免单 2-实际支付金额小于等于0.02元确认收货后商家免单 
	///</summary> 
	public int IsFree { get; set; }
	///<summary>
	/// 实际补贴金额 
	///</summary> 
	public float Subsidy { get; set; }
	///<summary>
	/// 商品缩略图Url 
	///</summary> 
	public string GoodsThumbnailUrl { get; set; }
}
