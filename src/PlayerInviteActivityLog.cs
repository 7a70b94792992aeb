using UnityEngine;

/// <summary>
/// A single invite reward entry for display.
/// </summary>
public class PlayerInviteActivityLog 
{
	///<summary>
	/// 邀请码 
	///</summary> 
	public int UID { get; set; }
	///<summary>
	/// 昵称 
	///</summary> 
	public string NickName { get; set; }
	///<summary>
	/// 头像 
	///</summary> 
	public string HeadImg { get; set; }
	///<summary>
	/// 时间 
	///</summary> 
	public string CreateOn { get; set; }
	///<summary>
	/// 描述 
	///</summary> 
	public string Description { get; set; }
	///<summary>
	/// 现金 
	///</summary> 
	public float RewardMoney { get; set; }
}
