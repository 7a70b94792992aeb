/*
 * Message data with no arguments; its per-instance name field holds GetDebrisConfig.
 */
using UnityEngine;

public class GetDebrisConfig
{
    public string MessageName = "GetDebrisConfig";
}
