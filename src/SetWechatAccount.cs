/*
 * Message data holding one WechatAccount string as a public field, not a property.
 */
using UnityEngine;

public class SetWechatAccount
{
    public string MessageName = "SetWechatAccount";
    public string WechatAccount;

}
