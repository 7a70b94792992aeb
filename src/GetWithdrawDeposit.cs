/*
 * Withdrawal, money-log, ad and lucky-wheel message types with static names. The withdraw request
 * carries an ID plus Alipay and RealName strings. Money logs page with Offset and Count, and
 * WatchTheAds takes an int Type. The config, info and wheel messages carry no fields.
 */
using UnityEngine;

public class GetWithdrawDepositConfig
{
    public static string MessageName = "GetWithdrawDepositConfig";
}
public class GetWithdrawDeposit
{
    public static string MessageName = "GetWithdrawDeposit";
    public int ID;
    public string Alipay;
    public string RealName;
}

public class GetWithdrawDepositInfo
{
    public static string MessageName = "GetWithdrawDepositInfo";
}
public class GetMoneyLogs
{
    public static string MessageName = "GetMoneyLogs";
    public int Offset;
    public int Count;
}

public class WatchTheAds
{
    public static string MessageName = "WatchTheAds";
    public int Type;
}

public class GetLuckyWheelConfig
{
    public static string MessageName = "GetLuckyWheelConfig";
}

public class StartLuckyWheel
{
    public static string MessageName = "StartLuckyWheel";
}
