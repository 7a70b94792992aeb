/*
 * Invite-activity message types with static names: two queries with no arguments, for info and a
 * URL; a player info query taking Status plus Offset and Count; and a paged log query.
 */
using UnityEngine;

public class GetInviteActivityInfo
{
    public static string MessageName = "GetInviteActivityInfo";
}

public class GetPlayerInviteActivityInfo
{
    public static string MessageName = "GetPlayerInviteActivityInfo";
    public int Status;
    public int Offset;
    public int Count;
}

public class GetPlayerInviteActivityLog
{
    public static string MessageName = "GetPlayerInviteActivityLog";
    public int Offset;
    public int Count;
}

public class GetActivityUrlOfInvite
{
    public static string MessageName = "GetActivityUrlOfInvite";
}
