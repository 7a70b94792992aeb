/*
 * Message data with no arguments; the instance field MessageName holds GetRefuidInfo.
 */
using UnityEngine;

public class GetRefuidInfo
{
    public string MessageName = "GetRefuidInfo";
}
