/*
 * Message data asking for a session key from phone, password, PonyMaCode, version, device and
 * promotion code.
 */
using UnityEngine;

public class RequestSessionKey
{
    public string MessageName = "RequestSessionKey";
    public string Phone { get; set; }
    public string Password { get; set; }
    public string PonyMaCode { get; set; }
    public string Version { get; set; }
    public string Device { get; set; }
    public string PromotionCode { get; set; }//引荐码
}
