/*
 * Message data with no arguments; the instance field MessageName holds GetGoodsConfig.
 */
using UnityEngine;

public class GetGoodsConfig
{

    public string MessageName = "GetGoodsConfig";
}
