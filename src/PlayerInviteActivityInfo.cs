using UnityEngine;

/// <summary>
/// TaskStatus fields follow their comments, where 1 is documented twice, so check server values
/// before branching on them.
/// </summary>
public class PlayerInviteActivityInfo 
{
	///<summary>
	/// 用户邀请码 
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
	/// 现金1：完成任务，0：未完成，1： 已领取 
	///</summary> 
	public int TaskStatus1 { get; set; }
	///<summary>
	/// 现金2：完成任务，0：未完成，1： 已领取
	///</summary> 
	public int TaskStatus2 { get; set; }
	///<summary>
	/// 现金3：完成任务，0：未完成，1： 已领取 
	///</summary> 
	public int TaskStatus3 { get; set; }
	///<summary>
	/// 已领取的金额 
	///</summary> 
	public float HasGotMoney { get; set; }
	///<summary>
	/// 将领取的金额 
	///</summary> 
	public float WillGetMoney { get; set; }
	///<summary>
	/// 被邀请者登陆游戏次数（不一定是连续登陆游戏次数） 
	///</summary> 
	public int LoginTimes { get; set; }
	///<summary>
	/// 邀请好友时间 
	///</summary> 
	public string AddTime { get; set; }
	///<summary>
	/// 邀请好友状态 -2：不可领取 -1：可领取 0：可邀请 1：已领取 
	///</summary> 
	public int Status { get; set; }
}
