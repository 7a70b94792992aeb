/*
 * Drives the login panel. Init sets the prefab and layer and makes sure the saved account and
 * password keys exist. OnShowing binds every button and fills the inputs from PlayerPrefs. Start
 * records the static instance, reopens the shared socket when switching accounts, and sets the
 * agreement toggle. The login actions check the socket and the toggle, in that order, before
 * sending over WSManager. A password login stores the "loginway" value that LoginRoot reads on the
 * next launch to log in again by itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Login : PanelBase
{
    private Button registerBtn;
    public static Login instance;
    private Button passLoginBtn;
    private Button testBtn;
    private Button wechatBtn;
    private Toggle privacyToggle;
    private Transform PasswordLoginTran;
    private InputField phoneNumberInput;
    private InputField passWordInput;
    private Button loginBtn,passbackBtn,forgetPwdBtn;
    private Button yinsiButton, userButton;
    private bool isads, iscpads;
    public override void Init(params object[] args)
    {
        base.Init(args);

        skinPath = "Prefabs/LoginPanel";

        layer = PanelLayer.Panel;

        // Creating the keys here means they exist from the first run, so OnShowing always reads
        // stored entries when it fills the inputs.
        if (!PlayerPrefs.HasKey("account"))
        {
            PlayerPrefs.SetString("account", "");
        }

        if (!PlayerPrefs.HasKey("password"))
        {
            PlayerPrefs.SetString("password", "");
        }
    }

    public override void OnShowing()
    {
        base.OnShowing();
        Transform trans = skin.transform;
        // The account and password fields, the inner login button, the back button and the
        // forgot-password button are children of this sub-panel and are looked up relative to it.
        PasswordLoginTran = trans.Find("PasswordLogin").transform;
        passLoginBtn = trans.Find("LoginButton").GetComponent<Button>();
        passLoginBtn.onClick.AddListener(OnPasswordLoginClick);
        // The toggle gates the login actions, and its own children hold the two protocol buttons
        // bound below.
        privacyToggle = trans.Find("Toggle").GetComponent<Toggle>();

        loginBtn = PasswordLoginTran.Find("LoginButton").GetComponent<Button>();
        loginBtn.onClick.AddListener(OnLoginBtnClick);

        registerBtn = trans.Find("RegisterText").GetComponent<Button>();
        registerBtn.onClick.AddListener(OnRegisterBtnClick);

        phoneNumberInput = PasswordLoginTran.Find("AcountInputField").GetComponent<InputField>();
        // Only the password is written back, at OnLoginBtnClick, so the account text here is
        // whatever was last stored under "account".
        phoneNumberInput.text = PlayerPrefs.GetString("account");

        passWordInput = PasswordLoginTran.Find("PassWordInputField").GetComponent<InputField>();
        passWordInput.text = PlayerPrefs.GetString("password");

        testBtn = trans.Find("TestBtn").GetComponent<Button>();
        testBtn.onClick.AddListener(OnTestBtnClick);
        wechatBtn = trans.Find("WechatBtn").GetComponent<Button>();
        wechatBtn.onClick.AddListener(OnWechatBtnClick);

        passbackBtn = PasswordLoginTran.Find("BackButton").GetComponent<Button>();
        passbackBtn.onClick.AddListener(OnPassBackLoginOclick);

        forgetPwdBtn = PasswordLoginTran.Find("ForgetPwdButton").GetComponent<Button>();
        forgetPwdBtn.onClick.AddListener(OnForgetPwdOclick);

        yinsiButton = privacyToggle.transform.Find("yinsixieyi").GetComponent<Button>();
        yinsiButton.onClick.AddListener(OnYinSiBtnClick);

        userButton = privacyToggle.transform.Find("fuwuxieyi").GetComponent<Button>();
        userButton.onClick.AddListener(OnUserBtnClick);
    }



    // Use this for initialization
    public void Start()
    {
        // The static instance is set only in Start, so Login.instance is not this panel until
        // Start has run.
        instance = this;
        // The socket is reinitialised only when it is closed, so an open connection is kept when
        // switching accounts.
        if (PlayerData.Instance.IsChangeAcount)
        {
            if(!WSManager.instance.webSocket.IsOpen)
            {
                WSManager.instance.Init();
            }
        }

        // The toggle follows only whether the key exists; the stored value is never read.
        if(!PlayerPrefs.HasKey("yinsixieyi"))
        {
            privacyToggle.isOn = false;
        }
        else
        {
            privacyToggle.isOn = true;
        }
    }
    /// <summary>
    /// The connection check comes first, so a user who is offline sees the network tip even without
    /// having agreed to the terms.
    /// </summary>
    private void OnWechatBtnClick()
    {
        //网络连接不上处理
        if (!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
        //这边需要同意协议才能点击微信登录
        if (!privacyToggle.isOn)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "请先阅读并同意用户隐私协议");
            return;
        }
        Umeng.Analytics.Event("login_wechat");
        SDKManager._instance.LoginSdk();
        // loginType is set after the SDK login call, and this path does not write "loginway".
        Global.loginType = LoginType.Wechat;

    }

    private void OnTestBtnClick()
    {
    }

    void OnRegisterBtnClick()
    {
        PanelMgr.instance.OpenPanel<Register>("");
    }

    /// <summary>
    /// Overwrites both inputs without touching PlayerPrefs, and needs OnShowing to have bound the
    /// fields first.
    /// </summary>
    public void UpdateAccAndPwd(string acc, string pwd)
    {
        phoneNumberInput.text = acc;
        passWordInput.text = pwd;
    }

    public void OnLoginBtnClick()
    {
        //网络连接不上处理
        if (!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
        //这边需要同意协议才能登录
        if (!privacyToggle.isOn)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "请先阅读并同意用户隐私协议");
            return;
        }
        //输入的账号和密码不能为空处理
        if(phoneNumberInput.text == "" | passWordInput.text == "")
        {
            PanelMgr.instance.OpenPanel<Tips>("", "手机号或密码不能为空");
            return;
        }

        // The phone number and password are sent as typed, along with a fixed version string and
        // the device value from SDKManager, serialised by LitJson.
        string spMsg = JsonMapper.ToJson(new RequestSessionKey()
        {
            Phone = phoneNumberInput.text,
            Password = passWordInput.text,
            Version = "1.6.2",
            Device = SDKManager._instance.GetDevice()
        });
        WSManager.instance.Send(spMsg);
        Umeng.Analytics.Event("login_password_login");
        // These writes happen right after sending, before any reply, so "loginway" becomes
        // "iphone" even if this login later fails; LoginRoot then calls OnLoginIphone on the next
        // start.
        PlayerPrefs.SetString("password", passWordInput.text);
        Global.loginType = LoginType.Account;
        PlayerPrefs.SetString("loginway", "iphone");
    }


    /// <summary>
    /// Swaps the WeChat and password buttons for the password sub-panel; it needs agreement but not
    /// a connection.
    /// </summary>
    public void OnPasswordLoginClick()
    {
        Umeng.Analytics.Event("login_password");
        if (!privacyToggle.isOn)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "请先阅读并同意用户隐私协议");
            return;
        }
        wechatBtn.transform.gameObject.SetActive(false);
        passLoginBtn.transform.gameObject.SetActive(false);
        PasswordLoginTran.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reverses OnPasswordLoginClick exactly: the two buttons come back and the sub-panel is
    /// hidden.
    /// </summary>
    public void OnPassBackLoginOclick()
    {
        Umeng.Analytics.Event("login_password_back");
        wechatBtn.transform.gameObject.SetActive(true);
        passLoginBtn.transform.gameObject.SetActive(true);
        PasswordLoginTran.gameObject.SetActive(false);
    }

    public void OnForgetPwdOclick()
    {
        if (!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
        PanelMgr.instance.OpenPanel<ForgetPwd>("");
    }

    public void OnYinSiBtnClick()
    {
        //网络连接不上处理
        if (!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
        // The two protocol buttons open the same panel and differ only in this flag, 1 here and 0
        // in OnUserBtnClick.
        Global.yinsixieyi = 1;
        PanelMgr.instance.OpenPanel<PrivacyProtocol>("");
    }
    public void OnUserBtnClick()
    {
        if (!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
        Global.yinsixieyi = 0;
        PanelMgr.instance.OpenPanel<PrivacyProtocol>("");
    }
}
