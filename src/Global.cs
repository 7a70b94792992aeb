/*
 * Process-wide static settings and session values shared across scenes, such as account data, the
 * selected channel and panel navigation state, plus a helper that rewrites spaces in UI text.
 */
using UnityEngine;
public class Global
{
    public static string nextSceneName;
    public static string lastSceneName;

    public static string account;
    public static string password;

    public static bool isUICover;

    public static AppChannel appchannel = AppChannel.VIVO;

    public const string Version = "1.6.2";
    public const int BunldID = 62;

    public static string istrade;

    public static string shareUrl = "https://a.app.qq.com/o/simple.jsp?pkgname=com.ElleTra.talvetroshijie";

    public static ScenceMode Smode = ScenceMode.Modes;

    public static bool isOpenMusic = true;

    public static bool isTurntableLoadAds = false;

    public static int isReconnect = 0;

    public static int yinsixieyi;
    public static LoginType loginType = LoginType.Account;

    public static string maxAndroidVersion;
    public static string maxIosVersion;

    public static JFGetType jfgettype = JFGetType.Recommend;

    public static GoodMenuType goodmenutype = GoodMenuType.home;

    public static JDOrderType jdordertype = JDOrderType.my;

    public static string wechatInfoStr;

    public static string sessionKey;

    public static bool isEnbleDomes;

    public static string turntableADSEndTime;

    public static string forestADSEndTime;

    /// <summary>
    /// U+00A0 non-breaking space, used by OnTextChange in place of ordinary spaces.
    /// </summary>
    public static string no_breaking_space = "\u00A0";

    public static float ShoppingCommissionProportion;   //商城分享比例     

    public static string materrialID;

    public static bool isDownloadSkuImg;

    public static long freeactivityPositionID;

    public static string freeactivityGoodUrl;

    public static string currentPanel;

    public static string lastPanel;//返回时， 是否需要停留广告之前的ui

    /// <summary>
    /// Replaces every ordinary space in the Text with U+00A0 in place. The Contains check skips the
    /// assignment when no space is present, and the Text and its string must not be null.
    /// </summary>
    public static void OnTextChange(UnityEngine.UI.Text text)
    {
        if (text.text.Contains(" "))
        {
            text.text = text.text.Replace(" ", no_breaking_space);
        }
    }
}
