/*
 * Phone-and-password login data with version and device; its name string is Login.
 */
using UnityEngine;

public class LoginSend
{
    public string MessageName = "Login";
    public string PhoneNumber { get; set; }
    public string Password { get; set; }
    public string Version { get; set; }
    public string Device { get; set; }
}
