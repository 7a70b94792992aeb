using UnityEngine;

/// <summary>
/// Plain data record with settable properties; fields stay at their defaults when missing from the
/// source data.
/// </summary>
public class FreeShoppingConfig 
{
	public int ID { get; set; }
	///<summary>
	/// 商品ID 
	///</summary> 
	public long GoodsID { get; set; }
	///<summary>
	/// 商品名称 
	///</summary> 
	public string GoodsName { get; set; }
	///<summary>
	/// 商品相关图片地址 
	///</summary> 
	public string GoodsImageUrl { get; set; }
	///<summary>
	/// 商品价格 
	///</summary> 
	public float GoodsPrice { get; set; }
	///<summary>
	/// 商品相关链接URL 
	///</summary> 
	public string GoodsUrl { get; set; }
	///<summary>
	/// 商品优惠券链接 
	///</summary> 
	public string GoodsCouponUrl { get; set; }
	///<summary>
	/// 商品优惠券金额 
	///</summary> 
	public float GoodsCouponPrice { get; set; }
	/// <summary>
	/// PositionID and PlatFormID have no stated meaning here; see where they are read before
	/// changing them.
	/// </summary>
	public long PositionID { get; set; }
	public int PlatFormID { get; set; }
}
