/*
 * Two message types with static names: an activity query, and a reward message carrying one ID.
 */
using UnityEngine;

public class GetActivityInfo
{
    public static string MessageName = "GetActivityInfo";
}

public class GetActivityReward
{
    public static string MessageName = "GetActivityReward";
    public int ID;
}
