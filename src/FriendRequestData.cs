/// <summary>
/// 好友请求数据类
/// </summary>
public class FriendRequestData
{
    /// <summary>
    /// 好友FUID
    /// </summary>
    public int FUID { get; set; }

    /// <summary>
    /// 好友昵称
    /// </summary>
    public string Nickname { get; set; }

    /// <summary>
    /// 好友头像URL
    /// </summary>
    public string Avatar { get; set; }

    /// <summary>
    /// 好友等级
    /// </summary>
    public int Level { get; set; }
}
