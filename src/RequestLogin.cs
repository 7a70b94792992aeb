/*
 * Session-key login data; it shares the Login name with LoginSend, and IsReconnect is an int, not
 * a bool.
 */
using UnityEngine;

public class RequestLogin
{
    public string MessageName = "Login";
    public string SessionKey { get; set; }
    public string Version { get; set; }
    public string Device { get; set; }
    public string Platform { get; set; }
    public int IsReconnect { get; set; }
}
