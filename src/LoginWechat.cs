/*
 * WeChat login data: OpenID, nickname, an int gender, avatar, version and device, with a static
 * name.
 */
using UnityEngine;

public class LoginWechat
{
    public string OpenID { get; set; }
    public string Nickname { get; set; }
    public int Gender { get; set; }
    public string Avatar { get; set; }
    public string Version { get; set; }
    public string Device { get; set; }

    public static string MessageName = "LoginWechat";
}
