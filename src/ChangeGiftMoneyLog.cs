using UnityEngine;

/// <summary>
/// One redeemed gift-coupon record; HasUsed and ShopPlatform are int codes.
/// </summary>
public class ChangeGiftMoneyLog 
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
	public float GiftMoney { get; set; }
	public int Shcrystal { get; set; }
	public int ShopPlatform { get; set; }
	public int HasUsed { get; set; }
	public string CreateTime { get; set; }
	///<summary>
	/// 优惠券的key 
	///</summary> 
	public string GiftCouponKey { get; set; }
	///<summary>
	/// 优惠券url 
	///</summary> 
	public string GiftCouponUrl { get; set; }
}
