/*
 * Shows an app-update prompt that describes the new version and opens a store page chosen by
 * distribution channel. OnShowed decides which buttons appear by comparing Global.BunldID with the
 * server's minimum and latest build codes. Dismissing the prompt saves SbunldCode in PlayerPrefs
 * under "bunldCode". On the login scene, cancelling instead resumes the login method remembered
 * under "loginway" by sending a RequestLogin over the shared WebSocket.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using BestHTTP.WebSocket;
using LitJson;
using UnityEngine.Networking;
public class UpdateVersion : PanelBase
{

    private Text Description;
    private Button OKBtn;
    private Button CancelBtn;
    private Button CloseBtn;
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/UpdateVersionPanel";
        layer = PanelLayer.Panel;

    }

    public override void OnShowing()
    {
        base.OnShowing();

        Transform trans = skin.transform;
        Description = trans.Find("BG/Description").GetComponent<Text>();
        OKBtn = trans.Find("BG/OKButton").GetComponent<Button>();
        OKBtn.onClick.AddListener(OnOKBtnClick);
        CancelBtn = trans.Find("BG/CancelButton").GetComponent<Button>();
        CancelBtn.onClick.AddListener(OnCancelClick);
        CloseBtn = trans.Find("BG/CloseButton").GetComponent<Button>();
        CloseBtn.onClick.AddListener(OnCloseBtnClick);
    }
    public override void OnShowed()
    {
        base.OnShowed();
        Description.text = PlayerData.Instance.VersionDes;
        // A forced update, marked either by the update-type string or by a local build below
        // SminCode, hides both ways out of the prompt.
        if (PlayerData.Instance.AppUpdateType == "强更新" || PlayerData.Instance.SminCode > Global.BunldID)
        {
            CancelBtn.gameObject.SetActive(false);
            CloseBtn.gameObject.SetActive(false);
        }

        // Runs after the forced check and overrides it. Example: BunldID 20, SbunldCode 20 and
        // SminCode 25 first hide Close, then this shows Close and hides OK.
        if (Global.BunldID >= PlayerData.Instance.SbunldCode)
        {
            OKBtn.gameObject.SetActive(false);
            CancelBtn.gameObject.SetActive(false);
            CloseBtn.gameObject.SetActive(true);
        }
    }
    void Start()
    {


    }
    private void OnCloseBtnClick()
    {
        PlayerPrefs.SetInt("bunldCode", PlayerData.Instance.SbunldCode);
        Close();
    }
    public void OnOKBtnClick()
    {
        // The server's UpdateUrl is used unless it is empty, and a fallback store link replaces it
        // then. Channels listed in the switch override both, and any unlisted channel keeps this
        // value.
        string url = PlayerData.Instance.UpdateUrl == "" ? "https://a.app.qq.com/o/simple.jsp?pkgname=com.ElleTra.talvetroshijie" : PlayerData.Instance.UpdateUrl;
        switch (Global.appchannel)
        {
            case AppChannel.Apple:
                url = "https://apps.apple.com/us/app/%E5%B1%B1%E6%B5%B7%E4%B8%96%E7%95%8Car/id1488897750?l=zh&ls=1";
                break;
            case AppChannel.Other:
                url = "https://m.pp.cn/detail.html?appid=8089771";
                break;
            case AppChannel.HuaWei:
                url = "https://appgallery.cloud.huawei.com/uowap/index.html#/detailApp/C101473975";
                break;
            case AppChannel.Mi:
                url = "http://app.xiaomi.com/detail/957407";
                break;
            case AppChannel.OPPO:
                url = "https://a.app.qq.com/o/simple.jsp?pkgname=com.ElleTra.talvetroshijie";
                break;
            case AppChannel.QQ:
                url = "https://a.app.qq.com/o/simple.jsp?pkgname=com.ElleTra.talvetroshijie";
                break;
            case AppChannel.VIVO:
                url = "https://h5coml.vivo.com.cn/h5coml/appdetail_h5/browser_v2/index.html?appId=2838764";
                break;
            case AppChannel.SanLiuLing:
                url = "https://20113025559.fx.sj.360.cn/qcms/view/t/detail?id=4173921";
                break;
        }

        Application.OpenURL(url);

    }
    public void OnCancelClick()
    {
        Scene scene = SceneManager.GetActiveScene();
        // In HomeScene the prompt just records the build code and closes. In LoginScene it resumes
        // login, and in any other scene nothing happens and the panel stays open.
        if (scene.name == "HomeScene")
        {
            PlayerPrefs.SetInt("bunldCode", PlayerData.Instance.SbunldCode);
            Close();
        }
        else if (scene.name == "LoginScene")
        {
            // With no saved method, or with "change", the login panel opens. Saved "iphone" or
            // "wechat" values re-send a session login. An unknown value only closes the prompt.
            if (!PlayerPrefs.HasKey("loginway"))
            {
                PanelMgr.instance.OpenPanel<Login>("");
            }
            else if (PlayerPrefs.GetString("loginway") == "iphone")
            {
                OnLoginIphone();
            }
            else if (PlayerPrefs.GetString("loginway") == "wechat")
            {
                SendWechatLogin();
            }
            else if (PlayerPrefs.GetString("loginway") == "change")
            {
                PanelMgr.instance.OpenPanel<Login>("");
            }
            Close();
        }
    }
    public override void OnClosed()
    {
        base.OnClosed();
    }
    /// <summary>
    /// 电话号码登录
    /// </summary>
    public void OnLoginIphone()
    {
        // A closed socket shows a tip and sends nothing, and loginway is left unchanged.
        if (!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
        }
        else
        {
            Umeng.Analytics.Event("login_password_login");
            // Reuses the saved SessionKey. It is copied to Global.sessionKey only after the
            // request is sent.
            string sessionKey = PlayerPrefs.GetString("SessionKey");
            Global.loginType = LoginType.Account;
            PlayerPrefs.SetString("loginway", "iphone");
            RequestLogin GRL = new RequestLogin()
            {
                SessionKey = sessionKey,
                Version = "1.6.2",
                Device = SDKManager._instance.GetDevice()
            };
            string jsonString = JsonMapper.ToJson(GRL);
            WSManager.instance.Send(jsonString);
            Global.sessionKey = sessionKey;
        }
    }
    /// <summary>
    /// 微信登录
    /// </summary>
    public void SendWechatLogin()
    {
        Umeng.Analytics.Event("login_wechat");
        Global.loginType = LoginType.Wechat;
        // Unlike OnLoginIphone, this sends without checking IsOpen, and it records loginway after
        // sending.
        string sessionKey = PlayerPrefs.GetString("SessionKey");
        RequestLogin wechatLogin = new RequestLogin()
        {
            SessionKey = sessionKey,
            Version = "1.6.2",
            Device = SDKManager._instance.GetDevice()
        };
        string sendString = JsonMapper.ToJson(wechatLogin);
        WSManager.instance.Send(sendString);
        Global.sessionKey = sessionKey;
        PlayerPrefs.SetString("loginway", "wechat");
    }
}
