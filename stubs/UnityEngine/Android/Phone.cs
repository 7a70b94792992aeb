// Stand-in for the phone's native side (the game's Android activity): each call answers as the Java side does, by sending a message to the SDKManager object by name (UnitySendMessage).
using System;
using System.Globalization;
using System.IO;
using SkiaSharp;
using UnityEngine.Networking;

namespace UnityEngine
{
    public static class Phone
    {
        const float LocationEvery = 3f;
        static bool locating;
        static float nextFix;

        static Phone()
        {
            Engine.OnFrame += () =>
            {
                if (!locating || Time.time < nextFix) return;
                nextFix = Time.time + LocationEvery;
                UnitySendMessage("SDKManager", "CallBackLocation", string.Format(CultureInfo.InvariantCulture, "{0},{1},0,{2}", Engine.Longitude, Engine.Latitude, Engine.Areacode));
            };
        }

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
                case "RequestLocationPermission":
                    return null;
                case "LoginSDK":
                    // WeChat sign-in: the code the phone gets back from WeChat, which the game server exchanges.
                    UnitySendMessage("SDKManager", "AuthCallBack", "wechat-" + SystemInfo.deviceUniqueIdentifier);
                    return null;
                case "Share":
                    // (type 1 WeChat friend, 2 Moments, url, content[, title, imgUrl])
                    Engine.Print("[phone] share " + string.Join(" | ", args));
                    UnitySendMessage("SDKManager", "ShareCallBack", "分享成功");
                    return null;
                case "SharePicture":
                    Engine.Print("[phone] share picture " + args[0] + " " + args[1]);
                    UnitySendMessage("SDKManager", "ShareCallBack", "分享成功");
                    return null;
                case "CreateSharePicture":
                    ComposeSharePicture((string)args[0], (string)args[1], (string)args[2], Convert.ToInt32(args[3]), Convert.ToInt32(args[4]),
                        Convert.ToInt32(args[5]), Convert.ToInt32(args[6]), Convert.ToInt32(args[7]), (string)args[8], (string)args[9]);
                    return null;
                case "CheckLocationPermission":
                    UnitySendMessage("SDKManager", "CheckLocationPermissionCallBack", "true");
                    return null;
                case "startLocation":
                    locating = true;
                    nextFix = 0;
                    return null;
                case "stopLocation":
                    locating = false;
                    return null;
                case "OpenJDApp":
                case "OpenTaoBaoAPP":
                    Application.OpenURL((string)args[0]);
                    return null;
                case "LoginTaoBaoAPP":
                    // The user agrees in the Taobao app; Taobao then calls the game's redirect_uri with a code and the state (the UID).
                    Uri oauth = new Uri((string)args[0]);
                    string redirect = QueryValue(oauth, "redirect_uri");
                    UnityWebRequest.Get(redirect + "?code=tb" + DateTime.Now.Ticks + "&state=" + Uri.EscapeDataString(QueryValue(oauth, "state"))).SendWebRequest();
                    return null;
                case "CheckAppInstalled":
                    UnitySendMessage("SDKManager", "HaveAppCallBack", "false");
                    return null;
                case "Pay":
                    UnitySendMessage("SDKManager", "PayCallBack", "支付未完成");
                    return null;
                default:
                    Engine.Print("[phone] " + method + "(" + string.Join(", ", args) + ")");
                    return null;
            }
        }

        static string QueryValue(Uri uri, string key)
        {
            foreach (string pair in uri.Query.TrimStart('?').Split('&'))
            {
                string[] kv = pair.Split('=', 2);
                if (kv[0] == key && kv.Length == 2) return Uri.UnescapeDataString(kv[1]);
            }
            return "";
        }

        /// <summary>The poster: the background, the QR image at (qrX, qrY) and the text at (fontX, fontY), written as a JPEG.</summary>
        static void ComposeSharePicture(string bg, string qr, string text, int fontSize, int qrX, int qrY, int fontX, int fontY, string color, string savePath)
        {
            using (SKBitmap poster = SKBitmap.Decode(bg))
            using (SKBitmap code = SKBitmap.Decode(qr))
            using (SKCanvas canvas = new SKCanvas(poster))
            using (SKFont font = new SKFont(SKTypeface.Default, fontSize))
            using (SKPaint paint = new SKPaint { Color = SKColor.Parse(color) })
            {
                canvas.DrawBitmap(code, qrX, qrY);
                canvas.DrawText(text, fontX, fontY, font, paint);
                canvas.Flush();
                using (SKData data = poster.Encode(SKEncodedImageFormat.Jpeg, 90)) File.WriteAllBytes(savePath, data.ToArray());
            }
            Engine.Print("[phone] share picture made " + savePath);
        }
    }
}
