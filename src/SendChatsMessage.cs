/*
 * Chat message data holding FUID and text Content; its name is per-instance.
 */
using UnityEngine;

public class SendChatsMessage
{
    public string MessageName = "SendChatsMessage";
    public int FUID { get; set; }
    public string Content { get; set; }
}
