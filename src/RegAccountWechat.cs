/*
 * WeChat registration data combining the WeChat profile (OpenID, nickname, int gender, avatar)
 * with the phone fields of RegAccount: number, password, RefCode and verify code.
 */
using UnityEngine;

public class RegAccountWechat
{
    public string OpenID { get; set; }
    public string Nickname { get; set; }
    public int Gender { get; set; }
    public string Avatar { get; set; }
    public string PhoneNumber { get; set; }
    public string Password { get; set; }
    public string RefCode { get; set; }
    public string VerifyCode { get; set; }

    public static string MessageName = "RegAccountWechat";
}
