/*
 * Phone registration data: number, password, RefCode, verify code and nickname; its name string is
 * static.
 */
using UnityEngine;

public class RegAccount
{
    public string PhoneNumber { get; set; }
    public string Password { get; set; }
    public string RefCode { get; set; }
    public string VerifyCode { get; set; }
    public string Nickname { get; set; }

    public static string MessageName = "RegAccount";
}
