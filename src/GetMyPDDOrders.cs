/*
 * PDD order queries with static names, in the same Status, Offset and Count shape at own, son and
 * grandson levels. The file also has a first-action info query and SetPlayerFirstAction, which
 * carries a string Key.
 */
using UnityEngine;

public class GetMyPDDOrders
{
    public static string MessageName = "GetMyPDDOrders";
    public int Status;
    public int Offset;
    public int Count;
}

public class GetMySonPDDOrders
{
    public static string MessageName = "GetMySonPDDOrders";
    public int Status;
    public int Offset;
    public int Count;
}

public class GetMyGrandSonPDDOrders
{
    public static string MessageName = "GetMyGrandSonPDDOrders";
    public int Status;
    public int Offset;
    public int Count;
}

public class GetPlayerFirstActionInfo
{
    public static string MessageName = "GetPlayerFirstActionInfo";
}

public class SetPlayerFirstAction
{
    public static string MessageName = "SetPlayerFirstAction";
    public string Key;
}
