/*
 * Two sign-in messages with no arguments: an info query and a sign-in request.
 */
using UnityEngine;

public class GetSignInInfo
{
    public static string MessageName = "GetSignInInfo";
}

public class RequestSignIn
{
    public static string MessageName = "RequestSignIn";
}
