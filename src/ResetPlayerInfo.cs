/*
 * Carries RealName and Alipay; its name string is UpdatePlayerInfo, not the class name.
 */
using UnityEngine;

public class ResetPlayerInfo
{
    public string MessageName = "UpdatePlayerInfo";
    public string RealName { get; set; }
    public string Alipay { get; set; }

}
