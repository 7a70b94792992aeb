/*
 * Message data pairing a phone number with a verify code; the name is a per-instance field.
 */
using UnityEngine;

public class BindingPhone
{
    public string MessageName = "BindingPhone";
    public string PhoneNumber { get; set; }
    public string VerifyCode { get; set; }
}
