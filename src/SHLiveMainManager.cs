/*
 * Runs the shopping home panel. OnShowing looks up the UI under skin, and OnShowed starts a chain
 * of WebSocket requests. Each reply reaches OnServerMessage, which stores data in
 * PlayerData.Instance, fills the screen and often sends the next request: carousel, then grid
 * entries and main buttons, then goods and notices, then mail, popup and version checks.
 * Recommended goods come from three feeds chosen by topIndex. They are laid out in a grid whose
 * heights are computed from item counts and extended page by page near the bottom. A timed
 * carousel and a queued scrolling banner run beside the feed. Clicks on configured entries go
 * through OnOpenSEWindow to panels or external promotion links.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BestHTTP.WebSocket;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
//山海生鲜
public class SHLiveMainManager : PanelBase
{
    /// <summary>
    /// Set in Start, so it refers to whichever instance started last; nothing in this class clears
    /// it, not even on close or destroy.
    /// </summary>
    public static SHLiveMainManager instance;
    //推荐商品偏移量
    public int Recommendoffset = 1;
    //推广位ID
    private const long JDPositionId = 0;
    /// <summary>
    /// Ad zone passed by the ChildID 1 link branches when WSManager.instance.isLocalServer is
    /// false; TaoBaoTestAdzoneId replaces it on the local server.
    /// </summary>
    private const long TaoBaoAdzoneId = 0;
    /// <summary>
    /// Chosen over TaoBaoAdzoneId on the local server, and passed as is when the TBTops tab loads
    /// or pages its goods.
    /// </summary>
    private const long TaoBaoTestAdzoneId = 0;
    //UI变量
    private Transform parent;
    /// <summary>
    /// Grid container for the instantiated recommended-goods rows; every list refresh destroys all
    /// its children before adding new ones, and its height is kept at 390 per item.
    /// </summary>
    public Transform RecommendParent;
    /// <summary>
    /// Recommended-goods area inside the main content; AddRecommendSingleItem resizes it and moves
    /// it below the grid entries and the notice bar.
    /// </summary>
    private RectTransform RecommendRect;
    /// <summary>
    /// Outer vertical ScrollRect; its value changes drive paging in CheckScrollPos, and it is
    /// snapped back to the top after each new recommendation list.
    /// </summary>
    private ScrollRect GuideViewRect;
    /// <summary>
    /// Row prefab loaded in OnShowing and instantiated once per recommended good, whatever the
    /// feed.
    /// </summary>
    private GameObject GoodsItem;
    private bool isCanClick = true;
    //是否可以获取推荐商品
    private bool isRecommendGoods;
    //每日推荐资源位ID
    public string materrialID;
    //获取优惠券链接
    public string couponUrl;

    public int uid;
    //菜单相关
    private Button SearchBtn;//搜索按钮

    private Transform MenuParent;
    private Button HomeBtn;//首页导购按钮
    private Button BackHomeBtn;//返回按钮
    private Button SHSJBtn;//山海生鲜按钮
    private Button GoodsOrdersBtn; //我的订单按钮
    //轮播相关
    private Transform RotaryTran;//轮播内容
    private GameObject rotaryItem;//轮播种类的节点
    private RawImage Rotary_1;//轮播图片 
    private RawImage Rotary_2;//

    /// <summary>
    /// mainImg is the carousel image on screen and otherImg the one parked off screen; ScrollRotary
    /// swaps the references after each slide, so they alternate between Rotary_1 and Rotary_2.
    /// </summary>
    private RawImage mainImg;
    private RawImage otherImg;//辅助轮播切换
    /// <summary>
    /// Swap temporary for ScrollRotary only.
    /// </summary>
    private RawImage tempImg;

    private Transform RotaryTipsTran;//轮播提示符
    private int currentIndex;//当前播放轮播图
    /// <summary>
    /// Number of recommended goods currently laid out; AddRecommendGoodsItem resets it to zero and
    /// each AddRecommendSingleItem adds its page size before recomputing the layout heights from
    /// it.
    /// </summary>
    public int goodstjCount;
    //京东六大类相关
    public JDModuleType jdmodule;
    private Button JiuKuaiBtn;
    private Button PingouBtn;
    //搜索提示相关
    private Transform SearchTipsTran;
    private Text SearchTipsText;
    private Button CloseSearchTipBtn;
    private Button OKSearchTipBtn;
    public SeachType seachtype;
    public string searchtipInfo;
    //搜索界面
    private Transform SEscrollTrans;

    private Transform SEScrollParent;
    private GameObject SEItem;
    //平台Tops
    private Button jdTopsBtn;
    private Button pddTopsBtn;
    private Button tbTopBtn;
    /// <summary>
    /// Selected recommendation tab: 0, 1 and 2 pick the JDTops, PDDTops and TBTops feeds. The tab
    /// handlers ignore a click on the selected tab, and CheckScrollPos reads this value to choose
    /// which feed to page.
    /// </summary>
    public int topIndex;

    /// <summary>
    /// Set to Hall in Start and to Forest, JYH or Knowledge just before the routers open those
    /// panels; this class writes it but never reads it.
    /// </summary>
    public CurentPanel currentPanel;
    /// <summary>
    /// BroadcastPush messages reach the banner only while this is BottomMenu.Hall; this class never
    /// assigns it.
    /// </summary>
    public BottomMenu bottommenu;
    //公告Dom树
    private Transform NoticeTran;
    private Transform BoardTran;
    private Button NoticeBtn;

    //***跑马灯相关***
    public List<string> contentList = new List<string>();
    /// <summary>
    /// True during the one-second delay in StartPlayBoard, while the banner is not yet active, so
    /// OpenBoardPanel does not start a second play.
    /// </summary>
    private bool isWaitingToPlay; //延迟播放中
    /// <summary>
    /// Handle of the running banner tween; its OnComplete moves on to the next queued message.
    /// </summary>
    private Tweener tween;
    /// <summary>
    /// Banner speed in UI units per second; StartScroll divides the travel length by it to get the
    /// tween duration.
    /// </summary>
    private float speed = 150.0f;
    private static readonly string no_breaking_space = "\u00A0";
    //顶部按钮
    private Button SignBtn;
    private Button MessageBtn;
    /// <summary>
    /// Whether unread mail is known. A NewMail push or an unread entry in GetMails sets it, and
    /// this class only ever sets it to true. UpdateNewMailIcon copies it onto the message button's
    /// Tips marker.
    /// </summary>
    public bool HaveNewMail
    {
        get;
        set;
    }
    //重新连接时刷新当前界面
    private float currentRecomContentY;

    //活动弹窗
    private Transform HuoDongTanChuangTran;

    private Button HDTCBtn;
    private Button CloseHDTCBtn;
    //新手指引
    private Transform xinshouTran;

    private Button xinshouGotBtn;
    //homescene加载界面
    public Transform LoadingPanelTran;
    //当前活动弹窗id
    private int tanchuangID;


    //面板初始化
    public override void Init(params object[] args)
    {
        // Init sets only the prefab path and the layer; no UI is looked up until OnShowing reads
        // skin.
        base.Init(args);

        skinPath = "Prefabs/goodgruide/SHLiveMainPanel";

        layer = PanelLayer.Panel;
    }
    //面板打开后执行
    public override void OnShowing()
    {
        // Resolves every UI reference by child path under skin and hooks the button handlers.
        // Start and OnShowed use these fields, so this must run before them. Transform.Find
        // returns null for a missing path and the chained GetComponent then throws, so a renamed
        // prefab child fails here.
        base.OnShowing();
        Transform SETrans = skin.transform;
        SearchBtn = SETrans.Find("Top/Search").GetComponent<Button>();
        SearchBtn.onClick.AddListener(OnSearchBtnClick);

        BackHomeBtn = SETrans.Find("Top/BackButton").GetComponent<Button>();
        BackHomeBtn.onClick.AddListener(OnBackToHomeClick);

        parent = SETrans.Find("Scroll ViewMain/Viewport/Content");
        RecommendParent = parent.Find("Scroll View/Viewport/Content");
        GuideViewRect = SETrans.Find("Scroll ViewMain/").GetComponent<ScrollRect>();
        GuideViewRect.onValueChanged.AddListener(CheckScrollPos);
        RecommendRect = parent.Find("Scroll View").GetComponent<RectTransform>();

        // Both row prefabs come from Resources, loaded once per show and reused for every
        // instantiated row.
        GoodsItem = Resources.Load("Prefabs/goodgruide/GoodItem", typeof(GameObject)) as GameObject;
        //菜单相关
        MenuParent = SETrans.Find("MenuControlObject/MenuBottomObject");
        HomeBtn = MenuParent.Find("HallButton").GetComponent<Button>();
        HomeBtn.onClick.AddListener(OnGoodsMainClick);

        SHSJBtn = MenuParent.Find("SHButton").GetComponent<Button>();
        SHSJBtn.onClick.AddListener(OnTalveTroBtnClick);

        GoodsOrdersBtn = MenuParent.Find("MYButton").GetComponent<Button>();
        GoodsOrdersBtn.onClick.AddListener(OnGoodsOrdersClick);


        //轮播初始化
        RotaryTran = parent.Find("Rotary/Scroll View/Viewport/Content");
        // Rotary_1 and Rotary_2 alternate as mainImg and otherImg; Start assigns their first
        // roles.
        Rotary_1 = RotaryTran.Find("R_1").GetComponent<RawImage>();
        Rotary_2 = RotaryTran.Find("R_2").GetComponent<RawImage>();
        // Tips holds one marker per carousel entry, named by index, which UpdateRotaryTops matches
        // against currentIndex.
        RotaryTipsTran = parent.Find("Rotary/Tips");
        //京东六大类初始化
        JiuKuaiBtn = parent.Find("Scroll View/SeUI/jiukuaijiu").GetComponent<Button>();
        JiuKuaiBtn.onClick.AddListener(OnjiukuaiBtnClick);
        PingouBtn = parent.Find("Scroll View/SeUI/pingou").GetComponent<Button>();
        PingouBtn.onClick.AddListener(OnPingouClick);
        //搜索提示初始化
        SearchTipsTran = SETrans.Find("SearchTipPanel");
        SearchTipsText = SearchTipsTran.Find("Image/SeachInfos").GetComponent<Text>();
        CloseSearchTipBtn = SearchTipsTran.Find("Image/CloseButton").GetComponent<Button>();
        CloseSearchTipBtn.onClick.AddListener(OnCloseSearchTipClick);
        OKSearchTipBtn = SearchTipsTran.Find("Image/OKButton").GetComponent<Button>();
        OKSearchTipBtn.onClick.AddListener(OnOKSearchTipClick);
        //搜索界面
        SEscrollTrans = parent.Find("SEScroll View");
        SEScrollParent = SEscrollTrans.Find("Viewport/Content");
        SEItem = Resources.Load("Prefabs/goodgruide/shliveseItem", typeof(GameObject)) as GameObject;
        //平台Tops初始化
        jdTopsBtn = parent.Find("Scroll View/Goods/JDTops").GetComponent<Button>();
        jdTopsBtn.onClick.AddListener(OnJDTopsBtnClick);
        pddTopsBtn = parent.Find("Scroll View/Goods/PDDTops").GetComponent<Button>();
        pddTopsBtn.onClick.AddListener(OnPDDTopsBtnClick);
        tbTopBtn = parent.Find("Scroll View/Goods/TBTops").GetComponent<Button>();
        tbTopBtn.onClick.AddListener(OnTBTopsBtnClick);
        //公告初始化
        NoticeTran = parent.Find("NoticePanel");
        BoardTran = NoticeTran.Find("BGImage/bg").transform;
        NoticeBtn = parent.Find("NoticePanel/BGImage").GetComponent<Button>();
        NoticeBtn.onClick.AddListener(OpenNoticePanel);
        //签到按钮
        SignBtn = SETrans.Find("Top/SignButton").GetComponent<Button>();
        SignBtn.onClick.AddListener(OnSignBtnClick);

        MessageBtn = SETrans.Find("Top/MessageButton").GetComponent<Button>();
        MessageBtn.onClick.AddListener(OnMessageBtnClick);

        // The activity popup stays hidden until SetHDTCitem picks and shows an entry.
        HuoDongTanChuangTran = SETrans.Find("ActivityTanChuangPanel");
        HDTCBtn = HuoDongTanChuangTran.Find("TanChuang").GetComponent<Button>();
        HDTCBtn.onClick.AddListener(OnHDTCBtnClick);
        CloseHDTCBtn = HuoDongTanChuangTran.Find("CloseBtn").GetComponent<Button>();
        CloseHDTCBtn.onClick.AddListener(OnCloseHdtcBtnClick);
        //新手指引
        xinshouTran = SETrans.Find("MenuControlObject/NewPanel").transform;
        xinshouGotBtn = xinshouTran.Find("Welcome/Button").GetComponent<Button>();
        xinshouGotBtn.onClick.AddListener(OnGotNewGuideBtnClick);
        // Loading overlay shown by the JDTops and TBTops handlers and hidden by
        // AddRecommendGoodsItem when a list arrives.
        LoadingPanelTran = SETrans.Find("LoadingPanel");

    }
    //面板打开后执行
    public override void OnShowed()
    {
        // Sends the first requests of the startup chain. The carousel reply requests the grid
        // entries and the main UI. The grid reply requests goods and notices. The notice reply
        // requests mail and runs the popup check.
        base.OnShowed();
        //如果上一个场景是山海本地化场景再请求玩家信息
        if (Global.lastSceneName.Contains("TalveTroScene"))
        {
            // Player info is refreshed only on return from a scene whose name contains
            // TalveTroScene, which also matches the TalveTroScene2 name EnterTalveTroScene picks
            // on iPhone.
            WSManager.instance.GetPlayerInfoMsg();
        }
        // The reply fills PlayerData.Instance.userGradeInfo; every goods row multiplies its
        // commission by its CommissionSelf.
        GetGradeInfo();
        //获取轮播图信息
        GetShopWheelInfos();

        // The reply fills PlayerFirstInfo, which OnTalveTroBtnClick reads to decide whether to
        // request guidance.
        OnGetFirstActionInfo();

    }

    void Start()
    {
        // Subscribing here pairs with the unsubscription in OnClosed, and ReconnectAddListener
        // repeats it for a new socket. Start uses GuideViewRect, Rotary_1, Rotary_2 and the menu
        // buttons, so OnShowing must already have run.
        instance = this;
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        goodstjCount = 0;
        currentPanel = CurentPanel.Hall;
        Global.goodmenutype = GoodMenuType.home;
        currentRecomContentY = 0;
        jdmodule = JDModuleType.jiukuaijiu;

        // jdgetType is set to hall here, and again before the PDD and TB tab requests.
        SDKManager._instance.jdgetType = JDGetType.hall;
        SDKManager._instance.SetCancesScrosHeight(GuideViewRect.transform, 200, 0);
        UpdateBottomMenuStatic();
        Recommendoffset = 1;
        isRecommendGoods = false;
        currentIndex = 0;
        // The first slide shows on Rotary_1 while Rotary_2 waits off screen.
        mainImg = Rotary_1;
        otherImg = Rotary_2;
        Umeng.Analytics.Event("shhw_enter");
        topIndex = 0;
        // Highlights the JDTops tab to match topIndex 0.
        UpdateRecommedTitle(0);
    }
    //获取主界面Gui配置
    private void GetHomeMainUIInfos()
    {
        // The GetMainWindowInfoToClient branch of OnServerMessage handles the reply: it fills
        // HomeMainUIList and calls SetHomeMainInfo.
        GetMainWindowInfoToClient msg = new GetMainWindowInfoToClient();
        WSManager.instance.Send(JsonMapper.ToJson(msg));
    }
    //打开公告面板及签到面板
    private void HomeTanChuangInfo()
    {
        // Runs after notices arrive. A first-catch player gets only the new-user guide, and the
        // popup, clipboard tip and version checks below are skipped. Each branch runs only when
        // the app's BunldID is not newer than the server's SbunldCode.
        if (PlayerData.Instance.isFirstCatch)
        {
            if (Global.BunldID <= PlayerData.Instance.SbunldCode)
            {
                xinshouTran.gameObject.SetActive(true);
            }
        }
        else
        {
            if (Global.BunldID <= PlayerData.Instance.SbunldCode)
            {
                // The key is per UID and stores local time as year.month.day.hour. The activity
                // popup is therefore requested at most once per clock hour per player, and within
                // the same hour the clipboard search tip is offered instead.
                if (!PlayerPrefs.HasKey("huodongtanchuang" + PlayerData.Instance.UID))
                {
                    string date = (System.DateTime.Now.Year).ToString() + "." + (System.DateTime.Now.Month).ToString() + "." + (System.DateTime.Now.Day).ToString() + "." + (System.DateTime.Now.Hour).ToString();
                    PlayerPrefs.SetString("huodongtanchuang" + PlayerData.Instance.UID, date);
                    //活动弹窗
                    GetHuoDongTanChuangInfo();
                }
                else
                {
                    string savetime = PlayerPrefs.GetString("huodongtanchuang" + PlayerData.Instance.UID);
                    string nowTime = (System.DateTime.Now.Year).ToString() + "." + (System.DateTime.Now.Month).ToString() + "." + (System.DateTime.Now.Day).ToString() + "." + (System.DateTime.Now.Hour).ToString();
                    // Plain string equality, so any change of hour, day, month or year counts as a
                    // new period and shows the popup again.
                    if (savetime == nowTime)
                    {
                        SetSeachTipsInfo();
                    }
                    else
                    {
                        PlayerPrefs.SetString("huodongtanchuang" + PlayerData.Instance.UID, nowTime);
                        //活动弹窗
                        GetHuoDongTanChuangInfo();
                    }
                }
                // bunldCode stores the last server code for which UpdateVersion was shown. The
                // panel opens once on first run and again only when SbunldCode grows past the
                // stored value.
                if (!PlayerPrefs.HasKey("bunldCode"))
                {
                    PanelMgr.instance.OpenPanel<UpdateVersion>();
                    PlayerPrefs.SetInt("bunldCode", PlayerData.Instance.SbunldCode);
                }
                else
                {
                    if (PlayerPrefs.GetInt("bunldCode") < PlayerData.Instance.SbunldCode)
                    {
                        PanelMgr.instance.OpenPanel<UpdateVersion>();
                        PlayerPrefs.SetInt("bunldCode", PlayerData.Instance.SbunldCode);
                    }

                }

            }
        }
    }
    //新人指引按钮
    private void OnGotNewGuideBtnClick()
    {
        // Reports that the login guide was seen and hides the guide at once, without waiting for a
        // reply.
        SetPlayerFirstAction setFirstInfo = new SetPlayerFirstAction();
        setFirstInfo.Key = "login";
        WSManager.instance.Send(JsonMapper.ToJson(setFirstInfo));
        xinshouTran.gameObject.SetActive(false);
    }
    //获取玩家第一次相关操作（用于红点）
    private void OnGetFirstActionInfo()
    {
        // The GetPlayerFirstActionInfo branch of OnServerMessage stores the reply in
        // PlayerFirstInfo.
        GetPlayerFirstActionInfo pactionInfo = new GetPlayerFirstActionInfo();
        WSManager.instance.Send(JsonMapper.ToJson(pactionInfo));
    }
    /// <summary>
    /// 消息按钮
    /// </summary>
    public void OnMessageBtnClick()
    {
        PanelMgr.instance.OpenPanel<Message>();
    }

    //获取活动
    private void GetHuoDongTanChuangInfo()
    {
        // The GetActivityUIInfoToClient branch handles the reply: it refills HdtcUIList and shows
        // a random popup through SetHDTCitem.
        GetActivityUIInfoToClient msg = new GetActivityUIInfoToClient();
        WSManager.instance.Send(JsonMapper.ToJson(msg));
    }

    /// <summary>
    /// 签到按钮
    /// </summary>
    private void OnSignBtnClick()
    {
        PanelMgr.instance.OpenPanel<SignInManager>();
    }
    //获取新邮件
    private void GetMailInfo()
    {
        // Offset 0 asks from the start. The GetMails reply only raises the unread flag and
        // refreshes the icon; the mails themselves are not kept.
        GetMailsData mailInfo = new GetMailsData();
        mailInfo.Offset = 0;
        WSManager.instance.Send(JsonMapper.ToJson(mailInfo));
    }
    #region 公告
    private void OpenNoticePanel()
    {
        PanelMgr.instance.OpenPanel<Notice>();
    }
    #endregion

    //设置搜索提示信息
    private void SetSeachTipsInfo()
    {
        // Offers the clipboard content as a search suggestion. Global.OnTextChange runs before the
        // emptiness check, so whatever it does to the text decides whether the panel appears.
        SearchTipsText.text = GUIUtility.systemCopyBuffer;
        Global.OnTextChange(SearchTipsText);
        if (SearchTipsText.text == "")
        {
            return;
        }
        else
        {
            List<string> tempSearchInfos = new List<string>();
            // Only the first line is kept in searchtipInfo: clipboard text with lines abc and def
            // stores abc, while the panel still shows both lines.
            tempSearchInfos = SearchTipsText.text.Split('\n').ToList();
            searchtipInfo = tempSearchInfos[0];
        }
        SearchTipsTran.gameObject.SetActive(true);
    }
    //关闭搜索提示面板
    private void OnCloseSearchTipClick()
    {
        // Clearing the clipboard stops the same text being offered again the next time the hour
        // check falls through to SetSeachTipsInfo.
        SearchTipsTran.gameObject.SetActive(false);
        GUIUtility.systemCopyBuffer = "";

    }
    //打开提示搜索面板
    private void OnOKSearchTipClick()
    {
        // Marks the search as coming from the tip. GoodSearchManager opens last, after the tip
        // panel is hidden and the clipboard cleared.
        seachtype = SeachType.tips;
        GUIUtility.systemCopyBuffer = "";
        SearchTipsTran.gameObject.SetActive(false);
        // Cached goods and grid rows are cleared only when the cache has entries. Destroy takes
        // effect at the end of the frame, so childCount and GetChild(i) stay valid while the loop
        // runs.
        if (SDKManager._instance.jFGoodsInfos.Count > 0)
        {
            SDKManager._instance.jFGoodsInfos.Clear();
            int count = RecommendParent.childCount;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    Destroy(RecommendParent.GetChild(i).gameObject);
                }
            }
        }
        // Paging restarts at 1 for whatever list loads next.
        Recommendoffset = 1;
        PanelMgr.instance.OpenPanel<GoodSearchManager>();
    }
    //获取等级信息
    private void GetGradeInfo()
    {
        GetGradeRightsInfo gradeInfo = new GetGradeRightsInfo();

        WSManager.instance.Send(JsonMapper.ToJson(gradeInfo));
    }
    //获取搜索窗口Gui配置
    public void GetSEWindowUIInfo()
    {
        // The reply builds the grid entries and then requests goods and notices.
        GetWindowInfoToClient seInfo = new GetWindowInfoToClient();
        WSManager.instance.Send(JsonMapper.ToJson(seInfo));
    }
    #region 京东六大按钮
    /// <summary>
    /// 打开就快就面板
    /// </summary>
    private void OnjiukuaiBtnClick()
    {
        // Index 0 of HomeMainUIList belongs to this button and index 1 to PingouBtn. The main UI
        // reply must have delivered at least that many entries, or the indexer throws.
        OnOpenSEWindow(PlayerData.Instance.HomeMainUIList[0]);
    }
    /// <summary>
    /// 打开拼购面板
    /// </summary>
    private void OnPingouClick()
    {
        OnOpenSEWindow(PlayerData.Instance.HomeMainUIList[1]);
    }
    #endregion
    #region 平台Tops
    private void OnJDTopsBtnClick()
    {
        // A click on the selected tab does nothing. Otherwise the content's y is saved first, so
        // AddRecommendGoodsItem can restore it after the new list is drawn.
        if (topIndex == 0)
        {
            return;
        }
        currentRecomContentY = parent.GetComponent<RectTransform>().localPosition.y;
        topIndex = 0;
        Recommendoffset = 1;
        LoadingPanelTran.gameObject.SetActive(true);
        SDKManager._instance.guidePlatform = Guideplatform.jingdong;
        UpdateRecommedTitle(0);
        // Recommendoffset was just reset to 1, so this asks for the first page of the JFGoodsQuery
        // feed.
        GetRecommendGoods(Recommendoffset);
    }
    public void OnPDDTopsBtnClick()
    {
        // Unlike the other tabs, this one clears the grid at once and shows no loading overlay.
        // Loading goes through CheckPinDuoDuoAuthorityStatus with the UID and a pid chosen by
        // server environment.
        if (topIndex == 1)
        {
            return;
        }
        currentRecomContentY = parent.GetComponent<RectTransform>().localPosition.y;
        topIndex = 1;
        int count = RecommendParent.childCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                Destroy(RecommendParent.GetChild(i).gameObject);
            }
        }
        SDKManager._instance.guidePlatform = Guideplatform.pinduoduo;
        Recommendoffset = 1;
        UpdateRecommedTitle(1);
        //判断是否为测试环境
        string pid = "YOUR_PDD_PID";
        if (WSManager.instance.isLocalServer)
        {
            pid = "YOUR_PDD_TEST_PID";
        }
        else
        {
            pid = "YOUR_PDD_PID";
        }
        SDKManager._instance.jdgetType = JDGetType.hall;
        SDKManager._instance.CheckPinDuoDuoAuthorityStatus(pid, PlayerData.Instance.UID);
    }
    private void OnTBTopsBtnClick()
    {
        // Requests the TB feed at page Recommendoffset with a page size of 10, under the loading
        // overlay.
        if (topIndex == 2)
        {
            return;
        }
        currentRecomContentY = parent.GetComponent<RectTransform>().localPosition.y;
        topIndex = 2;
        Recommendoffset = 1;
        UpdateRecommedTitle(2);
        SDKManager._instance.guidePlatform = Guideplatform.taobao;
        LoadingPanelTran.gameObject.SetActive(true);
        SDKManager._instance.jdgetType = JDGetType.hall;
        SDKManager._instance.TaoBaoDGOptimusMaterial(28026, TaoBaoTestAdzoneId, Recommendoffset, 10);
    }
    //更新平台Tops
    public void UpdateRecommedTitle(int platform)
    {
        // Recolors the three tab labels. The selected tab's label and subtitle get the accent
        // color (0.913, 0.189, 0). The others get a dark grey label (50/255) and a lighter grey
        // subtitle (130/255). Any value other than 1 or 2 styles tab 0 as selected.
        switch (platform)
        {
            case 0:
                jdTopsBtn.GetComponent<Text>().color = new Color(0.913f, 0.189f, 0, 1);
                jdTopsBtn.transform.Find("Text").GetComponent<Text>().color = new Color(0.913f, 0.189f, 0, 1);

                pddTopsBtn.GetComponent<Text>().color = new Color(50f / 255.0f, 50f / 255.0f, 50f / 255.0f, 1f);
                pddTopsBtn.transform.Find("Text").GetComponent<Text>().color = new Color(130f / 255.0f, 130f / 255.0f, 130f / 255.0f, 1f);

                tbTopBtn.GetComponent<Text>().color = new Color(50f / 255.0f, 50f / 255.0f, 50f / 255.0f, 1f);
                tbTopBtn.transform.Find("Text").GetComponent<Text>().color = new Color(130f / 255.0f, 130f / 255.0f, 130f / 255.0f, 1f);
                break;
            case 1:
                pddTopsBtn.GetComponent<Text>().color = new Color(0.913f, 0.189f, 0, 1);
                pddTopsBtn.transform.Find("Text").GetComponent<Text>().color = new Color(0.913f, 0.189f, 0, 1);

                jdTopsBtn.GetComponent<Text>().color = new Color(50f / 255.0f, 50f / 255.0f, 50f / 255.0f, 1f);
                jdTopsBtn.transform.Find("Text").GetComponent<Text>().color = new Color(130f / 255.0f, 130f / 255.0f, 130f / 255.0f, 1f);

                tbTopBtn.GetComponent<Text>().color = new Color(50f / 255.0f, 50f / 255.0f, 50f / 255.0f, 1f);
                tbTopBtn.transform.Find("Text").GetComponent<Text>().color = new Color(130f / 255.0f, 130f / 255.0f, 130f / 255.0f, 1f);
                break;
            case 2:
                tbTopBtn.GetComponent<Text>().color = new Color(0.913f, 0.189f, 0, 1);
                tbTopBtn.transform.Find("Text").GetComponent<Text>().color = new Color(0.913f, 0.189f, 0, 1);

                pddTopsBtn.GetComponent<Text>().color = new Color(50f / 255.0f, 50f / 255.0f, 50f / 255.0f, 1f);
                pddTopsBtn.transform.Find("Text").GetComponent<Text>().color = new Color(130f / 255.0f, 130f / 255.0f, 130f / 255.0f, 1f);

                jdTopsBtn.GetComponent<Text>().color = new Color(50f / 255.0f, 50f / 255.0f, 50f / 255.0f, 1f);
                jdTopsBtn.transform.Find("Text").GetComponent<Text>().color = new Color(130f / 255.0f, 130f / 255.0f, 130f / 255.0f, 1f);
                break;
            default:

                jdTopsBtn.GetComponent<Text>().color = new Color(0.913f, 0.189f, 0, 1);
                jdTopsBtn.transform.Find("Text").GetComponent<Text>().color = new Color(0.913f, 0.189f, 0, 1);

                pddTopsBtn.GetComponent<Text>().color = new Color(50f / 255.0f, 50f / 255.0f, 50f / 255.0f, 1f);
                pddTopsBtn.transform.Find("Text").GetComponent<Text>().color = new Color(130f / 255.0f, 130f / 255.0f, 130f / 255.0f, 1f);

                tbTopBtn.GetComponent<Text>().color = new Color(50f / 255.0f, 50f / 255.0f, 50f / 255.0f, 1f);
                tbTopBtn.transform.Find("Text").GetComponent<Text>().color = new Color(130f / 255.0f, 130f / 255.0f, 130f / 255.0f, 1f);
                break;
        }
    }
    #endregion
    /// <summary>
    /// 重新链接服务器时重新赋值监听方法
    /// </summary>
    public void ReconnectAddListener()
    {
        // Adds the handler to the current webSocket. Adding it to a socket that is still
        // subscribed makes a multicast delegate call it twice per message, so call this only after
        // the socket has been replaced.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
    }
    //处理服务器返回通知消息
    void OnServerMessage(WebSocket ws, string msg)
    {
        // Every server message arrives here. Only messages whose Result is true are handled, the
        // Whom field picks the branch, and messages whose Whom matches no branch are ignored.
        JsonData data = LitJson.JsonMapper.ToObject(msg);
        if (data != null && (bool)data["Result"] == true)
        {
            //后台反馈会员等级信息
            if (data["Whom"].ToString() == "GetGradeRightsInfo")
            {
                UserGradeInfo infos = new UserGradeInfo();
                infos.Grade = (int)data["Grade"];
                infos.Title = data["Title"].ToString();
                infos.Integral = (int)data["Integral"];
                infos.NextTitle = data["NextTitle"].ToString();
                infos.NextIntegral = (int)data["NextIntegral"];
                // Commission rates are parsed through their string form, so both integer and
                // decimal JSON values become float.
                infos.CommissionSelf = float.Parse(data["CommissionSelf"].ToString());
                infos.NextCommissionSelf = float.Parse(data["NextCommissionSelf"].ToString());
                PlayerData.Instance.userGradeInfo = infos;
            }
            //后台反馈SHLive首页轮转图
            else if (data["Whom"].ToString() == "GetShoppingWindowInfoToClient")
            {
                JsonData ShopInfodataList = data["Infos"];
                // The list is replaced before the emptiness check. An empty reply leaves
                // ShopWheelUIlist empty and skips the carousel, yet still sends the grid and main
                // UI requests.
                PlayerData.Instance.ShopWheelUIlist = new List<UIInfoToClient>();
                if (ShopInfodataList.IsArray)
                {
                    if (ShopInfodataList.Count < 1)
                    {
                        GetSEWindowUIInfo();
                        GetHomeMainUIInfos();
                        return;
                    }

                    for (int i = 0; i < ShopInfodataList.Count; i++)
                    {
                        UIInfoToClient tempInfo = ResolveMsgTools.Instance.ResovleUIInfoConfig(ShopInfodataList[i]);
                        PlayerData.Instance.ShopWheelUIlist.Add(tempInfo);
                    }
                }

                currentIndex = 0;
                // The first picture goes to mainImg through SetHeadImg and then through the
                // download path in UpdateRotatyShowInfo, which also preloads the next picture.
                SDKManager._instance.SetHeadImg(PlayerData.Instance.ShopWheelUIlist[0].PictureUrl, mainImg);
                UpdateRotatyShowInfo(currentIndex);

                // With one entry the carousel stays still: the tip markers are not updated and no
                // timer starts.
                if (PlayerData.Instance.ShopWheelUIlist.Count > 1)
                {
                    UpdateRotaryTops(currentIndex);
                    StartCoroutine(RotatyTimer());
                }
                GetSEWindowUIInfo();
                GetHomeMainUIInfos();

            }
            //后台反馈搜索界面信息
            else if (data["Whom"].ToString() == "GetWindowInfoToClient")
            {
                JsonData SEInfodataList = data["Infos"];
                // An empty grid reply returns here, so neither goods nor notices are requested and
                // the rest of the startup chain stops.
                PlayerData.Instance.SEUIInfoList = new List<UIInfoToClient>();
                if (SEInfodataList.IsArray)
                {
                    if (SEInfodataList.Count < 1)
                    {
                        return;
                    }

                    for (int i = 0; i < SEInfodataList.Count; i++)
                    {
                        UIInfoToClient tempInfo = ResolveMsgTools.Instance.ResovleUIInfoConfig(SEInfodataList[i]);
                        PlayerData.Instance.SEUIInfoList.Add(tempInfo);
                    }
                    SetSEWindowUIInfo(PlayerData.Instance.SEUIInfoList);
                }
                // The layout heights in AddRecommendSingleItem read SEUIInfoList.Count, which is
                // filled by this point.
                GetRecommendGoods(Recommendoffset);
                WSManager.instance.GetNoticeMsg();

            }
            //后台反馈公告
            else if (data["Whom"].ToString() == "GetNotices")
            {
                JsonData noticeData = data["Notices"];
                // An empty notice array returns before the mail and popup checks. NoticeDataList
                // is replaced only for a non-empty array.
                if (noticeData.IsArray)
                {
                    if (noticeData.Count < 1)
                    {
                        return;
                    }
                    PlayerData.Instance.NoticeDataList = new List<NoticeInfo>();
                    for (int i = 0; i < noticeData.Count; i++)
                    {
                        NoticeInfo tempnoticeInfo = ResolveMsgTools.Instance.ResolveNoticeCfg(noticeData[i]);
                        PlayerData.Instance.NoticeDataList.Add(tempnoticeInfo);
                    }
                }
                // If the first notice's title contains the default-notice marker, that notice's
                // content is shown; otherwise the title of the last notice in this reply.
                if (PlayerData.Instance.NoticeDataList[0].Title.Contains("默认公告"))
                {
                    NoticeTran.Find("BGImage/NoticeText").GetComponent<Text>().text = PlayerData.Instance.NoticeDataList[0].Content;
                }
                else
                {
                    NoticeTran.Find("BGImage/NoticeText").GetComponent<Text>().text = PlayerData.Instance.NoticeDataList[noticeData.Count - 1].Title;
                }
                // Mail and the popup, tip and version checks run only after notices arrive.
                GetMailInfo();
                HomeTanChuangInfo();
            }
            //后台公告推送
            else if (data["Whom"].ToString() == "BroadcastPush")
            {
                // A push is queued and played only while bottommenu is Hall and the build check
                // passes; otherwise it is dropped, not kept for later.
                if (bottommenu == BottomMenu.Hall && Global.BunldID <= PlayerData.Instance.SbunldCode)
                {
                    contentList.Add(data["Description"].ToString());
                    OpenBoardPanel();
                }
            }
            //后台推送站内消息
            else if (data["Whom"].ToString() == "ServerPushMessage")
            {
                if (data["Type"].ToString() == "NewMail")
                {
                    // The null check lets the flag be recorded even before MessageBtn is found;
                    // UpdateNewMailIcon can apply it later.
                    if (MessageBtn != null)
                    {
                        MessageBtn.transform.Find("Tips").gameObject.SetActive(true);
                    }
                    HaveNewMail = true;
                }
            }
            //获取玩家邮件
            else if (data["Whom"].ToString() == "GetMails")
            {
                JsonData infoDataList = data["Mails"];
                if (infoDataList.IsArray)
                {
                    if (infoDataList.Count < 1)
                    {
                        return;
                    }

                    // Each mail is parsed only to see whether it is unread, and the parsed objects
                    // are not kept. A reply with only read mail leaves HaveNewMail as it was.
                    for (int i = 0; i < infoDataList.Count; i++)
                    {
                        MailData MailInfo = ResolveMsgTools.Instance.ResolveMailCfg(infoDataList[i]);
                        if (MailInfo.Unread)
                        {
                            HaveNewMail = true;
                        }

                    }
                    UpdateNewMailIcon();
                }
            }
            //后台反馈活动介绍
            else if (data["Whom"].ToString() == "GetActivityUIInfoToClient")
            {
                JsonData infoDataList = data["Infos"];
                // The list is replaced before the emptiness check, so an empty reply clears
                // earlier entries and shows no popup.
                PlayerData.Instance.HdtcUIList = new List<UIInfoToClient>();
                if (infoDataList.IsArray)
                {
                    if (infoDataList.Count < 1)
                    {
                        return;
                    }

                    for (int i = 0; i < infoDataList.Count; i++)
                    {
                        UIInfoToClient tempInfo = ResolveMsgTools.Instance.ResovleUIInfoConfig(infoDataList[i]);
                        PlayerData.Instance.HdtcUIList.Add(tempInfo);
                    }
                }
                SetHDTCitem();
            }
            //反馈玩家首次操作有关的配置.用于红点
            else if (data["Whom"].ToString() == "GetPlayerFirstActionInfo")
            {
                // The three counters drive red dots and first-time guidance; a TalveTroScene value
                // of 0 makes OnTalveTroBtnClick request guidance.
                JsonData infoDataList = data["Info"];
                PlayerFirstActionInfo tempInfo = new PlayerFirstActionInfo();
                tempInfo.Login = (int)infoDataList["Login"];
                tempInfo.TalveTroScene = (int)infoDataList["TalveTroScene"];
                tempInfo.LuckyWheel = (int)infoDataList["LuckyWheel"];
                PlayerData.Instance.PlayerFirstInfo = tempInfo;

            }
            else if (data["Whom"].ToString() == "GetMainWindowInfoToClient")
            {
                JsonData SEInfodataList = data["Infos"];
                // An empty reply returns before SetHomeMainInfo and leaves HomeMainUIList empty.
                PlayerData.Instance.HomeMainUIList = new List<UIInfoToClient>();
                if (SEInfodataList.IsArray)
                {
                    if (SEInfodataList.Count < 1)
                    {
                        return ;
                    }
                    for (int i = 0; i < SEInfodataList.Count; i++)
                    {
                        UIInfoToClient tempInfo = ResolveMsgTools.Instance.ResovleUIInfoConfig(SEInfodataList[i]);
                        PlayerData.Instance.HomeMainUIList.Add(tempInfo);
                    }
                }
                SetHomeMainInfo();
            }
        }
    }
    //设置大厅界面面板
    private void SetHomeMainInfo()
    {
         // Needs at least two HomeMainUIList entries: the first picture goes to JiuKuaiBtn and the
         // second to PingouBtn.
         SDKManager._instance.SetHeadImg(PlayerData.Instance.HomeMainUIList[0].PictureUrl, JiuKuaiBtn.transform.GetComponent<Image>());
         SDKManager._instance.SetHeadImg(PlayerData.Instance.HomeMainUIList[1].PictureUrl, PingouBtn.transform.GetComponent<Image>());
    }
    //设置活动弹窗
    private void SetHDTCitem()
    {
        //随机数
        int tempTanChuangId = UnityEngine.Random.Range(0, 1000 * PlayerData.Instance.HdtcUIList.Count);
        //取整
        tanchuangID = tempTanChuangId / 1000;
        // Picks a popup uniformly. The integer Random.Range excludes its upper bound, so 0 to
        // 1000*n-1 divided by 1000 gives 0 to n-1; with three entries, 0 to 2999 maps to 0, 1 or
        // 2. The last URL segment names the cached file under persistentDataPath/hdPicture, and
        // tanchuangID keeps the index for the click.
        List<string> tempPicUrl = new List<string>();
        tempPicUrl = PlayerData.Instance.HdtcUIList[tanchuangID].PictureUrl.Split('/').ToList();
        //图片名字字符串
        string picName = tempPicUrl[tempPicUrl.Count - 1];
        string fileRt = Application.persistentDataPath + "/" + "hdPicture";
        //下载图片
        SDKManager._instance.DownloadManagerImg(PlayerData.Instance.HdtcUIList[tanchuangID].PictureUrl, fileRt, picName, HDTCBtn.transform.GetComponent<RawImage>());
        HuoDongTanChuangTran.gameObject.SetActive(true);
    }
    //活动弹窗按钮
    private void OnHDTCBtnClick()
    {
        // Opens the entry SetHDTCitem chose through the same router as the grid, then hides the
        // popup either way.
        if (PlayerData.Instance.HdtcUIList.Count > 0)
        {
            OnOpenSEWindow(PlayerData.Instance.HdtcUIList[tanchuangID]);
        }
        HuoDongTanChuangTran.gameObject.SetActive(false);
    }
    //关闭活动弹窗按钮
    private void OnCloseHdtcBtnClick()
    {
        HuoDongTanChuangTran.gameObject.SetActive(false);
    }

    //更新消息图标
    public void UpdateNewMailIcon()
    {
        // Needs MessageBtn, so it must run after OnShowing.
        MessageBtn.transform.Find("Tips").gameObject.SetActive(HaveNewMail);
    }
    #region 公告
    private void OpenBoardPanel()
    {
        // While a message scrolls or waits to show, new pushes only join the queue and play from
        // OnTweenFinish.
        if (BoardTran.gameObject.activeSelf || isWaitingToPlay)
        {
            return;
        }
        // An empty queue does nothing. Otherwise the head message goes into the text now and is
        // shown after a one-second delay.
        if (contentList.Count > 0)
        {
            UpdateContentText();
            isWaitingToPlay = true;
            StartCoroutine(StartPlayBoard());
        }
    }

    private void UpdateContentText()
    {
        // Takes the head of the queue: copies contentList[0] into the banner text and removes it.
        // Remove drops the first equal string, which is the head itself.
        if (contentList.Count == 0)
        {
            return;
        }
        BoardTran.Find("mask/Text").GetComponent<Text>().text = contentList[0];
        contentList.Remove(contentList[0]);
    }

    IEnumerator StartPlayBoard()
    {
        // isWaitingToPlay blocks new starts during the one-second wait. The banner then replaces
        // the static notice text until OnTweenFinish finds the queue empty.
        yield return new WaitForSeconds(1.0f);
        BoardTran.gameObject.SetActive(true);
        isWaitingToPlay = false;
        NoticeTran.Find("BGImage/NoticeText").gameObject.SetActive(false);
        StartScroll(BoardTran.Find("mask/Text").GetComponent<Text>());
    }
    private void StartScroll(Text contentText)
    {
        // Text width is estimated as fontSize times character count. The text starts just past the
        // board's right edge and moves linearly to the mirrored point past the left edge. For
        // fontSize 30 and 20 characters (600 wide) on an 800-wide board it runs from x 701 to -701
        // over (600 + 800) / 150, about 9.3 seconds.
        contentText.rectTransform.sizeDelta = new Vector2((contentText.fontSize * contentText.text.Length), contentText.rectTransform.sizeDelta.y);
        contentText.transform.localPosition = new Vector3(contentText.rectTransform.sizeDelta.x / 2 + BoardTran.GetComponent<Image>().rectTransform.sizeDelta.x / 2 + 1, 0, 0);
        tween = contentText.transform.DOLocalMoveX(-(contentText.rectTransform.sizeDelta.x / 2 + BoardTran.GetComponent<Image>().rectTransform.sizeDelta.x / 2 + 1), (contentText.rectTransform.sizeDelta.x + BoardTran.GetComponent<Image>().rectTransform.sizeDelta.x) / speed).SetEase(Ease.Linear).SetAutoKill();
        tween.OnComplete(OnTweenFinish);
    }
    void OnTweenFinish()
    {
        // When the queue is empty the banner hides and the static notice returns. Otherwise the
        // next message scrolls at once, without the first message's one-second delay.
        if (contentList.Count == 0)
        {
            BoardTran.gameObject.SetActive(false);
            NoticeTran.Find("BGImage/NoticeText").gameObject.SetActive(true);
        }
        else
        {
            UpdateContentText();
            StartScroll(BoardTran.Find("mask/Text").GetComponent<Text>());
        }
    }


    #endregion
    //获取轮播列表信息
    private void GetShopWheelInfos()
    {
        // Starts the carousel step of the startup chain.
        GetShoppingWindowInfoToClient shopWheelInfo = new GetShoppingWindowInfoToClient();
        WSManager.instance.Send(JsonMapper.ToJson(shopWheelInfo));
    }

    //返回大厅按钮
    public void OnBackToHomeClick()
    {
        Close();
    }
    //面板被关闭后执行
    public override void OnClosed()
    {
        base.OnClosed();
        // After this the closed panel no longer reacts to server messages; Start or
        // ReconnectAddListener must subscribe again for the handler to run.
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }
    // 搜索按钮--
    private void OnSearchBtnClick()
    {
        // Same reset as the tip path: cached goods and grid rows are cleared only when the cache
        // has entries. Paging restarts at 1 before GoodSearchManager opens with seachtype search.
        if (SDKManager._instance.jFGoodsInfos.Count > 0)
        {
            SDKManager._instance.jFGoodsInfos.Clear();
            int count = RecommendParent.childCount;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    Destroy(RecommendParent.GetChild(i).gameObject);
                }
            }
        }
        Recommendoffset = 1;
        seachtype = SeachType.search;
        PanelMgr.instance.OpenPanel<GoodSearchManager>();
    }
    #region 推荐和搜索界面商品

    //获取商品信息
    public void GetRecommendGoods(int start)
    {
        // Feed for the JDTops tab (topIndex 0), used for the first page and for later pages from
        // CheckScrollPos.
        SDKManager._instance.JFGoodsQuery(22, start, "", "");
    }
    private void CheckScrollPos(Vector2 pos)
    {
        // Paging fires when the view is in its bottom fifth (verticalNormalizedPosition below 0.2)
        // and the last page has been drawn. The flag is cleared after the request and set again
        // only when AddRecommendSingleItem adds a non-empty page. So only one request is pending
        // at a time, and an empty page stops paging.
        if (pos.y < 0.2 && isRecommendGoods)
        {
            if (topIndex == 0)
            {
                GetRecommendGoods(Recommendoffset);
            }
            else if (topIndex == 1)
            {
                string pid = "YOUR_PDD_PID";
                if (WSManager.instance.isLocalServer)
                {
                    pid = "YOUR_PDD_TEST_PID";
                }
                else
                {
                    pid = "YOUR_PDD_PID";
                }
                // PDD paging passes an item offset rather than a page number: with Recommendoffset
                // 3 and page size 10 the offset is 20. This class only ever sets Recommendoffset
                // to 1.
                SDKManager._instance.PinDuoDuoTopRankGoodsQuery(10, (Recommendoffset - 1) * 10, 1, PlayerData.Instance.UID, pid);
            }
            else if (topIndex == 2)
            {
                SDKManager._instance.TaoBaoDGOptimusMaterial(28026, TaoBaoTestAdzoneId, Recommendoffset, 10);
            }

            isRecommendGoods = false;
        }
    }
    //添加推荐商品信息
    public void AddRecommendGoodsItem(List<JFGoodsInfo> data)
    {
        // Replaces the list: the count is reset, the grid anchored top-left and its children
        // destroyed (deferred, so loop indexes stay valid), then the page is added. Afterwards the
        // overlay hides, the outer view scrolls to the top, and the content returns to the y saved
        // by the tab handler, or 0 from Start.
        goodstjCount = 0;
        RecommendParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        RecommendParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);

        int count = RecommendParent.childCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                Destroy(RecommendParent.GetChild(i).gameObject);
            }
        }
        AddRecommendSingleItem(data);
        LoadingPanelTran.gameObject.SetActive(false);
        GuideViewRect.verticalNormalizedPosition = 1;
        parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, currentRecomContentY);
    }
    /// <summary>
    /// 添加单个商品信息
    /// </summary>
    /// <param name="data"></param>
    public void AddRecommendSingleItem(List<JFGoodsInfo> data)
    {
        // Appends one page and recomputes every height from the running total, with integer
        // division throughout. With 10 grid entries ((10 - 1) / 5 + 1 = 2 rows, 480) and 10 goods:
        // content height 1050 + 480 + 390 * 11 = 5820, goods area 3900, centred at y -(1950 + 955
        // + 480) = -3385.
        goodstjCount += data.Count;

        parent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1050 + ((PlayerData.Instance.SEUIInfoList.Count - 1) / 5 + 1) * 240 + 390 * (goodstjCount + 1));

        RecommendRect.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 390 * goodstjCount);
        RecommendRect.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(390 * goodstjCount / 2 + 955 + ((PlayerData.Instance.SEUIInfoList.Count - 1) / 5 + 1) * 240));
        RecommendParent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 390 * goodstjCount);
        // Heights update even for an empty page, but isRecommendGoods stays false, so scrolling
        // stops requesting more.
        if (data.Count < 1)
        {
            return;
        }
        for (int i = 0; i < data.Count; i++)
        {
            // Rows are named by their index within this page only, so names repeat across pages.
            GameObject itemgo = Instantiate(GoodsItem, RecommendParent);
            itemgo.name = GoodsItem.name + i;
            UpdateGoodsItem(itemgo, i, data[i]);
        }
        isRecommendGoods = true;
    }

    private void UpdateGoodsItem(GameObject item, int i, JFGoodsInfo data)
    {
        // Fills one row from a JFGoodsInfo. Commission is couponCommission times CommissionSelf to
        // two decimals, e.g. 12.5 * 0.6 = 7.50. An empty couponLink hides the coupon badge and
        // shows the bare lowest price; otherwise the price gets the coupon suffix and the badge
        // shows the discount.
        SDKManager._instance.SetHeadImg(data.imageUrl, item.transform.Find("GoodImg").GetComponent<Image>());
        item.transform.Find("Name").GetComponent<Text>().text = data.skuName;
        Global.OnTextChange(item.transform.Find("Name").GetComponent<Text>());
        item.transform.Find("shopName").GetComponent<Text>().text = data.shopName;
        item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "京东";
        item.transform.Find("Count").GetComponent<Text>().text = "已售" + data.inOrderCount30Days.ToString();
        item.transform.Find("Commission/Text").GetComponent<Text>().text = "返：" + (data.couponCommission * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00");
        if (data.couponLink == "")
        {
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = data.lowestCouponPrice.ToString();
            item.transform.Find("Coupon").gameObject.SetActive(false);
        }
        else
        {
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = data.lowestCouponPrice.ToString() + "  券后";
            item.transform.Find("Coupon/Text").GetComponent<Text>().text = "券：" + data.discount.ToString();
        }
        item.transform.Find("Price").GetComponent<Text>().text = "¥" + data.price.ToString();
        // The Price/Image bar is 16 wide per character of the price string, e.g. 129.9 gives 80 by
        // 2.
        item.transform.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(16f * data.price.ToString().Length, 2);
        // Each row is a fresh instance, so it gets exactly one listener, which captures its own
        // data.
        item.transform.GetComponent<Button>().onClick.AddListener(() =>
    {
        OnGoodsToBuyClick(data);
    });
    }

    private void OnGoodsToBuyClick(JFGoodsInfo data)
    {
        // Selects the jingdong platform and stores the goods in
        // PlayerData.Instance.JFgoodDetailInfo before opening the shared detail panel.
        SDKManager._instance.guidePlatform = Guideplatform.jingdong;
        PlayerData.Instance.JFgoodDetailInfo = new JFGoodsInfo();
        PlayerData.Instance.JFgoodDetailInfo = data;
        PanelMgr.instance.OpenPanel<JDGoodDetailManager>();
    }

    //添加推荐拼多多商品信息
    public void AddRecommendGoodsItem(List<PDDGoodsInfo> data)
    {
        // Same list replacement as the JFGoodsInfo overload, for PDDGoodsInfo results.
        goodstjCount = 0;
        RecommendParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        RecommendParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);

        int count = RecommendParent.childCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                Destroy(RecommendParent.GetChild(i).gameObject);
            }
        }
        AddRecommendSingleItem(data);
        LoadingPanelTran.gameObject.SetActive(false);
        GuideViewRect.verticalNormalizedPosition = 1;
        parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, currentRecomContentY);
    }

    public void AddRecommendSingleItem(List<PDDGoodsInfo> data)
    {
        // Same layout arithmetic as the JFGoodsInfo overload: a 1050 base, the grid-entry rows,
        // and 390 per item.
        goodstjCount += data.Count;

        parent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1050 + ((PlayerData.Instance.SEUIInfoList.Count - 1) / 5 + 1) * 240 + 390 * (goodstjCount + 1));

        RecommendRect.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 390 * goodstjCount);
        RecommendRect.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(390 * goodstjCount / 2 + 955 + ((PlayerData.Instance.SEUIInfoList.Count - 1) / 5 + 1) * 240));
        RecommendParent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 390 * goodstjCount);
        if (data.Count < 1)
        {
            return;
        }
        for (int i = 0; i < data.Count; i++)
        {
            GameObject itemgo = Instantiate(GoodsItem, RecommendParent);
            itemgo.name = GoodsItem.name + i;
            UpdateGoodsItem(itemgo, i, data[i]);
        }
        isRecommendGoods = true;
    }

    private void UpdateGoodsItem(GameObject item, int i, PDDGoodsInfo data)
    {
        // Prices and coupon values come in hundredths and are divided by 100 for display.
        // Commission is (min_group_price - coupon_discount) / 100 times promotion_rate / 1000
        // times CommissionSelf. For 2990 and 500 with rate 200 and CommissionSelf 0.5 that is 24.9
        // * 0.2 * 0.5 = 2.49.
        SDKManager._instance.SetHeadImg(data.goods_image_url, item.transform.Find("GoodImg").GetComponent<Image>());
        item.transform.Find("Name").GetComponent<Text>().text = data.goods_name;
        Global.OnTextChange(item.transform.Find("Name").GetComponent<Text>());
        item.transform.Find("shopName").GetComponent<Text>().text = data.mall_name;
        item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "拼多多";
        item.transform.Find("Count").GetComponent<Text>().text = "已售" + data.sales_tip;
        item.transform.Find("Commission/Text").GetComponent<Text>().text = "返：" + ((data.min_group_price - data.coupon_discount) / 100f * (data.promotion_rate / 1000f * 100f / 100f) * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00");

        // A zero coupon_discount hides the badge and shows the group price alone. Otherwise the
        // post-coupon price carries the suffix and the badge shows the discount.
        if (data.coupon_discount == 0)
        {
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = (data.min_group_price / 100f).ToString();
            item.transform.Find("Coupon").gameObject.SetActive(false);
        }
        else
        {
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = ((data.min_group_price - data.coupon_discount) / 100f).ToString() + "  券后";
            item.transform.Find("Coupon/Text").GetComponent<Text>().text = "券：" + (data.coupon_discount / 100f).ToString();
        }
        item.transform.Find("Price").GetComponent<Text>().text = "¥" + (data.min_group_price / 100f).ToString();
        item.transform.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(16f * (data.min_group_price / 100f).ToString().Length, 2);
        item.transform.GetComponent<Button>().onClick.AddListener(() =>
    {
        OnGoodsToDetailsClick(data);
    });
    }

    private void OnGoodsToDetailsClick(PDDGoodsInfo data)
    {
        // Stores the goods on SDKManager and sets guidePlatform to pinduoduo before opening the
        // detail panel shared by all three feeds.
        SDKManager._instance.pddgoodInfo = data;
        SDKManager._instance.guidePlatform = Guideplatform.pinduoduo;
        PanelMgr.instance.OpenPanel<JDGoodDetailManager>();
    }

    //添加推荐淘宝商品信息
    public void AddRecommendGoodsItem(List<TBGoodsDetail> data)
    {
        // Same list replacement as the other overloads, for TBGoodsDetail results.
        goodstjCount = 0;
        RecommendParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        RecommendParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);

        int count = RecommendParent.childCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                Destroy(RecommendParent.GetChild(i).gameObject);
            }
        }
        AddRecommendSingleItem(data);
        LoadingPanelTran.gameObject.SetActive(false);
        GuideViewRect.verticalNormalizedPosition = 1;
        parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, currentRecomContentY);
    }

    public void AddRecommendSingleItem(List<TBGoodsDetail> data)
    {
        // Same layout arithmetic as the other AddRecommendSingleItem overloads.
        goodstjCount += data.Count;

        parent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1050 + ((PlayerData.Instance.SEUIInfoList.Count - 1) / 5 + 1) * 240 + 390 * (goodstjCount + 1));

        RecommendRect.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 390 * goodstjCount);
        RecommendRect.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(390 * goodstjCount / 2 + 955 + ((PlayerData.Instance.SEUIInfoList.Count - 1) / 5 + 1) * 240));
        RecommendParent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 390 * goodstjCount);
        if (data.Count < 1)
        {
            return;
        }
        for (int i = 0; i < data.Count; i++)
        {
            GameObject itemgo = Instantiate(GoodsItem, RecommendParent);
            itemgo.name = GoodsItem.name + i;
            UpdateGoodsItem(itemgo, i, data[i]);
        }
        isRecommendGoods = true;
    }


    private void UpdateGoodsItem(GameObject item, int i, TBGoodsDetail data)
    {
        // shopType 0 gets the first shop label and any other value the second. Sales above 100000
        // are shown divided by 10000 with the suffix, so 250000 shows as 25; exactly 100000 is
        // shown in full.
        SDKManager._instance.SetHeadImg(data.mainPic, item.transform.Find("GoodImg").GetComponent<Image>());
        item.transform.Find("Name").GetComponent<Text>().text = data.title;
        Global.OnTextChange(item.transform.Find("Name").GetComponent<Text>());
        item.transform.Find("shopName").GetComponent<Text>().text = data.shopName;
        if (data.shopType == 0)
        {
            item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "淘宝";
        }
        else
        {
            item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "天猫";
        }
        if (data.monthSales > 100000)
        {
            item.transform.Find("Count").GetComponent<Text>().text = "已售" + (data.monthSales / 10000).ToString() + "万";
        }
        else
        {
            item.transform.Find("Count").GetComponent<Text>().text = "已售" + data.monthSales.ToString();
        }
        // Commission is actualPrice times commissionRate / 100 times CommissionSelf, e.g. 50 * 0.2
        // * 0.5 = 5.00. A zero couponPrice hides the badge and shows originalPrice; otherwise
        // actualPrice is the post-coupon price.
        item.transform.Find("Commission/Text").GetComponent<Text>().text = "返：" + (data.actualPrice * (data.commissionRate / 100d) * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00");
        if (data.couponPrice == 0)
        {
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = (data.originalPrice - data.couponPrice).ToString();
            item.transform.Find("Coupon").gameObject.SetActive(false);
        }
        else
        {
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = data.actualPrice.ToString() + "  券后";
            item.transform.Find("Coupon/Text").GetComponent<Text>().text = "券：" + data.couponPrice.ToString();
        }
        item.transform.Find("Price").GetComponent<Text>().text = "¥" + data.originalPrice.ToString();
        item.transform.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(16f * data.originalPrice.ToString().Length, 2);
        item.transform.GetComponent<Button>().onClick.AddListener(() =>
    {
        OnGoodsToDetailsClick(data);
    });
    }

    private void OnGoodsToDetailsClick(TBGoodsDetail data)
    {
        // Stores the goods on SDKManager and sets guidePlatform to taobao before opening the
        // shared detail panel.
        SDKManager._instance.tBGoodsDetail = data;
        SDKManager._instance.guidePlatform = Guideplatform.taobao;
        PanelMgr.instance.OpenPanel<JDGoodDetailManager>();
    }
    #endregion
    //个人中心按钮
    private void OnGoodsOrdersClick()
    {
        // Does nothing when the shared menu state is already persen. Global.goodmenutype is
        // global, so the other menu handlers see this change.
        if (Global.goodmenutype == GoodMenuType.persen)
        {
            return;
        }
        Global.goodmenutype = GoodMenuType.persen;
        PanelMgr.instance.OpenPanel<PersonalCenter>();
    }
    //导购首页按钮
    private void OnGoodsMainClick()
    {
        // Updates only the shared menu state and its icons; no panel opens or closes here.
        if (Global.goodmenutype == GoodMenuType.home)
        {
            return;
        }
        Global.goodmenutype = GoodMenuType.home;
        UpdateBottomMenuStatic();


    }
    public void UpdateBottomMenuStatic()
    {
        // Each menu state loads three sprites from Resources and gives its own button the
        // highlighted variant; any other value leaves the icons as they are.
        switch (Global.goodmenutype)
        {
            case GoodMenuType.home://首页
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
            default:
                break;
        }
    }

    IEnumerator RotatyTimer()
    {
        // Ticks once a second and slides the carousel on every third tick. The counter is reset
        // before it can reach zero, so the loop runs until the coroutine stops with its object.
        int rotatyTime = 3;
        while (rotatyTime > 0)
        {
            yield return new WaitForSeconds(1.0f);
            rotatyTime--;
            if (rotatyTime <= 0)
            {
                rotatyTime = 3;
                ScrollRotary(1);
            }
        }
    }

    /// <summary>
    /// 滚动轮转图
    /// </summary>
    private void ScrollRotary(int dir)
    {
        // Moves currentIndex by dir and wraps past the last entry to 0: with three entries and dir
        // 1 it goes 0, 1, 2, 0. The second branch covers landing on 0 when moving backward.
        int count = PlayerData.Instance.ShopWheelUIlist.Count;
        if (currentIndex + dir > 0 && currentIndex + dir < count - 1)
        {
            currentIndex += dir;
        }
        else if (currentIndex + dir == 0)
        {
            currentIndex += dir;
        }
        else if (currentIndex + dir == count - 1)
        {
            currentIndex += dir;
        }
        else
        {
            currentIndex = 0;
        }
        // Slides by 1074 units. For dir 1, otherImg is parked at +1074, then mainImg moves to
        // -1074 and otherImg to 0 over 0.2 seconds. The references swap at once, so the completion
        // callback already treats the newly visible image as mainImg and preloads into the one
        // that left.
        int value = dir == 1 ? -1074 : 1074;
        otherImg.transform.localPosition = new Vector3(-value, otherImg.transform.localPosition.y);
        mainImg.transform.DOLocalMoveX(value, 0.2f);
        otherImg.transform.DOLocalMoveX(0, 0.2f).OnComplete(() =>
        {
            UpdateRotatyShowInfo(currentIndex);
        });
        // The tip markers change when the slide starts, not when it ends.
        UpdateRotaryTops(currentIndex);
        tempImg = mainImg;
        mainImg = otherImg;
        otherImg = tempImg;
    }

    private void UpdateRotatyShowInfo(int currentID)
    {
        // Downloads the current entry's picture into mainImg, named by its last URL segment under
        // persistentDataPath/ConfigPicture. With more than two entries, the next entry (or entry 0
        // after the last) is preloaded into otherImg so the next slide shows it.
        List<string> tempPicUrl = new List<string>();
        tempPicUrl = PlayerData.Instance.ShopWheelUIlist[currentIndex].PictureUrl.Split('/').ToList();
        //图片名字字符串
        string picName = tempPicUrl[tempPicUrl.Count - 1];
        string fileRt = Application.persistentDataPath + "/" + "ConfigPicture";
        //下载图片
        SDKManager._instance.DownloadManagerImg(PlayerData.Instance.ShopWheelUIlist[currentIndex].PictureUrl, fileRt, picName, mainImg);
        if (PlayerData.Instance.ShopWheelUIlist.Count > 2)
        {
            if (currentID < PlayerData.Instance.ShopWheelUIlist.Count - 1)
            {
                List<string> tempPicUrl1 = new List<string>();
                tempPicUrl1 = PlayerData.Instance.ShopWheelUIlist[currentIndex + 1].PictureUrl.Split('/').ToList();
                //图片名字字符串
                string picName1 = tempPicUrl1[tempPicUrl1.Count - 1];
                string fileRt1 = Application.persistentDataPath + "/" + "ConfigPicture";
                //下载图片
                SDKManager._instance.DownloadManagerImg(PlayerData.Instance.ShopWheelUIlist[currentIndex + 1].PictureUrl, fileRt1, picName1, otherImg);
            }
            else if (currentID == PlayerData.Instance.ShopWheelUIlist.Count - 1)
            {
                List<string> tempPicUrl2 = new List<string>();
                tempPicUrl2 = PlayerData.Instance.ShopWheelUIlist[0].PictureUrl.Split('/').ToList();
                //图片名字字符串
                string picName2 = tempPicUrl2[tempPicUrl2.Count - 1];
                string fileRt2 = Application.persistentDataPath + "/" + "ConfigPicture";
                //下载图片
                SDKManager._instance.DownloadManagerImg(PlayerData.Instance.ShopWheelUIlist[0].PictureUrl, fileRt2, picName2, otherImg);
            }
        }

        // Removing before adding keeps exactly one click listener on whichever image is mainImg,
        // however often this runs.
        mainImg.transform.GetComponent<Button>().onClick.RemoveListener(OnWheelMainImgClick);
        mainImg.transform.GetComponent<Button>().onClick.AddListener(OnWheelMainImgClick);
    }

    /// <summary>
    /// 点击轮转图
    /// </summary>
    private void OnWheelMainImgClick()
    {
        // Routes a carousel click by the current entry. UIType 1 opens an in-app panel named by
        // OpenTarget; unknown targets open SHTribeManager. UIType 2 builds an external promotion
        // link chosen by PlatFormID and ChildID. Other UIType values do nothing. Unlike
        // OnOpenSEWindow, this UIType 2 path has no iPhone build check.
        string mainUrl = PlayerData.Instance.ShopWheelUIlist[currentIndex].OpenTarget;
        string mainName = PlayerData.Instance.ShopWheelUIlist[currentIndex].Title;
        if (PlayerData.Instance.ShopWheelUIlist[currentIndex].UIType == 1)
        {
            switch (mainUrl)
            {
                case "劳动者的祝福":
                    PanelMgr.instance.OpenPanel<WorkerBlessManager>();
                    break;
                case "山海部落":
                    PanelMgr.instance.OpenPanel<SHTribeManager>();
                    break;
                case "公告":
                    PanelMgr.instance.OpenPanel<Notice>();
                    break;
                case "攻略":
                    PanelMgr.instance.OpenPanel<TalveTroHelper>();
                    break;
                case "消息":
                    PanelMgr.instance.OpenPanel<Message>();
                    break;
                case "客服":
                    PanelMgr.instance.OpenPanel<FeedBack>();
                    break;
                case "钱包":
                    PanelMgr.instance.OpenPanel<Wallet>();
                    break;
                case "邀请绑定":
                    PanelMgr.instance.OpenPanel<BindingRefCode>();
                    break;
                case "分享":
                    PanelMgr.instance.OpenPanel<Invite>();
                    break;
                case "关于山海":
                    PanelMgr.instance.OpenPanel<NewGuideManager>();
                    break;
                case "签到":
                    PanelMgr.instance.OpenPanel<SignInManager>();
                    break;
                case "山海生态":
                    PanelMgr.instance.OpenPanel<SHEcosystemManager>();
                    break;
                case "山海森林":
                    currentPanel = CurentPanel.Forest;
                    PanelMgr.instance.OpenPanel<SHForstManager>();
                    Umeng.Analytics.Event("Forest_open");
                    break;
                case "会员权益":
                    PanelMgr.instance.OpenPanel<GradeInterestManager>();
                    break;
                case "山海好物":
                    PanelMgr.instance.OpenPanel<GoodGruideManager>();
                    break;
                case "导购订单":
                    PanelMgr.instance.OpenPanel<MyGoodsOrderManager>();
                    break;
                case "助力免单":
                    PanelMgr.instance.OpenPanel<FreeGoodsActivity>();
                    break;
                case "拉新奖励":
                    PanelMgr.instance.OpenPanel<NewPlayerActivitiesManager>();
                    break;
                case "新人0元购":
                    PanelMgr.instance.OpenPanel<NewFreeActivitiesManager>();
                    break;
                case "今日必推":
                    Global.jfgettype = JFGetType.todaybt;
                    PanelMgr.instance.OpenPanel<JDModuleManager>();
                    break;
                case "活动中心":
                    // On iPhone, a BunldID newer than SbunldCode swaps this target for
                    // TalveTroHelper; other platforms always open WorkManager and log the event.
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        if (Global.BunldID > PlayerData.Instance.SbunldCode)
                        {
                            PanelMgr.instance.OpenPanel<TalveTroHelper>();
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<WorkManager>();
                            Umeng.Analytics.Event("hall_work");
                        }
                    }
                    else
                    {
                        PanelMgr.instance.OpenPanel<WorkManager>();
                        Umeng.Analytics.Event("hall_work");
                    }
                    break;
                case "补贴专区":
                    PanelMgr.instance.OpenPanel<SubsidyRedGoodsManager>();
                    break;
                case "京东九块九":
                    Global.jfgettype = JFGetType.nine;
                    PanelMgr.instance.OpenPanel<JDModuleManager>();
                    Umeng.Analytics.Event("shhw_jiukuaijiu");
                    break;
                case "京东拼购":
                    Global.jfgettype = JFGetType.pingou;
                    PanelMgr.instance.OpenPanel<JDModuleManager>();
                    Umeng.Analytics.Event("shhw_pingou");
                    break;
                default:
                    PanelMgr.instance.OpenPanel<SHTribeManager>();
                    break;
            }
        }
        else if (PlayerData.Instance.ShopWheelUIlist[currentIndex].UIType == 2)
        {
            Debug.Log("平台：" + PlayerData.Instance.ShopWheelUIlist[currentIndex].PlatFormID + "sssss" + currentIndex);
            switch (PlayerData.Instance.ShopWheelUIlist[currentIndex].PlatFormID)
            {
                case 0:
                    SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                    long testspreadId = 0;
                    // The JD link request passes OpenTarget, the player's UID and the JDPositionId
                    // constant.
                    testspreadId = JDPositionId;//线上id
                    SDKManager._instance.JDPromotionCodeReq(mainUrl, "", PlayerData.Instance.UID, testspreadId, "");
                    break;
                case 1:
                    SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                    //判断是否为测试环境
                    string pid = "YOUR_PDD_PID";
                    if (WSManager.instance.isLocalServer)
                    {
                        pid = "YOUR_PDD_TEST_PID";
                    }
                    else
                    {
                        pid = "YOUR_PDD_PID";
                    }
                    switch (PlayerData.Instance.ShopWheelUIlist[currentIndex].ChildID)
                    {
                        case 0:
                            // ChildID 0 and 2 parse OpenTarget with long.Parse, so it must be
                            // numeric or a FormatException is thrown.
                            SDKManager._instance.PinDuoDuoPromotionUrl(long.Parse(PlayerData.Instance.ShopWheelUIlist[currentIndex].OpenTarget), PlayerData.Instance.UID, "", pid);
                            break;
                        case 1:
                            // ChildID 1 maps the entry's title to a resource type number; a title
                            // other than these four sends nothing.
                            if (mainName == "充值中心")
                                SDKManager._instance.PinDuoDuoResourcePromotionUrl(PlayerData.Instance.ShopWheelUIlist[currentIndex].OpenTarget, 39997, PlayerData.Instance.UID, pid);
                            else if (mainName == "限时秒杀")
                                SDKManager._instance.PinDuoDuoResourcePromotionUrl(PlayerData.Instance.ShopWheelUIlist[currentIndex].OpenTarget, 4, PlayerData.Instance.UID, pid);
                            else if (mainName == "百亿补贴")
                                SDKManager._instance.PinDuoDuoResourcePromotionUrl(PlayerData.Instance.ShopWheelUIlist[currentIndex].OpenTarget, 39996, PlayerData.Instance.UID, pid);
                            else if (mainName == "新人一元购")
                                SDKManager._instance.PinDuoDuoResourcePromotionUrl(PlayerData.Instance.ShopWheelUIlist[currentIndex].OpenTarget, 39998, PlayerData.Instance.UID, pid);
                            break;
                        case 2:
                            SDKManager._instance.PinDuoDuoMallPromotionUrl(long.Parse(PlayerData.Instance.ShopWheelUIlist[currentIndex].OpenTarget), PlayerData.Instance.UID, pid);
                            break;
                        default:
                            break;
                    }
                    break;
                case 2:
                    SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                    switch (PlayerData.Instance.ShopWheelUIlist[currentIndex].ChildID)
                    {
                        case 0:
                            // Every TB child type first needs a RelationID. Without one the
                            // relation login starts and the click ends there, so no link is built
                            // on this click.
                            if (PlayerData.Instance.RelationID == 0)
                            {
                                SDKManager._instance.TaoBaoReletionLogin(PlayerData.Instance.UID);
                                return;
                            }
                            string tbPid = "YOUR_TAOBAO_PID";
                            if (WSManager.instance.isLocalServer)
                            {
                                tbPid = "YOUR_TAOBAO_TEST_PID";
                            }
                            else
                            {
                                tbPid = "YOUR_TAOBAO_PID";
                            }
                            SDKManager._instance.DTKPrivilegeLink(PlayerData.Instance.ShopWheelUIlist[currentIndex].OpenTarget, tbPid, PlayerData.Instance.RelationID.ToString());
                            break;
                        case 1:
                            if (PlayerData.Instance.RelationID == 0)
                            {
                                SDKManager._instance.TaoBaoReletionLogin(PlayerData.Instance.UID);
                                return;
                            }
                            long adzoneId = TaoBaoAdzoneId;
                            if (WSManager.instance.isLocalServer)
                            {
                                adzoneId = TaoBaoTestAdzoneId;
                            }
                            else
                            {
                                adzoneId = TaoBaoAdzoneId;
                            }
                            SDKManager._instance.TaoBaoActivityPrivilegeLink(adzoneId, PlayerData.Instance.RelationID.ToString(), PlayerData.Instance.ShopWheelUIlist[currentIndex].OpenTarget);
                            break;
                        case 2:
                            if (PlayerData.Instance.RelationID == 0)
                            {
                                SDKManager._instance.TaoBaoReletionLogin(PlayerData.Instance.UID);
                                return;
                            }
                            SDKManager._instance.OpenTaoBaoApp("", PlayerData.Instance.ShopWheelUIlist[currentIndex].OpenTarget);
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

    }

    /// <summary>
    /// 更新轮转图顶部提示
    /// </summary>
    private void UpdateRotaryTops(int curentID)
    {
        // Loops once per carousel entry and matches children by name, so Tips needs at least that
        // many children named 0, 1, 2 and so on, or GetChild throws. The current marker is scaled
        // to 1.2 and tinted black, the rest reset to scale 1 and white, all at alpha 0.6.
        for (int i = 0; i < PlayerData.Instance.ShopWheelUIlist.Count; i++)
        {
            if (curentID.ToString() == RotaryTipsTran.GetChild(i).transform.name)
            {
                RotaryTipsTran.GetChild(i).transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                RotaryTipsTran.GetChild(i).gameObject.SetActive(true);
                RotaryTipsTran.GetChild(i).transform.GetComponent<Image>().color = new Color(0 / 255, 0 / 255, 0 / 255, 0.6f);
            }
            else
            {
                RotaryTipsTran.GetChild(i).gameObject.SetActive(true);
                RotaryTipsTran.GetChild(i).transform.localScale = new Vector3(1, 1, 1);
                RotaryTipsTran.GetChild(i).transform.GetComponent<Image>().color = new Color(255f / 255, 255f / 255, 255f / 255, 0.6f);
            }
        }
    }
    //设置搜索界面
    private void SetSEWindowUIInfo(List<UIInfoToClient> data)
    {
        // Rebuilds the grid from scratch: it is anchored top-left and its children destroyed
        // (deferred, so loop indexes stay valid) before new entries are added.
        SEScrollParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        SEScrollParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);

        int count = SEScrollParent.childCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                Destroy(SEScrollParent.GetChild(i).gameObject);
            }
        }
        AddSigleSeItem(data);
    }

    /// <summary>
    /// 添加单个搜索界面商品信息
    /// </summary>
    /// <param name="data"></param>
    private void AddSigleSeItem(List<UIInfoToClient> data)
    {
        // Rows hold 5 entries at 240 each. With 12 entries the grid is (11 / 5 + 1) * 240 = 720
        // tall and centred at y -380 - 3 * 120 = -740, and the notice bar sits at -415 - 720 =
        // -1135. The content height here uses 12 / 5 + 1 = 3 rows and the current goodstjCount;
        // AddRecommendSingleItem recomputes it later.
        parent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1050 + (data.Count / 5 + 1) * 240 + 390 * (goodstjCount + 1));
        SEscrollTrans.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ((data.Count - 1) / 5 + 1) * 240);

        SEscrollTrans.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -380 - ((data.Count - 1) / 5 + 1) * 120);
        NoticeTran.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -415 - ((data.Count - 1) / 5 + 1) * 240);
        for (int i = 0; i < data.Count; i++)
        {
            GameObject itemgo = Instantiate(SEItem, SEScrollParent);
            itemgo.name = SEItem.name + i;
            UpdateSEItemInfo(itemgo, i, data);
        }
    }

    private void UpdateSEItemInfo(GameObject item, int i, List<UIInfoToClient> data)
    {
        // Picture and label come from PlayerData.Instance.SEUIInfoList[i] while the click uses
        // data[i]; the two are the same list when called from SetSEWindowUIInfo. On iPhone builds
        // newer than SbunldCode, targets containing the three listed keywords get substitute
        // labels.
        List<string> tempPicUrl = new List<string>();
        tempPicUrl = PlayerData.Instance.SEUIInfoList[i].PictureUrl.Split('/').ToList();
        //图片名字字符串
        string picName = tempPicUrl[tempPicUrl.Count - 1];
        string fileRt = Application.persistentDataPath + "/" + "ConfigPicture";
        //下载图片
        SDKManager._instance.DownloadManagerImg(PlayerData.Instance.SEUIInfoList[i].PictureUrl, fileRt, picName, item.GetComponent<RawImage>());
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Global.BunldID > PlayerData.Instance.SbunldCode)
            {
                if (PlayerData.Instance.SEUIInfoList[i].OpenTarget.Contains("部落"))
                {
                    item.transform.Find("Text").GetComponent<Text>().text = "设置";
                }
                else if (PlayerData.Instance.SEUIInfoList[i].OpenTarget.Contains("签到"))
                {
                    item.transform.Find("Text").GetComponent<Text>().text = "帮助";
                }
                else if (PlayerData.Instance.SEUIInfoList[i].OpenTarget.Contains("活动中心"))
                {
                    item.transform.Find("Text").GetComponent<Text>().text = "攻略";
                }
                else
                {
                    item.transform.Find("Text").GetComponent<Text>().text = PlayerData.Instance.SEUIInfoList[i].Title;
                }
            }
            else
            {
                item.transform.Find("Text").GetComponent<Text>().text = PlayerData.Instance.SEUIInfoList[i].Title;
            }
        }
        else
        {
            item.transform.Find("Text").GetComponent<Text>().text = PlayerData.Instance.SEUIInfoList[i].Title;
        }
        // i is a parameter here, so each closure keeps its own index rather than sharing a loop
        // variable.
        item.transform.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnOpenSEWindow(data[i]);
        });
    }

    private void OnOpenSEWindow(UIInfoToClient data)
    {
        // Router for grid entries, the two main buttons and the activity popup. UIType 1 opens
        // in-app panels by OpenTarget, defaulting to SHTribeManager. UIType 2 builds external
        // promotion links by PlatFormID and ChildID. Other types do nothing. On iPhone, several
        // targets and every UIType 2 entry open TalveTroHelper instead when BunldID is newer than
        // SbunldCode.
        string mainUrl = data.OpenTarget;
        int mainType = data.UIType;
        string mainName = data.Title;
        if (mainType == 1)
        {
            switch (mainUrl)
            {
                case "劳动者的祝福":
                    PanelMgr.instance.OpenPanel<WorkerBlessManager>();
                    break;
                case "部落":
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        if (Global.BunldID > PlayerData.Instance.SbunldCode)
                        {
                            mainName = "帮助";
                            PanelMgr.instance.OpenPanel<TalveTroHelper>();
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<SHTribeManager>();
                        }
                    }
                    else
                    {
                        PanelMgr.instance.OpenPanel<SHTribeManager>();
                    }
                    break;
                case "公告":
                    PanelMgr.instance.OpenPanel<Notice>();
                    break;
                case "攻略":
                    PanelMgr.instance.OpenPanel<TalveTroHelper>();
                    break;
                case "消息":
                    PanelMgr.instance.OpenPanel<Message>();
                    break;
                case "客服":
                    PanelMgr.instance.OpenPanel<FeedBack>();
                    break;
                case "钱包":
                    PanelMgr.instance.OpenPanel<Wallet>();
                    break;
                case "邀请绑定":
                    PanelMgr.instance.OpenPanel<BindingRefCode>();
                    break;
                case "分享":
                    PanelMgr.instance.OpenPanel<Invite>();
                    break;
                case "关于山海":
                    PanelMgr.instance.OpenPanel<NewGuideManager>();
                    break;
                case "签到":
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        if (Global.BunldID > PlayerData.Instance.SbunldCode)
                        {
                            PanelMgr.instance.OpenPanel<TalveTroHelper>();
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<SignInManager>();
                        }
                    }
                    else
                    {
                        PanelMgr.instance.OpenPanel<SignInManager>();
                    }
                    break;
                case "山海生态":
                    PanelMgr.instance.OpenPanel<SHEcosystemManager>();
                    break;
                case "山海森林":
                    currentPanel = CurentPanel.Forest;
                    PanelMgr.instance.OpenPanel<SHForstManager>();
                    Umeng.Analytics.Event("Forest_open");
                    break;
                case "交易行":
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        if (Global.BunldID > PlayerData.Instance.SbunldCode)
                        {
                            PanelMgr.instance.OpenPanel<TalveTroHelper>();
                        }
                        else
                        {
                            currentPanel = CurentPanel.JYH;
                            PanelMgr.instance.OpenPanel<SHJyhManger>();
                        }
                    }
                    else
                    {
                        currentPanel = CurentPanel.JYH;
                        PanelMgr.instance.OpenPanel<SHJyhManger>();
                    }

                    break;
                case "活动中心":
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        if (Global.BunldID > PlayerData.Instance.SbunldCode)
                        {
                            PanelMgr.instance.OpenPanel<TalveTroHelper>();
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<WorkManager>();
                            Umeng.Analytics.Event("hall_work");
                        }
                    }
                    else
                    {
                        PanelMgr.instance.OpenPanel<WorkManager>();
                        Umeng.Analytics.Event("hall_work");
                    }
                    break;
                case "会员权益":
                    PanelMgr.instance.OpenPanel<GradeInterestManager>();
                    break;
                case "山海好物":
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        if (Global.BunldID > PlayerData.Instance.SbunldCode)
                        {
                            PanelMgr.instance.OpenPanel<TalveTroHelper>();
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<SHLiveMainManager>();
                        }
                    }
                    else
                    {
                        PanelMgr.instance.OpenPanel<SHLiveMainManager>();
                    }
                    break;
                case "知识问答":

                    currentPanel = CurentPanel.Knowledge;
                    PanelMgr.instance.OpenPanel<KnowledgeManager>();
                    break;
                case "助力免单":
                    PanelMgr.instance.OpenPanel<FreeGoodsActivity>();
                    break;
                case "拉新奖励":
                    PanelMgr.instance.OpenPanel<NewPlayerActivitiesManager>();
                    break;
                case "新人0元购":
                    PanelMgr.instance.OpenPanel<NewFreeActivitiesManager>();
                    break;
                case "今日必推":
                    Global.jfgettype = JFGetType.todaybt;
                    PanelMgr.instance.OpenPanel<JDModuleManager>();
                    break;
                case "补贴专区":
                    PanelMgr.instance.OpenPanel<SubsidyRedGoodsManager>();
                    break;
                case "京东九块九":
                    Global.jfgettype = JFGetType.nine;
                    PanelMgr.instance.OpenPanel<JDModuleManager>();
                    Umeng.Analytics.Event("shhw_jiukuaijiu");
                    break;
                case "京东拼购":
                    Global.jfgettype = JFGetType.pingou;
                    PanelMgr.instance.OpenPanel<JDModuleManager>();
                    Umeng.Analytics.Event("shhw_pingou");
                    break;
                default:
                    PanelMgr.instance.OpenPanel<SHTribeManager>();
                    break;
            }
        }
        else if (mainType == 2)
        {
            // On iPhone the whole link switch runs in this branch and returns; other platforms
            // fall through to the matching switch below.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (Global.BunldID > PlayerData.Instance.SbunldCode)
                {
                    PanelMgr.instance.OpenPanel<TalveTroHelper>();
                    return;
                }
                else
                {
                    Debug.Log("平台" + data.PlatFormID + "ssssss" + data.ChildID);
                    switch (data.PlatFormID)
                    {
                        case 0:
                            SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;

                            long testspreadId = 0;
                            testspreadId = JDPositionId;//线上id
                            SDKManager._instance.JDPromotionCodeReq(mainUrl, "", PlayerData.Instance.UID, testspreadId, "");

                            break;
                        case 1:
                            SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                            //判断是否为测试环境
                            string pid = "YOUR_PDD_PID";
                            if (WSManager.instance.isLocalServer)
                            {
                                pid = "YOUR_PDD_TEST_PID";
                            }
                            else
                            {
                                pid = "YOUR_PDD_PID";
                            }
                            switch (data.ChildID)
                            {

                                case 0:
                                    SDKManager._instance.PinDuoDuoPromotionUrl(long.Parse(data.OpenTarget), PlayerData.Instance.UID, "", pid);
                                    break;
                                case 1:
                                    if (mainName == "充值中心")
                                        SDKManager._instance.PinDuoDuoResourcePromotionUrl(data.OpenTarget, 39997, PlayerData.Instance.UID, pid);
                                    else if (mainName == "限时秒杀")
                                        SDKManager._instance.PinDuoDuoResourcePromotionUrl(data.OpenTarget, 4, PlayerData.Instance.UID, pid);
                                    else if (mainName == "百亿补贴")
                                        SDKManager._instance.PinDuoDuoResourcePromotionUrl(data.OpenTarget, 39996, PlayerData.Instance.UID, pid);
                                    else if (mainName == "新人一元购")
                                        SDKManager._instance.PinDuoDuoResourcePromotionUrl(data.OpenTarget, 39998, PlayerData.Instance.UID, pid);

                                    break;
                                case 2:
                                    SDKManager._instance.PinDuoDuoMallPromotionUrl(long.Parse(data.OpenTarget), PlayerData.Instance.UID, pid);
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case 2:
                            SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                            switch (data.ChildID)
                            {
                                case 0:
                                    if (PlayerData.Instance.RelationID == 0)
                                    {
                                        SDKManager._instance.TaoBaoReletionLogin(PlayerData.Instance.UID);
                                        return;
                                    }
                                    string tbPid = "YOUR_TAOBAO_PID";
                                    if (WSManager.instance.isLocalServer)
                                    {
                                        tbPid = "YOUR_TAOBAO_TEST_PID";
                                    }
                                    else
                                    {
                                        tbPid = "YOUR_TAOBAO_PID";
                                    }
                                    SDKManager._instance.DTKPrivilegeLink(data.OpenTarget, tbPid, PlayerData.Instance.RelationID.ToString());
                                    break;
                                case 1:
                                    if (PlayerData.Instance.RelationID == 0)
                                    {
                                        SDKManager._instance.TaoBaoReletionLogin(PlayerData.Instance.UID);
                                        return;
                                    }
                                    long adzoneId = TaoBaoAdzoneId;
                                    if (WSManager.instance.isLocalServer)
                                    {
                                        adzoneId = TaoBaoTestAdzoneId;
                                    }
                                    else
                                    {
                                        adzoneId = TaoBaoAdzoneId;
                                    }
                                    SDKManager._instance.TaoBaoActivityPrivilegeLink(adzoneId, PlayerData.Instance.RelationID.ToString(), data.OpenTarget);
                                    break;
                                case 2:
                                    if (PlayerData.Instance.RelationID == 0)
                                    {
                                        SDKManager._instance.TaoBaoReletionLogin(PlayerData.Instance.UID);
                                        return;
                                    }
                                    SDKManager._instance.OpenTaoBaoApp("", data.OpenTarget);
                                    break;
                                default:
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                    return;
                }
            }
            // Link building for non-iPhone platforms, with the same PlatFormID and ChildID rules
            // as the iPhone branch above.
            switch (data.PlatFormID)
            {
                case 0:
                    SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                    long testspreadId = 0;
                    testspreadId = JDPositionId;//线上id
                    SDKManager._instance.JDPromotionCodeReq(mainUrl, "", PlayerData.Instance.UID, testspreadId, "");

                    break;
                case 1:
                    SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                    //判断是否为测试环境
                    string pid = "YOUR_PDD_PID";
                    if (WSManager.instance.isLocalServer)
                    {
                        pid = "YOUR_PDD_TEST_PID";
                    }
                    else
                    {
                        pid = "YOUR_PDD_PID";
                    }
                    switch (data.ChildID)
                    {
                        case 0:
                            SDKManager._instance.PinDuoDuoPromotionUrl(long.Parse(data.OpenTarget), PlayerData.Instance.UID, "", pid);
                            break;
                        case 1:
                            if (mainName == "充值中心")
                                SDKManager._instance.PinDuoDuoResourcePromotionUrl(data.OpenTarget, 39997, PlayerData.Instance.UID, pid);
                            else if (mainName == "限时秒杀")
                                SDKManager._instance.PinDuoDuoResourcePromotionUrl(data.OpenTarget, 4, PlayerData.Instance.UID, pid);
                            else if (mainName == "百亿补贴")
                                SDKManager._instance.PinDuoDuoResourcePromotionUrl(data.OpenTarget, 39996, PlayerData.Instance.UID, pid);
                            else if (mainName == "新人一元购")
                                SDKManager._instance.PinDuoDuoResourcePromotionUrl(data.OpenTarget, 39998, PlayerData.Instance.UID, pid);

                            break;
                        case 2:
                            SDKManager._instance.PinDuoDuoMallPromotionUrl(long.Parse(data.OpenTarget), PlayerData.Instance.UID, pid);
                            break;
                        default:
                            break;
                    }
                    break;
                case 2:
                    SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                    Debug.Log("淘宝" + data.ChildID);
                    switch (data.ChildID)
                    {
                        case 0:
                            if (PlayerData.Instance.RelationID == 0)
                            {
                                SDKManager._instance.TaoBaoReletionLogin(PlayerData.Instance.UID);
                                return;
                            }
                            string tbPid = "YOUR_TAOBAO_PID";
                            if (WSManager.instance.isLocalServer)
                            {
                                tbPid = "YOUR_TAOBAO_TEST_PID";
                            }
                            else
                            {
                                tbPid = "YOUR_TAOBAO_PID";
                            }
                            SDKManager._instance.DTKPrivilegeLink(data.OpenTarget, tbPid, PlayerData.Instance.RelationID.ToString());
                            break;
                        case 1:
                            Debug.Log("官方活动");
                            if (PlayerData.Instance.RelationID == 0)
                            {
                                SDKManager._instance.TaoBaoReletionLogin(PlayerData.Instance.UID);
                                return;
                            }
                            long adzoneId = TaoBaoAdzoneId;
                            if (WSManager.instance.isLocalServer)
                            {
                                adzoneId = TaoBaoTestAdzoneId;
                            }
                            else
                            {
                                adzoneId = TaoBaoAdzoneId;
                            }
                            Debug.Log("官方活动，我要转链");
                            SDKManager._instance.TaoBaoActivityPrivilegeLink(adzoneId, PlayerData.Instance.RelationID.ToString(), data.OpenTarget);
                            break;
                        case 2:
                            if (PlayerData.Instance.RelationID == 0)
                            {
                                SDKManager._instance.TaoBaoReletionLogin(PlayerData.Instance.UID);
                                return;
                            }
                            SDKManager._instance.OpenTaoBaoApp("", data.OpenTarget);
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }
    }
    //山海生态按钮
    public void OnTalveTroBtnClick()
    {
        // Android always goes through the location permission check. iPhone does so only for
        // builds newer than SbunldCode and otherwise enters directly, as other platforms do.
        // Guidance is requested when PlayerFirstInfo.TalveTroScene is 0, which needs the
        // GetPlayerFirstActionInfo reply to have filled PlayerFirstInfo.
        if (Application.platform == RuntimePlatform.Android)
        {
            SDKManager._instance.CheckLocationPermission();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Global.BunldID > PlayerData.Instance.SbunldCode)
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
        if (PlayerData.Instance.PlayerFirstInfo.TalveTroScene == 0)
        {
            string tempjson = JsonMapper.ToJson(new GetGuidanceInfo());
            WSManager.instance.Send(tempjson);
        }
    }

    //进入山海加载场景
    public void EnterTalveTroScene()
    {
        // Stops with a tip when the socket is closed, since the config requests below are sent
        // over it.
        if (!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
        Umeng.Analytics.Event("homescene_talvetroshijie");
        //先获取家园邻居配置（邻居数量自定义场景要用）
        string json = JsonMapper.ToJson(new GetDogsConfig());
        WSManager.instance.Send(json);
        //获取物品配置列表
        string json1 = JsonMapper.ToJson(new GetGoodsConfig());
        WSManager.instance.Send(json1);
        //获取碎片配置
        string json2 = JsonMapper.ToJson(new GetDebrisConfig());
        WSManager.instance.Send(json2);
        // Refreshes the bottom menu icons from the current Global.goodmenutype before the scene
        // changes.
        UpdateBottomMenuStatic();
        // quanshe mode always picks QuanSheScene. Otherwise iPhone uses TalveTroScene2 and every
        // other platform TalveTroScene. The name goes into Global.nextSceneName before
        // LoadingScene loads.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Global.Smode == ScenceMode.quanshe)
            {
                Global.nextSceneName = "QuanSheScene";
            }
            else
            {
                Global.nextSceneName = "TalveTroScene";
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Global.Smode == ScenceMode.quanshe)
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
            if (Global.Smode == ScenceMode.quanshe)
            {
                Global.nextSceneName = "QuanSheScene";
            }
            else
            {
                Global.nextSceneName = "TalveTroScene";
            }
        }
        Debug.Log("请求进入山海世界" + Global.nextSceneName);
        // OnShowed checks this for TalveTroScene to refresh player info when the player comes
        // back.
        Global.lastSceneName = "HomeScene";
        SceneManager.LoadScene("LoadingScene");
    }

    private void OnDestroy()
    {
        // Calls Close when this object is destroyed.
        Close();
    }

    public enum BottomMenu
    {
        /// <summary>
        /// Only Hall is tested in this class, where it lets broadcast pushes play.
        /// </summary>
        Hall = 0,
        TalveTro = 1,
        My = 2,
    }

    public enum CurentPanel
    {
        /// <summary>
        /// Values are assigned by Start and the routers; this class never reads currentPanel.
        /// </summary>
        Hall = 0,
        Person = 1,
        Wallet = 2,
        Forest = 3,
        ForestSteal = 4,
        Knowledge = 5,
        JYH = 6,
        FreeGoodActivity = 7,
        sign = 8,
        AccountAQ = 9,
        SubsideRed = 10,
    }

    public enum JDModuleType
    {
        /// <summary>
        /// Start sets jdmodule to jiukuaijiu; no other value is assigned in this class.
        /// </summary>
        jiukuaijiu = 0,
        pingou = 1,
        miaosha = 2,
    }
}
