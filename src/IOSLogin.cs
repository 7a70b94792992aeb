/*
 * Drives the account-and-password login panel. Init points the panel at its prefab and seeds empty
 * "account" and "password" PlayerPrefs entries. OnShowing needs the instantiated skin: it finds
 * the child controls, wires their click listeners and prefills the inputs from those entries. A
 * login click must pass three guards (open socket, accepted privacy toggle, both fields filled)
 * before a RequestSessionKey is serialized and sent through WSManager's socket. The other buttons
 * open the register, forgotten-password and agreement panels; the forgotten-password and agreement
 * panels open only while the socket is open.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;
using BestHTTP.WebSocket;
using HedgehogTeam.EasyTouch;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Events;
using SmallHedge.SoundManager;
public class IOSLogin : PanelBase {

    private Transform PasswordLoginTran;
    //账号登陆
    public static IOSLogin instance;
    private InputField phoneNumberInput;
    private InputField passWordInput;
    private Button loginBtn;
    //注册按钮
    private Button registerBtn;
    private Button passLoginBtn;
    private Button passbackBtn;
    private Button forgetPwdBtn;
    private Toggle privacyToggle;
    private Button yinsiButton;
    private Button userButton;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/IOSLoginPanel";
        layer = PanelLayer.Panel;
        // Existing saved values are kept; only absent keys are created, each with an empty string.
        if(!PlayerPrefs.HasKey("account")){
            PlayerPrefs.SetString("account","");
        }
        if(!PlayerPrefs.HasKey("password")){
            PlayerPrefs.SetString("password","");
        }
    }

    public override void OnShowing()
    {
        base.OnShowing();
        Transform skinTran = skin.transform;
        // Every Find path below must match a child name inside the prefab; a missing child makes
        // the chained GetComponent call throw.
        PasswordLoginTran = skinTran.Find("PasswordLogin").transform;
        privacyToggle = skinTran.Find("Toggle").GetComponent<Toggle>();

        loginBtn = PasswordLoginTran.Find("LoginButton").GetComponent<Button>();
        loginBtn.onClick.AddListener(OnLoginBtnClick);
        //注册
        registerBtn = skinTran.Find("RegisterText").GetComponent<Button>();
        registerBtn.onClick.AddListener(OnRegisterBtnClick);

        //账号登录
        phoneNumberInput = PasswordLoginTran.Find("AcountInputField").GetComponent<InputField>();
        // The inputs are prefilled from PlayerPrefs; the password key is rewritten on every login
        // attempt, while the account key is never written in this class.
        phoneNumberInput.text = PlayerPrefs.GetString("account");
        passWordInput = PasswordLoginTran.Find("PassWordInputField").GetComponent<InputField>();
        passWordInput.text = PlayerPrefs.GetString("password");
        forgetPwdBtn = PasswordLoginTran.Find("ForgetPwdButton").GetComponent<Button>();
        forgetPwdBtn.onClick.AddListener(OnForgetPwdOclick);
        yinsiButton = privacyToggle.transform.Find("yinsixieyi").GetComponent<Button>();
        yinsiButton.onClick.AddListener(OnYinSiBtnClick);
        userButton = privacyToggle.transform.Find("fuwuxieyi").GetComponent<Button>();
        userButton.onClick.AddListener(OnUserBtnClick);
    }

    /// <summary>
    /// The socket is re-initialised only after an account change and only when it is not already
    /// open, so a live connection is not replaced.
    /// </summary>
    private void Start() {
        instance = this;
        if(PlayerData.Instance.IsChangeAcount && !WSManager.instance.webSocket.IsOpen){
            WSManager.instance.Init();
        }
    }

    /// <summary>
    /// The guards run in a fixed order and each returns after showing a Tips panel, so at most one
    /// message appears and nothing is sent until all three pass.
    /// </summary>
    public void OnLoginBtnClick(){   
        if(!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
        if(!privacyToggle.isOn){
             PanelMgr.instance.OpenPanel<Tips>("", "请先阅读并同意用户隐私协议");
            return;
        }        
        if (phoneNumberInput.text == "" | passWordInput.text == "")
        {
            PanelMgr.instance.OpenPanel<Tips>("", "手机号或密码不能为空");
            return;
        }
        RequestSessionKey phoneLogin = new RequestSessionKey();
        phoneLogin.Phone = phoneNumberInput.text;
        phoneLogin.Password = passWordInput.text;
        // The request carries the phone, the password, a fixed client version string and the
        // device value from SDKManager, serialized by LitJson.
        phoneLogin.Version = "1.6.2";
        phoneLogin.Device = SDKManager._instance.GetDevice();
        string JsonMsg = JsonMapper.ToJson(phoneLogin);
        WSManager.instance.Send(JsonMsg);
        Umeng.Analytics.Event("login_password_login");
        // The password is stored as soon as the request goes out, before any server answer
        // arrives; Global.loginType and the loginway key record that this login path was used.
        PlayerPrefs.SetString("password",passWordInput.text);
        Global.loginType = LoginType.Account;
        PlayerPrefs.SetString("loginway", "iphone"); 
    }

    /// <summary>
    /// Fills the inputs from outside this panel; it works only after OnShowing has assigned the
    /// input fields, which are null before that.
    /// </summary>
    public void UpdateAccAndPwd(string acc, string pwd)
    {
        phoneNumberInput.text = acc;
        passWordInput.text = pwd;
    }
    private void OnRegisterBtnClick()
    {  
        PanelMgr.instance.OpenPanel<Register>("");      
    }

    /// <summary>
    /// This uses the same open-socket guard as login; without a connection, only the Tips panel
    /// opens.
    /// </summary>
    public void OnForgetPwdOclick(){
        if(!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
       PanelMgr.instance.OpenPanel<ForgetPwd>("");
    }

     public void OnYinSiBtnClick(){
        if(!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
        // The value written before PrivacyProtocol opens is the only difference from
        // OnUserBtnClick: 1 here, 0 there.
        Global.yinsixieyi = 1;
        PanelMgr.instance.OpenPanel<PrivacyProtocol>("");
    }

    public void OnUserBtnClick(){
        if(!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
        
        Global.yinsixieyi = 0;
        PanelMgr.instance.OpenPanel<PrivacyProtocol>("");
    }

}
