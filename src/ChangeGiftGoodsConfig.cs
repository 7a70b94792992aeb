using UnityEngine;

/// <summary>
/// Same goods fields as FreeShoppingConfig plus GiftMoney and the Shcrystal cost.
/// </summary>
public class ChangeGiftGoodsConfig 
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
	public long PositionID { get; set; }
	public int PlatFormID { get; set; }
	public float GiftMoney { get; set; }
	public int Shcrystal { get; set; }
}
