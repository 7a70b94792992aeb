/*
 * TB order queries with the same Status, Offset and Count fields at own, son and grandson levels,
 * plus DelRelationID, which carries only its static name.
 */
using UnityEngine;

public class GetMyTBOrders
{
    public static string MessageName = "GetMyTBOrders";
    public int Status;
    public int Offset;
    public int Count;
}

public class GetMySonTBOrders
{
    public static string MessageName = "GetMySonTBOrders";
    public int Status;
    public int Offset;
    public int Count;
}

public class GetMyGrandSonTBOrders
{
    public static string MessageName = "GetMyGrandSonTBOrders";
    public int Status;
    public int Offset;
    public int Count;
}

public class DelRelationID
{
    public static string MessageName = "DelRelationID";
}
