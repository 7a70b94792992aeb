/*
 * Builds the personal profile panel: it locates its widgets under the skin, shows the player's
 * name, ID, balance and avatar, and routes button clicks to other panels through PanelMgr. Start
 * registers OnServerMessage on the shared WSManager socket and asks the server for dividend data,
 * and OnClosed removes that handler. Replies are told apart by their "Whom" field, so one handler
 * fills both the earnings texts and the grade fields. OnShowed compares Global.BunldID with
 * PlayerData.Instance.SbunldCode to decide whether grade and wallet controls are shown, and
 * OnInviteClick makes the same comparison on iPhone.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using BestHTTP.WebSocket;
using Umeng;

public class Personal : PanelBase
{
    /// <summary>
    /// Set in Start rather than in Init or OnShowing.
    /// </summary>
    public static Personal instance;
    private Image playerInfoHeadImg;
    private Text playerNickname;
    private Text UID;
    /// <summary>
    /// Public, unlike the other texts; OnShowing reassigns it from ProfitPanel/Balance each time
    /// the panel is shown.
    /// </summary>
    public Text Balance;  //余额
    private Text SHJNum;
    private Button playerset;
    private Button feedBack;
    private Button inviteBtn;
    private Button helpBtn;

    private Text earnings_YstdayText;
    private Text earnings_TotalText;
    private Text earnings_PointText;

    private Button WalletBtn;
    private Image IOSImage;

    private Button RulesBtn;
    private Transform RulesTrans;
    private Button RulesCloseBtn;

    private Button ProfitBtn,SHEcosystemBtn;

    /// <summary>
    /// Filled only by a GetGradeRightsInfo reply in OnServerMessage; these keep their defaults
    /// until such a reply arrives.
    /// </summary>
    public int myGrade;
    public string myTitle;
    public int myIntergral;
    public string NextTitle;
    public int NextIntegral;
    private Text GradeInfoText;
    private Image GradeImg;
    private Button HeadImgBtn, GradeInfoBtn;

    /// <summary>
    /// Sets only the prefab path and layer; widget lookups wait until OnShowing, when the skin
    /// exists.
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/PersonalPanel";
        layer = PanelLayer.Panel;
    }
    /// <summary>
    /// Every widget reference below comes from a Find on a fixed child path, so renaming a prefab
    /// child breaks this lookup.
    /// </summary>
    public override void OnShowing()
    {

        base.OnShowing();
        Transform traSkin = skin.transform;

        playerInfoHeadImg = traSkin.Find("PlayerInfoObject/HeadImage").GetComponent<Image>();
        playerNickname = traSkin.Find("PlayerInfoObject/NickNameText").GetComponent<Text>();
        UID = traSkin.Find("PlayerInfoObject/UIDText").GetComponent<Text>();
        Balance = traSkin.Find("ProfitPanel/Balance").GetComponent<Text>();
        SHJNum = traSkin.Find("ProfitPanel/SHJNum").GetComponent<Text>();

        playerset = traSkin.Find("OtherPanel/Set").GetComponent<Button>();
        playerset.onClick.AddListener(OnSetBtnClick);

        feedBack = traSkin.Find("OtherPanel/FeedBack").GetComponent<Button>();
        feedBack.onClick.AddListener(OnFeedBackClick);

        inviteBtn = traSkin.Find("OtherPanel/InviteFriend").GetComponent<Button>();
        inviteBtn.onClick.AddListener(OnInviteClick);

        helpBtn = traSkin.Find("OtherPanel/Help").GetComponent<Button>();
        helpBtn.onClick.AddListener(OnHelpBtnClick);
        
        WalletBtn = traSkin.Find("OtherPanel/Wallet").GetComponent<Button>();
        WalletBtn.onClick.AddListener(OnWalletBtnClick);
        IOSImage = traSkin.Find("IOSImage").GetComponent<Image>();


        earnings_YstdayText = traSkin.Find("ProfitPanel/Earnings_Yesday").GetComponent<Text>();
        earnings_TotalText = traSkin.Find("ProfitPanel/Earnings_Total").GetComponent<Text>();
        earnings_PointText = traSkin.Find("ProfitPanel/Earnings_Point").GetComponent<Text>();

        RulesBtn = traSkin.Find("ProfitPanel/Rules").GetComponent<Button>();
        RulesBtn.onClick.AddListener(OnCheckMoneyRulesClick);
        RulesTrans = traSkin.Find("RulesPanel");
        // The close button sits inside the rules panel, so it is looked up under RulesTrans rather
        // than under the skin root.
        RulesCloseBtn = RulesTrans.Find("Image/CloseButton").GetComponent<Button>();
        RulesCloseBtn.onClick.AddListener(OnRulesCloseBtnClick);
        // The profit background and the ecosystem button are wired to the same handler, so both
        // open SHEcosystemManager.
        ProfitBtn = traSkin.Find("ProfitPanel/ProfitBG").GetComponent<Button>();
        ProfitBtn.onClick.AddListener(OnSHEcosystemBtnClick);

        SHEcosystemBtn = traSkin.Find("OtherPanel/SHEcosystem").GetComponent<Button>();
        SHEcosystemBtn.onClick.AddListener(OnSHEcosystemBtnClick);


        GradeInfoText = traSkin.Find("PlayerInfoObject/GradeInfo").GetComponent<Text>();
        GradeImg = GradeInfoText.transform.Find("Image").GetComponent<Image>();
        // The head image carries both an Image and a Button; the Button opens the grade panel, the
        // same as tapping the grade text.
        HeadImgBtn = traSkin.Find("PlayerInfoObject/HeadImage").GetComponent<Button>();
        HeadImgBtn.onClick.AddListener(OnGradeBtnClick);
        GradeInfoBtn = GradeInfoText.GetComponent<Button>();
        GradeInfoBtn.onClick.AddListener(OnGradeBtnClick);

        // Runs after all lookups, because UpdatePlayerInfo writes into the texts and images found
        // above.
        UpdatePlayerInfo(PlayerData.Instance);
    }
    public override void OnShowed()
    {
        base.OnShowed();
        Home.instance.currentPanel = Home.CurentPanel.Person;
        // If the bundle ID is at or below the stored code, grade controls are shown. Otherwise
        // they are hidden only on iPhone, which also hides the wallet; on other platforms that
        // case changes nothing here.
        if (Global.BunldID <= PlayerData.Instance.SbunldCode)
        {
            IOSImage.gameObject.SetActive(false);
            GradeInfoText.gameObject.SetActive(true);
            HeadImgBtn.interactable = true;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            WalletBtn.gameObject.SetActive(false);
            IOSImage.gameObject.SetActive(true);
            GradeInfoText.gameObject.SetActive(false);
            HeadImgBtn.interactable = false;
        }
    }

    /// <summary>
    /// The avatar is read from PlayerData.Instance and not from the data argument; every other
    /// value comes from data.
    /// </summary>
    public void UpdatePlayerInfo(PlayerData data)
    {
        playerNickname.text = data.NickName;
        UID.text = "ID:" + data.UID;
        Balance.text = data.Money.ToString();
        SHJNum.text = data.Shjing.ToString();
        // An avatar string of 6 or more characters goes to SDKManager to load into the head image;
        // shorter or empty strings get the bundled default sprite.
        if (PlayerData.Instance.Avatar.Length >= 6)//当前头像信息长度>=6,储存了微信头像
        {
            SDKManager._instance.SetHeadImg(PlayerData.Instance.Avatar, playerInfoHeadImg);
        }
        else
        {
            playerInfoHeadImg.sprite = Resources.Load("TextureUI/HeadIcon/sh_juese05", typeof(Sprite)) as Sprite;
        }
        // Looks up the wallet button's "Money" child on every call and writes the same data.Money
        // as the Balance text, wrapped in fixed text.
        WalletBtn.transform.Find("Money").GetComponent<Text>().text = "可提现" + data.Money + "元 >";
    }

    /// <summary>
    /// The server's answer to this request is handled by the GetGradeRightsInfo branch of
    /// OnServerMessage.
    /// </summary>
    void GetGradeInfo()
    {
        GetGradeRightsInfo request = new GetGradeRightsInfo();
        WSManager.instance.Send(JsonMapper.ToJson(request));
    }

    void OnGradeBtnClick()
    {
        PanelMgr.instance.OpenPanel<GradeInterestManager>("");
    }

    public void OnSetBtnClick() //设置按钮回调
    {
        //没有连接主城服务器时
        if (WSManager.instance.webSocket.IsOpen == false)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }

        Umeng.Analytics.Event("wode_set");
        PanelMgr.instance.OpenPanel<PlayerInfoPanel>("");
    }

    public void OnFeedBackClick() //反馈按钮回调
    {
        //没有连接主城服务器时
        if (WSManager.instance.webSocket.IsOpen == false)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }

        Umeng.Analytics.Event("wode_lianxiwomen");
        PanelMgr.instance.OpenPanel<FeedBack>("");
    }

    void Start()
    {
        instance = this;

        // Must be paired with the removal in OnClosed, or the handler stays attached to the shared
        // socket after the panel closes.
        WSManager.instance.webSocket.OnMessage += this.OnServerMessage;

        //收益数据请求
        string str = "{\"MessageName\": \"GetDividend\"}";
        WSManager.instance.Send(str);
    }

    public override void OnClosed()
    {
        base.OnClosed();

        WSManager.instance.webSocket.OnMessage -= this.OnServerMessage;
    }

    void OnCheckMoneyRulesClick()
    {
        RulesTrans.gameObject.SetActive(true);
    }

    void OnRulesCloseBtnClick()
    {
        RulesTrans.gameObject.SetActive(false);
    }

    private void OnServerMessage(WebSocket ws, string msg)   //接收到服务器发来的消息
    {
        // Any reply that lacks a true Result is ignored, whatever its Whom value.
        JsonData json = JsonMapper.ToObject(msg);
        if (json != null && ((bool)json["Result"]) == true)
        {
            if (((string)json["Whom"]).ToString() == "GetDividend")//收益数据返回消息
            {
                // When IsComputed is false, yesterday's earnings show a fixed placeholder text
                // instead of a number, while the total and dividend point still update.
                if (((bool)json["IsComputed"]))        //昨天收益是否已经结算
                {
                    earnings_YstdayText.text = json["MyEarnings_Yesterday"].ToString();   //昨日收益
                }
                else
                {
                    earnings_YstdayText.text = "未结算";
                }
                earnings_TotalText.text = json["MyEarnings_Total"].ToString();   //累计收益
                earnings_PointText.text = json["MyDividendPoint"].ToString();   //分红点
            }
            else if (((string)json["Whom"]).ToString() == "GetGradeRightsInfo")//等级信息返回消息
            {
                myGrade = (int)json["Grade"];
                myTitle = json["Title"].ToString();
                myIntergral = (int)json["Integral"];
                NextTitle = json["NextTitle"].ToString();
                NextIntegral = (int)json["NextIntegral"];

                GradeInfoText.text = myTitle;
                // The sprite path joins the grade number onto a prefix, so grade 3 loads
                // "TextureUI/hall/grade3".
                GradeImg.sprite = Resources.Load("TextureUI/hall/grade" +  myGrade, typeof(Sprite)) as Sprite;
            }
        }
    }


    public void OnInviteClick() //分享按钮回调
    {
        //没有连接主城服务器时
        if (WSManager.instance.webSocket.IsOpen == false)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
        Umeng.Analytics.Event("wode_invite");
        // The label is rewritten only when the button is clicked, so before the first click it
        // shows whatever the prefab holds.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // The same bundle comparison as OnShowed: above the stored code on iPhone, the invite
            // button opens the help panel and returns early.
            if (Global.BunldID > PlayerData.Instance.SbunldCode)
            {
                inviteBtn.transform.Find("Button/Text").GetComponent<Text>().text = "帮助";
                PanelMgr.instance.OpenPanel<TalveTroHelper>("");
                return;
            }
            inviteBtn.transform.Find("Button/Text").GetComponent<Text>().text = "我的部落";
        }
        PanelMgr.instance.OpenPanel<SHTribeManager>("");
    }

    public void CloseMyPanel()   //关闭我的面板
    {
        Close();
    }

    public void OnHelpBtnClick()    //帮助按钮回调
    {
        Umeng.Analytics.Event("wode_help");
        PanelMgr.instance.OpenPanel<NewGuideManager>("");
    }

    public void OnWalletBtnClick()   //钱包按钮回调
    {
        //没有连接主城服务器时
        if (WSManager.instance.webSocket.IsOpen == false)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
        // Set before the wallet opens, replacing the Person value that OnShowed assigned.
        Home.instance.currentPanel = Home.CurentPanel.Wallet;
        
        Umeng.Analytics.Event("wode_wallet");
        PanelMgr.instance.OpenPanel<Wallet>("");
    }

    private void OnSHEcosystemBtnClick()
    {
        PanelMgr.instance.OpenPanel<SHEcosystemManager>("");
    }
}
