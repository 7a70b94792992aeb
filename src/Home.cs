/*
 * Runs the home screen panel: it finds its widgets in the HomePanel skin, keeps the three bottom
 * tabs in step, and exchanges JSON with the server through WSManager. Every reply reaches
 * OnServerMessage, which dispatches on the Whom field, stores results in PlayerData.Instance and
 * refreshes the matching widgets. The hall holds a banner rotated by a 3-second coroutine, a
 * broadcast board fed by a queue, main entry items, secondary entry buttons and a daily activity
 * popup. Clicks map an OpenTarget string and a UI type to a PanelMgr panel or an external URL, and
 * on Android many routes depend on Global.BunldID not exceeding PlayerData.Instance.SbunldCode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using BestHTTP.WebSocket;
using LitJson;
using DG.Tweening;
using System.Linq;

public class Home : PanelBase
{
    /// <summary>
    /// Set in Start to the running component, so it holds the most recently started Home.
    /// </summary>
    public static Home instance;
    /// <summary>
    /// Which bottom tab is selected; UpdateBottomMenuStatic reads it to pick the tab sprites.
    /// </summary>
    public enum BottomMenu
    {
        Hall,
        TalveTro,
        My
    }
    /// <summary>
    /// Records which feature was last opened from the hall; the click handlers set it for the
    /// Forest, JYH, Knowledge and Hall routes, and it is public so other code can read it.
    /// </summary>
    public enum CurentPanel
    {
        Hall,
        Person,
        Wallet,
        Forest,
        ForestSteal,
        Knowledge,
        JYH,
        FreeGoodActivity,
    };

    public CurentPanel currentPanel;
    /// <summary>
    /// Starts as Hall, the enum's first value, and changes only through OnPersonalBtnClick,
    /// OnHallBtnClick and UpdateFirstCatch.
    /// </summary>
    public BottomMenu bottommenu;

    /// <summary>
    /// These three buttons and images are public but are reassigned in OnShowing from fixed paths
    /// under the skin, so values set elsewhere are replaced.
    /// </summary>
    public Button hallButton;
    public Button personalButton;
    public Button TalveTroButton;
    public Image hallImage;
    public Image talvetroImage;
    public Image personalImage;

    /// <summary>
    /// Scroll content that holds the hall widgets; its height is set by GetHomeMainUIInfos and by
    /// the GetMainWindowInfoToClient reply, and hiding it is how the My tab takes over the screen.
    /// </summary>
    private Transform HallPanel;
    private Text noticeText;
    private Button NoticeBtn;
    private Button IntroductionSHJ;
    private Button WorkItem;
    private Button ARGuideItem;
    private Button AIObjectItem;
    private Button MessageButton;
    private Button rotaryBtn;
    /// <summary>
    /// Picks which notice's content is shown when the first notice is the default kind; Start sets
    /// it to 0 and nothing in this class changes it.
    /// </summary>
    private int count_New;
    private Transform xinshouTran;
    private Button FirstSHBtn;
    /// <summary>
    /// Index into PlayerData.Instance.UIInfoList of the banner now in the centre; ScrollRotary
    /// wraps it back to 0 past the last item.
    /// </summary>
    public int currentIndex;
    private Transform RotaryTran;
    private GameObject rotaryItem;
    /// <summary>
    /// Rotary_1 and Rotary_2 are the two banner images; mainImg and otherImg point at them and
    /// trade places after each slide, with tempImg used only for that swap.
    /// </summary>
    private RawImage Rotary_1;
    private RawImage Rotary_2;
    private RawImage mainImg;
    private RawImage otherImg;
    private RawImage tempImg;
    private bool isCanClick;
    private Transform RotaryTipsTran;
    private Transform SEparentTran;
    private Transform BoardTran;
    /// <summary>
    /// Queue of broadcast texts waiting for the board; UpdateContentText takes items from the
    /// front.
    /// </summary>
    public List<string> contentList;
    /// <summary>
    /// True during the one-second delay in StartPlayBoard, so a broadcast arriving then only joins
    /// the queue instead of starting a second run.
    /// </summary>
    private bool isWaitingToPlay; //延迟播放中
    /// <summary>
    /// Tween of the board text that is scrolling now; StartScroll replaces it for each item.
    /// </summary>
    private Tweener tween;
    //计算移动速度
    private float speed;


    /// <summary>
    /// Parent for the main entry items, and the prefab they are cloned from, which OnShowing loads
    /// from Resources.
    /// </summary>
    private Transform HomeMainUITran;
    private GameObject homeMainUIItem;
    /// <summary>
    /// Activity popup root, the image button inside it and its close button.
    /// </summary>
    private Transform HuoDongTanChuangTran;
    private Button HDTCBtn;
    private Button CloseHDTCBtn;
    /// <summary>
    /// Scroll view passed to SDKManager.SetCancesScrosHeight in Start; OnShowing finds it.
    /// </summary>
    private Transform hallParent;

    // JD union activity ids
    private const long JdActivityIdIos = 0L;
    /// <summary>
    /// Activity ids handed to JDPromotionCodeReq; which of the two is passed depends on the
    /// platform and on which click handler runs.
    /// </summary>
    private const long JdActivityIdAndroid = 0L;

    /// <summary>
    /// Subscribes to socket messages, then uses the image and transform fields found in OnShowing,
    /// so OnShowing must already have run. A first-catch player only sends the guidance request;
    /// for everyone else the daily popup check and the update notice check run, both gated by the
    /// bundle codes.
    /// </summary>
    private void Start()
    {
        instance = this;
        // Paired with the removal in OnClosed; ReconnectAddListener adds the same handler again.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;

        SDKManager._instance.SetCancesScrosHeight(hallParent, 0, 130.0f);
        UpdateBottomMenuStatic();
        count_New = 0;
        // The banner starts with Rotary_1 in front; ScrollRotary swaps these references on each
        // step.
        mainImg = Rotary_1;
        otherImg = Rotary_2;
        // The reply is stored by the GetGradeRightsInfo branch of OnServerMessage.
        GetGradeInfo();
        // Fills the secondary buttons from the local seUIlist right away, before any server data
        // arrives.
        GetSEWindowUIInfo();
        if (PlayerData.Instance.isFirstCatch)
        {
            // A first-catch player gets the guidance request and none of the popup or update
            // checks below.
            GetGuidanceInfo _info = new GetGuidanceInfo();
            string str = JsonMapper.ToJson(_info);
            WSManager.instance.Send(str);
        }
        else
        {
            // Both checks below run only when the local BunldID does not exceed the server's
            // SbunldCode.
            if (Global.BunldID <= PlayerData.Instance.SbunldCode)
            {
                // The key is per UID and stores the day the popup was last requested as
                // Year.Month.Day with no zero padding. The popup is requested when the key is
                // missing or its stored day differs from today, so at most once per calendar day
                // per user on this device.
                if (!PlayerPrefs.HasKey("huodongtanchuang" + PlayerData.Instance.UID))
                {
                    string str = DateTime.Now.Year.ToString() + '.' + DateTime.Now.Month.ToString() + '.' + DateTime.Now.Day.ToString();
                    PlayerPrefs.SetString("huodongtanchuang" + PlayerData.Instance.UID, str);
                    GetHuoDongTanChuangInfo();
                }
                else
                {
                    string str1 = PlayerPrefs.GetString("huodongtanchuang" + PlayerData.Instance.UID);
                    string str2 = DateTime.Now.Year.ToString() + '.' + DateTime.Now.Month.ToString() + '.' + DateTime.Now.Day.ToString();
                    if (str1 != str2)
                    {
                        PlayerPrefs.SetString("huodongtanchuang" + PlayerData.Instance.UID, str2);
                        GetHuoDongTanChuangInfo();
                    }
                }

                // The update notice opens when no bundle code is stored yet or the stored one is
                // below the server's SbunldCode; storing the new code right after keeps it closed
                // until the server value rises. Example: stored 5 and server 6 opens it once and
                // stores 6.
                if (!PlayerPrefs.HasKey("bunldCode"))
                {
                    PanelMgr.instance.OpenPanel<UpdateVersion>("");
                    PlayerPrefs.SetInt("bunldCode", PlayerData.Instance.SbunldCode);
                }
                else if (PlayerPrefs.GetInt("bunldCode") < PlayerData.Instance.SbunldCode)
                {
                    PanelMgr.instance.OpenPanel<UpdateVersion>("");
                    PlayerPrefs.SetInt("bunldCode", PlayerData.Instance.SbunldCode);
                }
            }
        }
    }


    /// <summary>
    /// Runs the base Init first, then sets the skin prefab path and the panel layer.
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/HomePanel";
        layer = PanelLayer.Panel;
    }

    /// <summary>
    /// Looks up every widget by fixed path under the skin and wires the click listeners; if a
    /// prefab child is renamed, Find returns null and the GetComponent call after it throws.
    /// FirstSHBtn in the new-player panel reuses the TalveTro tab handler.
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();
        Transform prefab = skin.transform;

        hallButton = prefab.Find("MenuControlObject/MenuBottomObject/HomeButton").GetComponent<Button>();
        hallButton.onClick.AddListener(OnHallBtnClick);
        hallImage = prefab.Find("MenuControlObject/MenuBottomObject/HomeButton/Image").GetComponent<Image>();

        personalButton = prefab.Find("MenuControlObject/MenuBottomObject/MYButton").GetComponent<Button>();
        personalButton.onClick.AddListener(OnPersonalBtnClick);
        personalImage = prefab.Find("MenuControlObject/MenuBottomObject/MYButton/Image").GetComponent<Image>();

        TalveTroButton = prefab.Find("MenuControlObject/MenuBottomObject/SHButton").GetComponent<Button>();
        TalveTroButton.onClick.AddListener(OnTalveTroBtnClick);
        talvetroImage = prefab.Find("MenuControlObject/MenuBottomObject/SHButton/Image").GetComponent<Image>();

        // hallParent is the scroll view itself and HallPanel is its content, the object whose
        // height gets resized.
        hallParent= prefab.Find("HallPanel/Scroll View").transform;
        HallPanel = prefab.Find("HallPanel/Scroll View/Viewport/Content").transform;
        noticeText = HallPanel.Find("NoticePanel/BGImage/NoticeText").GetComponent<Text>();
        BoardTran = HallPanel.Find("NoticePanel/BGImage/bg");
        NoticeBtn = HallPanel.Find("NoticePanel/BGImage").GetComponent<Button>();
        NoticeBtn.onClick.AddListener(OpenNoticePanel);

        MessageButton = HallPanel.Find("MessageButton").GetComponent<Button>();
        MessageButton.onClick.AddListener(OnMessageBtnClick);

        // RotaryTran holds the two banner images, rotaryItem is the template that CreateUIItem
        // clones, and RotaryTipsTran holds the page dots.
        RotaryTran = HallPanel.Find("Rotary/Scroll View/Viewport/Content").transform;
        rotaryItem = HallPanel.Find("Rotary/Scroll View/R_1").gameObject;
        RotaryTipsTran = HallPanel.Find("Rotary/Tips");

        xinshouTran = prefab.Find("MenuControlObject/NewPanel");
        FirstSHBtn = xinshouTran.Find("SHButton").GetComponent<Button>();
        FirstSHBtn.onClick.AddListener(OnTalveTroBtnClick);

        Rotary_1 = RotaryTran.Find("R_1").GetComponent<RawImage>();
        Rotary_2 = RotaryTran.Find("R_2").GetComponent<RawImage>();


        SEparentTran = HallPanel.Find("SecondEntrance");


        HomeMainUITran = HallPanel.Find("IntroductionPanel/Scroll View/Viewport/Content");
        // Loaded from Resources rather than taken from the skin, and cloned by SetHomeMainUIInfo.
        homeMainUIItem = Resources.Load("Prefabs/Hall/IntroductionItem", typeof(GameObject)) as GameObject;
        
        HuoDongTanChuangTran = prefab.Find("ActivityTanChuangPanel");
        HDTCBtn = HuoDongTanChuangTran.Find("TanChuang").GetComponent<Button>();
        HDTCBtn.onClick.AddListener(OnHDTCBtnClick);
        CloseHDTCBtn = HuoDongTanChuangTran.Find("CloseBtn").GetComponent<Button>();
        CloseHDTCBtn.onClick.AddListener(OnCloseHdtcBtnClick);
    }

    /// <summary>
    /// After a return from a scene whose name contains TalveTroScene, the player info is requested
    /// again. The main entry items are then rebuilt from the local defaults, and the first-action
    /// flags are requested; that reply sets PlayerData.Instance.PlayerFirstInfo.
    /// </summary>
    public override void OnShowed()
    {
        base.OnShowed();
        if (Global.lastSceneName.Contains("TalveTroScene"))
        {
            WSManager.instance.GetPlayerInfoMsg();
        }

        GetHomeMainUIInfos();
        OnGetFirstActionInfo();

        
    }

    /// <summary>
    /// Removes the socket handler that Start or ReconnectAddListener added.
    /// </summary>
    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    /// <summary>
    /// Opens the first activity entry through the same routing as the main items, then hides the
    /// popup; with an empty list it only hides it.
    /// </summary>
    private void OnHDTCBtnClick()
    {
        if (PlayerData.Instance.HdtcUIList.Count > 0)
        {
            OnHomeMainItemClick(PlayerData.Instance.HdtcUIList[0]);
        }
        HuoDongTanChuangTran.gameObject.SetActive(false);
    }

    private void OnCloseHdtcBtnClick()
    {
        HuoDongTanChuangTran.gameObject.SetActive(false);
    }

    /// <summary>
    /// Requests the banner list; the GetUIInfoToClient branch of OnServerMessage fills UIInfoList
    /// and starts the rotation.
    /// </summary>
    public void GetWheelUIInfo()
    {
        GetUIInfoToClient _info = new GetUIInfoToClient();
        string str = JsonMapper.ToJson(_info);
        WSManager.instance.Send(str);
    }

    /// <summary>
    /// Asks for mails from offset 0; the GetMails reply is only checked for unread mails, which
    /// drive the mail dot.
    /// </summary>
    void GetMailInfo()
    {
        GetMailsData _info = new GetMailsData();
        _info.Offset = 0;
        string str = JsonMapper.ToJson(_info);
        WSManager.instance.Send(str);
    }

    /// <summary>
    /// Builds the secondary entries locally from seUIlist by looking up keys 0 to Count-1, so the
    /// dictionary must hold exactly those keys. Each index gets a fixed title and OpenTarget from
    /// the switch; an index above 4 keeps the defaults. The list is replaced, not extended, so a
    /// server list stored by the GetWindowInfoToClient reply is overwritten whenever this runs,
    /// including after every GetNotices reply.
    /// </summary>
    public void GetSEWindowUIInfo()
    {
        PlayerData.Instance.SEUIInfoList = new List<UIInfoToClient>();
        for (int i = 0; i < seUIlist.Count; i++)
        {
            UIInfoToClient item = new UIInfoToClient();

            item.PictureUrl = seUIlist[i];
            // UI type 1 makes OnOpenSEWindow route by the OpenTarget string.
            item.UIType = 1;
            switch (i)
            {
                case 0:
                    item.Title = "帮助";
                    item.OpenTarget = "帮助";
                    break;
                case 1:
                    item.Title = "新人手册";
                    item.OpenTarget = "新人手册";
                    break;
                case 2:
                    item.Title = "设置";
                    item.OpenTarget = "设置";
                    break;
                case 3:
                    item.Title = "知识问答";
                    item.OpenTarget = "知识问答";
                    break;
                case 4:
                    item.Title = "攻略";
                    item.OpenTarget = "攻略";
                    break;
            }
            PlayerData.Instance.SEUIInfoList.Add(item);
        }
        // SetSEWindowUIInfo indexes this list by child position, so the list needs at least as
        // many entries as SEparentTran has children.
        SetSEWindowUIInfo();
    }

    /// <summary>
    /// Marks the TalveTro tab as selected without leaving the scene; only the tab sprites change.
    /// </summary>
    public void UpdateFirstCatch()
    {
        bottommenu = BottomMenu.TalveTro;
        UpdateBottomMenuStatic();
    }

    /// <summary>
    /// Acts only from the Hall tab. Pressing it while already on My, or from TalveTro, changes
    /// nothing except clearing isShowNotice.
    /// </summary>
    public void OnPersonalBtnClick()
    {
        if (bottommenu == BottomMenu.My)
        {
            return;
        }
        else if (bottommenu == BottomMenu.Hall)
        {
            // Opening Personal and hiding HallPanel together is undone by OnHallBtnClick, which
            // closes Personal and shows HallPanel again.
            Umeng.Analytics.Event("homescene_wode");
            PanelMgr.instance.OpenPanel<Personal>("");
            HallPanel.gameObject.SetActive(false);
            bottommenu = BottomMenu.My;
            UpdateBottomMenuStatic();
        }

        PlayerData.Instance.isShowNotice = false;
    }

    public void InitHallPanel()
    {
    }

    /// <summary>
    /// On Android the tribe panel opens only when BunldID is at most SbunldCode, and otherwise
    /// nothing happens; other platforms open the WorkerBlessManager panel instead.
    /// </summary>
    public void OnOpenRotaryBtnClick()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Global.BunldID <= PlayerData.Instance.SbunldCode)
            {
                PanelMgr.instance.OpenPanel<SHTribeManager>("");
            }
        }
        else
        {
            PanelMgr.instance.OpenPanel<WorkerBlessManager>("");
        }
    }

    /// <summary>
    /// The connection check comes before the tab check, so with a closed socket even a press on the
    /// current tab shows the tip. Only the My tab returns to the hall; from TalveTro nothing
    /// changes.
    /// </summary>
    public void OnHallBtnClick()
    {
        if (!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
        if (bottommenu == BottomMenu.Hall)
        {
            return;
        }
        else if (BottomMenu.My == bottommenu)
        {
            // currentPanel goes back to Hall together with the tab.
            currentPanel = CurentPanel.Hall;
            PanelMgr.instance.ClosePanel("Personal");
            HallPanel.gameObject.SetActive(true);
            bottommenu = BottomMenu.Hall;
            UpdateBottomMenuStatic();
        }
    }

    private void OnTalveTroBtnClick()
    {
        // On iOS and Android the scene is not entered here. The location permission check runs
        // instead, and EnterTalveTroScene is expected to follow from it. Other platforms, such as
        // the editor, enter directly.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            SDKManager._instance.CheckLocationPermission();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            SDKManager._instance.CheckLocationPermission();
        }
        else
        {
            EnterTalveTroScene();
        }

        // A TalveTroScene flag of 0 means the first visit to the world, so the guidance request
        // goes out. The flag comes from the GetPlayerFirstActionInfo reply.
        if (PlayerData.Instance.PlayerFirstInfo.TalveTroScene == 0)
        {
            GetGuidanceInfo _info = new GetGuidanceInfo();
            string str = JsonMapper.ToJson(_info);
            WSManager.instance.Send(str);
        }
        return;

    }

    /// <summary>
    /// Checks the socket, asks for the dog, goods and debris configs, writes the destination scene
    /// to Global.nextSceneName and loads LoadingScene. The three requests go out before the scene
    /// change, and this class's OnServerMessage has no branch for their replies.
    /// </summary>
    public void EnterTalveTroScene()
    {
        if (!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
        Umeng.Analytics.Event("homescene_talvetroshijie");
        GetDogsConfig _dogsCfg = new GetDogsConfig();
        string str = JsonMapper.ToJson(_dogsCfg);
        WSManager.instance.Send(str);

        GetGoodsConfig _goodsCfg = new GetGoodsConfig();
        string strGood = JsonMapper.ToJson(_goodsCfg);
        WSManager.instance.Send(strGood);

        GetDebrisConfig _debirsCfg = new GetDebrisConfig();
        string strDebris = JsonMapper.ToJson(_debirsCfg);
        WSManager.instance.Send(strDebris);
        // bottommenu is not changed here, so this only repaints the current tab sprites.
        UpdateBottomMenuStatic();
        // Simple mode always goes to QuanSheScene. Otherwise Android loads TalveTroScene2 and every
        // other platform loads TalveTroScene.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Global.Smode == ScenceMode.Simple)
            {
                Global.nextSceneName = "QuanSheScene";
            }
            else
                Global.nextSceneName = "TalveTroScene";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            if (Global.Smode == ScenceMode.Simple)
            {
                Global.nextSceneName = "QuanSheScene";
            }
            else
                Global.nextSceneName = "TalveTroScene2";
        }
        else
        {
            if (Global.Smode == ScenceMode.Simple)
            {
                Global.nextSceneName = "QuanSheScene";
            }
            else
            {
                Global.nextSceneName = "TalveTroScene";
            }
        }
        // Records the scene being left before the load; OnShowed reads the same global when the
        // home panel is shown again.
        Global.lastSceneName = "HomeScene";
        SceneManager.LoadScene("LoadingScene");
    }

    /// <summary>
    /// The reply replaces PlayerData.Instance.PlayerFirstInfo, which OnTalveTroBtnClick reads.
    /// </summary>
    private void OnGetFirstActionInfo()
    {
        GetPlayerFirstActionInfo _actionInfo = new GetPlayerFirstActionInfo();
        string str = JsonMapper.ToJson(_actionInfo);
        WSManager.instance.Send(str);
    }

    /// <summary>
    /// Set by a NewMail push or by any unread mail in a GetMails reply; this class only ever sets
    /// it to true.
    /// </summary>
    public bool HaveNewMail
    {
        get;
        set;
    }
    /// <summary>
    /// Shows or hides the Tips child of the message button to match HaveNewMail.
    /// </summary>
    public void UpdateNewMailIcon()
    {
        MessageButton.transform.Find("Tips").gameObject.SetActive(HaveNewMail);
    }
    /// <summary>
    /// 10.25 弹窗页面设置
    /// </summary>
    private void GetHuoDongTanChuangInfo()
    {
        // Start sends this at most once per day; a non-empty reply shows the popup through
        // SetHDTCitem.
        GetActivityUIInfoToClient _info = new GetActivityUIInfoToClient();
        string str = JsonMapper.ToJson(_info);
        WSManager.instance.Send(str);
    }

    void OnDestroy()
    {
        Close();
    }

    public void UpdatePlayerInfo()
    {
    }

    /// <summary>
    /// Fills the main entries with two local items, sets the hall content to a fixed height of 1360
    /// and builds the items. When the GetMainWindowInfoToClient reply arrives, its branch replaces
    /// both the list and the height.
    /// </summary>
    private void GetHomeMainUIInfos()
    {
        PlayerData.Instance.HomeMainUIList = new List<UIInfoToClient>();
        HallPanel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1360);
        for (int i = 0; i < 2; i++)
        {
            UIInfoToClient _item = new UIInfoToClient();
            _item.UIType = 1;
            switch (i)
            {
                case 0:
                    _item.OpenTarget = "山海世界";
                    _item.PictureUrl = "https://assets.example/app/Hall/main/home_main_shsj.png";
                    _item.Title = "山海世界";
                    break;
                case 1:
                    _item.OpenTarget = "知识问答";
                    _item.PictureUrl = "https://assets.example/app/Hall/main/home_main_shsj_talvetrozhishi.png";
                    _item.Title = "知识问答";
                    break;
            }
            PlayerData.Instance.HomeMainUIList.Add(_item);
        }
        SetHomeMainUIInfo(PlayerData.Instance.HomeMainUIList);
    }

    /// <summary>
    /// The reply is parsed in OnServerMessage into PlayerData.Instance.userGradeInfo.
    /// </summary>
    private void GetGradeInfo()
    {
        GetGradeRightsInfo _info = new GetGradeRightsInfo();
        string str = JsonMapper.ToJson(_info);
        WSManager.instance.Send(str);
    }

    /// <summary>
    /// Adds the handler to whichever socket WSManager holds now; C# events keep duplicates, so
    /// calling this twice on one socket delivers each message twice.
    /// </summary>
    public void ReconnectAddListener()
    {
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
    }

    /// <summary>
    /// Parses every socket message, drops it when Result is false, then runs the first branch whose
    /// Whom value matches. Each list branch replaces its PlayerData list rather than appending to
    /// it, and an empty array returns early, so the list ends up empty while the widgets keep what
    /// they showed before.
    /// </summary>
    void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData _data = JsonMapper.ToObject(msg);
        if (_data == null)
            return;
        // A failed reply of any kind is ignored, so no branch below ever sees Result as false.
        if (!(bool)_data["Result"])
        {
            return;
        }
        //GetNotices
        else if (_data["Whom"].ToString() == "GetNotices")
        {
            JsonData _notices = _data["Notices"];
            if (_notices.IsArray)
            {
                if (_notices.Count < 1)
                    return;
                else
                {
                    // The notice list is rebuilt only for a non-empty array; otherwise the
                    // previous list stays.
                    PlayerData.Instance.NoticeDataList = new List<NoticeInfo>();
                    for (int i = 0; i < _notices.Count; i++)
                    {
                        NoticeInfo _info = ResolveMsgTools.Instance.ResolveNoticeCfg(_notices[i]);
                        PlayerData.Instance.NoticeDataList.Add(_info);
                    }

                }
            }
            //设置首页公告
            if (PlayerData.Instance.NoticeDataList[0].Title.Contains("默认公告"))
            {
                // When the first notice's title contains the default marker, the content of the
                // notice at count_New is shown; otherwise the title of the last notice is shown.
                // Example: with three notices that is index 2.
                noticeText.text = PlayerData.Instance.NoticeDataList[count_New].Content;
            }
            else
                noticeText.text = PlayerData.Instance.NoticeDataList[_notices.Count - 1].Title;

            // The secondary buttons are rebuilt from the local defaults, and the mail list is
            // requested only after the notices have arrived.
            GetSEWindowUIInfo();
            GetMailInfo();


            return;

        }
        //ServerPushMessage
        else if (_data["Whom"].ToString() == "ServerPushMessage")
        {
            // A NewMail push lights the mail dot at once if the button has been found, and sets
            // HaveNewMail so that UpdateNewMailIcon keeps the dot on.
            if (_data["Type"].ToString() == "NewMail")
            {
                if (MessageButton != null)
                {
                    MessageButton.transform.Find("Tips").gameObject.SetActive(true);
                }

                HaveNewMail = true;
            }
            return;
        }
        else if (_data["Whom"].ToString() == "GetUIInfoToClient")
        {
            JsonData transInfo = _data["Infos"];

            // Cleared before the array check, so an empty reply leaves no banners in the list.
            PlayerData.Instance.UIInfoList = new List<UIInfoToClient>();
            //测试用户轮盘展示信息
            if (transInfo.IsArray)
            {
                if (transInfo.Count < 1)
                    return;
                else
                {
                    for (int i = 0; i < transInfo.Count; i++)
                    {
                        UIInfoToClient info = ResolveMsgTools.Instance.ResovleUIInfoConfig(transInfo[i]);

                        PlayerData.Instance.UIInfoList.Add(info);
                    }
                    // Rotation always restarts from the first banner when a new list arrives.
                    currentIndex = 0;

                    // On Android, a build whose BunldID is above SbunldCode stores the list but
                    // shows nothing.
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        if (Global.BunldID <= PlayerData.Instance.SbunldCode)
                        {
                            SDKManager._instance.SetHeadImg(PlayerData.Instance.UIInfoList[0].PictureUrl, mainImg);
                            // SetHeadImg puts the first picture on mainImg, and
                            // UpdateRotatyShowInfo then fetches it again through the
                            // cached-download path, preloads the next banner and wires the click.
                            UpdateRotatyShowInfo(currentIndex);
                            // With a single banner the dots are hidden and no rotation starts.
                            // RotatyTimer loops without end and stops only when the component's
                            // coroutines stop.
                            if (PlayerData.Instance.UIInfoList.Count > 1)
                            {
                                RotaryTipsTran.gameObject.SetActive(true);
                                UpdateRotaryTops(currentIndex);
                                StartCoroutine(RotatyTimer());
                            }
                            else
                            {
                                RotaryTipsTran.gameObject.SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        SDKManager._instance.SetHeadImg(PlayerData.Instance.UIInfoList[0].PictureUrl, mainImg);
                        UpdateRotatyShowInfo(currentIndex);
                        if (PlayerData.Instance.UIInfoList.Count > 1)
                        {
                            RotaryTipsTran.gameObject.SetActive(true);
                            UpdateRotaryTops(currentIndex);
                            StartCoroutine(RotatyTimer());
                        }
                        else
                        {
                            RotaryTipsTran.gameObject.SetActive(false);
                        }
                    }
                }




            }
            return;
        }
        else if (_data["Whom"].ToString() == "BroadcastPush")
        {
            // Broadcasts are queued only while the Hall tab is selected and BunldID is at most
            // SbunldCode; otherwise they are dropped. This branch has no return of its own and
            // reaches the final one.
            if (bottommenu == BottomMenu.Hall && Global.BunldID <= PlayerData.Instance.SbunldCode)
            {
                contentList.Add(_data["Description"].ToString());
                OpenBoardPanel();
            }
        }
        else if (_data["Whom"].ToString() == "GetWindowInfoToClient")
        {
            JsonData transInfo = _data["Infos"];
            // Replaces the local secondary list; an empty array returns before SetSEWindowUIInfo,
            // so the buttons are not refreshed.
            PlayerData.Instance.SEUIInfoList = new List<UIInfoToClient>();

            //测试用户轮盘展示信息
            if (transInfo.IsArray)
            {
                if (transInfo.Count < 1)
                    return;
                else
                {
                    for (int i = 0; i < transInfo.Count; i++)
                    {
                        UIInfoToClient info = ResolveMsgTools.Instance.ResovleUIInfoConfig(transInfo[i]);

                        PlayerData.Instance.SEUIInfoList.Add(info);
                    }

                    SetSEWindowUIInfo();
                }
            }
            return;
        }
        else if (_data["Whom"].ToString() == "GetMails")
        {
            // Only the unread flags are read; the mails themselves are not kept here.
            JsonData transInfo = _data["Mails"];
            if (transInfo.IsArray)
            {
                if (transInfo.Count < 1)
                    return;
                else
                {
                    for (int i = 0; i < transInfo.Count; i++)
                    {
                        MailData _mailInfo = ResolveMsgTools.Instance.ResolveMailCfg(transInfo[i]);
                        if (_mailInfo.Unread == true)
                        {
                            HaveNewMail = true;
                        }
                    }
                    // Runs after the loop, so one unread mail is enough to show the dot; the dot
                    // follows HaveNewMail, which stays true once it is set.
                    UpdateNewMailIcon();
                }
            }
            return;
        }
        else if (_data["Whom"].ToString() == "GetGradeRightsInfo")
        {
            UserGradeInfo _info = new UserGradeInfo();
            // The integer fields are cast straight from JsonData, and the two commission values go
            // through ToString and float.Parse; the new record replaces the previous one whole.
            _info.Grade = (int)_data["Grade"];
            _info.Title = _data["Title"].ToString();//称号
            _info.Integral = (int)_data["Integral"];//识兽点数（积分）
            _info.NextTitle = _data["NextTitle"].ToString();//下一级称号
            _info.NextIntegral = (int)_data["NextIntegral"];//下一级积分
            _info.CommissionSelf = float.Parse(_data["CommissionSelf"].ToString());
            _info.NextCommissionSelf = float.Parse(_data["NextCommissionSelf"].ToString());
            PlayerData.Instance.userGradeInfo = _info;
            return;
        }
        else if (_data["Whom"].ToString() == "GetMainWindowInfoToClient")
        {
            JsonData transInfo = _data["Infos"];

            PlayerData.Instance.HomeMainUIList = new List<UIInfoToClient>();
            // The height is 730 plus 630 for each full pair of items, using integer division, and
            // it is set before the array check. Example: 5 items give 730 + 630 * 2 = 1990, and 1
            // item gives 730.
            HallPanel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (730 + 630 * (transInfo.Count / 2)));
            if (transInfo.IsArray)
            {
                if (transInfo.Count < 1)
                    return;
                else
                {
                    for (int i = 0; i < transInfo.Count; i++)
                    {
                        UIInfoToClient info = ResolveMsgTools.Instance.ResovleUIInfoConfig(transInfo[i]);

                        PlayerData.Instance.HomeMainUIList.Add(info);
                    }
                }
            }

            // Rebuilds the items from the new list; an empty array has already returned above, so
            // in that case the old items stay.
            SetHomeMainUIInfo(PlayerData.Instance.HomeMainUIList);
        }
        else if (_data["Whom"].ToString() == "GetActivityUIInfoToClient")
        {
            JsonData transInfo = _data["Infos"];

            // An empty array returns before SetHDTCitem, so the popup stays hidden.
            PlayerData.Instance.HdtcUIList = new List<UIInfoToClient>();

            if (transInfo.IsArray)
            {
                if (transInfo.Count < 1)
                    return;
                else
                {
                    for (int i = 0; i < transInfo.Count; i++)
                    {
                        UIInfoToClient info = ResolveMsgTools.Instance.ResovleUIInfoConfig(transInfo[i]);

                        PlayerData.Instance.HdtcUIList.Add(info);
                    }
                }
            }

            SetHDTCitem();
        }
        else if (_data["Whom"].ToString() == "GetPlayerFirstActionInfo")
        {
            JsonData transInfo = _data["Info"];
            PlayerFirstActionInfo _info = new PlayerFirstActionInfo();
            _info.Login = (int)transInfo["Login"];
            _info.TalveTroScene = (int)transInfo["TalveTroScene"];
            _info.LuckyWheel = (int)transInfo["LuckyWheel"];
            // Replaces the whole record that OnTalveTroBtnClick reads to decide on guidance.
            PlayerData.Instance.PlayerFirstInfo = _info;
        }
        return;
    }

    /// <summary>
    /// Shows the popup with the first activity picture, which is downloaded to
    /// persistentDataPath/hdPicture under the last '/' segment of its URL; a URL ending in
    /// a/b/pic.png is stored as pic.png. HdtcUIList must not be empty, and the reply branch only
    /// calls this when it has entries.
    /// </summary>
    private void SetHDTCitem()
    {
        List<string> cutList = new List<string>();

        cutList = PlayerData.Instance.HdtcUIList[0].PictureUrl.Split('/').ToList();
        // 获取文件名
        string fileName = cutList[cutList.Count - 1];

        // 保存的路径  
        string savePath = Application.persistentDataPath + "/" + "hdPicture";

        SDKManager._instance.DownloadManagerImg(PlayerData.Instance.HdtcUIList[0].PictureUrl, savePath, fileName, HDTCBtn.transform.GetComponent<RawImage>());

        // The popup becomes visible at once; the picture arrives later through DownloadManagerImg.
        HuoDongTanChuangTran.gameObject.SetActive(true);
    }

    /// <summary>
    /// While the board is visible or waits to show, new broadcasts only join contentList.
    /// OnTweenFinish plays them in order until the list is empty.
    /// </summary>
    private void OpenBoardPanel()
    {
        if (BoardTran.gameObject.activeSelf || isWaitingToPlay)
        {
            return;
        }
        if (contentList.Count > 0)
        {
            // The first item is taken off the queue now, before the one-second delay, and the flag
            // blocks a second start during that delay.
            UpdateContentText();
            isWaitingToPlay = true;
            StartCoroutine(StartPlayBoard());
        }
    }

    /// <summary>
    /// Clears the old items and clones one prefab per entry, naming each by its index. Destroy only
    /// takes effect at the end of the frame, so GetChild(i) still walks the old children at their
    /// original positions during the loop.
    /// </summary>
    private void SetHomeMainUIInfo(List<UIInfoToClient> data)
    {
        int childCount = HomeMainUITran.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                Destroy(HomeMainUITran.GetChild(i).gameObject);
            }
        }
        for (int i = 0; i < data.Count; i++)
        {
            GameObject item = Instantiate(homeMainUIItem, HomeMainUITran);
            item.name = i.ToString();
            UpdateHomeMainUIItem(item, i, data);
        }
    }

    /// <summary>
    /// Downloads the picture into persistentDataPath/ConfigPicture under its file name, sets the
    /// title and wires the click. The lambda captures the parameter i, which is separate for each
    /// call, so every item opens its own entry, and data[i] is read at click time.
    /// </summary>
    private void UpdateHomeMainUIItem(GameObject item, int i, List<UIInfoToClient> data)
    {
        List<string> cutList = new List<string>();
        cutList = data[i].PictureUrl.Split('/').ToList();
        // 获取文件名
        string fileName = cutList[cutList.Count - 1];
        // 保存的路径  
        string savePath = Application.persistentDataPath + "/" + "ConfigPicture";

        SDKManager._instance.DownloadManagerImg(data[i].PictureUrl, savePath, fileName, item.transform.Find("Image").GetComponent<RawImage>());
        item.transform.Find("Text").GetComponent<Text>().text = data[i].Title;
        item.transform.GetComponent<Button>().onClick.AddListener(() => { OnHomeMainItemClick(data[i]); });
    }

    /// <summary>
    /// UI type 1 routes by OpenTarget to a panel, and unknown targets open the tribe panel. Type 2
    /// treats OpenTarget as a link, and any other type does nothing. On Android, builds with
    /// BunldID above SbunldCode get the TalveTroHelper panel instead of the tribe, activity-centre
    /// and link routes.
    /// </summary>
    private void OnHomeMainItemClick(UIInfoToClient data)
    {
        string url = data.OpenTarget;
        int type = data.UIType;
        string title = data.Title;

        if (type == 1)
        {
            switch (url)
            {
                case "部落":
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        if (Global.BunldID <= PlayerData.Instance.SbunldCode)
                        {
                            PanelMgr.instance.OpenPanel<SHTribeManager>("");
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<TalveTroHelper>("");
                        }
                    }
                    else
                    {
                        PanelMgr.instance.OpenPanel<SHTribeManager>("");
                    }

                    break;
                case "山海生态":
                    PanelMgr.instance.OpenPanel<SHEcosystemManager>("");
                    break;
                case "山海森林":
                    currentPanel = CurentPanel.Forest;
                    PanelMgr.instance.OpenPanel<SHForstManager>("");
                    Umeng.Analytics.Event("Forest_open");
                    break;
                case "交易行":
                    currentPanel = CurentPanel.JYH;
                    PanelMgr.instance.OpenPanel<SHJyhManger>("");
                    break;
                case "活动中心":
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        if (Global.BunldID <= PlayerData.Instance.SbunldCode)
                        {
                            PanelMgr.instance.OpenPanel<WorkManager>("");
                            Umeng.Analytics.Event("hall_work");
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<TalveTroHelper>("");
                        }
                    }
                    else
                    {
                        PanelMgr.instance.OpenPanel<WorkManager>("");
                        Umeng.Analytics.Event("hall_work");
                    }
                    break;
                case "山海世界":
                    // Goes through the same platform check as the TalveTro tab, including the
                    // first-visit guidance request.
                    OnTalveTroBtnClick();
                    break;
                case "山海好物":
                    PanelMgr.instance.OpenPanel<SHLiveMainManager>("");
                    break;
                case "知识问答":
                    currentPanel = CurentPanel.Knowledge;
                    PanelMgr.instance.OpenPanel<KnowledgeManager>("");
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
                default:
                    PanelMgr.instance.OpenPanel<SHTribeManager>("");
                    break;
            }
            return;
        }
        else if (type == 2)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Global.BunldID <= PlayerData.Instance.SbunldCode)
                {
                    // A title with this keyword goes through SDKManager's promotion request with
                    // the Android activity id instead of opening the link; every other title opens
                    // the URL directly.
                    if (title.Contains("京东"))
                    {
                        SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                        long activityId = 0;
                        activityId = JdActivityIdAndroid;

                        SDKManager._instance.JDPromotionCodeReq(url, "", PlayerData.Instance.UID, activityId, "");
                    }
                    else if (title.Contains("淘宝"))
                    {
                        Application.OpenURL(url);
                    }
                    else if (title.Contains("拼多多"))
                    {
                        Application.OpenURL(url);
                    }
                    else
                        Application.OpenURL(url);
                }
                else
                {
                    PanelMgr.instance.OpenPanel<TalveTroHelper>("");
                }
            }
            else
            {
                // Off Android, which includes the editor, the iOS activity id is used.
                if (title.Contains("京东"))
                {
                    SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                    long activityId = 0;
                    activityId = JdActivityIdIos;

                    SDKManager._instance.JDPromotionCodeReq(url, "", PlayerData.Instance.UID, activityId, "");
                }
                else if (title.Contains("淘宝"))
                {
                    Application.OpenURL(url);
                }
                else if (title.Contains("拼多多"))
                {
                    Application.OpenURL(url);
                }
                else
                    Application.OpenURL(url);
            }
        }
    }

    /// <summary>
    /// Pairs each child of SEparentTran with the entry at the same index, renames the child to that
    /// entry's ID and refreshes it. The child count drives the loop, so list entries beyond it are
    /// ignored.
    /// </summary>
    private void SetSEWindowUIInfo()
    {
        for (int i = 0; i < SEparentTran.childCount; i++)
        {
            SEparentTran.GetChild(i).name = PlayerData.Instance.SEUIInfoList[i].ID.ToString();
            UpdateSEItemInfo(SEparentTran.GetChild(i), i);
        }
    }


    /// <summary>
    /// Sets the picture, label and click for one secondary button. On Android with BunldID above
    /// SbunldCode, some targets get a fixed local label in place of their title, chosen by the
    /// first keyword that the OpenTarget contains.
    /// </summary>
    private void UpdateSEItemInfo(Transform item, int i)
    {
        List<string> cutList = new List<string>();

        cutList = PlayerData.Instance.SEUIInfoList[i].PictureUrl.Split('/').ToList();
        // 获取文件名
        string fileName = cutList[cutList.Count - 1];
        // 保存的路径  
        string savePath = Application.persistentDataPath + "/" + "ConfigPicture";

        SDKManager._instance.DownloadManagerImg(PlayerData.Instance.SEUIInfoList[i].PictureUrl, savePath, fileName, item.GetComponent<RawImage>());

        if (Application.platform == RuntimePlatform.Android)
        {
            if (Global.BunldID > PlayerData.Instance.SbunldCode)
            {
                if (PlayerData.Instance.SEUIInfoList[i].OpenTarget.Contains("部落"))
                {
                    item.Find("Text").GetComponent<Text>().text = "设置";
                }
                else if (PlayerData.Instance.SEUIInfoList[i].OpenTarget.Contains("签到"))
                {
                    item.Find("Text").GetComponent<Text>().text = "帮助";
                }
                else if (PlayerData.Instance.SEUIInfoList[i].OpenTarget.Contains("活动中心"))
                {
                    item.Find("Text").GetComponent<Text>().text = "攻略";
                }
                else if (PlayerData.Instance.SEUIInfoList[i].OpenTarget.Contains("拉新奖励"))
                {
                    item.Find("Text").GetComponent<Text>().text = "知识问答";
                }
                else if (PlayerData.Instance.SEUIInfoList[i].OpenTarget.Contains("新人0元购"))
                {
                    item.Find("Text").GetComponent<Text>().text = "新人手册";
                }
                else
                {
                    item.Find("Text").GetComponent<Text>().text = PlayerData.Instance.SEUIInfoList[i].Title;
                }
            }
            else
            {
                item.Find("Text").GetComponent<Text>().text = PlayerData.Instance.SEUIInfoList[i].Title;
            }
        }
        else
        {
            item.Find("Text").GetComponent<Text>().text = PlayerData.Instance.SEUIInfoList[i].Title;
        }

        // Earlier runtime listeners are cleared before the listener is added again.
        item.GetComponent<Button>().onClick.RemoveAllListeners();
        // The lambda captures the parameter i, so the button reads SEUIInfoList[i] at click time;
        // if the list is replaced later, the click reads the new list at that same index.
        item.GetComponent<Button>().onClick.AddListener(() => { OnOpenSEWindow(i); });
    }

    /// <summary>
    /// Routes like OnHomeMainItemClick but over a wider set of targets. On Android with BunldID
    /// above SbunldCode, most gated targets fall back to TalveTroHelper, KnowledgeManager or
    /// NewGuideManager, and every type 2 click opens TalveTroHelper.
    /// </summary>
    private void OnOpenSEWindow(int i)
    {
        string url = PlayerData.Instance.SEUIInfoList[i].OpenTarget;
        int type = PlayerData.Instance.SEUIInfoList[i].UIType;
        string title = PlayerData.Instance.SEUIInfoList[i].Title;

        if (type == 1)
        {
            switch (url)
            {
                case "劳动者的祝福":
                    PanelMgr.instance.OpenPanel<WorkerBlessManager>("");
                    break;
                // Two targets share one case and open the same helper panel.
                case "帮助":
                case "设置":
                    PanelMgr.instance.OpenPanel<TalveTroHelper>("");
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
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        if (Global.BunldID <= PlayerData.Instance.SbunldCode)
                        {
                            PanelMgr.instance.OpenPanel<SignInManager>("");
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<TalveTroHelper>("");
                        }
                    }
                    else
                    {
                        PanelMgr.instance.OpenPanel<SignInManager>("");
                    }

                    break;
                case "山海生态":
                    PanelMgr.instance.OpenPanel<SHEcosystemManager>("");
                    break;
                case "山海森林":
                    currentPanel = CurentPanel.Forest;
                    PanelMgr.instance.OpenPanel<SHForstManager>("");
                    Umeng.Analytics.Event("Forest_open");
                    break;
                case "交易行":
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        if (Global.BunldID <= PlayerData.Instance.SbunldCode)
                        {
                            currentPanel = CurentPanel.JYH;
                            PanelMgr.instance.OpenPanel<SHJyhManger>("");
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<TalveTroHelper>("");
                        }
                    }
                    else
                    {
                        currentPanel = CurentPanel.JYH;
                        PanelMgr.instance.OpenPanel<SHJyhManger>("");
                    }

                    break;
                case "活动中心":
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        if (Global.BunldID <= PlayerData.Instance.SbunldCode)
                        {
                            PanelMgr.instance.OpenPanel<WorkManager>("");
                            Umeng.Analytics.Event("hall_work");
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<TalveTroHelper>("");
                        }
                    }
                    else
                    {
                        PanelMgr.instance.OpenPanel<WorkManager>("");
                        Umeng.Analytics.Event("hall_work");
                    }
                    break;
                case "会员权益":
                    PanelMgr.instance.OpenPanel<SHJyhManger>("");
                    break;
                case "山海好物":
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        if (Global.BunldID <= PlayerData.Instance.SbunldCode)
                        {
                            PanelMgr.instance.OpenPanel<GoodGruideManager>("");
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<TalveTroHelper>("");
                        }
                    }
                    else
                    {
                        PanelMgr.instance.OpenPanel<GoodGruideManager>("");
                    }

                    break;
                case "知识问答":
                    currentPanel = CurentPanel.Knowledge;
                    PanelMgr.instance.OpenPanel<KnowledgeManager>("");
                    break;
                case "助力免单":
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        if (Global.BunldID <= PlayerData.Instance.SbunldCode)
                        {
                            PanelMgr.instance.OpenPanel<FreeGoodsActivity>("");
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<KnowledgeManager>("");
                        }
                    }
                    else
                    {
                        PanelMgr.instance.OpenPanel<FreeGoodsActivity>("");
                    }
                    break;
                case "拉新奖励":
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        if (Global.BunldID <= PlayerData.Instance.SbunldCode)
                        {
                            PanelMgr.instance.OpenPanel<NewPlayerActivitiesManager>("");
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<KnowledgeManager>("");
                        }
                    }
                    else
                    {
                        PanelMgr.instance.OpenPanel<NewPlayerActivitiesManager>("");
                    }
                    break;
                case "新人手册":
                    PanelMgr.instance.OpenPanel<NewGuideManager>("");
                    break;
                // This single combined condition sends every non-Android platform, and gated
                // Android builds, to the tribe panel.
                case "部落":
                    if (Application.platform == RuntimePlatform.Android && Global.BunldID > PlayerData.Instance.SbunldCode)
                    {
                        PanelMgr.instance.OpenPanel<TalveTroHelper>("");
                    }
                    else
                    {
                        PanelMgr.instance.OpenPanel<SHTribeManager>("");
                    }
                    break;
                case "新人0元购":
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        if (Global.BunldID <= PlayerData.Instance.SbunldCode)
                        {
                            PanelMgr.instance.OpenPanel<NewFreeActivitiesManager>("");
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<NewGuideManager>("");
                        }
                    }
                    else
                    {
                        PanelMgr.instance.OpenPanel<NewFreeActivitiesManager>("");
                    }
                    break;
                default:
                    PanelMgr.instance.OpenPanel<SHTribeManager>("");
                    break;
            }
            return;
        }
        else if (type ==  2)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Global.BunldID > PlayerData.Instance.SbunldCode)
                {
                    PanelMgr.instance.OpenPanel<TalveTroHelper>("");
                }
                else
                {
                    // Here the keyword opens the GoodGruideManager panel rather than making a
                    // promotion request; the promotion request is used only off Android, below.
                    if (title.Contains("京东"))
                    {
                        PanelMgr.instance.OpenPanel<GoodGruideManager>("");
                    }
                    else if (title.Contains("淘宝"))
                    {
                        Application.OpenURL(url);
                    }
                    else if (title.Contains("拼多多"))
                    {
                        Application.OpenURL(url);
                    }
                    else
                        Application.OpenURL(url);
                }
            }
            else
            {
                if (title.Contains("京东"))
                {
                    SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                    long activityId = 0;
                    activityId = JdActivityIdIos;

                    SDKManager._instance.JDPromotionCodeReq(url, "", PlayerData.Instance.UID, activityId, "");
                }
                else if (title.Contains("淘宝"))
                {
                    Application.OpenURL(url);
                }
                else if (title.Contains("拼多多"))
                {
                    Application.OpenURL(url);
                }
                else
                    Application.OpenURL(url);
            }
        }
    }

    /// <summary>
    /// Moves the front of the queue into the board text and does nothing when the queue is empty.
    /// </summary>
    private void UpdateContentText()
    {
        if (contentList.Count == 0)
        {
            return;
        }
        BoardTran.Find("mask/Text").GetComponent<Text>().text = contentList[0];
        // Remove takes the first equal item, which is the element at index 0 itself.
        contentList.Remove(contentList[0]);
    }

    /// <summary>
    /// Waits one second, then shows the board, allows new starts again, hides the static notice
    /// text and starts scrolling.
    /// </summary>
    IEnumerator StartPlayBoard()
    {
        yield return new WaitForSeconds(1);
        BoardTran.gameObject.SetActive(true);
        isWaitingToPlay = false;
        noticeText.gameObject.SetActive(false);
        StartScroll(BoardTran.Find("mask/Text").GetComponent<Text>());
    }

    /// <summary>
    /// 开始动画
    /// </summary>
    private void StartScroll(Text contentText)
    {
        // The width is estimated as fontSize times character count. The text starts just past the
        // right edge of the board and moves linearly to just past the left edge at speed units per
        // second. Example: fontSize 30 and 10 characters give a width of 300; with a board 800
        // wide the text moves from 551 to -551 in (300 + 800) / 150 ≈ 7.3 s.
        contentText.rectTransform.sizeDelta = new Vector2(contentText.fontSize * contentText.text.Length, contentText.rectTransform.sizeDelta.y);
        contentText.transform.localPosition = new Vector3((float)(contentText.rectTransform.sizeDelta.x / 2 + BoardTran.GetComponent<Image>().rectTransform.sizeDelta.x / 2 + 1), 0, 0);
        tween = contentText.transform.DOLocalMoveX(0 - (float)(contentText.rectTransform.sizeDelta.x / 2 + BoardTran.GetComponent<Image>().rectTransform.sizeDelta.x / 2 + 1), (float)(contentText.rectTransform.sizeDelta.x + BoardTran.GetComponent<Image>().rectTransform.sizeDelta.x) / speed).SetEase(Ease.Linear).SetAutoKill(true);
        // Completion chains into OnTweenFinish, which scrolls the next queued item.
        tween.OnComplete(OnTweenFinish);
    }

    /// <summary>
    /// Plays the next queued item, or hides the board and brings back the notice text when the
    /// queue is empty. OpenBoardPanel checks whether the board is active, so hiding it here is what
    /// lets the next broadcast start a fresh run.
    /// </summary>
    void OnTweenFinish()
    {
        if (contentList.Count == 0)
        {
            BoardTran.gameObject.SetActive(false); noticeText.gameObject.SetActive(true);
            return;
        }
        UpdateContentText();
        StartScroll(BoardTran.Find("mask/Text").GetComponent<Text>());
    }

    /// <summary>
    /// Clones the rotaryItem template once per entry at x = 0, 1080, 2160 and so on, activates each
    /// clone, and starts a rotation coroutine.
    /// </summary>
    private void CreateUIItem(Transform parent, List<UIInfoToClient> data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            Debug.Log("创建目标" + i);
            GameObject item = Instantiate(rotaryItem, parent);
            item.transform.localPosition = new Vector3(i * 1080, 0, 0);
            item.name = i.ToString();
            item.SetActive(true);
        }
        StartCoroutine(RotatyTimer());
    }

    /// <summary>
    /// Opens the Notice panel; the log line only prints isShowNotice.
    /// </summary>
    private void OpenNoticePanel()
    {
        Debug.Log("show:" + PlayerData.Instance.isShowNotice);
        PanelMgr.instance.OpenPanel<Notice>("");
    }

    /// <summary>
    /// The selected tab gets its "-2" sprite and the other two get their "-1" sprite; the sprites
    /// are reloaded from Resources on every call. The image fields must already have been found in
    /// OnShowing.
    /// </summary>
    public void UpdateBottomMenuStatic()
    {
        switch (bottommenu)
        {
            case BottomMenu.Hall:
                hallImage.sprite = (Resources.Load("TextureUI/hall/hall-2", typeof(Sprite)) as Sprite);
                talvetroImage.sprite = (Resources.Load("TextureUI/hall/talvetro-1", typeof(Sprite)) as Sprite);
                personalImage.sprite = (Resources.Load("TextureUI/hall/wode-1", typeof(Sprite)) as Sprite);
                break;
            case BottomMenu.TalveTro:
                hallImage.sprite = (Resources.Load("TextureUI/hall/hall-1", typeof(Sprite)) as Sprite);
                talvetroImage.sprite = (Resources.Load("TextureUI/hall/talvetro-2", typeof(Sprite)) as Sprite);
                personalImage.sprite = (Resources.Load("TextureUI/hall/wode-1", typeof(Sprite)) as Sprite);
                break;
            case BottomMenu.My:
                hallImage.sprite = (Resources.Load("TextureUI/hall/hall-1", typeof(Sprite)) as Sprite);
                talvetroImage.sprite = (Resources.Load("TextureUI/hall/talvetro-1", typeof(Sprite)) as Sprite);
                personalImage.sprite = (Resources.Load("TextureUI/hall/wode-2", typeof(Sprite)) as Sprite);
                break;


        }
    }

    /// <summary>
    /// Public click handlers to which this class adds no listeners; each opens one panel, and some
    /// set currentPanel the same way the matching hall entries do.
    /// </summary>
    public void OnSHJYSLBtnClick()
    {
        PanelMgr.instance.OpenPanel<SHJBeast>("");
    }
    public void OnMessageBtnClick()
    {
        PanelMgr.instance.OpenPanel<Message>("");
    }

    public void OnWorkBtnClick()
    {
        PanelMgr.instance.OpenPanel<WorkManager>("");
        Umeng.Analytics.Event("hall_work");
    }

    public void OnARGuideBtnClick()
    {
        currentPanel = CurentPanel.Knowledge;
        PanelMgr.instance.OpenPanel<KnowledgeManager>("");
    }

    public void OnAIObjectBtnClick()
    {
        currentPanel = CurentPanel.Forest;
        PanelMgr.instance.OpenPanel<SHForstManager>("");
        Umeng.Analytics.Event("Forest_open");
    }

    /// <summary>
    /// 轮播计时器 3秒以下会自动轮播
    /// </summary>
    IEnumerator RotatyTimer()
    {
        // Counts down three one-second waits, then scrolls by one and restarts the count, so the
        // loop never exits and slides a banner every 3 seconds.
        int rotatyTime = 3;
        while (rotatyTime > 0)
        {
            yield return new WaitForSeconds(1f);
            if (--rotatyTime <= 0)
            {
                rotatyTime = 3;
                ScrollRotary(1);
            }
        }
    }

    /// <summary>
    ///  将轮盘中的UI左右移动
    /// </summary>
    private void MoveWheelUI(int dir)
    {
        // currentIndex always moves up by 1 here, whatever dir is.
        currentIndex += 1;
        // dir 1 moves the children left by 1074; any other value moves them right.
        int num = dir == 1 ? 0 - 1074 : 1074;
        for (int i = 0; i < PlayerData.Instance.UIInfoList.Count; i++)
        {
            // A child already left of centre jumps to the far-right slot 1080 * (Count - 1), and
            // the rest slide. Example with 3 entries: a child at -1074 jumps to 2160. Only the
            // first UIInfoList.Count children are visited, so RotaryTran needs at least that many.
            if (RotaryTran.GetChild(i).transform.localPosition.x < 0)
            {
                RotaryTran.GetChild(i).transform.localPosition = new Vector3((1080 * (PlayerData.Instance.UIInfoList.Count - 1)), 0, 0);
            }
            else
            {
                RotaryTran.GetChild(i).transform.DOLocalMoveX(num, 0.2f);
            }
        }
    }

    /// <summary>
    /// Advances currentIndex by dir, wrapping to 0 once it would pass the last index, then slides
    /// the front image out and the back image in over 0.2 s. Example with 4 banners and dir 1: 1
    /// becomes 2, 2 becomes 3, then 3 wraps to 0.
    /// </summary>
    private void ScrollRotary(int dir)
    {
        int wheelUICount = PlayerData.Instance.UIInfoList.Count;
        // Results from 0 to Count-1 are accepted by these three branches; anything outside that
        // range, above or below, resets to 0.
        if (currentIndex + dir > 0 && currentIndex + dir < wheelUICount - 1)
        {
            currentIndex += dir;

        }
        else if (currentIndex + dir == 0)
        {
            currentIndex += dir;
        }
        else if (currentIndex + dir == wheelUICount - 1)
        {
            currentIndex += dir;
        }
        else
        {
            currentIndex = 0;
        }
        int num = dir == 1 ? 0 - 1074 : 1074;

        // The back image is first placed on the opposite side, at +1074 for dir 1, so it slides in
        // from the right while the front image leaves toward -1074.
        otherImg.transform.localPosition = new Vector3(0 - num, otherImg.transform.localPosition.y, 0);
        mainImg.transform.DOLocalMoveX(num, 0.2f);

        // The picture refresh waits for this tween, but the swap below runs first, so when the
        // refresh fires, mainImg already names the image now in the centre.
        otherImg.transform.DOLocalMoveX(0, 0.2f).OnComplete(() =>
        {
            isCanClick = true;
            UpdateRotatyShowInfo(currentIndex);
        });

        // The dots update immediately, before the slide ends.
        UpdateRotaryTops(currentIndex);


        tempImg = mainImg;
        mainImg = otherImg;
        otherImg = tempImg;
    }

    /// <summary>
    /// Loads the current banner into mainImg and, when there are more than two banners, preloads
    /// the next one into otherImg, wrapping to index 0 after the last. It indexes with currentIndex
    /// and compares with currentID; every caller passes currentIndex for both.
    /// </summary>
    private void UpdateRotatyShowInfo(int currentID)
    {
        List<string> cutList = new List<string>();

        cutList = PlayerData.Instance.UIInfoList[currentIndex].PictureUrl.Split('/').ToList();
        // 获取文件名
        string fileName = cutList[cutList.Count - 1];
        // 保存的路径  
        string savePath = Application.persistentDataPath + "/" + "ConfigPicture";

        SDKManager._instance.DownloadManagerImg(PlayerData.Instance.UIInfoList[currentIndex].PictureUrl, savePath, fileName, mainImg);


        if (PlayerData.Instance.UIInfoList.Count > 2)
        {
            if (currentID < PlayerData.Instance.UIInfoList.Count - 1)
            {
                List<string> cutList1 = new List<string>();

                cutList1 = PlayerData.Instance.UIInfoList[currentIndex + 1].PictureUrl.Split('/').ToList();
                // 获取文件名
                string fileName1 = cutList1[cutList1.Count - 1];
                // 保存的路径  
                string savePath1 = Application.persistentDataPath + "/" + "ConfigPicture";

                SDKManager._instance.DownloadManagerImg(PlayerData.Instance.UIInfoList[currentIndex + 1].PictureUrl, savePath1, fileName1, otherImg);
            }
            else if (currentID == PlayerData.Instance.UIInfoList.Count - 1)
            {
                List<string> cutList1 = new List<string>();

                cutList1 = PlayerData.Instance.UIInfoList[0].PictureUrl.Split('/').ToList();
                // 获取文件名
                string fileName1 = cutList1[cutList1.Count - 1];
                // 保存的路径  
                string savePath1 = Application.persistentDataPath + "/" + "ConfigPicture";

                SDKManager._instance.DownloadManagerImg(PlayerData.Instance.UIInfoList[0].PictureUrl, savePath1, fileName1, otherImg);
            }
        }

        //点击事件配置；
        mainImg.transform.GetComponent<Button>().onClick.RemoveListener(OnWheelMainImgClick);
        // Removing the same method group first keeps a single listener no matter how often this
        // runs.
        mainImg.transform.GetComponent<Button>().onClick.AddListener(OnWheelMainImgClick);
    }

    /// <summary>
    /// Reads the banner at currentIndex when clicked, so a click during a slide uses the index that
    /// ScrollRotary has already advanced. Type 1 targets open panels with no Android gate here.
    /// Type 2 opens links, and on Android builds with BunldID above SbunldCode a type 2 click does
    /// nothing.
    /// </summary>
    private void OnWheelMainImgClick()
    {
        string url = PlayerData.Instance.UIInfoList[currentIndex].OpenTarget;
        string title = PlayerData.Instance.UIInfoList[currentIndex].Title;
        int type = PlayerData.Instance.UIInfoList[currentIndex].UIType;
        if (type == 1)
        {
            switch (url)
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
                    currentPanel = CurentPanel.Forest;
                    PanelMgr.instance.OpenPanel<SHForstManager>("");
                    Umeng.Analytics.Event("Forest_open");
                    break;
                case "交易行":
                    currentPanel = CurentPanel.JYH;
                    PanelMgr.instance.OpenPanel<SHJyhManger>("");
                    break;
                case "会员权益":
                    PanelMgr.instance.OpenPanel<SHJyhManger>("");
                    break;
                case "山海好物":
                    PanelMgr.instance.OpenPanel<GoodGruideManager>("");
                    break;
                case "知识问答":
                    currentPanel = CurentPanel.Knowledge;
                    PanelMgr.instance.OpenPanel<KnowledgeManager>("");
                    break;
                case "活动中心":
                    PanelMgr.instance.OpenPanel<WorkManager>("");
                    Umeng.Analytics.Event("hall_work");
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
                default:
                    PanelMgr.instance.OpenPanel<SHTribeManager>("");
                    break;
            }
            return;
        }
        else if (PlayerData.Instance.UIInfoList[currentIndex].UIType == 2)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Global.BunldID <= PlayerData.Instance.SbunldCode)
                {
                    if (title.Contains("京东"))
                    {
                        SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                        long activityId = 0;
                        // Inside the Android branch this check is false, so the Android id is used
                        // here; in the branch below, only an iPhone uses the iOS id.
                        if (Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            activityId = JdActivityIdIos;
                        }
                        else
                        {
                            activityId = JdActivityIdAndroid;
                        }

                        SDKManager._instance.JDPromotionCodeReq(url, "", PlayerData.Instance.UID, activityId, "");
                    }
                    else if (title.Contains("淘宝"))
                    {
                        Application.OpenURL(url);
                    }
                    else if (title.Contains("拼多多"))
                    {
                        Application.OpenURL(url);
                    }
                    else
                        Application.OpenURL(url);
                }
            }
            else
            {
                if (title.Contains("京东"))
                {
                    SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                    long activityId = 0;
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        activityId = JdActivityIdIos;
                    }
                    else
                    {
                        activityId = JdActivityIdAndroid;
                    }

                    SDKManager._instance.JDPromotionCodeReq(url, "", PlayerData.Instance.UID, activityId, "");
                }
                else if (title.Contains("淘宝"))
                {
                    Application.OpenURL(url);
                }
                else if (title.Contains("拼多多"))
                {
                    Application.OpenURL(url);
                }
                else
                    Application.OpenURL(url);
            }
        }
    }

    /// <summary>
    ///  刷新顶部轮播的大小
    /// </summary>
    private void UpdateRotaryTops(int curentID)
    {
        for (int i = 0; i < PlayerData.Instance.UIInfoList.Count; i++)
        {
            if (curentID.ToString() == RotaryTipsTran.GetChild(i).transform.name)
            {
                RotaryTipsTran.GetChild(i).transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                RotaryTipsTran.GetChild(i).gameObject.SetActive(true);
                RotaryTipsTran.GetChild(i).transform.GetComponent<Image>().color = new Color(0, 0, 0, 0.6f);
            }
            else
            {
                RotaryTipsTran.GetChild(i).gameObject.SetActive(true);
                RotaryTipsTran.GetChild(i).transform.localScale = new Vector3(1f, 1f, 1f);
                RotaryTipsTran.GetChild(i).transform.GetComponent<Image>().color = new Color(1, 1, 1, 0.6f);
            }
        }
    }

    /// <summary>
    /// Picture URLs for the five local secondary entries, keyed 0 to 4 to match the switch in
    /// GetSEWindowUIInfo.
    /// </summary>
    public Dictionary<int, string> seUIlist;
    /// <summary>
    /// Runs when the component is created, before Unity calls Start, and sets the defaults the
    /// handlers depend on: speed 150 is the board scroll speed in units per second, and contentList
    /// starts empty. The dictionary is filled locally and then assigned to seUIlist.
    /// </summary>
    public Home()
    {
        isCanClick = true;
        contentList = new List<string>();
        speed = 150.0f;
        Dictionary<int, string> dataList = new Dictionary<int, string>();
        dataList.Add(0, "https://assets.example/app/Hall/se/se_signin.png");
        dataList.Add(1, "https://assets.example/app/Hall/se/se_newfree_icon0907.png");
        dataList.Add(2, "https://assets.example/app/Hall/se/se_tribe.png");
        dataList.Add(3, "https://assets.example/app/Hall/se/shsj_se_laxin0831.png");
        dataList.Add(4, "https://assets.example/app/Hall/se/se_work.png");
        seUIlist = dataList;
    }
}
