/*
 * Task messages with static names: a config query, a reply name, and a reward message carrying an
 * ID.
 */
using UnityEngine;

public class GetTaskConfig
{
    public static string MessageName = "GetTaskConfig";
}
public class GetTaskConfigReply
{
    public static string MessageName = "GetTaskConfigReply";
}
public class GetTaskReward
{
    public static string MessageName = "GetTaskReward";
    public int ID;
}
