/*
 * Forest messages with static names: an info query, StealEnergy naming a player UID and an ID, and
 * another player's forest looked up by UID.
 */
using UnityEngine;

public class GetStealPlayerForestInfo
{
    public static string MessageName = "GetStealPlayerForestInfo";
}
public class StealEnergy
{
    public static string MessageName = "StealEnergy";
    public int UID;
    public int ID;
}
public class GetOtherPlayerForestInfo
{
    public static string MessageName = "GetOtherPlayerForestInfo";
    public int UID;
}
