/*
 * Store messages: a config query, and a purchase naming an item ID and a Count.
 */
using UnityEngine;

public class GetStoreConfig
{
    public static string MessageName = "GetStoreConfig";
}

public class BuyStoreGoods
{
    public static string MessageName = "BuyStoreGoods";
    public int ID;
    public int Count;
}
