/*
 * Chooses what happens at launch by comparing Global.BunldID with the server-reported
 * PlayerData.Instance.SbunldCode, and then by the stored "loginway" value. Depending on both, it
 * opens the Login, UpdateVersion or IOSLogin panel, or resends a login with the SessionKey saved
 * in PlayerPrefs. Start and StartLoginRoot run the same decision tree. Only Start also sets the
 * static instance and resets Global.isReconnect. OnLoginIphone and SendWechatLogin build the same
 * RequestLogin message; they differ in the analytics event, the loginType, when "loginway" is
 * written, and whether the socket is checked first.
 */
using System;
using LitJson;
using UnityEngine;

public class LoginRoot : MonoBehaviour
{
    public static LoginRoot instance;
    // Use this for initialization
    void Start()
    {
        instance = this;
        // Resetting this before any branch makes a login sent from Start carry IsReconnect 0;
        // StartLoginRoot does not reset it, so its requests carry whatever value is current.
        Global.isReconnect = 0;
        // There are three cases: a lower, higher or equal build number. For example, with BunldID
        // 10, SbunldCode 12 and SminCode 11, the lower branch runs and 10 < 11 forces the update
        // path; with SminCode 9 and a non-forced type, it goes on to the loginway checks.
        if (Global.BunldID < PlayerData.Instance.SbunldCode)
        {
            // If the update type equals the forced label or the build is below SminCode, no
            // auto-login is attempted; Login is opened and then UpdateVersion.
            if (PlayerData.Instance.AppUpdateType == "强更新" || Global.BunldID < PlayerData.Instance.SminCode)
            {
                PanelMgr.instance.OpenPanel<Login>("");
                PanelMgr.instance.OpenPanel<UpdateVersion>("");
                return;
            }
            // "loginway" is written only by a password login in Login or by the send methods and
            // the iPhone branch of this class, so a missing key means the manual login panel.
            if (!PlayerPrefs.HasKey("loginway"))
            {
                PanelMgr.instance.OpenPanel<Login>("");
                return;
            }
            else if (PlayerPrefs.GetString("loginway") == "iphone")
            {
                OnLoginIphone();
                return;
            }
            else if (PlayerPrefs.GetString("loginway") == "wechat")
            {
                SendWechatLogin();
                return;
            }
            else if (PlayerPrefs.GetString("loginway") == "change")
            {
                PanelMgr.instance.OpenPanel<Login>("");
                return;
            }
        }
        else if (Global.BunldID > PlayerData.Instance.SbunldCode)
        {
            // When the build is newer than the server code on iPhone, "loginway" is forced to
            // "change" and IOSLogin opens, so later launches stay on a manual login until another
            // login overwrites the key.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                PlayerPrefs.SetString("loginway", "change");
                PanelMgr.instance.OpenPanel<IOSLogin>("");
                return;
            }
            if (!PlayerPrefs.HasKey("loginway"))
            {
                PanelMgr.instance.OpenPanel<Login>("");
                return;
            }
            else if (PlayerPrefs.GetString("loginway") == "iphone")
            {
                OnLoginIphone();
                return;
            }
            else if (PlayerPrefs.GetString("loginway") == "wechat")
            {
                SendWechatLogin();
                return;
            }
            else if (PlayerPrefs.GetString("loginway") == "change")
            {
                PanelMgr.instance.OpenPanel<Login>("");
                return;
            }
        }else if (Global.BunldID == PlayerData.Instance.SbunldCode)
        {
            if (!PlayerPrefs.HasKey("loginway"))
            {
                PanelMgr.instance.OpenPanel<Login>("");
                return;
            }
            else if (PlayerPrefs.GetString("loginway") == "iphone")
            {
                OnLoginIphone();
                return;
            }
            else if (PlayerPrefs.GetString("loginway") == "wechat")
            {
                SendWechatLogin();
                return;
            }
            else if (PlayerPrefs.GetString("loginway") == "change")
            {
                PanelMgr.instance.OpenPanel<Login>("");
                return;
            }
        }
    }

    public void StartLoginRoot()
    {
        // After this log line, it follows the same tree as Start, but it neither sets instance nor
        // resets isReconnect.
        Debug.Log("版本" + Global.BunldID);
        if (Global.BunldID < PlayerData.Instance.SbunldCode)
        {
            if (PlayerData.Instance.AppUpdateType == "强更新" || Global.BunldID < PlayerData.Instance.SminCode)
            {
                PanelMgr.instance.OpenPanel<Login>("");
                PanelMgr.instance.OpenPanel<UpdateVersion>("");
                return;
            }
            if (!PlayerPrefs.HasKey("loginway"))
            {
                PanelMgr.instance.OpenPanel<Login>("");
                return;
            }
            else if (PlayerPrefs.GetString("loginway") == "iphone")
            {
                OnLoginIphone();
                return;
            }
            else if (PlayerPrefs.GetString("loginway") == "wechat")
            {
                SendWechatLogin();
                return;
            }
            else if (PlayerPrefs.GetString("loginway") == "change")
            {
                PanelMgr.instance.OpenPanel<Login>("");
                return;
            }
        }
        else if (Global.BunldID > PlayerData.Instance.SbunldCode)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                PlayerPrefs.SetString("loginway", "change");
                PanelMgr.instance.OpenPanel<IOSLogin>("");
                return;
            }
            if (!PlayerPrefs.HasKey("loginway"))
            {
                PanelMgr.instance.OpenPanel<Login>("");
                return;
            }
            else if (PlayerPrefs.GetString("loginway") == "iphone")
            {
                OnLoginIphone();
                return;
            }
            else if (PlayerPrefs.GetString("loginway") == "wechat")
            {
                SendWechatLogin();
                return;
            }
            else if (PlayerPrefs.GetString("loginway") == "change")
            {
                PanelMgr.instance.OpenPanel<Login>("");
                return;
            }
        }else if (Global.BunldID == PlayerData.Instance.SbunldCode)
        {
            if (!PlayerPrefs.HasKey("loginway"))
            {
                PanelMgr.instance.OpenPanel<Login>("");
                return;
            }
            else if (PlayerPrefs.GetString("loginway") == "iphone")
            {
                OnLoginIphone();
                return;
            }
            else if (PlayerPrefs.GetString("loginway") == "wechat")
            {
                SendWechatLogin();
                return;
            }
            else if (PlayerPrefs.GetString("loginway") == "change")
            {
                PanelMgr.instance.OpenPanel<Login>("");
                return;
            }
        }
    }

    public void OnLoginIphone()
    {
        //网络连接不上处理
        if (!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
        Umeng.Analytics.Event("login_password_login");
        // The session key is read from PlayerPrefs rather than from the account fields, so this
        // login resends a stored session and no password.
        string SessionKey = PlayerPrefs.GetString("SessionKey");
        Global.loginType = LoginType.Account;
        // "loginway" is written before sending, which keeps later launches on this path.
        PlayerPrefs.SetString("loginway", "iphone");
        RequestLogin login = new RequestLogin();
        login.SessionKey = SessionKey;
        login.Version = "1.6.2";
        login.Device = SDKManager._instance.GetDevice();
        // Android maps to "android", the iPhone player to "ios", and every other runtime, the
        // editor included, to "pc".
        if (Application.platform == RuntimePlatform.Android)
        {
            login.Platform = "android";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            login.Platform = "ios";
        }
        else
        {
            login.Platform = "pc";
        }
        login.IsReconnect = Global.isReconnect;
        string spMsg = JsonMapper.ToJson(login);
        WSManager.instance.Send(spMsg);
        // Global.sessionKey is set after sending and mirrors the key used in the last request.
        Global.sessionKey = SessionKey;

    }
    public void SendWechatLogin()
    {
        Umeng.Analytics.Event("login_wechat");
        Global.loginType = LoginType.Wechat;
        string SessionKey = PlayerPrefs.GetString("SessionKey");
        RequestLogin login = new RequestLogin();
        login.SessionKey = SessionKey;
        login.Version = "1.6.2";
        login.Device = SDKManager._instance.GetDevice();
        if (Application.platform == RuntimePlatform.Android)
        {
            login.Platform = "android";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            login.Platform = "ios";
        }
        else
        {
            login.Platform = "pc";
        }
        login.IsReconnect = Global.isReconnect;
        string spMsg = JsonMapper.ToJson(login);
        WSManager.instance.Send(spMsg);
        Global.sessionKey = SessionKey;

        // Unlike OnLoginIphone, "loginway" is written only after the request has been sent.
        PlayerPrefs.SetString("loginway", "wechat");
    }
}
