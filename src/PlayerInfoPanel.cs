/*
 * Shows the player's profile screen. On showing, it looks up each UI node under the loaded skin,
 * wires the button handlers, and fills the texts from the shared PlayerData singleton through
 * UpdatePlayerInfo. Most actions first check that WSManager's WebSocket is open, then open another
 * panel through PanelMgr, such as the binding, password, referrer or update screens. Start sets
 * the static instance and resets ischangepwd. Logging out closes the socket and loads the login
 * scene, while account removal sends a request and clears the stored session key.
 */
using BestHTTP.WebSocket;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;

public class PlayerInfoPanel : PanelBase
{
    /// <summary>
    /// Assigned in Start, so it stays null until Unity has run Start on this panel, and afterwards
    /// refers to the most recently started one.
    /// </summary>
    public static PlayerInfoPanel instance;

    private Button backBtn;

    private Image headImage;       //头像
    private Image headBGButton;
    private Text nickName;            //玩家昵称
    private Image nickNameBGButton;
    public Text iphoneNum;            //手机号
    private Button iphoneBGButton;
    private Button passwordButton;    //密码

    private Text invitecode;          //邀请码，暂时用不到
    private Button RealNameBtn;
    private Text RealName;            //实名认证
    private Button AlipayBtn;
    private Text Alipay;              //支付宝认证
    private Button WechatBtn;
    public Text WechatText;
    private Button InviterCode;
    public Text InviterText;
    private Button outButton;         //退出按钮
    
    private Button UpdateVersion;
    private Text VersionText;
    private Transform VersionTips;
    private Text CuntentVersionText;

    /// <summary>
    /// Set to true only in OnPwdBtnClick, just before the password panel opens, and reset to false
    /// in Start.
    /// </summary>
    public bool ischangepwd;
    private Button AboutUS;
    private Image AboutTips;
    private Button AccountAQBtn;
    private Button CleanAccount;

    private Transform cleanaccountTran;
    private Button CleanAccountOKBtn;
    private Button CleanCloseBtn;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/PlayerInfoPanel";
        //皮肤打开后的层级
        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();

        // Every Find path must match the prefab hierarchy: a renamed node makes Find return null,
        // and the GetComponent call on it then throws.
        Transform skinTrans = skin.transform;
        //查找节点
        backBtn = skinTrans.Find("TOPImage/Back").GetComponent<Button>();
        backBtn.onClick.AddListener(OnBackOnClick);

        headImage = skinTrans.Find("HeadImage/HeadImage").GetComponent<Image>();
        headBGButton = skinTrans.Find("HeadImage").GetComponent<Image>();
        nickName = skinTrans.Find("NickName/nickname").GetComponent<Text>();
        nickNameBGButton = skinTrans.Find("NickName").GetComponent<Image>();
        iphoneNum = skinTrans.Find("IphoneNum/num").GetComponent<Text>();
        iphoneBGButton = skinTrans.Find("IphoneNum").GetComponent<Button>();
        iphoneBGButton.onClick.AddListener(OnSetPhoneNumBtnClick);
        passwordButton = skinTrans.Find("Password").GetComponent<Button>();
        passwordButton.onClick.AddListener(OnPwdBtnClick);

        RealNameBtn = skinTrans.Find("Name").GetComponent<Button>();
        RealName = skinTrans.Find("Name/Name").GetComponent<Text>();
        AlipayBtn = skinTrans.Find("Alipay").GetComponent<Button>();
        Alipay = skinTrans.Find("Alipay/Alipay").GetComponent<Text>();

        InviterCode = skinTrans.Find("InviterCode").GetComponent<Button>();
        InviterText = skinTrans.Find("InviterCode/Code").GetComponent<Text>();
        InviterCode.onClick.AddListener(OnOpenRefcodeBtnClick);
        invitecode = skinTrans.Find("InviteCode/invitecode").GetComponent<Text>();

        UpdateVersion = skinTrans.Find("UpdateVersion").GetComponent<Button>();
        UpdateVersion.onClick.AddListener(OnUpdateVersionBtnClick);
        VersionText = skinTrans.Find("UpdateVersion/Code").GetComponent<Text>();
        VersionTips = skinTrans.Find("UpdateVersion/Tips").transform;
        CuntentVersionText = skinTrans.Find("VersionText").GetComponent<Text>();

        AccountAQBtn = skinTrans.Find("AccountAQ").GetComponent<Button>();
        AccountAQBtn.onClick.AddListener(OnAccountAQBtnClick);

        AboutUS = skinTrans.Find("AboutUs").GetComponent<Button>();
        AboutUS.onClick.AddListener(OnAboutUSBtnClick);
        AboutTips = skinTrans.Find("AboutUs/Tips").GetComponent<Image>();

        outButton = skinTrans.Find("OutButton").GetComponent<Button>();
        outButton.onClick.AddListener(OnOutBtnClick);

        // The prefab node is spelled "CleanAcount" while the child panel below is
        // "CleanAccountPanel"; each path must keep its own spelling.
        CleanAccount = skinTrans.Find("CleanAcount").GetComponent<Button>();
        CleanAccount.onClick.AddListener(OnCleanAccountBtnClick);
        cleanaccountTran = skinTrans.Find("CleanAccountPanel").transform;

        CleanAccountOKBtn = cleanaccountTran.Find("Image/OKButton").GetComponent<Button>();
        CleanAccountOKBtn.onClick.AddListener(OnCleanAccountOKClick);
        CleanCloseBtn = cleanaccountTran.Find("Image/Close").GetComponent<Button>();
        CleanCloseBtn.onClick.AddListener(OnCloseCleanBtnClick);

        WechatBtn = skinTrans.Find("Wechat").GetComponent<Button>();
        WechatBtn.onClick.AddListener(OnSetWechatBtnClick);
        WechatText = skinTrans.Find("Wechat/num").GetComponent<Text>();

        // Runs last, after every field above is assigned, because UpdatePlayerInfo writes into
        // those texts and images.
        UpdatePlayerInfo(PlayerData.Instance);
        
    }
    private void Start()
    {
        instance = this;
        ischangepwd = false;
    }

    /// <summary>
    /// 设置密码
    /// </summary>
    public void OnPwdBtnClick()
    {
        // Actions that need the server check IsOpen first; with a closed socket they show a tip
        // asking to restart and stop there.
        if (!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }

        // An empty PhoneNum counts as no phone bound, and without one no password can be set.
        if (PlayerData.Instance.PhoneNum == "")
        {
            PanelMgr.instance.OpenPanel<Tips>("", "您还未绑定手机号，无法设置密码");
            return;
        }

        // The flag is raised before ForgetPwd opens, so anything reading ischangepwd while that
        // panel sets itself up already sees true.
        ischangepwd = true;
        PanelMgr.instance.OpenPanel<ForgetPwd>("");
    }


    /// <summary>
    /// 退出账户到登录界面
    /// </summary>
    public void OnOutBtnClick()
    {
        // The socket is closed before the scene switch, and IsChangeAcount together with the
        // "loginway" preference record that the user chose to change accounts.
        WSManager.instance.Close();
        
        PlayerData.Instance.IsChangeAcount = true;

        PlayerPrefs.SetString("loginway", "change");

        // Records which scene the login scene was entered from.
        Global.lastSceneName = "HomeScene";
        SceneManager.LoadScene("LoginScene");
    }
    //返回按钮
    public void OnBackOnClick()
    {
        Close();
    }


    private void OnAccountAQBtnClick()
    {
        PanelMgr.instance.OpenPanel<AccountAQManager>("");
    }

    /// <summary>
    /// 玩家绑定手机号
    /// </summary>
    public void OnSetPhoneNumBtnClick()
    {
        if (!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }

        // Binding is only offered while no phone is bound; with a number already set, the click
        // does nothing and shows no tip.
        if (PlayerData.Instance.PhoneNum != "")
        {
            return;
        }

        PanelMgr.instance.OpenPanel<Binding>("");
    }

    /// <summary>
    /// 绑定邀请人
    /// </summary>
    public void OnOpenRefcodeBtnClick()
    {
        if (!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }

        // A RefUID of 0 means no inviter is bound; any other value blocks a second binding with a
        // tip.
        if (PlayerData.Instance.RefUID != 0)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "已绑定过邀请人，无需再绑定");
            return;
        }

        PanelMgr.instance.OpenPanel<BindingRefCode>("");
    }



    /// <summary>
    /// Name, phone and WeChat come from the data argument, but the avatar and build code are read
    /// from PlayerData.Instance, so passing a different object changes only the texts. Empty phone
    /// and WeChat strings show placeholder text instead.
    /// </summary>
    public void UpdatePlayerInfo(PlayerData data)
    {
        Resources.Load<SpriteAtlas>("Hall");

        nickName.text = data.NickName;

        if (data.PhoneNum == "")
        {
            iphoneNum.text = "未绑定";
        }
        else
        {
            iphoneNum.text = data.PhoneNum;
        }

        if (data.WeChat == "")
        {
            WechatText.text = "未设置";
        }
        else
        {
            WechatText.text = data.WeChat;
        }

        // An avatar string of at least six characters is handed to SDKManager to load into
        // headImage; a shorter or empty string falls back to a bundled sprite from Resources.
        if (PlayerData.Instance.Avatar.Length >= 6)
        {
            SDKManager._instance.SetHeadImg(PlayerData.Instance.Avatar, headImage);
        }
        else
        {
            headImage.sprite = Resources.Load("TextureUI/HeadIcon/sh_juese05", typeof(Sprite)) as Sprite;
        }

        CuntentVersionText.text = "当前版本号：1.6.2";

        // Compares the local Global.BunldID with SbunldCode from player data. For example, local
        // 10 and server 12 take the first branch: the removal button shows only on the two listed
        // channels and the about tip is hidden. Equal values hide the removal button and leave
        // AboutTips as it was. A higher local value shows the tip.
        if(Global.BunldID < PlayerData.Instance.SbunldCode)
        {
            if(Global.appchannel == AppChannel.HuaWei || Global.appchannel == AppChannel.OPPO)
            {
                CleanAccount.transform.gameObject.SetActive(true);
            }
            else
            {
                CleanAccount.transform.gameObject.SetActive(false);
            }

            AboutTips.gameObject.SetActive(false);
        }
        else if(Global.BunldID == PlayerData.Instance.SbunldCode)
        {
            CleanAccount.transform.gameObject.SetActive(false);
        }
        else
        {
            AboutTips.gameObject.SetActive(true);
            CleanAccount.transform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Uses the same comparison as UpdatePlayerInfo: only a local build number below SbunldCode
    /// opens the update panel, and an equal or higher one shows an up-to-date tip.
    /// </summary>
    public void OnUpdateVersionBtnClick()
    {
        if(Global.BunldID < PlayerData.Instance.SbunldCode)
        {
            PanelMgr.instance.OpenPanel<UpdateVersion>("");
        }
        else
        {
            PanelMgr.instance.OpenPanel<ShowTips>("", "已是最新版本");
        }
    }

    public void OnSetWechatBtnClick()
    {
        PanelMgr.instance.OpenPanel<SetWechatManager>("");
    }

    public void OnAboutUSBtnClick()
    {
        PanelMgr.instance.OpenPanel<AboutUS>("");
    }

    /// <summary>
    /// Only shows the confirmation box; nothing is sent until its OK button is pressed.
    /// </summary>
    public void OnCleanAccountBtnClick()
    {
        cleanaccountTran.gameObject.SetActive(true);
    }

    /// <summary>
    /// Sends a LogoutAccount message serialized with LitJson, then deletes the saved "SessionKey"
    /// preference and clears Global.sessionKey. It does not wait for a reply or hide the
    /// confirmation box.
    /// </summary>
    public void OnCleanAccountOKClick()
    {
        LogoutAccount logout = new LogoutAccount();

        string msg = JsonMapper.ToJson(logout);
        WSManager.instance.Send(msg);

        PlayerPrefs.DeleteKey("SessionKey");
        Global.sessionKey = "";
    }

    /// <summary>
    /// Hides the confirmation box without sending anything.
    /// </summary>
    public void OnCloseCleanBtnClick()
    {
        cleanaccountTran.gameObject.SetActive(false);
    }
}
