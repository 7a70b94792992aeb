/*
 * Paged mail message data; its name string is GetMails, not the class name.
 */
using UnityEngine;

public class GetMailsData
{
    public string MessageName = "GetMails";
    public int Offset { get; set; }
}
