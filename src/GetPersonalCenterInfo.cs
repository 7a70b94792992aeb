/*
 * Personal-center message types with static names. Several queries take no arguments. Requests for
 * a gift coupon key and a daily task reward are keyed by an ID, and the gift-money and Shcrystal
 * logs page with Offset and Count.
 */
using UnityEngine;

public class GetPersonalCenterInfo
{
    public static string MessageName = "GetPersonalCenterInfo";
}

public class GetChangeGiftGoodsConfig
{
    public static string MessageName = "GetChangeGiftGoodsConfig";
}

public class RequestGiftCouponKey
{
    public static string MessageName = "RequestGiftCouponKey";
    public int ID;
}

public class GetChangeGiftMoneyLog
{
    public static string MessageName = "GetChangeGiftMoneyLog";
    public int Offset;
    public int Count;
}

public class GetShcrystalLog
{
    public static string MessageName = "GetShcrystalLog";
    public int Offset;
    public int Count;
}

public class GetDailyTaskInfo
{
    public static string MessageName = "GetDailyTaskInfo";
}

public class GetDailyTaskReward
{
    public static string MessageName = "GetDailyTaskReward";
    public int ID;
}

public class GetSubsidyGiftMoneyInfo
{
    public static string MessageName = "GetSubsidyGiftMoneyInfo";
}

public class RequestSubsidyGiftMoney
{
    public static string MessageName = "RequestSubsidyGiftMoney";
    /// <summary>
    /// GoodsID is a long, unlike the int IDs elsewhere, and GiftMoney is held as a string rather
    /// than a number.
    /// </summary>
    public long GoodsID;
    public string GoodsName;
    public string GoodsImageUrl;
    public string GiftMoney;
}
