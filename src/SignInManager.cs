/*
 * Drives the daily sign-in panel: building its UI, asking the server for sign-in, task and gift
 * data over the shared WebSocket, and redrawing each section as replies arrive. OnShowing must run
 * before Start, because Start sends requests whose replies write into the transforms and texts
 * OnShowing looks up. OnServerMessage tells replies apart by their "Whom" field and hands each one
 * to a section: week row, daily row, prize popup or gift card. The sign-in reply also decides what
 * happens next, signing in on its own when today is not yet signed or fetching the task list when
 * it is. Parsed lists are stored on PlayerData so other panels can read the same data.
 */
using BestHTTP.WebSocket;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using cn.sharesdk.unity3d;
using UnityEngine.Events;
public class SignInManager : PanelBase
{
    public static SignInManager instance;
    private Transform SignTrans;
    private Button CloseBtn;
    /// <summary>
    /// Set only from the SignInToday field of the sign-in reply; UpdateDailySignInfo reads it to
    /// decide whether a finished week is shown as complete.
    /// </summary>
    private bool isSignToday = false;
    /// <summary>
    /// Consecutive sign-in days from the server; its week number (hasDays / 7) and its place in the
    /// week (hasDays % 7) drive both reward rows.
    /// </summary>
    private int hasDays;
    private Transform WeekParent;
    private Transform DailyParent;
    private Text HasDayText;
    private Button SignBtn;
    private Transform SignOKTran;
    private Button SubmitSignBtn;
    private Text countDownText;

    private Transform SHJGiftTran;//刷好券
    private Button CheckMuchGoodsBtn;//查看更多礼品
    private Text SHJCountText;
    private Button CheckSHJLogBtn;
    private Transform TaskTran;
    private Transform taskParent;
    private GameObject taskItem;
    private Transform TipsTran;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/SignInPanel";
        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();
        Transform trans = skin.transform;
        SignTrans = trans.Find("Scroll View");
        CloseBtn = trans.Find("TOPImage/Back").GetComponent<Button>();
        CloseBtn.onClick.AddListener(OnCloseBtnClick);
        WeekParent = SignTrans.Find("Viewport/Content/Sign/Week");
        DailyParent = SignTrans.Find("Viewport/Content/Sign/Daily");
        HasDayText = SignTrans.Find("Viewport/Content/Sign/Text/num").GetComponent<Text>();
        SignOKTran = trans.Find("PrizeTipPanel");
        SubmitSignBtn =SignOKTran.Find("SignTip/OKButton").GetComponent<Button>();
        SubmitSignBtn.onClick.AddListener(OnSubmitSignBtn);
        countDownText = SubmitSignBtn.transform.Find("Text").GetComponent<Text>();
        SHJCountText = SignTrans.Find("Viewport/Content/SHJ/num").GetComponent<Text>();
        SHJGiftTran = SignTrans.Find("Viewport/Content/Goods");
        CheckMuchGoodsBtn = SHJGiftTran.Find("CheckMuch").GetComponent<Button>();
        CheckMuchGoodsBtn.onClick.AddListener(OnCheckMuchGiftGoodsBtnClick);
        CheckSHJLogBtn = SignTrans.Find("Viewport/Content/SHJ/CheckLog").GetComponent<Button>();
        CheckSHJLogBtn.onClick.AddListener(CheckSHJLogBtnClick);

        TaskTran = SignTrans.Find("Viewport/Content/Task/Scroll View");
        taskParent = TaskTran.Find("Viewport/Content");
        taskItem = Resources.Load("Prefabs/Item/SignTaskItem", typeof(GameObject)) as GameObject;
            TipsTran = SignTrans.Find("Viewport/Content/Tips");
    }

    void Start()
    {
        // instance is set here and is not cleared when the panel closes.
        instance = this;
        SHLiveMainManager.instance.currentPanel = SHLiveMainManager.CurentPanel.sign;
        // Every panel shares the same socket, so the handler is attached here and removed in
        // OnClosed; replies meant for other panels reach it too and are filtered by "Whom".
        WSManager.instance.webSocket.OnMessage += OnServerMessage;      
        SDKManager._instance.SetCancesScrosHeight(SignTrans, 190, 0);
        // Always resets the current sign ID to 1 when the panel opens.
        PlayerData.Instance.cuttentSignID = 1;      
        // Fires two independent requests; their replies may come back in either order because each
        // has its own branch in OnServerMessage.
        UpdateSignInfo();
        GetSHJGiftGoodsInfos();
        Umeng.Analytics.Event("shsj_sign_open");
    }

    //刷新签到信息
    public void UpdateSignInfo()
    {
        // Shows the locally cached balance right away; GetSignInfos only asks for the sign-in
        // state and does not change this text.
        SHJCountText.text = PlayerData.Instance.Shjing.ToString();
        GetSignInfos();
    }

    private void GetSignInfos()
    {
        GetSignInInfo getSignInInfo = new GetSignInInfo();
        WSManager.instance.Send(JsonMapper.ToJson(getSignInInfo));
    }

    //获取每日签到任务;
    public void GetSignTaskInfos()
    {
        GetDailyTaskInfo getDailyTaskInfo = new GetDailyTaskInfo();
        WSManager.instance.Send(JsonMapper.ToJson(getDailyTaskInfo));
    }

    //获取刷好券信息
    private void GetSHJGiftGoodsInfos()
    {
        GetChangeGiftGoodsConfig getSHJGiftGoodsInfos = new GetChangeGiftGoodsConfig();
        WSManager.instance.Send(JsonMapper.ToJson(getSHJGiftGoodsInfos));
    }

    //查看更多礼品
    private void OnCheckMuchGiftGoodsBtnClick()
    {
        PanelMgr.instance.OpenPanel<SHJToGiftManager>("");
    }

    //查看刷好惠记录
    private void CheckSHJLogBtnClick()
    {
        PanelMgr.instance.OpenPanel<SHJLogsManager>("");
    }

    void OnCloseBtnClick()
    {
        SHLiveMainManager.instance.currentPanel = SHLiveMainManager.CurentPanel.Hall;
        Close();
    }

    public override void OnClosed()
    {
        base.OnClosed();
        //移除监听
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    public void ReconnectAddListener()
    {
        // Removing before adding keeps exactly one subscription even if this is called several
        // times, since removing a handler that is not attached does nothing.
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
    }

    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData json = JsonMapper.ToObject(msg);
        // Replies whose Result is false are ignored entirely. A reply without a Result or Whom key
        // will throw when indexed, not be skipped.
        if (json != null && (bool)json["Result"])
        {
            if (json["Whom"].ToString() == "GetSignInInfo")
            {
                // When today is unsigned the panel signs in on its own, and the RequestSignIn
                // reply then opens the prize popup. The task list is requested only in the
                // already-signed branch.
                if ((int)json["SignInToday"] == 0)
                {
                    isSignToday = false;
                    //自动签到
                    OnSignBtnClick();
                }
                else
                {
                    isSignToday = true;
                    GetSignTaskInfos();
                }
                // Read after the branch above, so hasDays is set before UpdateWeekSignInfo and
                // UpdateDailySignInfo use it below.
                hasDays = (int)json["ContinuousSignIn"];
                HasDayText.text = hasDays.ToString() + "天";

                JsonData specialInfos = json["SpecialInfo"];
                // The weekly list is replaced on every reply, even an empty one, but the row is
                // redrawn only when entries exist.
                PlayerData.Instance.SignWeeklyList = new List<SignInConfig>();
                if (specialInfos.Count > 0)
                {
                    for (int i = 0; i < specialInfos.Count; i++)
                    {
                        SignInConfig infos = ResolveMsgTools.Instance.ResovleSignInConfig(specialInfos[i]);
                        PlayerData.Instance.SignWeeklyList.Add(infos);
                    }
                    UpdateWeekSignInfo(PlayerData.Instance.SignWeeklyList);
                }

                JsonData infos1 = json["Infos"];
                if (infos1.Count > 0)
                {
                    // Unlike the weekly list, the daily list is replaced only when Infos is
                    // non-empty, so an empty reply leaves the previous list in PlayerData.
                    PlayerData.Instance.SignDailyList = new List<SignInConfig>();
                    for (int i = 0; i < infos1.Count; i++)
                    {
                        SignInConfig infos = ResolveMsgTools.Instance.ResovleSignInConfig(infos1[i]);
                        PlayerData.Instance.SignDailyList.Add(infos);
                    }
                    UpdateDailySignInfo(PlayerData.Instance.SignDailyList);
                }
            }
            else if (json["Whom"].ToString() == "RequestSignIn")
            {
                //显示奖励进度条
                SignOKTran.gameObject.SetActive(true);
                // The prize icon is loaded from Resources by PrizeID, the same path scheme the
                // reward rows use.
                SignOKTran.Find("SignTip/PrizeIcon").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + (int)json["PrizeID"], typeof(Sprite)) as Sprite;
                SignOKTran.Find("SignTip/Count").GetComponent<Text>().text = "+" +(int)json["PrizeCount"];
            }
            else if (json["Whom"].ToString() == "GetChangeGiftGoodsConfig")
            {
                JsonData goodinfos = json["Configs"];
                // The cached gift list is cleared before the empty check, so a reply with no
                // configs leaves an empty list and the card unchanged.
                PlayerData.Instance.SHJGiftGoodsList = new List<ChangeGiftGoodsConfig>();
                if (goodinfos.Count < 1)
                {
                    return;
                }
                for (int i = 0; i < goodinfos.Count; i++)
                {
                    ChangeGiftGoodsConfig goodinfo = ResolveMsgTools.Instance.ResovleSHJGiftGoodsConfig(goodinfos[i]);
                    PlayerData.Instance.SHJGiftGoodsList.Add(goodinfo);

                }
                // Only the last config in the reply is shown on the card; the full list stays in
                // PlayerData.
                SetSHJGiftGoodInfo(PlayerData.Instance.SHJGiftGoodsList[goodinfos.Count - 1]);
            }
            else if (json["Whom"].ToString() == "ServerPushWatchTheAds")
            {
                int currentIntParam = (int)json["IntParm"];
            }

        }
    }

    public void AddTaskItem(List<DailyTask> data)
    {
        // Destroy only takes effect at the end of the frame, so the old children are counted first
        // and removed by index while they are all still attached.
        int count = taskParent.childCount;

        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                Destroy(taskParent.GetChild(i).gameObject);
            }
        }
        // Each task row is 155 units tall, so the scroll view grows to fit all tasks. Example: 3
        // tasks give a height of 465.
        TaskTran.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 155 * data.Count);

        // Centres the list under a 95-unit offset. With 3 tasks, 465 / 2 is 232 in integer math,
        // so y = -(232 + 95) = -327.
        TaskTran.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(float)(155 * data.Count / 2 + 95));

        // Moves the tips block below the task list: with 3 tasks, y = -(465 + 1535) = -2000.
        TipsTran.GetComponent<RectTransform>().anchoredPosition = new Vector2(-223, -((float)155 * data.Count+1535)); 

        for (int i = 0; i < data.Count; i++)
        {
            GameObject item = Instantiate(taskItem, taskParent);
            // Adding the index to the name keeps sibling rows apart so they can be told apart in
            // the hierarchy.
            item.name = taskItem.name + i;
            UpdateTaskInfo(item, i, data);
        }
    }

    private void UpdateTaskInfo(GameObject item, int i, List<DailyTask> data)
    {
        item.transform.Find("WorkText").GetComponent<Text>().text = data[i].Description;
        item.transform.Find("Des").GetComponent<Text>().text = data[i].Detail;
        // TaskType only picks the button label here; which action a click runs is chosen by the
        // task ID in OnPlayTaskCLick.
        switch (data[i].TaskType)
        {
            case 1:
                item.transform.Find("Button/Text").GetComponent<Text>().text = "去签到";
                break;
            case 2:
                item.transform.Find("Button/Text").GetComponent<Text>().text = "去分享";
                break;
            case 3:
                item.transform.Find("Button/Text").GetComponent<Text>().text = "去浏览";
                break;
            case 4:
                item.transform.Find("Button/Text").GetComponent<Text>().text = "去下单";
                break;
            case 5:
                item.transform.Find("Button/Text").GetComponent<Text>().text = "去喂养";
                break;
            case 6:
                item.transform.Find("Button/Text").GetComponent<Text>().text = "看视频";
                if (data[i].HasFinished == 0)
                {
                    // A reward ad is preloaded for each unfinished video task as its row is built,
                    // before the user clicks it.
                    LoadRewardADS();
                }
                break;
            default:
                break;


        }

        // Unfinished tasks show the reward and the action button. Finished ones hide both and show
        // the completed mark.
        if (data[i].HasFinished == 0)
        {
            item.transform.Find("Num").gameObject.SetActive(true);
            item.transform.Find("Button").gameObject.SetActive(true);
            item.transform.Find("WanCheng").gameObject.SetActive(false);
            item.transform.Find("Num").GetComponent<Text>().text = "+" + data[i].Reward;
        }
        else
        {
            item.transform.Find("Num").gameObject.SetActive(false);
            item.transform.Find("Button").gameObject.SetActive(false);
            item.transform.Find("WanCheng").gameObject.SetActive(true);
        }

        // Each row is a fresh instance, so it gets one listener; the lambda captures the list and
        // index and passes that row's task on click.
        item.transform.Find("Button").GetComponent<Button>().onClick.AddListener(()=> { OnPlayTaskCLick(data[i]); });
    }

    public void OnPlayTaskCLick(DailyTask data)
    {
        Debug.Log("我点击里谁"+ data.ID);
        // The task's ID, type and done state are copied into SDKManager's shared task record
        // before any action runs, so code reached through SDKManager sees which task started it.
        SDKManager._instance.signtaskInfo.ID = data.ID;
        SDKManager._instance.signtaskInfo.type = data.TaskType;
        if (data.HasFinished == 0)
        {
            SDKManager._instance.signtaskInfo.HasDone = false;

        }
        else
        {
            SDKManager._instance.signtaskInfo.HasDone = true;
        }
            // Branches on the task ID, not TaskType. IDs 3, 5 and 6 open another screen and then
            // close this panel through OnCloseBtnClick, which also resets the current panel to
            // Hall. IDs 1 and 4 do nothing.
            switch (data.ID)
        {
            case 2:
                PanelMgr.instance.OpenPanel<NewFreeActivitiesManager>("");
                break;
            case 3:
                Global.jfgettype = JFGetType.todaybt;
                PanelMgr.instance.OpenPanel<JDModuleManager>("");
                OnCloseBtnClick();
                break;
            case 5:
                // Clears the cached recommended goods and their list items only when the cache
                // holds something, then resets the page offset to 1 so the search screen starts
                // from the first page.
                if (SDKManager._instance.jFGoodsInfos.Count > 0)
                {
                    SDKManager._instance.jFGoodsInfos.Clear();
                    int childCount = SHLiveMainManager.instance.RecommendParent.childCount;
                    if (childCount > 0)
                    {
                        for (int i = 0; i < childCount; i++)
                        {
                            Destroy(SHLiveMainManager.instance.RecommendParent.GetChild(i).gameObject);
                        }
                    }
                }
                //推荐列表
                SHLiveMainManager.instance.Recommendoffset = 1;
                SHLiveMainManager.instance.seachtype = SeachType.search;
                PanelMgr.instance.OpenPanel<GoodSearchManager>("");
                OnCloseBtnClick();
                break;
            case 6:
                SHLiveMainManager.instance.OnTalveTroBtnClick();
                OnCloseBtnClick();
                break;
            case 7:
                SDKManager._instance.ShowRewardAd();
                break;
            case 1:
            case 4:
                break;
            default:
                break;
        }
    }


    public void LoadRewardADS()
    {

        // The local-server flag picks a test ad slot on Android only; iOS uses the same slot in
        // both branches. On other platforms no ad is loaded.
        if (WSManager.instance.isLocalServer)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                SDKManager._instance.LoadRewardAd("REWARD_AD_SLOT_ID_TEST_ANDROID", PlayerData.Instance.UID.ToString(), "t日常任务", "android");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SDKManager._instance.LoadRewardAd("REWARD_AD_SLOT_ID_IOS", PlayerData.Instance.UID.ToString(), "日常任务", "ios");
            }
        }
        else
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                SDKManager._instance.LoadRewardAd("REWARD_AD_SLOT_ID_ANDROID", PlayerData.Instance.UID.ToString(), "日常任务", "android");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SDKManager._instance.LoadRewardAd("REWARD_AD_SLOT_ID_IOS", PlayerData.Instance.UID.ToString(), "日常任务", "ios");
            }

        }
    }


    //设置商品详情sp

    private void SetSHJGiftGoodInfo(ChangeGiftGoodsConfig data)
    {
        // Fills the single prefab card already in the scene rather than creating new items.
        Transform trans = SHJGiftTran.Find("SHJGoodsItem");

        SDKManager._instance.SetHeadImg(data.GoodsImageUrl, trans.transform.Find("GoodImg").GetComponent<Image>());
        trans.transform.Find("Name").GetComponent<Text>().text = data.GoodsName;
        Global.OnTextChange(trans.transform.Find("Name").GetComponent<Text>());

        trans.transform.Find("Price").GetComponent<Text>().text = "¥" + data.GoodsPrice;
        // The price strike line is 16 units wide per character of price plus coupon. Example:
        // price 20 and coupon 5 print as "25", giving a width of 32.
        trans.transform.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(16 * (data.GoodsCouponPrice + data.GoodsPrice).ToString().Length, 2);
        trans.transform.Find("Commission/Text").GetComponent<Text>().text = "礼金：¥" + data.GiftMoney;
        // A zero coupon hides the coupon badge; any other value shows it with the amount.
        if (data.GoodsCouponPrice == 0)
        {
            trans.transform.Find("Coupon").gameObject.SetActive(false);
        }
        else
        {
            trans.transform.Find("Coupon").gameObject.SetActive(true);
            trans.transform.Find("Coupon/Text").GetComponent<Text>().text = "券：" + data.GoodsCouponPrice;
        }
        trans.transform.Find("SHJ").GetComponent<Text>().text = data.Shcrystal.ToString();

        // Final price is price minus coupon minus gift money, to two decimals. Example: 20 - 5 - 3
        // gives "12.00".
        trans.transform.Find("PostCouponPrice").GetComponent<Text>().text = (data.GoodsPrice - data.GoodsCouponPrice - data.GiftMoney).ToString("0.00")
            + "  到手价";
        // Platform IDs 0 to 3 map to shop labels; any other value leaves the label as the prefab
        // has it.
        switch (data.PlatFormID)
        {
            case 0:
                trans.transform.Find("shopIcon/Text").GetComponent<Text>().text = "京东";
                break;
            case 1:
                trans.transform.Find("shopIcon/Text").GetComponent<Text>().text = "拼多多";
                break;
            case 2:
                trans.transform.Find("shopIcon/Text").GetComponent<Text>().text = "淘宝";
                break;
            case 3:
                trans.transform.Find("shopIcon/Text").GetComponent<Text>().text = "自营";
                break;

            default:
                break;
        }

        trans.transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(()=> { OnGoodsToBuyClick(data); });
    }

    private void OnGoodsToBuyClick(ChangeGiftGoodsConfig data)
    {
        // The chosen config is stored in PlayerData before the exchange panel is opened.
        PlayerData.Instance.SHJGiftGoodsinfo = data;
        PanelMgr.instance.OpenPanel<SHJGiftExchangeManager>("");
    }

    /// <summary>
    /// Locks the claim button for four seconds, showing 4, 3, 2, 1 one second apart, then unlocks
    /// it and sets the claim label.
    /// </summary>
    IEnumerator CountDown()
    {
        SubmitSignBtn.interactable = false;
        for (int count = 4; count > 0; count--)
        {
            countDownText.text = count.ToString();
            yield return new WaitForSeconds(1);
        }
        SubmitSignBtn.interactable = true;
        countDownText.text = "领取奖励";
        StopCoroutine(CountDown());
    }

    private void UpdateWeekSignInfo(List<SignInConfig> data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            // Slots are matched by index, so the Infos container needs at least as many children
            // as there are weekly entries, or GetChild throws.
            Transform trans = WeekParent.Find("Infos").GetChild(i);
            trans.Find("Icon").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" +data[i].PrizeID, typeof(Sprite)) as Sprite;
            // For prize type 3 only the name is shown; other types add "+count".
            if (data[i].PrizeType == 3)
            {
                trans.Find("Name").GetComponent<Text>().text = data[i].PrizeName;
            }
            else
            {
                trans.Find("Name").GetComponent<Text>().text = data[i].PrizeName + "+" +data[i].PrizeCount;
            }
        }
        WeekParent.Find("Slider").GetComponent<Slider>().value = (hasDays / 7) * (0.3f + hasDays / 7 / 100f);
    }

    private void UpdateDailySignInfo(List<SignInConfig> data)
    {
        // Position inside the current seven-day cycle. Example: hasDays 10 gives curIndex 3, so
        // three slots show as signed.
        int curIndex = hasDays % 7;
        // Loops over the scene's slots, not the data, so the list needs at least as many entries
        // as DailyParent has children.
        for (int i = 0; i < DailyParent.childCount; i++)
        {
            Transform trans = DailyParent.GetChild(i);
            trans.Find("Icon").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + data[i].PrizeID, typeof(Sprite)) as Sprite;
            if (data[i].PrizeType == 3)
            {
                trans.Find("Name").GetComponent<Text>().text = data[i].PrizeCount.ToString();
            }
            else
            {
                trans.Find("Name").GetComponent<Text>().text = data[i].PrizeCount.ToString();
            }
            // A multiple of seven together with today signed means the week just finished, so
            // every slot gets the highlight mark and cyan colour. Example: hasDays 7 with today
            // signed.
            if (curIndex == 0 && isSignToday == true)
            {
                trans.Find("isShow").gameObject.SetActive(true);
                trans.GetComponent<Image>().color = new Color(0, 0.9f, 0.9f, 1f);
            }
            else
            {
                // Slots before curIndex are marked signed. The rest show their absolute day
                // number: with hasDays 10, slot 3 shows (7 + 3 + 1) = 11.
                if (i < curIndex)
                {
                    trans.Find("Text").GetComponent<Text>().text = "已签到";
                    trans.Find("Text").GetComponent<Text>().color = new Color(0.913f, 0.189f, 0, 1);
                    trans.Find("isShow").gameObject.SetActive(false);
                    trans.GetComponent<Image>().color = new Color(0.9f, 0.4f, 0, 1);
                    trans.Find("Name").GetComponent<Text>().color = new Color(0.913f, 0.189f, 0, 1);
                }
                else
                {
                    trans.Find("Text").GetComponent<Text>().text = (((hasDays / 7) * 7) + i + 1) + "天";
                    trans.Find("Text").GetComponent<Text>().color = new Color(0, 0, 0, 1);
                    trans.Find("isShow").gameObject.SetActive(false);
                    trans.GetComponent<Image>().color = new Color(0, 0, 0, 1);
                    trans.Find("Name").GetComponent<Text>().color = new Color(0.9f, 0.4f, 0, 1);

                }
            }
        }
    }

    private void OnSignBtnClick()
    {
        // The reply to this request is handled in the RequestSignIn branch of OnServerMessage,
        // which shows the prize popup.
        RequestSignIn requestSignIn = new RequestSignIn();
        WSManager.instance.Send(JsonMapper.ToJson(requestSignIn));
        // Logs an analytics event on each sign-in request, including the automatic one from
        // OnServerMessage.
        Umeng.Analytics.Event("shsj_signin");
    }

    private void OnSubmitSignBtn()
    {
        // Hides the prize popup, then asks WSManager for fresh player info after the reward.
        SignOKTran.gameObject.SetActive(false);
        WSManager.instance.GetPlayerInfoMsg();
    }
}
