/*
 * Five message types with no arguments, each identified only by its static MessageName: UI,
 * window, main-window and shopping-window info queries, and a request for a WeChat binding URL.
 */
using UnityEngine;

public class GetUIInfoToClient
{
    public static string MessageName = "GetUIInfoToClient";
}

public class GetWindowInfoToClient
{
    public static string MessageName = "GetWindowInfoToClient";
}

public class GetWechatBindingUrl
{
    public static string MessageName = "GetWechatBindingUrl";
}

public class GetMainWindowInfoToClient
{
    public static string MessageName = "GetMainWindowInfoToClient";
}

public class GetShoppingWindowInfoToClient
{
    public static string MessageName = "GetShoppingWindowInfoToClient";
}
