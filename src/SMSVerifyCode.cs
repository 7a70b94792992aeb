/*
 * MessageName has no default, so callers must set it; otherwise it stays null.
 */
using UnityEngine;

public class SMSVerifyCode
{
    public string MessageName { get; set; }
    public string PhoneNumber { get; set; }
}
