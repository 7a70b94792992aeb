// Stand-in for the phone's native side (the game's Android activity): each call answers as the Java side does, by sending a message to the SDKManager object by name (UnitySendMessage).
using System;

namespace UnityEngine
{
    public static class Phone
    {
        /// <summary>Unity's UnitySendMessage: the native side calls a method of a game object by name, on the main thread.</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            Engine.Post(() =>
            {
                GameObject go = GameObject.Find(gameObjectName);
                if (go == null)
                {
                    Engine.Print("[phone] no object " + gameObjectName + " for " + methodName);
                    return;
                }
                go.SendMessage(methodName, message);
            });
        }

        internal static object Call(string method, object[] args)
        {
            switch (method)
            {
                case "Init":
                case "InitJDSDK":
                    return null;
                case "LoginSDK":
                    // WeChat sign-in: the code the phone gets back from WeChat, which the game server exchanges.
                    UnitySendMessage("SDKManager", "AuthCallBack", "wechat-" + SystemInfo.deviceUniqueIdentifier);
                    return null;
                default:
                    Engine.Print("[phone] " + method + "(" + string.Join(", ", args) + ")");
                    return null;
            }
        }
    }
}
