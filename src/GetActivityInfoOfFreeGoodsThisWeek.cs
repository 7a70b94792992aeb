/*
 * Four message types that hold only a static name string: free-goods activity info, its URL, UI
 * info and a buy request.
 */
using UnityEngine;

public class GetActivityInfoOfFreeGoodsThisWeek
{
    public static string MessageName = "GetActivityInfoOfFreeGoodsThisWeek";
}

public class GetActivityUrlOfFreeGoods
{
    public static string MessageName = "GetActivityUrlOfFreeGoods";
}

public class GetActivityUIInfoToClient
{
    public static string MessageName = "GetActivityUIInfoToClient";
}

public class RequestBuyFreeGoods
{
    public static string MessageName = "RequestBuyFreeGoods";
}
