/*
 * Order and reward message types, each with a static name. The three order queries share one
 * shape, Status plus Offset and Count, at three levels: own orders, son orders and grandson
 * orders. Reward detail and platform-earnings detail each take a DateType, and cleared logs page
 * with Offset and Count.
 */
using UnityEngine;

public class GetMyOrders
{
    public static string MessageName = "GetMyOrders";
    public int Status;
    public int Offset;
    public int Count;
}

public class GetMySonOrders
{
    public static string MessageName = "GetMySonOrders";
    public int Status;
    public int Offset;
    public int Count;
}

public class GetMyGrandSonOrders
{
    public static string MessageName = "GetMyGrandSonOrders";
    public int Status;
    public int Offset;
    public int Count;
}

public class GetRewardDetailInfo
{
    public static string MessageName = "GetRewardDetailInfo";
    public int DateType;
}

public class GetPlatformEarningsDetailInfo
{
    public static string MessageName = "GetPlatformEarningsDetailInfo";
    public int DateType;
}

public class GetRewardInfo
{
    public static string MessageName = "GetRewardInfo";
}

public class GetClearedLogs
{
    public static string MessageName = "GetClearedLogs";
    public int Offset;
    public int Count;
}
