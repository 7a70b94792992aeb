/*
 * Message data with no arguments, with a per-instance name field holding GetSessionInfo.
 */
using UnityEngine;

public class GetSessionInfo
{
    public string MessageName = "GetSessionInfo";
}
