/*
 * Message data for paging chat history by UID, Offset and Count, plus an MID value.
 */
using UnityEngine;

public class GetChatsHistory
{
    public string MessageName = "GetChatsHistory";
    public int UID { get; set; }
    public int Offset { get; set; }
    public int Count { get; set; }
    public int MID { get; set; }
}
