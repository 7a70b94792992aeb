/*
 * Free-shopping message types: a config query, a first-shopping request, and a new-player request
 * carrying an ID.
 */
using UnityEngine;

public class GetFreeShoppingConfig
{
    public static string MessageName = "GetFreeShoppingConfig";
}

public class RequestFirstShopping
{
    public static string MessageName = "RequestFirstShopping";
}

public class RequestNewPlayerShopping
{
    public static string MessageName = "RequestNewPlayerShopping";
    public int ID;
}
