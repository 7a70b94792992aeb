/*
 * Runs the forest energy panel. It loads its UI from a prefab, finds child widgets, wires button
 * listeners, then sends JSON requests over the shared web socket and handles every reply in one
 * message handler. Start subscribes that handler and calls UpdateForstInfos, which redraws the
 * tree and bubble row for the current energy and requests bubble data and seven forest activity
 * entries; replies fill the bubbles, the activity slots and the paged energy log. Stealing goes
 * through a rewarded-ad flow, gated by a daily count from the server and a 60-second cooldown kept
 * in PlayerPrefs. OnClosed removes the handler again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;
using LitJson;
using DG.Tweening;
using BestHTTP.WebSocket;

public class SHForstManager : PanelBase {

    /// <summary>
    /// Content object of the main scroll view; the tree, menu, background, activity list and bubble
    /// container are all looked up or placed under it.
    /// </summary>
    private Transform fparentTran;
    private Button BackBtn;

    private Image ForestBG;
    /// <summary>
    /// paopaoParent holds the loaded bubble prefab and paopaoP the live copy under fparentTran;
    /// UpdateForstInfos destroys and recreates the copy on each call.
    /// </summary>
    private GameObject paopaoParent, paopaoP;


    /// <summary>
    /// Set in Start to the running panel, so a newer panel overwrites it.
    /// </summary>
    public static SHForstManager instance;
    private Button EnergyBtn;
    private Image Tree;
    private Button TreeBtn;
    /// <summary>
    /// ID of the bubble last clicked, copied into the GetEnergy request; reset to 0 whenever new
    /// bubble info arrives.
    /// </summary>
    private int getEnergyID;
    private Button RecordBtn;
    private Transform RecordTran;
    private Button RecordBackBtn;
    /// <summary>
    /// Count of energy log entries already received, sent as the next request's offset; 0 means the
    /// list is rebuilt from the top.
    /// </summary>
    private int recordOffset;
    private Transform recordParent;
    private ScrollRect recordscrollViewRect;    // 滚动界面
    private GameObject recordItem;
    /// <summary>
    /// True once a page of log items is on screen and no next page is pending; CheckScrollPos
    /// clears it when it sends a request, so one pull sends one request.
    /// </summary>
    private bool isrecordLogs;
    private Transform ForestDTTran;
    private Transform DTparent;
    private Button DTCheckBtn;
    private int DTtotal;
    private Transform ExchangeTran;
    private Button ExchangeBackBtn;
    private Button SubmitExchangeBtn;
    private Transform exchangeItem;
    private Button RulesBtn;
    private Transform RulesTran;
    private Button RulesCloseBtn;
    private Button RankBtn;
    private Button StealBtn;
    private int isSteal;
    /// <summary>
    /// Remaining ad-steal count for today, taken from the GetEnergyInfo reply; it is 0 until that
    /// reply comes, so the steal flow shows the used-up tip before then.
    /// </summary>
    private int AdsSteals;
    private Transform AdsPanelTran;
    private Button AdsCloseBtn;
    private Button AdsOkBtn;
    /// <summary>
    /// True after an ad load has started and before it is shown, so reopening the ad panel does not
    /// start a second load.
    /// </summary>
    private bool isLoadAds;
    private bool isStealing;

    /// <summary>
    /// Only sets where the panel's prefab lives and which layer it uses; widgets are looked up
    /// later in OnShowing.
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/forest/SHForestPanel";
        layer = PanelLayer.Panel;
    }
    public override void OnShowing()
    {
        base.OnShowing();
        // Every lookup uses a fixed child path; if a child is renamed or moved in the prefab, Find
        // returns null and the GetComponent call after it throws.
        Transform tr = skin.transform;
        //Content 是 ScrollView组件下的子对象
        fparentTran = tr.Find("Scroll View/Viewport/Content");
        BackBtn = tr.Find("Top/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnClickBackBtnClick);
        ForestBG = fparentTran.Find("BGImage").GetComponent<Image>();

        Tree = fparentTran.Find("Tree").GetComponent<Image>();
        TreeBtn = fparentTran.Find("Tree").GetComponent<Button>();
        TreeBtn.onClick.AddListener(OnTreeBtnClick);
        // The prefab is loaded once here; UpdateForstInfos makes a fresh copy of it on each
        // refresh.
        paopaoParent = Resources.Load("Prefabs/forest/PaoPao", typeof(GameObject)) as GameObject;

        RecordTran = tr.Find("EnergyLogsPanel");
        RecordBtn = fparentTran.Find("Menu/Record").GetComponent<Button>();
        RecordBtn.onClick.AddListener(OnRecordBtnClick);
        recordParent = RecordTran.Find("Scroll View/Viewport/Content");
        recordscrollViewRect = RecordTran.Find("Scroll View").GetComponent<ScrollRect>();
        // Each scroll change on the log list goes to CheckScrollPos, which requests the next page
        // when the list is pulled past its end.
        recordscrollViewRect.onValueChanged.AddListener(CheckScrollPos);
        recordItem = Resources.Load("Prefabs/forest/logItem", typeof(GameObject)) as GameObject;
        RecordBackBtn = RecordTran.Find("TOPImage/Back").GetComponent<Button>();
        RecordBackBtn.onClick.AddListener(OnRecordBackBtnClick);


        ForestDTTran = fparentTran.Find("DongTai");
        DTparent = ForestDTTran.Find("DT");
        DTCheckBtn = ForestDTTran.Find("CheckButton").GetComponent<Button>();

        ExchangeTran = tr.Find("EnergyPanel");
        // The single exchange row is filled in place by UpdateExchageInfo, not cloned.
        exchangeItem = ExchangeTran.Find("Scroll View/Viewport/Content/EnergyItem");
        EnergyBtn = tr.Find("Top/Energy").GetComponent<Button>();
        EnergyBtn.onClick.AddListener(OnExchangeEnergyBtnClick);
        ExchangeBackBtn = ExchangeTran.Find("TOPImage/Back").GetComponent<Button>();
        ExchangeBackBtn.onClick.AddListener(OnExchangeBackBtnClick);
        SubmitExchangeBtn= exchangeItem.Find("GetButton").GetComponent<Button>();
        SubmitExchangeBtn.onClick.AddListener(OnSubmitExchangeBtnClick);
        RulesBtn = fparentTran.Find("Menu/Rules").GetComponent<Button>();
        RulesBtn.onClick.AddListener(OnRulesBtnClick);
        RulesTran= tr.Find("RulesPanel");
        RulesCloseBtn= RulesTran.Find("TOPImage/Back").GetComponent<Button>();
        RulesCloseBtn.onClick.AddListener(OnRulesCloseClick);


        RankBtn = fparentTran.Find("Menu/Rank").GetComponent<Button>();
        RankBtn.onClick.AddListener(OnRankBtnClick);
        StealBtn = fparentTran.Find("Menu/Steal").GetComponent<Button>();
        // The Steal menu opens the ad panel; the steal panel itself opens only after the server
        // pushes a watched-ad message.
        StealBtn.onClick.AddListener(OnOpenAdsPanelClick);

        AdsPanelTran = tr.Find("AdsPanel");
        AdsCloseBtn = AdsPanelTran.Find("Close").GetComponent<Button>();
        AdsCloseBtn.onClick.AddListener(OnCloseAdsPanelClick);
        AdsOkBtn = AdsPanelTran.Find("AdsButton").GetComponent<Button>();
        AdsOkBtn.onClick.AddListener(OnShowAdsBtnClick);

    }
    /// <summary>
    /// Subscribes to socket messages before UpdateForstInfos sends its requests, so the replies
    /// reach OnServerMessage; it relies on the widget references set in OnShowing.
    /// </summary>
    void Start()
    {
        instance = this;
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        // Loads the stored last-ad time before any steal click can read it.
        GetTQTimes();
        getEnergyID = 0;
        isLoadAds = false;
        // Starting at 0 blocks steals until the GetEnergyInfo reply supplies the real count.
        AdsSteals = 0;
        UpdateForstInfos();

        // On Android for this channel, the Steal button is hidden when the player's SbunldCode is
        // below Global.BunldID and shown otherwise; other builds keep the prefab's setting.
        if (Application.platform == RuntimePlatform.Android && Global.appchannel == AppChannel.HuaWei)
        {
            if (PlayerData.Instance.SbunldCode < Global.BunldID)
            {
                StealBtn.gameObject.SetActive(false);
            }
            else
            {
                StealBtn.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Reads this player's last-ad time from PlayerPrefs under "forest" plus UID into
    /// Global.forestADSEndTime; on first run it stores "0", which the steal flow treats as no ad
    /// watched yet.
    /// </summary>
    private void GetTQTimes()
    {
        if (!PlayerPrefs.HasKey("forest" + PlayerData.Instance.UID))
        {
            Global.forestADSEndTime = "0";

            PlayerPrefs.SetString("forest" + PlayerData.Instance.UID, Global.forestADSEndTime);
        }
        else
        {
            Global.forestADSEndTime = PlayerPrefs.GetString("forest" + PlayerData.Instance.UID);
        }
    }
    //获取能量信息
    private void GetForstEnergyInfo()
    {
        // The reply comes back under Whom "GetEnergyInfo" and fills the bubbles.
        GetEnergyInfo req = new GetEnergyInfo();

        WSManager.instance.Send(JsonMapper.ToJson(req));
    }
    //获取动态信息
    private void GetForstLogsInfo(int start)
    {
        GetForestLog req = new GetForestLog();
        req.Offset = start;
        // Seven entries match the seven fixed slots that UpdateForestLogs fills.
        req.Count = 7;
        WSManager.instance.Send(JsonMapper.ToJson(req));
    }
    //获取能量日志
    private void GetEngergyLogs(int start)
    {
        GetEnergyLog req = new GetEnergyLog();
        req.Offset = start;
        // Pages hold 20 entries; OnServerMessage adds the count received to recordOffset, so the
        // next call continues after it.
        req.Count = 20;
        WSManager.instance.Send(JsonMapper.ToJson(req));
    }

    private void OnRankBtnClick()
    {
        PanelMgr.instance.OpenPanel<ForestRankManager>();
    }
    /// <summary>
    /// No steals left shows a tip. A stored time of "0" opens the ad panel at once; otherwise the
    /// seconds since the last watched ad must reach 60. For example, an ad that finished 45 seconds
    /// ago gives th = 45 and a tip to wait 15 more seconds.
    /// </summary>
    public void OnOpenAdsPanelClick()
    {
        Umeng.Analytics.Event("forest_steal_click");
        if (AdsSteals < 1)
        {
            PanelMgr.instance.OpenPanel<ShowTips>("", "今日偷取次数已用完，明天再来吧");
            return;
        }
        if (Global.forestADSEndTime == "0")
        {
            // Starts an ad load only if none is pending; the panel opens either way and shows the
            // remaining count.
            if (!isLoadAds)
            {
                LoadRewardADS();
            }
            AdsPanelTran.gameObject.SetActive(true);
            AdsPanelTran.Find("tips").GetComponent<Text>().text = "每天晚上8点整重置视频次数(剩余" + AdsSteals + "次)";
        }
        else
        {
            DateTime now = DateTime.Now;
            // Duration makes the difference absolute, so a stored time in the future also counts
            // by its distance from now; a stored string that does not parse makes DateTime.Parse
            // throw here.
            TimeSpan ts = now.Subtract(DateTime.Parse(Global.forestADSEndTime)).Duration();
            int th = (int)ts.TotalSeconds;
            if (th < 60)
            {              
                PanelMgr.instance.OpenPanel<ShowTips>("", "不要这么频繁偷取能量哦！\n休息" + (60 - th).ToString() +"秒后再去吧！");
            }
            else
            {
                if (!isLoadAds)
                {
                    LoadRewardADS();
                }
                AdsPanelTran.gameObject.SetActive(true);
                AdsPanelTran.Find("tips").GetComponent<Text>().text = "每天晚上8点整重置视频次数(剩余" + AdsSteals + "次)";
            }
        }
    }
    /// <summary>
    /// Checks the count again, clears isLoadAds so the next open loads a fresh ad, closes the panel
    /// and plays the ad; the steal panel waits for the server's ServerPushWatchTheAds message.
    /// </summary>
    private void OnShowAdsBtnClick()
    {
        if (AdsSteals < 1)
        {
            PanelMgr.instance.OpenPanel<ShowTips>("", "今日偷取次数已用完，明天再来吧");
            return;
        }
        isLoadAds = false;
        Umeng.Analytics.Event("forest_showAds");
        OnCloseAdsPanelClick();
        SDKManager._instance.ShowRewardAd();
    }
    public void OnCloseAdsPanelClick()
    {
        AdsPanelTran.gameObject.SetActive(false);
    }
    public void OnStealBtnClick()
    {
        PanelMgr.instance.OpenPanel<ForestTQManager>();
    }
    /// <summary>
    /// rand runs from 0 to 9999. The first four bands (below 1500, 3000, 4500 and 6000) each give a
    /// tip 15% of the time, below 8000 gives a fifth tip 20% of the time, and the top 20% shows
    /// nothing. For example, rand 5200 falls in the fourth band.
    /// </summary>
    private void OnTreeBtnClick()
    {
        int rand = UnityEngine.Random.Range(0, 10000);
        string str = "";
        if (rand < 1500)
        {
            str = "完成工作任务可以获得能量哦！";
            PanelMgr.instance.OpenPanel<ShowTips>("", str);
        }
        else if (rand < 3000)
        {
            str = "累计观看视频广告可以获得能量哦！";
            PanelMgr.instance.OpenPanel<ShowTips>("", str);
        }
        else if (rand < 4500)
        {
            str = "培养宠物成长可以获得能量哦！";
            PanelMgr.instance.OpenPanel<ShowTips>("", str);
        }
        else if (rand < 6000)
        {
            str = "累计邀请好友可以获得能量哦！";
            PanelMgr.instance.OpenPanel<ShowTips>("", str);
        }
        else if (rand < 8000)
        {
            str = "交易行购买物品可以获得能量哦！";
            PanelMgr.instance.OpenPanel<ShowTips>("", str);
        }
        else
        {
            str = "";
        }
    }

    public void OnRecordBtnClick()
    {
        // Offset 0 makes the reply rebuild the list instead of appending to it.
        recordOffset = 0;
        RecordTran.gameObject.SetActive(true);
        GetEngergyLogs(recordOffset);
    }
    private void OnRecordBackBtnClick()
    {
        // Clearing on close means the next open starts from an empty list.
        ClearItem(recordParent);
        RecordTran.gameObject.SetActive(false);
    }
    private void OnRulesBtnClick()
    {
        RulesTran.gameObject.SetActive(true);
    }
    private void OnRulesCloseClick()
    {
        RulesTran.gameObject.SetActive(false);
    }

    private void OnExchangeEnergyBtnClick()
    {         
       GetExchangeList();          
    }
    private void GetExchangeList()
    {
        ExchangeTran.gameObject.SetActive(true);

        UpdateExchageInfo();
    }
    /// <summary>
    /// 2500 g is the exchange threshold. With 1000 g the text asks for 1500 more, the slider sits
    /// at 1000/2500 = 0.4 and the button is disabled; at 2500 g or more the slider is full and the
    /// button is enabled. The float cast avoids integer division, which would give 0 for any amount
    /// under 2500.
    /// </summary>
    private void UpdateExchageInfo()
    {
        if (PlayerData.Instance.Energy < 2500)
        {
            exchangeItem.Find("LeftEnergyNum").GetComponent<Text>().text = "还差"+ (2500-PlayerData.Instance.Energy).ToString() + "g能量";
            exchangeItem.Find("Slider").GetComponent<Slider>().value = (float)PlayerData.Instance.Energy/2500;

            SubmitExchangeBtn.interactable = false;
        }
        else
        {
            exchangeItem.Find("LeftEnergyNum").GetComponent<Text>().text = "可以收获属性碎片了！";
            exchangeItem.Find("Slider").GetComponent<Slider>().value = 1;

            SubmitExchangeBtn.interactable = true;
        }
    }
    private void OnExchangeBackBtnClick()
    {
        ExchangeTran.gameObject.SetActive(false);
    }
    /// <summary>
    /// The GetDebrisKJ reply shows the server's description and requests fresh player info.
    /// </summary>
    private void OnSubmitExchangeBtnClick()
    {

        Instantiate(recordItem, recordParent);
        GetDebrisKJ req = new GetDebrisKJ();
        WSManager.instance.Send(JsonMapper.ToJson(req));
    }
    //更新森林
    public void UpdateForstInfos()
    {

        //头像
        SDKManager._instance.SetHeadImg(PlayerData.Instance.Avatar, EnergyBtn.transform.Find("HeadImage/Image").GetComponent<Image>());
        // Energy selects one of three tree stages: under 30, under 1000, and 1000 or more.
        // AddEnergyItem uses the same bands to show 3, 5 or 7 bubbles, and the bubble row's y
        // position moves with the tree size.
        int energyNum = PlayerData.Instance.Energy;
        EnergyBtn.transform.Find("Text").GetComponent<Text>().text = energyNum.ToString() + "g";
        // Destroying the old copy and instantiating a new one also drops the click listeners added
        // to its children.
        if (paopaoP != null)
        {
            Destroy(paopaoP);
        }
        paopaoP = Instantiate(paopaoParent, fparentTran);

        if (energyNum < 30)
        {
            Tree.sprite = Resources.Load("TextureUI/Forst/shumu/forst001", typeof(Sprite)) as Sprite;
            //paopao生成的位置
            paopaoP.transform.localPosition = new Vector3(paopaoP.transform.localPosition.x, -1022, paopaoP.transform.localPosition.z);

        }
        else if (energyNum < 1000)
        {
            Tree.sprite = Resources.Load("TextureUI/Forst/shumu/forst002", typeof(Sprite)) as Sprite;
            
            //paopao生成的位置
            paopaoP.transform.localPosition = new Vector3(paopaoP.transform.localPosition.x, -729, paopaoP.transform.localPosition.z);
        }
        else
        {
            Tree.sprite = Resources.Load("TextureUI/Forst/shumu/forst003", typeof(Sprite)) as Sprite;
            //paopao生成的位置
            paopaoP.transform.localPosition = new Vector3(paopaoP.transform.localPosition.x, -519, paopaoP.transform.localPosition.z);
        }
        // Both requests are answered in OnServerMessage; the new bubble copy only gets its data
        // when the GetEnergyInfo reply arrives.
        GetForstEnergyInfo();
        GetForstLogsInfo(0);

        //更新兑换界面
        if (ExchangeTran.gameObject.activeSelf)
        {
            // Keeps the exchange panel in step when a refresh runs while it is open.
            UpdateExchageInfo();
        }

        //更新森林背景
        int nowhour = DateTime.Now.Hour;
        // Hours 7 to 18 use the daytime background, and hours 6 and 19 already count as night. For
        // example, 18:59 has Hour 18 and shows day; 19:00 shows night.
        if (nowhour > 6 && nowhour < 19)
        {
            ForestBG.sprite = Resources.Load("TextureUI/Forst/forst_bt", typeof(Sprite)) as Sprite;
            ForestBG.transform.Find("bt").gameObject.SetActive(true);
            ForestBG.transform.Find("yw").gameObject.SetActive(false);
        }
        else
        {
            ForestBG.sprite = Resources.Load("TextureUI/Forst/forest_yw", typeof(Sprite)) as Sprite;
            ForestBG.transform.Find("bt").gameObject.SetActive(false);
            ForestBG.transform.Find("yw").gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Before closing, tells the active scene's manager which view to return to: HomeScene returns
    /// to the hall, the three listed scenes to the AR view, and any other scene just closes.
    /// </summary>
    private void OnClickBackBtnClick()
    {
        Scene scene = SceneManager.GetActiveScene();
        switch(scene.name)
        {
            case "HomeScene":
                SHLiveMainManager.instance.currentPanel = SHLiveMainManager.CurentPanel.Hall;
                break;
            case "TalveTroScene":
            case "TalveTroScene2":
            case "QuanSheScene":
                TalveTroManager.instance.currentPanel = TalveTroManager.CurentPanel.AR;
                break;
        }
        Close();
    }

    /// <summary>
    /// Unsubscribes so a closed panel no longer handles socket messages.
    /// </summary>
    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    #region 添加静态动态
    /// <summary>
    /// A vertical value below -0.01 means the content has been dragged past its bottom end. With
    /// isrecordLogs set, it fetches the page at recordOffset and clears the flag until that page is
    /// added. An empty reply leaves the flag false, so later pulls send nothing more.
    /// </summary>
    private void CheckScrollPos(Vector2 pos)
    {
        if (pos.y < -0.01 && isrecordLogs)//游戏记录
        {
            GetEngergyLogs(recordOffset);
            isrecordLogs = false;
            return;
        }

       
    }
    //刷新静态Item
    public void AddRecordItem(List<EnergyLog> data)
    {
        // Anchors the grid at the top-left, replaces any items and scrolls to the top (normalized
        // value 1); the handler calls it only for the first page.
        recordParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        recordParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);

        ClearItem(recordParent);
        AddRecordSingle(data);
        recordscrollViewRect.verticalNormalizedPosition = 1;

    }
   //增加动态Item
    private void AddRecordSingle(List<EnergyLog> data)
    {
        // An empty list returns before the flag is set; otherwise items are named after the prefab
        // plus their index within this page.
        if(data.Count < 1)
        {
            return;
        }
        for (int i = 0; i < data.Count; i++)
        {
            GameObject r_item = Instantiate(recordItem, recordParent) as GameObject;
            r_item.name = recordItem.name + i;
            UpdateRecordItem(r_item, data[i]);
            
        }
        // Re-arms paging only after the page's items exist.
        isrecordLogs = true;
    }
   
    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount and GetChild(j) stay valid while
    /// the loop runs; an empty parent does nothing.
    /// </summary>
    private void ClearItem(Transform parent)
    {
        int i = parent.childCount;
        if (i > 0)
        {
            for (int j = 0; j < i; j++)
            {
                Destroy(parent.GetChild(j).gameObject);
            }
        }

    }
    //更新Item
    private void UpdateRecordItem(GameObject item, EnergyLog data)
    {
        item.transform.Find("Time").GetComponent<Text>().text = data.CreateTime;
        item.transform.Find("Shuoming").GetComponent<Text>().text = data.Description;
        // Status 0 shows the entry as uncollected and still producing, with no amount; 1 shows it
        // as uncollected with its amount; 2 as collected; any other value as gone. The amount is
        // shown as the value followed by g.
        if(data.Status == 0)
        {
            item.transform.Find("Status").GetComponent<Text>().text = "未收取";
            item.transform.Find("EnergyNum").GetComponent<Text>().text = "产出中";
        }
        else if(data.Status == 1)
        {
            item.transform.Find("Status").GetComponent<Text>().text = "未收取";
            item.transform.Find("EnergyNum").GetComponent<Text>().text = data.EnergyValue+ "g";
        }
        else if (data.Status == 2)
        {
            item.transform.Find("Status").GetComponent<Text>().text = "已收取";
            item.transform.Find("EnergyNum").GetComponent<Text>().text = data.EnergyValue + "g";
        }
        else
        {
            item.transform.Find("Status").GetComponent<Text>().text = "消失了";
            item.transform.Find("EnergyNum").GetComponent<Text>().text = data.EnergyValue + "g";
        }
    }
    #endregion
    /// <summary>
    /// Removing before adding leaves exactly one subscription even if the handler is already
    /// attached; removing a handler that is not attached does nothing.
    /// </summary>
    public void ReconnectAddListener()
    {
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
    }

    /// <summary>
    /// Each message is parsed as JSON and routed by its Whom field; only a true Result is handled,
    /// and a false Result just logs its Description. Every message on the shared socket arrives
    /// here, so Whom values not listed below pass through without effect.
    /// </summary>
    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData json = JsonMapper.ToObject(msg);
        if (json != null)
        {
            if ((bool)json["Result"])
            {
                // Stores the CanSteal and AdsSteal counts and replaces the cached bubble list. If
                // there are entries it fills the bubbles; an empty list shows a tip and leaves the
                // bubble copy as instantiated.
                if (json["Whom"].ToString() == "GetEnergyInfo")
                {
                    JsonData powerinfos = json["Infos"];

                    int datacount = powerinfos.Count;

                    getEnergyID = 0;
                    isSteal = (int)json["CanSteal"];
                    AdsSteals = (int)json["AdsSteal"];

                    PlayerData.Instance.ForstEnergyInfos = new List<EnergyInfo>();

                    if (datacount < 1)
                    {
                        PanelMgr.instance.OpenPanel<ShowTips>("", "还没有产生的能量呢！");
                        return;
                    }
                    else
                    {
                        for (int i = 0; i < datacount; i++)
                        {
                            EnergyInfo data = ResolveMsgTools.Instance.ResovleForstEnergyConfig(powerinfos[i]);
                            PlayerData.Instance.ForstEnergyInfos.Add(data);
                        }

                        AddEnergyItem(PlayerData.Instance.ForstEnergyInfos);
                    }

                }
                else if (json["Whom"].ToString() == "GetEnergy")
                {
                    // Destroys the whole bubble copy and requests player info; the bubbles are not
                    // rebuilt in this branch.
                    PanelMgr.instance.OpenPanel<ShowTips>("", "收取能量成功!");
                    Destroy(paopaoP);
                    WSManager.instance.GetPlayerInfoMsg();

                    Umeng.Analytics.Event("Forest_GetEnergy");
                }
                else if (json["Whom"].ToString() == "GetEnergyLog")
                {
                    JsonData logsinfos = json["Logs"];
                    if (logsinfos.Count < 1)
                    {
                        PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多的记录了...");

                        return;
                    }

                    // The cache holds only the latest page, so recordOffset, not the list length,
                    // tracks how far paging has gone.
                    PlayerData.Instance.ForstEnergyLogs = new List<EnergyLog>();
                    for (int i = 0; i < logsinfos.Count; i++)
                    {
                        EnergyLog data = ResolveMsgTools.Instance.ResovleForestEnergyLogsConfig(logsinfos[i]);
                        PlayerData.Instance.ForstEnergyLogs.Add(data);

                    }
                    // Offset 0 means the first page, which rebuilds the list; later pages append.
                    // For example, after two pages of 20, recordOffset is 40 and the third request
                    // starts there.
                    if(recordOffset == 0)
                    {
                        AddRecordItem(PlayerData.Instance.ForstEnergyLogs);
                    }
                    else
                    {
                        AddRecordSingle(PlayerData.Instance.ForstEnergyLogs);
                    }
                    recordOffset += logsinfos.Count;
                }
                else if (json["Whom"].ToString() == "GetForestLog")
                {
                    // An empty reply returns early and leaves the seven slots showing their
                    // previous entries.
                    DTtotal = (int)json["Total"];
                    JsonData logsinfos = json["Logs"];
                    if (logsinfos.Count < 1)
                    {
                        return;
                    }
                    PlayerData.Instance.ForstDTList = new List<ForestLog>();
                    for (int i = 0; i < logsinfos.Count; i++)
                    {
                        ForestLog data = ResolveMsgTools.Instance.ResovleForstDTConfig(logsinfos[i]);
                        PlayerData.Instance.ForstDTList.Add(data);

                    }
                    UpdateForestLogs(PlayerData.Instance.ForstDTList);
                }
                else if(json["Whom"].ToString() == "GetDebrisKJ")
                {
                    PanelMgr.instance.OpenPanel<Tips>("", json["Description"].ToString());
                    WSManager.instance.GetPlayerInfoMsg();

                }
                else if (json["Whom"].ToString() == "ServerPushWatchTheAds")
                {
                    // When IntParm equals 5, it records now as the last ad time in both Global and
                    // PlayerPrefs, which starts the 60-second cooldown, then closes the ad panel
                    // and opens the steal panel; other values are ignored.
                    int t = (int)json["IntParm"];
                    if (t == 5)
                    {
                        Umeng.Analytics.Event("forest_steal_okADS");
                        Global.forestADSEndTime = DateTime.Now.ToString();
                        PlayerPrefs.SetString("forest" + PlayerData.Instance.UID, Global.forestADSEndTime);
                        isLoadAds = false;
                        OnCloseAdsPanelClick();
                        OnStealBtnClick();
                    }
                }
            }
            else
            {
                if (!(bool)json["Result"])
                {
                    Debuger.LogError(json["Description"].ToString());
                }
            }
        }
    }
    #region 森林动态
    /// <summary>
    /// Fills the seven fixed children of DTparent. Slot i shows entry i only if the child's name is
    /// i as text, and slots past the data count are hidden. DTparent needs at least seven children,
    /// or GetChild throws.
    /// </summary>
    private void UpdateForestLogs(List<ForestLog> data)
    {
        for (int i = 0; i < 7; i++)
        {
            GameObject item = DTparent.GetChild(i).gameObject;
            if (i < data.Count)
            {
                if (item.name == i.ToString())
                {
                    //时间
                    DateTime nowTime = DateTime.Now;
                    double unixTimeStampS;
                    // CreateTime is read as seconds counted from 1970-01-01 08:00 and compared
                    // with local now; the absolute difference picks the unit. For example, 60
                    // seconds still shows seconds, 125 shows 2 minutes (125/60), 3600 shows 60
                    // minutes, 7200 shows 2 hours and 90000 shows 1 day. Non-numeric text makes
                    // double.Parse throw.
                    DateTime zeroTime = new DateTime(1970, 1, 1, 8, 0, 0);
                    unixTimeStampS = double.Parse(data[i].CreateTime);
                    DateTime getTime = zeroTime.AddSeconds(unixTimeStampS);
                    TimeSpan ts = nowTime.Subtract(getTime).Duration();
                    int th = (int)ts.TotalSeconds;
                    if (th <= 60)
                    {
                        item.transform.Find("Time").GetComponent<Text>().text = th.ToString() + "秒前";
                    }
                    else if (th <= 60 * 60)
                    {
                        item.transform.Find("Time").GetComponent<Text>().text = (th / 60).ToString() + "分钟前";

                    }
                    else if (th <= 24 * 60 * 60)
                    {
                        item.transform.Find("Time").GetComponent<Text>().text = (th / 3600).ToString() + "小时前";

                    }
                    else
                    {
                        item.transform.Find("Time").GetComponent<Text>().text = (th / (24 * 60 * 60)).ToString() + "天前";

                    }

                    item.transform.Find("ShuoMing").GetComponent<Text>().text = data[i].Description;
                    item.SetActive(true);
                }
            }
            else
            {
                item.SetActive(false);
            }

        }

    }
    #endregion


    #region 添加能量
    /// <summary>
    /// The energy bands set how many bubbles may show, and children beyond both that limit and the
    /// data count are hidden. For example, with 500 g and 8 entries, children 0 to 4 are filled and
    /// the rest hidden; with 2 entries only children 0 and 1 are filled.
    /// </summary>
    private void AddEnergyItem(List<EnergyInfo> data)
    {
        int energyNum = PlayerData.Instance.Energy;
        int length = 0;
        if (energyNum < 30)
        {
            length = 3;
        }
        else if (energyNum < 1000)
        {
            length = 5;
        }
        else
        {
            length = 7;
        }

        for (int i = 0; i < paopaoP.transform.childCount; i++)
        {
            if (i < length && i < data.Count)
            {
                GameObject item = paopaoP.transform.GetChild(i).gameObject;
                UpdateEnergyItem(item, i, data);
                
            }
            else
            {
                paopaoP.transform.GetChild(i).gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Status 0 greys the bubble and shows RemainHarvestTime as quotient:remainder of 60. Under 60
    /// the second part is one higher, so 5 shows 0:6, while 125 shows 2:5. Status 1 shows the
    /// amount on white. Other statuses only set the name.
    /// </summary>
    private void UpdateEnergyItem(GameObject item, int i, List<EnergyInfo> data)
    {
        item.transform.Find("name").GetComponent<Text>().text = data[i].CreateType;

        if (data[i].Status == 0)
        {
            if(data[i].RemainHarvestTime < 60)
            {
                item.transform.Find("Time").GetComponent<Text>().text = (data[i].RemainHarvestTime / 60).ToString()+":"+ (data[i].RemainHarvestTime % 60 + 1).ToString();
            }
            else
            {
                item.transform.Find("Time").GetComponent<Text>().text = (data[i].RemainHarvestTime / 60).ToString() + ":" + (data[i].RemainHarvestTime % 60).ToString();
            }
            
            item.transform.GetComponent<Image>().color = new Color(0.82f, 0.82f, 0.82f);
        }
        else if (data[i].Status == 1)
        {
            item.transform.Find("Time").GetComponent<Text>().text = data[i].EnergyValue + "g";
            item.transform.GetComponent<Image>().color = new Color(0xff / 255f, 0xff / 255f, 0xff / 255f);
        }
        // The lambda captures i and this list, so a click acts on the entry as it was when filled;
        // a fresh bubble copy from UpdateForstInfos starts without these runtime listeners.
        item.transform.GetComponent<Button>().onClick.AddListener(() => GetEnergyClick(i,data));

        item.gameObject.SetActive(true);
    }
    /// <summary>
    /// Status 0 shows the wait, treating RemainHarvestTime as minutes: under 60 it shows the value
    /// plus one (5 becomes 6 minutes), otherwise hours and minutes (125 becomes 2 hours 5 minutes).
    /// Status 1 sends GetEnergy with the bubble's ID, and other statuses log an error.
    /// </summary>
    private void GetEnergyClick(int i,List<EnergyInfo> data)
    {
        getEnergyID = data[i].ID;
        if (data[i].Status == 0)
        {
            if (data[i].RemainHarvestTime < 60)
            {
                PanelMgr.instance.OpenPanel<ShowTips>("",(data[i].RemainHarvestTime+1) + "分钟后可以收取");
            }
            else
            {
                PanelMgr.instance.OpenPanel<ShowTips>("", data[i].RemainHarvestTime / 60 + "小时"+ data[i].RemainHarvestTime %60 + "分钟后可以收取");
            }
            
        }
        else if (data[i].Status == 1)
        {
            GetEnergy req = new GetEnergy();
            req.ID = getEnergyID;
            WSManager.instance.Send(JsonMapper.ToJson(req));
        }
        else
        {
            Debuger.LogError("状态未知");
        }
    }
    
    #endregion

    

    /// <summary>
    /// Whole seconds between local now and 1970-01-01 00:00, as text; it uses DateTime.Now, so the
    /// local offset is included.
    /// </summary>
    public string GetTimeStamp()
    {
        return Convert.ToInt64((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
    }
    /// <summary>
    /// Absolute difference between the two times, whatever their order: each is converted to ticks
    /// as a TimeSpan, one is subtracted from the other, and Duration drops the sign.
    /// </summary>
    public static TimeSpan DateDiff(DateTime time1, DateTime time2)
    {
        TimeSpan ts1 = new TimeSpan(time1.Ticks);
        TimeSpan ts2 = new TimeSpan(time2.Ticks);
        TimeSpan ts = ts1.Subtract(ts2).Duration();
        return ts;
    }

    /// <summary>
    /// Picks the ad ID and label by server mode and platform: the local-server branch passes a
    /// label with a leading t, and the other branch passes the plain label. Platforms other than
    /// Android and iPhone load nothing but are still marked as loading.
    /// </summary>
    public void LoadRewardADS()
    {
        Umeng.Analytics.Event("forest_loadAds");
        if (WSManager.instance.isLocalServer)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                SDKManager._instance.LoadRewardAd("TEST_ANDROID_REWARD_AD_ID", PlayerData.Instance.UID.ToString(), "t能量偷取", "android");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SDKManager._instance.LoadRewardAd("IOS_REWARD_AD_ID", PlayerData.Instance.UID.ToString(), "t能量偷取", "ios");
            }
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            SDKManager._instance.LoadRewardAd("ANDROID_REWARD_AD_ID", PlayerData.Instance.UID.ToString(), "能量偷取", "android");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            SDKManager._instance.LoadRewardAd("IOS_REWARD_AD_ID", PlayerData.Instance.UID.ToString(), "能量偷取", "ios");
        }
        // isLoadAds stays true until OnShowAdsBtnClick or the watched-ad push clears it, so
        // reopening the panel does not reload; Global.isTurntableLoadAds is cleared here as well.
        isLoadAds = true;
        Global.isTurntableLoadAds = false;
    }

}
