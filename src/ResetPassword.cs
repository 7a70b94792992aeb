/*
 * Password reset data: phone number, password and verify code, with a static name.
 */
using UnityEngine;

public class ResetPassword
{
    public string PhoneNumber { get; set; }
    public string Password { get; set; }
    public string VerifyCode { get; set; }

    public static string MessageName = "ResetPassword";
}
