/*
 * Message data with no arguments whose per-instance name field holds GetDogsConfig.
 */
using UnityEngine;

public class GetDogsConfig
{
    public string MessageName = "GetDogsConfig";
}
