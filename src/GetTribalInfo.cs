/*
 * Message types for account, guidance, scene and tribal features, each named by a static string.
 * Most are queries with no arguments. The member and grandson lists, withdraw-deposit info and
 * earnings lists page with Offset and Count. The by-ID lookups take a UID, and task rewards take
 * an ID. The tribal withdraw request has the same ID, Alipay and RealName fields as
 * GetWithdrawDeposit.
 */
using UnityEngine;

public class LogoutAccount
{
    public static string MessageName = "LogoutAccount";
}

public class GetGuidanceInfo
{
    public static string MessageName = "GetGuidanceInfo";
}

/// <summary>
/// The name string keeps the spelling TalveTro exactly as the class does.
/// </summary>
public class EnterTalveTroScene
{
    public static string MessageName = "EnterTalveTroScene";
}

public class GetHelperConfig
{
    public static string MessageName = "GetHelperConfig";
    public int Type;
}

public class GetTribalInfo
{
    public static string MessageName = "GetTribalInfo";
}

public class GetTribalLogs
{
    public static string MessageName = "GetTribalLogs";
}

public class GetTribalMembersList
{
    public static string MessageName = "GetTribalMembersList";
    public int Offset;
    public int Count;
}

public class GetTribalGrandsonList
{
    public static string MessageName = "GetTribalGrandsonList";
    public int Offset;
    public int Count;
}

public class GetTribalMembersByID
{
    public static string MessageName = "GetTribalMembersByID";
    public int UID;
}

public class GetTribalGrandsonByID
{
    public static string MessageName = "GetTribalGrandsonByID";
    public int UID;
}

/// <summary>
/// Config query for the tribal withdraw request below; it carries no fields.
/// </summary>
public class TribalGetWithdrawDepositConfig
{
    public static string MessageName = "TribalGetWithdrawDepositConfig";
}
public class TribalGetWithdrawDeposit
{
    public static string MessageName = "TribalGetWithdrawDeposit";
    public int ID;
    /// <summary>
    /// Alipay and RealName are plain strings, and this type enforces no format on them.
    /// </summary>
    public string Alipay;
    public string RealName;
}

public class TribalGetWithdrawDepositInfo
{
    public static string MessageName = "TribalGetWithdrawDepositInfo";
    public int Offset;
    public int Count;
}

public class GetTribalEarningsEverydayList
{
    public static string MessageName = "GetTribalEarningsEverydayList";
    public int Offset;
    public int Count;
}

public class GetTribalTaskConfig
{
    public static string MessageName = "GetTribalTaskConfig";
}

public class GetTribalTaskReward
{
    public static string MessageName = "GetTribalTaskReward";
    public int ID;
}
