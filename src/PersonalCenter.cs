/*
 * Drives the personal-center panel: OnShowing finds the child widgets and wires their click
 * handlers, OnShowed adjusts the layout by platform and bundle code and asks for carousel data,
 * and Start subscribes to the shared WebSocket and asks for profit figures. Requests go out as
 * LitJson-serialized objects through WSManager. Replies arrive later in OnServerMessage, which
 * dispatches on the reply's Whom field to fill the profit texts, store profit data on PlayerData,
 * or rebuild the carousel list. The carousel uses two RawImages whose roles swap on each slide:
 * mainImg is the visible one, otherImg receives the next picture, and currentIndex selects the
 * entry in PlayerData.Instance.UIInfoList. Carousel taps open an in-app panel or an external
 * promotion link, while bottom-menu taps change Global.goodmenutype and refresh the menu icons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using DG.Tweening;

using BestHTTP.WebSocket;
using LitJson;

/// <summary>
/// PanelBase subclass whose Init, OnShowing, OnShowed and OnClosed overrides are the lifecycle
/// hooks used below.
/// </summary>
public class PersonalCenter : PanelBase
{
    #region Test


    #region GeneralPlayerData

    /// <summary>
    /// Start sets this to the running panel so other code can reach it, for example to write
    /// Balance. A later instance's Start overwrites it.
    /// </summary>
    public static PersonalCenter instance;

    private Transform mainTran;
    private Transform mainTranparent;
    private Image playerInfoHeadImg;
    private Text playerNickname;
    private Text UID;
    /// <summary>
    /// Public so code outside this panel can write the remaining-money text. OnServerMessage fills
    /// it from GetPersonalCenterInfo replies with two decimals.
    /// </summary>
    public Text Balance;
    private Text SHJNum;
    private Text earnings_TodayText;
    private Text earnings_ThismonthText;
    private Text earnings_TotalText;
    private Button CheckDetailBtn;
    private Button playerset;
    private Button MessageBtn;

    //首次使用按钮
    private Transform FirstEnterTran;
    private Button MyOrderBtn;   
    private Button MyTribeBtn;
    private Button inviteBtn;
    private Button WalletBtn;

    //其他选项
    private Transform OtherTran;
    private Button SHEcosystemBtn;
    private Button WorkCenterBtn;
    private Button InviteTaskBtn;
    private Button SHForestBtn;
    private Button SignBtn;
    private Button feedBack;   
    private Button helpBtn;
    private Button NewGruideBtn;
    private Button ContactUsBtn;
    private Button AccountSecurityBtn;
    private Button GoodsOrdersBtn;//购物订单按钮

    private Image IOSImage;

    private Button RulesBtn;
    private Transform RulesTrans;
    private Button RulesCloseBtn;
    private Button ProfitBtn;

    //会员等级相关
    public int myGrade;
    public string myTitle;
    public int myIntergral;
    public string NextTitle;
    public int NextIntegral;

    private Text GradeInfoText;
    private Image GradeImg;
    private Button HeadImgBtn;
    private Button GradeInfoBtn;
    private Button GradeCenterBtn;//会员中心按钮

    private Transform MenuParent;
    private Button HomeBtn;
    private Button SHSJBtn;
   
    #endregion

    //转盘UI部分
    private Transform RotaryTran;
    private GameObject rotaryItem;
    //两个图片
    private RawImage Rotary_1;
    /// <summary>
    /// Rotary_1 and Rotary_2 are the only two carousel slides, reused for any number of entries.
    /// Start gives them their first roles as mainImg and otherImg, and ScrollRotary swaps those
    /// roles on every slide.
    /// </summary>
    private RawImage Rotary_2;
   //主图片
    private RawImage mainImg;
    //小图片
    private RawImage otherImg;
    //中间图片
    private RawImage tempImg;
    //当前的id
    //初始值
    private int currentIndex;
    bool isCanClick = true;

    #region  Internal_API

    /// <summary>
    /// Only records the prefab path and panel layer. Widget lookup happens later in OnShowing, once
    /// skin exists.
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);

        skinPath = "Prefabs/PersonaCenterlPanel";

        layer = PanelLayer.Panel;
    }

    /// <summary>
    /// Binds every widget field and click handler, then fills the header from PlayerData.Instance.
    /// UpdatePlayerInfo uses GradeInfoText and GradeImg, so it has to run after their lookups
    /// further down.
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();

        // Every lookup below is a path relative to the skin. Transform.Find returns null for a
        // missing child, so a renamed prefab node makes the chained GetComponent call throw.
        Transform skinTran = skin.transform;
        mainTran = skinTran.Find("Scroll View");
        mainTranparent = mainTran.Find("Viewport/Content");
        //输入objectName，获取gameObject
        playerInfoHeadImg = mainTranparent.Find("PlayerInfoObject/HeadImage").GetComponent<Image>();
        playerNickname = mainTranparent.Find("PlayerInfoObject/NickNameText").GetComponent<Text>();
        UID = mainTranparent.Find("PlayerInfoObject/UIDText").GetComponent<Text>();
        Balance = mainTranparent.Find("ProfitPanel/Balance").GetComponent<Text>();

        earnings_TodayText = mainTranparent.Find("ProfitPanel/Earnings_Today").GetComponent<Text>();
        earnings_ThismonthText = mainTranparent.Find("ProfitPanel/Earnings_ThisMonth").GetComponent<Text>();
        earnings_TotalText = mainTranparent.Find("ProfitPanel/Earnings_Total").GetComponent<Text>();

        CheckDetailBtn = mainTranparent.Find("ProfitPanel/CheckInfos").GetComponent<Button>();
        CheckDetailBtn.onClick.AddListener(OnCheckDetailInfoBtnClick);

        FirstEnterTran = mainTranparent.Find("FirstEnter");

        MyOrderBtn = FirstEnterTran.Find("Order").GetComponent<Button>();
        MyOrderBtn.onClick.AddListener(OnMyOrderBtnClick);

        MyTribeBtn = FirstEnterTran.Find("Tribe").GetComponent<Button>();
        MyTribeBtn.onClick.AddListener(OnMyTribeBtnClick);

        inviteBtn = FirstEnterTran.Find("AddFriend").GetComponent<Button>();
        inviteBtn.onClick.AddListener(OnInviteClick);

        WalletBtn = FirstEnterTran.Find("Wallet").GetComponent<Button>();
        WalletBtn.onClick.AddListener(OnWalletBtnClick); 

        //Other部分的按钮
        OtherTran = mainTranparent.Find("OtherPanel");
        SHEcosystemBtn = OtherTran.Find("SHEcosystem").GetComponent<Button>();
        SHEcosystemBtn.onClick.AddListener(OnSHEcosystemBtnClick);

        WorkCenterBtn = OtherTran.Find("WorkCenter").GetComponent<Button>();
        WorkCenterBtn.onClick.AddListener(OnWorkCenterBtnClick);

        InviteTaskBtn = OtherTran.Find("AddTask").GetComponent<Button>();
        InviteTaskBtn.onClick.AddListener(OnAddTaskBtnClick);

        SHForestBtn = OtherTran.Find("SHForest").GetComponent<Button>();
        SHForestBtn.onClick.AddListener(OnForestBtnClick);

        SignBtn = OtherTran.Find("Sign").GetComponent<Button>();
        SignBtn.onClick.AddListener(OnSignBtnClick);

        feedBack = OtherTran.Find("OnlineService").GetComponent<Button>();
        feedBack.onClick.AddListener(OnFeedBackClick);

        helpBtn = OtherTran.Find("Commonproblem").GetComponent<Button>();
        helpBtn.onClick.AddListener(OnHelpBtnClick);

        NewGruideBtn = OtherTran.Find("NewGruide").GetComponent<Button>();
        NewGruideBtn.onClick.AddListener(OnNewGruideBtnClick);

        AccountSecurityBtn = OtherTran.Find("AccountSecurity").GetComponent<Button>();
        AccountSecurityBtn.onClick.AddListener(OnAccountAQBtnClick);

        playerset = OtherTran.Find("Set").GetComponent<Button>();
        playerset.onClick.AddListener(OnSetBtnClick);

        // IOSImage sits directly under the skin, outside the scroll content. OnShowed is what
        // shows or hides it.
        IOSImage = skinTran.Find("IOSImage").GetComponent<Image>();

        RulesBtn = mainTranparent.Find("ProfitPanel/Balance/gzButton").GetComponent<Button>();
        RulesBtn.onClick.AddListener(OnCheckMoneyRulesClick);

        // RulesPanel is toggled only by the rules button and its close button.
        RulesTrans = skinTran.Find("RulesPanel");
        RulesCloseBtn = RulesTrans.Find("Image/CloseButton").GetComponent<Button>();
        RulesCloseBtn.onClick.AddListener(OnRulesCloseBtnClick);

        //转盘部分
        RotaryTran = mainTranparent.Find("Rotary/Scroll View/Viewport/Content");
        Rotary_1 = RotaryTran.Find("R_1").GetComponent<RawImage>();
        Rotary_2 = RotaryTran.Find("R_2").GetComponent<RawImage>();

        GradeInfoText = mainTranparent.Find("PlayerInfoObject/GradeInfo").GetComponent<Text>();
        GradeImg=GradeInfoText.transform.Find("Image").GetComponent<Image>();
        // The head image, the grade text and the grade-center button all open the same grade
        // panel.
        HeadImgBtn= mainTranparent.Find("PlayerInfoObject/HeadImage").GetComponent<Button>();
        HeadImgBtn.onClick.AddListener(OnGradeBtnClick);
        GradeInfoBtn= GradeInfoText.GetComponent<Button>();
        GradeInfoBtn.onClick.AddListener(OnGradeBtnClick);
        GradeCenterBtn = mainTranparent.Find("GradeInfo/Button").GetComponent<Button>();
        GradeCenterBtn.onClick.AddListener(OnGradeBtnClick);

        // Bottom-menu buttons. Their icons are swapped by UpdateBottomMenuStatic according to
        // Global.goodmenutype.
        MenuParent = skinTran.Find("MenuControlObject/MenuBottomObject");
        HomeBtn = MenuParent.Find("HallButton").GetComponent<Button>();
        HomeBtn.onClick.AddListener(OnGoodsMainClick);
        SHSJBtn = MenuParent.Find("SHButton").GetComponent<Button>();
        SHSJBtn.onClick.AddListener(OnTalveTroBtnClick);

        GoodsOrdersBtn = MenuParent.Find("MYButton").GetComponent<Button>();
        GoodsOrdersBtn.onClick.AddListener(OnGoodsOrdersClick);

        //更新玩家信息
        UpdatePlayerInfo(PlayerData.Instance);
    }

    public override void OnShowed()
    {
        base.OnShowed();
        
        // Marks this panel as current on the shared main manager before the platform checks below
        // run.
        SHLiveMainManager.instance.currentPanel = SHLiveMainManager.CurentPanel.Person;

        // A bundle code at or above Global.BunldID shows the grade text and enables the head
        // button. Below it, only an iPhone build changes the layout: it hides the wallet button
        // and grade text and shows IOSImage. Other platforms below the threshold keep whatever
        // state the widgets already had.
        if(PlayerData.Instance.SbunldCode >= Global.BunldID)
        {
            IOSImage.gameObject.SetActive(false);
            GradeInfoText.gameObject.SetActive(true);
            HeadImgBtn.interactable = true;
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            WalletBtn.gameObject.SetActive(false);

            IOSImage.gameObject.SetActive(true);
            GradeInfoText.gameObject.SetActive(false);
            HeadImgBtn.interactable = false;
        }

        //更新转盘展示
        GetWheelUIInfo();
    }
    #endregion

    /// <summary>
    /// Sets the static instance, subscribes to socket messages, applies a scroll inset, requests
    /// profit data and gives the carousel its first slide roles.
    /// </summary>
    private void Start()
    {
        instance = this;

            // Every socket message now reaches OnServerMessage, which filters by Whom. OnClosed
            // removes this same handler.
            WSManager.instance.webSocket.OnMessage += OnServerMessage;
         
          
      
        //取消锚点
        SDKManager._instance.SetCancesScrosHeight(mainTran.transform, 0, 150);

        // The reply is handled in OnServerMessage under GetPersonalCenterInfo.
        GetPersonCenterFitInfo();

        //初始时
        currentIndex =0;
        // mainImg and otherImg are first assigned here. The carousel code in OnServerMessage,
        // UpdateRotatyShowInfo and ScrollRotary reads and swaps them.
        mainImg = Rotary_1;
        otherImg = Rotary_2;
    }

    //更新界面基础信息
    public void UpdatePlayerInfo(PlayerData data)
    {
        // The nickname and UID come from the data argument, while the avatar and grade read
        // PlayerData.Instance directly. The grade text is also moved right by 60 units per
        // nickname character: a 4-character name adds 240 to its x position.
        playerNickname.text = data.NickName;
        UID.text = "邀请ID:" + data.UID;

        //跳转到用户名末尾
        GradeInfoText.transform.localPosition += new Vector3(data.NickName.Length * 60, 0, 0);
        //更新头像
        if (PlayerData.Instance.Avatar.Length >= 6)
        {
            // Avatar strings of length 6 or more go to SDKManager.SetHeadImg to be loaded into the
            // head image. Shorter ones, including an empty string, fall back to a bundled default
            // sprite.
            SDKManager._instance.SetHeadImg(PlayerData.Instance.Avatar, playerInfoHeadImg);
        }
        else
        {
            playerInfoHeadImg.sprite = Resources.Load("TextureUI/HeadIcon/sh_juese05", typeof(Sprite)) as Sprite;
        }

        //更新等级信息
        GradeInfoText.text= PlayerData.Instance.userGradeInfo.Title;
        // The grade number is appended to the resource path, so grade 3 loads
        // TextureUI/hall/grade3. If that sprite is missing, the as-cast yields null.
        GradeImg.sprite = Resources.Load("TextureUI/hall/grade"+ PlayerData.Instance.userGradeInfo.Grade, typeof(Sprite)) as Sprite;
    }

    //请求主页轮播图信息
    public void GetWheelUIInfo()
    {
        // The reply comes back as GetUIInfoToClient in OnServerMessage, which replaces the
        // carousel list and restarts the display at entry 0.
        GetUIInfoToClient req = new GetUIInfoToClient();

        string sddd= JsonMapper.ToJson(req);

        WSManager.instance.Send(sddd);
      
    }

    void GetPersonCenterFitInfo()
    {
        // The reply's eight money fields are parsed in OnServerMessage into
        // PlayerData.Instance.PersonCentProfitinfo.
        GetPersonalCenterInfo req = new GetPersonalCenterInfo();

        WSManager.instance.Send(JsonMapper.ToJson(req));
    }

    //打开用户消费详细信息界面
    void OnCheckDetailInfoBtnClick()
    {
        PanelMgr.instance.OpenPanel<JDGuideProfitDetailManger>("");
        Umeng.Analytics.Event("shhw_check_profit");
    }

    void GetGradeInfo()
    {
        // OnServerMessage here has no branch for the reply to this request.
        GetGradeRightsInfo req = new GetGradeRightsInfo();
        WSManager.instance.Send(JsonMapper.ToJson(req));
    }

    void OnGradeBtnClick()
    {
        PanelMgr.instance.OpenPanel<GradeInterestManager>("");
    }

    void GetPosterList()//获取服务端返回的所有商品数据         
    {
        GetPosterConfig posterConfig = new GetPosterConfig();
        WSManager.instance.Send(JsonMapper.ToJson(posterConfig));
    }

    void OnGoodsMainClick()
    {
        // A repeat tap while home is already selected returns early, so it neither closes the
        // panel nor reloads icons. Otherwise the panel closes, the state switches to home and the
        // icons refresh.
        if(Global.goodmenutype== GoodMenuType.home)
        {
            return;
        }
        Close();

        Global.goodmenutype = GoodMenuType.home;
        UpdateBottomMenuStatic();
    }

    void OnGoodsOrdersClick()
    {
        // Only switches the state and opens the order panel. Unlike the home button, it leaves
        // this panel open and does not call UpdateBottomMenuStatic.
        if (Global.goodmenutype == GoodMenuType.persen)
        {
            return;
        }
        Global.goodmenutype = GoodMenuType.persen;
        PanelMgr.instance.OpenPanel<GoodGruideOrderManager>("");
    }

    void OnTalveTroBtnClick()
    {
        // On Android the location-permission check replaces direct entry. On iPhone the same
        // happens below Global.BunldID. At or above that value, and on any other platform, the
        // scene is entered at once.
        if (Application.platform == RuntimePlatform.Android)
        {
            SDKManager._instance.CheckLocationPermission();
        }
        else if(Application.platform== RuntimePlatform.IPhonePlayer)
        {
            //IOS 制度版本判断
            if (PlayerData.Instance.SbunldCode < Global.BunldID)
            {
                SDKManager._instance.CheckLocationPermission();
            }
            else
            {
                EnterTalveTroScene();
            }
        }
        else
        {
            EnterTalveTroScene();
        }
       
        //判断是否进去过山海世界
        if (PlayerData.Instance.PlayerFirstInfo.TalveTroScene == 0)
        {
            // This request is sent whichever entry branch ran above, as long as the player's
            // TalveTroScene first-visit flag is still 0.
            GetGuidanceInfo req = new GetGuidanceInfo();
            string str = JsonMapper.ToJson(req);
            WSManager.instance.Send(str);
        }
    }

    public void EnterTalveTroScene()
    {
        // With the socket closed, a tip panel is shown and nothing is sent or loaded.
        if (!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
        Umeng.Analytics.Event("homescene_talvetroshijie");
        // The three config requests go out before the scene switch. OnServerMessage in this panel
        // has no branch for their replies.
        GetDogsConfig req = new GetDogsConfig();
        string str = JsonMapper.ToJson(req);
        WSManager.instance.Send(str);
        GetGoodsConfig info = new GetGoodsConfig();
        var str2 = JsonMapper.ToJson(info);
        WSManager.instance.Send(str2);

        GetDebrisConfig dis = new GetDebrisConfig();
        string str3 = JsonMapper.ToJson(dis);
        WSManager.instance.Send(str3);

        UpdateBottomMenuStatic();

        //进入山海世界
        if (Application.platform == RuntimePlatform.Android)
        {
            // Build mode picks QuanSheScene on every platform. Otherwise iPhone uses
            // TalveTroScene2 and all other platforms use TalveTroScene.
            if (Global.Smode == ScenceMode.build)
            {
                Global.nextSceneName = "QuanSheScene";
            }
            else
            {
                Global.nextSceneName = "TalveTroScene";
            }
                
        }
        else if(Application.platform== RuntimePlatform.IPhonePlayer)
        {
            if (Global.Smode == ScenceMode.build)
            {
                Global.nextSceneName = "QuanSheScene";
            }
            else
            {
                Global.nextSceneName = "TalveTroScene2";
            }
        }
        else
        {
            if (Global.Smode == ScenceMode.build)
            {
                Global.nextSceneName = "QuanSheScene";
            }
            else
            {
                Global.nextSceneName = "TalveTroScene";
            }
        }
        // Both scene names are written to Global before LoadingScene is loaded, so they are
        // already set when that scene starts.
        Global.lastSceneName = "HomeScene";
        UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingScene");
    }

    //修改设置
    public void OnSetBtnClick()
    {
        // Like the other socket-dependent buttons, it shows the tip and returns without logging
        // analytics when the connection is closed.
        if (!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
        Umeng.Analytics.Event("wode_set");
        PanelMgr.instance.OpenPanel<PlayerInfoPanel>("");
    }

    //反馈
    public void OnFeedBackClick()
    {
        if (!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
        Umeng.Analytics.Event("wode_lianxiwomen");
        PanelMgr.instance.OpenPanel<FeedBack>("");
    }

    public override void OnClosed()
    {
        base.OnClosed();

        // Pairs with the subscription in Start, so a closed panel stops receiving socket messages.
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    void OnMyOrderBtnClick()
    {
        PanelMgr.instance.OpenPanel<GoodGruideOrderManager>("");
    }

    //查看账号收益规则
    void OnCheckMoneyRulesClick()
    {
        RulesTrans.gameObject.SetActive(true);
    }
    //关闭账号收益规则
    void OnRulesCloseBtnClick()
    {
        RulesTrans.gameObject.SetActive(false);
    }

    #region net_message
    //处理后台返回信息
    void OnServerMessage(WebSocket ws, string msg)
    {
        // Every socket message passes through here. A null parse result is ignored, and only
        // replies whose Result is true are dispatched by their Whom string. LitJson's indexer and
        // bool cast throw on a missing key or a non-boolean Result, so such a message stops this
        // handler with an exception.
        JsonData jd = JsonMapper.ToObject(msg);
        if (jd == null) return;

        if ((bool)jd["Result"])
        {
            // When IsComputed is false, the today slot shows a pending text instead of the
            // yesterday figure. The month and total slots are set either way, straight from the
            // raw JSON with no number formatting.
            if (jd["Whom"].ToString() == "GetDividend")
            {
                //前一日预估金额
                if ((bool)jd["IsComputed"])
                {
                    earnings_TodayText.text = jd["MyEarnings_Yesterday"].ToString();

                }
                else
                {
                    earnings_TodayText.text = "未结算";
                }
                //本月佣金预估金额
                earnings_ThismonthText.text = jd["MyEarnings_Total"].ToString();
                //累计预估金额
                earnings_TotalText.text = jd["MyDividendPoint"].ToString();
              
            }
            else if (jd["Whom"].ToString() == "GetPersonalCenterInfo")
            {
                // Each field goes through float.Parse on its string form, so a missing or
                // non-numeric value throws and nothing below runs. The whole object is stored on
                // PlayerData before the four visible texts are set.
                PlayerProfitInfo info = new PlayerProfitInfo();
                 info.RemainingMoney= float.Parse(jd["RemainingMoney"].ToString());
                info.TodayWillGetMoney = float.Parse(jd["TodayWillGetMoney"].ToString());
                info.ThisMonthWillGetMoney = float.Parse(jd["ThisMonthWillGetMoney"].ToString());
                info.TotalWillGetMoney = float.Parse(jd["TotalWillGetMoney"].ToString());
                info.TotalPlatformMoney = float.Parse(jd["TotalPlatformMoney"].ToString());
                info.ClearedRewardMoney = float.Parse(jd["ClearedRewardMoney"].ToString());
                info.UnClearedRewardMoney = float.Parse(jd["UnClearedRewardMoney"].ToString());
                info.ShoppingGuideTotalWillGetMoney= float.Parse(jd["ShoppingGuideTotalWillGetMoney"].ToString());

                PlayerData.Instance.PersonCentProfitinfo = info; 

                // Format 0.00 gives exactly two decimals: 12.5 shows as 12.50 and 3 as 3.00.
                Balance.text = info.RemainingMoney.ToString("0.00");
                earnings_TodayText.text = info.TodayWillGetMoney.ToString("0.00");
                earnings_ThismonthText.text = info.ThisMonthWillGetMoney.ToString("0.00");
                earnings_TotalText.text = info.TotalWillGetMoney.ToString("0.00");

            }
            else if (jd["Whom"].ToString() == "GetUIInfoToClient")
            {
               //root
                JsonData info = jd["Infos"];  //获取列表
                // The list is replaced before the array check. A reply whose Infos is not an
                // array, or is an empty array, therefore leaves an empty list and no carousel
                // update.
                PlayerData.Instance.UIInfoList = new List<UIInfoToClient>();
                if (info.IsArray)
                {
                    if (info.Count < 1) return;

                    for (int i = 0; i < info.Count; i++)
                    {
                        UIInfoToClient suiji = ResolveMsgTools.Instance.ResovleUIInfoConfig(info[i]);
                        PlayerData.Instance.UIInfoList.Add(suiji);
                    }
                    #region 展示更新
                    // Entry 0 is put into mainImg through SetHeadImg, then UpdateRotatyShowInfo
                    // fetches it again through the download path and preloads the next entry. The
                    // auto-scroll timer starts only when there are at least two entries.
                    currentIndex = 0;

                    //加载第一张图片
                    SDKManager._instance.SetHeadImg(PlayerData.Instance.UIInfoList[0].PictureUrl, mainImg);
                    
                    UpdateRotatyShowInfo(currentIndex);
                    if (PlayerData.Instance.UIInfoList.Count > 1)
                    {
                        StartCoroutine(RotatyTimer());
                    }

                   

                    #endregion



                }
            }
            
        }
    }



    /// <summary>
    /// 更新转盘显示信息
    /// </summary>
    void UpdateRotatyShowInfo(int currentID)
    {
        // The file name is the last '/' segment of the picture URL, so a URL ending in img/a.png
        // gives a.png. Pictures are stored under persistentDataPath/ConfigPicture. The entry is
        // picked with currentIndex rather than currentID; every caller passes currentIndex, so the
        // two are equal.
        List<string> stringlist = new List<string>();
         stringlist = PlayerData.Instance.UIInfoList[currentIndex].PictureUrl.Split('/').ToList();

        string fileName = stringlist[stringlist.Count-1];
        string pathdir = Application.persistentDataPath + "/ConfigPicture";

        //下载中间图片
        SDKManager._instance.DownloadManagerImg(PlayerData.Instance.UIInfoList[currentIndex].PictureUrl
            , pathdir, fileName, mainImg);



        // The next picture is preloaded into otherImg only when there are more than two entries.
        // The next index is currentIndex+1, wrapping to 0 at the last entry: with 4 entries, index
        // 3 preloads entry 0. With exactly two entries nothing is preloaded here, and the
        // off-screen slide keeps the picture it last showed.
        if (PlayerData.Instance.UIInfoList.Count > 2)
        {
          
            if (currentID< PlayerData.Instance.UIInfoList.Count - 1)
            {
                List<string> stringlistother = new List<string>();
                stringlistother = PlayerData.Instance.UIInfoList[currentIndex+1].PictureUrl.Split('/').ToList();

                string fileNameother = stringlistother[stringlistother.Count - 1];
                string pathdirother = Application.persistentDataPath + "/ConfigPicture";

                //下载中间图片
                SDKManager._instance.DownloadManagerImg(PlayerData.Instance.UIInfoList[currentIndex + 1].PictureUrl
                    , pathdirother, fileNameother, otherImg);
            }
            else if(currentID == PlayerData.Instance.UIInfoList.Count - 1)
            {
                List<string> stringlistother = new List<string>();
                stringlistother = PlayerData.Instance.UIInfoList[0].PictureUrl.Split('/').ToList();

                string fileNameother = stringlistother[stringlistother.Count - 1];
                string pathdirother = Application.persistentDataPath + "/ConfigPicture";

                //下载中间图片
                SDKManager._instance.DownloadManagerImg(PlayerData.Instance.UIInfoList[0].PictureUrl
                    , pathdirother, fileNameother, otherImg);
            }
        }
    
      //中间图片按钮响应事件
        mainImg.transform.GetComponent<Button>().onClick.RemoveListener(OnWheelMainImgClick);
        // Because the RemoveListener just above runs first, a slide holds only one click listener
        // even though this runs after every scroll. As the slides swap roles, both end up with the
        // listener.
        mainImg.transform.GetComponent<Button>().onClick.AddListener(OnWheelMainImgClick);
    }

    /// <summary>
    /// Acts on the entry at currentIndex. UIType 1 opens an in-app panel chosen by the OpenTarget
    /// text, UIType 2 builds an external promotion link from PlatFormID and ChildID, and any other
    /// UIType does nothing.
    /// </summary>
    private void OnWheelMainImgClick()
    {
        string curTarget = PlayerData.Instance.UIInfoList[currentIndex].OpenTarget;
        string curTitle = PlayerData.Instance.UIInfoList[currentIndex].Title;
        Debug.Log("我打开了谁？" + curTarget + "******" + currentIndex);
        //原生界面的点击事件
        if (PlayerData.Instance.UIInfoList[currentIndex].UIType == 1)
        {
            Debug.Log("我打开了谁1111111111？" + curTarget + "******" + currentIndex);
            // Targets must match the exact strings in the cases below. Any unmatched target falls
            // to default and opens the tribe panel.
            switch (curTarget)
            {
                case "劳动者的祝福":
                    PanelMgr.instance.OpenPanel<WorkerBlessManager>("");
                    break;
                case "山海部落":
                    PanelMgr.instance.OpenPanel<SHTribeManager>("");
                    break;
                case "公告":
                    PanelMgr.instance.OpenPanel<Notice>("");
                    break;
                case "攻略":
                    PanelMgr.instance.OpenPanel<TalveTroHelper>("");
                    break;
                case "消息":
                    PanelMgr.instance.OpenPanel<Message>("");
                    break;
                case "客服":
                    PanelMgr.instance.OpenPanel<FeedBack>("");
                    break;
                case "钱包":
                    PanelMgr.instance.OpenPanel<Wallet>("");
                    break;
                case "邀请绑定":
                    PanelMgr.instance.OpenPanel<BindingRefCode>("");
                    break;
                case "分享":
                    PanelMgr.instance.OpenPanel<Invite>("");
                    break;
                case "关于山海":
                    PanelMgr.instance.OpenPanel<NewGuideManager>("");
                    break;
                case "签到":
                    PanelMgr.instance.OpenPanel<SignInManager>("");
                    break;
                case "山海生态":
                    PanelMgr.instance.OpenPanel<SHEcosystemManager>("");
                    break;
                case "山海森林":
                    // Besides opening the panel, this case records Forest as the current panel and
                    // logs the same event as OnForestBtnClick.
                    SHLiveMainManager.instance.currentPanel = SHLiveMainManager.CurentPanel.Forest;
                    PanelMgr.instance.OpenPanel<SHForstManager>("");
                    Umeng.Analytics.Event("Forest_open");
                    break;
                case "会员权益":
                    PanelMgr.instance.OpenPanel<GradeInterestManager>("");
                    break;
                case "山海好物":
                    PanelMgr.instance.OpenPanel<GoodGruideManager>("");
                    break;
                case "导购订单":
                    PanelMgr.instance.OpenPanel<MyGoodsOrderManager>("");
                    break;
                case "助力免单":
                    PanelMgr.instance.OpenPanel<FreeGoodsActivity>("");
                    break;
                case "拉新奖励":
                    PanelMgr.instance.OpenPanel<NewPlayerActivitiesManager>("");
                    break;
                case "新人0元购":
                    PanelMgr.instance.OpenPanel<NewFreeActivitiesManager>("");
                    break;
                case "今日必推":
                    Global.jfgettype = JFGetType.todaybt;
                    PanelMgr.instance.OpenPanel<JDModuleManager>("");
                    break;
                case "活动中心":
                    // Mirrors the bundle check in OnShowed: an iPhone build below Global.BunldID
                    // gets the helper panel, and every other case gets the work panel plus its
                    // analytics event.
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        if (PlayerData.Instance.SbunldCode < Global.BunldID)
                        {
                            PanelMgr.instance.OpenPanel<TalveTroHelper>("");
                        } else
                        {
                            PanelMgr.instance.OpenPanel<WorkManager>("");
                            Umeng.Analytics.Event("hall_work");
                        }
                            
                    }
                    else
                    {
                        PanelMgr.instance.OpenPanel<WorkManager>("");
                        Umeng.Analytics.Event("hall_work");
                    }
                    break;
                default:
                    PanelMgr.instance.OpenPanel<SHTribeManager>("");
                    break;
            }
        }
        //外部平台点击事件处理
        else if (PlayerData.Instance.UIInfoList[currentIndex].UIType == 2)
        {
            Debug.Log("平台：" + PlayerData.Instance.UIInfoList[currentIndex].PlatFormID + "sssss" + currentIndex);
            // Platform IDs 0, 1 and 2 each set jdzhuanlianType to buy before calling their
            // SDKManager method. Any other ID does nothing.
            switch (PlayerData.Instance.UIInfoList[currentIndex].PlatFormID)
            {
                //京东
                case 0:
                    SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                    long reletionid = 3002673170;
                    reletionid = 3002673170;

                    // A fixed relation ID is passed along with OpenTarget and the player's UID.
                    SDKManager._instance.JDPromotionCodeReq(curTarget, "", PlayerData.Instance.UID, reletionid, "");
                    break;
                case 1://拼多多
                    SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                    string pid = "PDD_PID_PLACEHOLDER";
                    // isLocalServer selects the local pid instead of the default one. The same
                    // kind of choice is made for the pid and site id in the next platform case.
                    if (WSManager.instance.isLocalServer)
                    {
                        pid = "PDD_LOCAL_PID_PLACEHOLDER";
                    }
                    else
                    {
                        pid = "PDD_PID_PLACEHOLDER";
                    }
                    // ChildID 0 parses OpenTarget as a numeric goods ID and ChildID 2 as a numeric
                    // mall ID, so a non-numeric target throws in long.Parse. ChildID 1 picks a
                    // resource type from the entry's Title, and a Title other than the four listed
                    // sends nothing.
                    switch (PlayerData.Instance.UIInfoList[currentIndex].ChildID)
                    {
                        //独立商品
                        case 0:
                            SDKManager._instance.PinDuoDuoPromotionUrl(long.Parse(curTarget), PlayerData.Instance.UID, ""
                                , pid);
                            break;
                        case 1:
                            //频道商品
                            if (curTitle == "充值中心")
                            {
                                SDKManager._instance.PinDuoDuoResourcePromotionUrl(curTarget, 39997, PlayerData.Instance.UID
                                    , pid);
                            }
                            else if (curTitle == "限时秒杀")
                            {
                                SDKManager._instance.PinDuoDuoResourcePromotionUrl(curTarget, 4, PlayerData.Instance.UID
                                  , pid);
                            }
                            else if (curTitle == "百亿补贴")
                            {
                                SDKManager._instance.PinDuoDuoResourcePromotionUrl(curTarget, 39996, PlayerData.Instance.UID
                                  , pid);
                            }
                            else if (curTitle == "新人一元购")
                            {
                                SDKManager._instance.PinDuoDuoResourcePromotionUrl(curTarget, 39998, PlayerData.Instance.UID
                                  , pid);
                            }
                            break;
                        case 2:
                            //精选频道商品
                            SDKManager._instance.PinDuoDuoMallPromotionUrl(long.Parse(curTarget), PlayerData.Instance.UID
                              , pid);
                            break;
                    }
                    break;
                case 2:
                    SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                    // In every ChildID case, a RelationID of 0 starts the binding login with the
                    // UID instead of opening anything. Only a player with a nonzero RelationID
                    // reaches the link or app call, and other ChildID values do nothing.
                    switch (PlayerData.Instance.UIInfoList[currentIndex].ChildID)
                    {
                        case 0:
                            if (PlayerData.Instance.RelationID == 0)
                            {
                                SDKManager._instance.TaoBaoReletionLogin(PlayerData.Instance.UID);
                            }
                            else
                            {
                                string pid2 = "TAOBAO_PID_PLACEHOLDER";
                                if (WSManager.instance.isLocalServer)
                                {
                                    pid2 = "TAOBAO_LOCAL_PID_PLACEHOLDER";
                                }
                                else
                                { 
                                    pid2 = "TAOBAO_PID_PLACEHOLDER";

                                }
                                //绑定成功调用推广链接
                                SDKManager._instance.DTKPrivilegeLink(PlayerData.Instance.UIInfoList[currentIndex].OpenTarget, pid2, PlayerData.Instance.RelationID.ToString());
                            }
                            break;
                        case 1:
                            if (PlayerData.Instance.RelationID == 0)
                            {
                                SDKManager._instance.TaoBaoReletionLogin(PlayerData.Instance.UID);
                            }
                            else
                            {
                                long siteid = 110868800012;
                                if (WSManager.instance.isLocalServer)
                                {
                                    siteid = 110819000272;
                                }
                                else
                                {
                                    siteid = 110868800012;

                                }
                                SDKManager._instance.TaoBaoActivityPrivilegeLink(siteid, PlayerData.Instance.RelationID.ToString(), PlayerData.Instance.UIInfoList[currentIndex].OpenTarget);
                            }

                            break;
                        case 2:
                            if (PlayerData.Instance.RelationID == 0)
                            {
                                SDKManager._instance.TaoBaoReletionLogin(PlayerData.Instance.UID);
                            }
                            else
                            {
                                //绑定成功打开淘宝app
                                string detailpid = "";
                                SDKManager._instance.OpenTaoBaoApp(detailpid, PlayerData.Instance.
                                    UIInfoList[currentIndex].OpenTarget);
                            }

                            break;
                    }
                    break;
            }


        }
    }
    /// <summary>
    /// Waits one second per tick and calls ScrollRotary(1) on every third tick, then resets the
    /// counter. The loop therefore never ends by itself; it stops only when the coroutine is
    /// stopped or this object is deactivated or destroyed.
    /// </summary>
    IEnumerator RotatyTimer()
    {
        int rotatyTime = 3;
        while (rotatyTime > 0)
        {
            yield return new WaitForSeconds(1);
            rotatyTime--;
            if (rotatyTime <= 0)
            {
                rotatyTime = 3;
                ScrollRotary(1);
            }
        }
    }
    //参数：左右
    void ScrollRotary(int dir)
    {
        // Moves currentIndex by dir and wraps past the end to 0: with 3 entries and dir 1, the
        // index runs 0, 1, 2, 0. A step that would go below 0 also resets the index to 0.
        int totalNum = PlayerData.Instance.UIInfoList.Count;

        if ((currentIndex + dir) > 0 && (currentIndex + dir) < totalNum - 1)
        {
            currentIndex += dir;
        }
        else if ((currentIndex + dir) == 0)
        {
            currentIndex += dir;
        }
        else if ((currentIndex + dir) == totalNum - 1)
        {
            currentIndex += dir;
        }
        else
        {
            currentIndex = 0;
        }

        // For dir 1 the incoming slide is placed at x = 1074 and moves to 0, while the visible
        // slide moves to -1074, both over 0.2 seconds. Other dir values mirror these positions.
        int checkMum = dir == 1 ? -1074 : 1074;


        otherImg.transform.localPosition = new Vector3(-checkMum, otherImg.transform.localPosition.y, 0);
        //roll up  
        mainImg.transform.DOLocalMoveX(checkMum, 0.2f, false);
        // The completion callback runs after the role swap below, so UpdateRotatyShowInfo loads
        // the new current picture into the slide that is then mainImg and preloads the next one
        // into the slide that just left view.
        otherImg.transform.DOLocalMoveX(0f, 0.2f, false).OnComplete(() =>
        {
            //后面的图片落到中间动画执行完了
            //更新前中后的信息


            isCanClick = true;
            //此时替换当前的图片


            UpdateRotatyShowInfo(currentIndex);

        });

        //image替换
        tempImg = mainImg;
        // The roles are swapped right after the tweens start, so mainImg names the incoming slide.
        // The click handler and the next ScrollRotary call read mainImg and otherImg in these new
        // roles.
        mainImg = otherImg;
        otherImg = tempImg;
    }
    #endregion

    #region  BUTTON_CLICK

    //打开邀请界面
    public void OnInviteClick()
    {
        if (!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
        Umeng.Analytics.Event("wode_invite");
        PanelMgr.instance.OpenPanel<Invite>("");
    }
    void OnMyTribeBtnClick()
    {
        PanelMgr.instance.OpenPanel<SHTribeManager>("");
    }

    /// <summary>
    /// Public entry point that lets other code close this panel through Close.
    /// </summary>
    public void CloseMyPanel()
    {
        Close();
    }

    //打开帮助界面
    public void OnHelpBtnClick()
    {
        Umeng.Analytics.Event("wode_help");
        PanelMgr.instance.OpenPanel<CommonProblemManager>("");
    }

    //钱包
    public void OnWalletBtnClick()
    {
        if (!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
        // After the connection check, records Wallet as the current panel before opening the
        // wallet.
        SHLiveMainManager.instance.currentPanel = SHLiveMainManager.CurentPanel.Wallet;
        Umeng.Analytics.Event("wode_wallet");
        PanelMgr.instance.OpenPanel<Wallet>("");
     
    }

    void OnSHEcosystemBtnClick()
    {
        PanelMgr.instance.OpenPanel<SHEcosystemManager>("");
       
    }

    void OnWorkCenterBtnClick()
    {
        PanelMgr.instance.OpenPanel<WorkManager>("");
        Umeng.Analytics.Event("hall_work");
    }

    void OnAddTaskBtnClick()
    {
        PanelMgr.instance.OpenPanel<NewPlayerActivitiesManager>("");
    }

    void OnForestBtnClick()
    {
        SHLiveMainManager.instance.currentPanel = SHLiveMainManager.CurentPanel.Forest;
        PanelMgr.instance.OpenPanel<SHForstManager>("");
        Umeng.Analytics.Event("Forest_open");
    }

    void OnSignBtnClick()
    {
        PanelMgr.instance.OpenPanel<SignInManager>("");
    }

    void OnAccountAQBtnClick()
    {
        PanelMgr.instance.OpenPanel<AccountAQManager>("");
    }

    

    private void OnNewGruideBtnClick()
    {
        PanelMgr.instance.OpenPanel<NewGuideManager>("");
    }
    #endregion
    #endregion
    /// <summary>
    /// Sets the three bottom-menu icons from Global.goodmenutype. Each icon has two sprite
    /// variants, and the button matching the state gets the alternate one: guide_tuijian_1 for
    /// home, talvetro-2 for shsj, wode-2 for persen. A menu type outside these three cases leaves
    /// the icons unchanged.
    /// </summary>
    public void UpdateBottomMenuStatic()
    {
        switch (Global.goodmenutype)
        {
            case GoodMenuType.home:
                // Each lookup expects a child named Image under the button, and Resources.Load
                // returns null for a sprite path that does not exist.
                HomeBtn.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/guide_tuijian_1", typeof(Sprite)) as Sprite;
                SHSJBtn.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/hall/talvetro-1", typeof(Sprite)) as Sprite;
                GoodsOrdersBtn.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/hall/wode-1", typeof(Sprite)) as Sprite;
                break;
            case GoodMenuType.shsj:
                HomeBtn.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/guide_tuijian_0", typeof(Sprite)) as Sprite;
                SHSJBtn.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/hall/talvetro-2", typeof(Sprite)) as Sprite;
                GoodsOrdersBtn.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/hall/wode-1", typeof(Sprite)) as Sprite;
                break;
            case GoodMenuType.persen:

                HomeBtn.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/guide_tuijian_0", typeof(Sprite)) as Sprite;
                SHSJBtn.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/hall/talvetro-1", typeof(Sprite)) as Sprite;
                GoodsOrdersBtn.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/hall/wode-2", typeof(Sprite)) as Sprite;
                break;
        }
    }
}
