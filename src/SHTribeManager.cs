/*
 * Drives the tribe panel. OnShowing looks up the child transforms and wires the buttons. Start
 * subscribes OnServerMessage to the shared websocket and sends requests for tribe totals, the task
 * list, the first three members and the share URL. Every reply arrives in OnServerMessage, which
 * branches on the "Whom" field, stores values in fields or PlayerData, and refreshes the matching
 * UI. Claiming a task takes two steps: OnGetReward caches the prize fields and sends the request,
 * and the reply handler reads that cache to fill the reward popup. The handlers dereference
 * transforms found in OnShowing, and OnClosed removes the subscription.
 */
using BestHTTP.WebSocket;
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SHTribeManager : PanelBase
{
    /// <summary>
    /// Assigned to this in Start, so it holds the most recently started panel and stays set after
    /// the panel closes.
    /// </summary>
    public static SHTribeManager instance;

    private Transform TopTran;
    private Transform MiddleTran;
    private Transform BottomTran;

    private Button BackBtn;
   
    private Text RefCode;
    private Button CashBtn;

    private Button TribeUserBtn;
    private Button TribeProfitBtn;

    private Button MyTribeBtn;
    private Text  TribeUseNum;


    private Button DownBtn;
    private Button ShareBtn;
    /// <summary>
    /// These three statics are overwritten by each GetTribalInfo reply. Because they are static,
    /// the values outlive this panel and can be read through the type.
    /// </summary>
    public static int TribalMembersCount;
    public static float TribalEarnings;
    public static float TribalBalance;


    private GameObject taskItem;
    private Transform taskParent;
    private Transform CheckTaskTran;
    private Button CloseCheckBtn;
    private Transform GetTaskTran;
    private Button CloseGetBtn;
    /// <summary>
    /// Prize cache written by OnGetReward and read when the GetTribalTaskReward reply arrives. If a
    /// second claim is sent before the first reply, the popup shows the later claim's prize.
    /// </summary>
    int PrizeID;
    string PrizeName;
    int PrizeCount;
    int PrizeType;


    private Transform MyTribeprofitTran;
    private Transform MyTribeTodayprofitTran;
    private Transform TribeProfitJS;
    private Button CloseTribefitJSBtn;
    /// <summary>
    /// Totals from the GetTribalInfo reply: TribeZLProfit comes from EarningsSumOfSon,
    /// TribeZYProfit from EarningsSumOfGrandSon and SHFProfit from DividendSum. The *Today* fields
    /// below mirror these with the EarningsToday, EarningsTodayOfSon, EarningsTodayOfGrandSon and
    /// DividendToday keys.
    /// </summary>
    float TribeZLProfit;
    float TribeZYProfit;
    float SHFProfit;
    public float TribalTodayEarnings;
    float TribeZLTodayProfit;
    float TribeZYTodayProfit;
    float SHFTodayProfit;
    /// <summary>
    /// Records which explanation the shared popup last showed: 1 for the profit rule and 0 for the
    /// member rule. Start resets it to 0.
    /// </summary>
    int shuomingID;
    /// <summary>
    /// Built in Start under Application.persistentDataPath, so the file location is per-device and
    /// writable.
    /// </summary>
    private string shareIconPath;
    private Button CheckRefBtn;
    private Transform RefTran;
    private Image MyrefHeadImg;
    private Text MyrefNickName;
    private Text MyrefWechat;
    private Button CloseMyrefBtn;
    /// <summary>
    /// base.Init runs first; afterwards the panel sets its own prefab path and layer.
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/SHTribePanel";
        layer = PanelLayer.Panel;
    }

    /// <summary>
    /// Every lookup uses a fixed child name. If a child is renamed in the prefab, Find returns null
    /// and the chained .transform or GetComponent throws.
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skinTran = skin.transform;

        TopTran = skinTran.Find("TOPImage").transform;
        BackBtn = TopTran.Find("Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);
       
        RefCode = TopTran.Find("Code").GetComponent<Text>();
        CashBtn = TopTran.Find("CashButton").GetComponent<Button>();
        CashBtn.onClick.AddListener(OnCaSHBtnClick);

        MiddleTran = skinTran.Find("Scroll View/Viewport/Content").transform;

        MyTribeBtn = MiddleTran.Find("MyTribe").GetComponent<Button>();
        MyTribeBtn.onClick.AddListener(OnOpenTribeListBtnClick);
        TribeUseNum = MiddleTran.Find("MyTribe/NumButton/Num").GetComponent<Text>();   //部落人数

        BottomTran = skinTran.Find("ShareFriend").transform;
        DownBtn = BottomTran.Find("DownButton").GetComponent<Button>();
        DownBtn.onClick.AddListener(OnDownBtnClick);   //一键分享
        ShareBtn = BottomTran.Find("ShareButton").GetComponent<Button>();
        ShareBtn.onClick.AddListener(OnShareBtnClick); //好友分享


        taskParent = MiddleTran.Find("TribeGrowth/Scroll View/Viewport/Content").transform;  //成长任务内容panel
        // Loaded once here. AddTribeTaskItem clones it for every task row each time the list is
        // rebuilt.
        taskItem = Resources.Load("Prefabs/Tribe/TribeGrowthItem", typeof(GameObject)) as GameObject;


        CheckTaskTran = skinTran.Find("CheckRewardPanel").transform;
        CloseCheckBtn = CheckTaskTran.Find("Image/CloseButton").GetComponent<Button>();
        CloseCheckBtn.onClick.AddListener(OnCloseCheckBtnClick);


        GetTaskTran = skinTran.Find("GetRewardPanel").transform;
        CloseGetBtn = GetTaskTran.Find("Image/CloseButton").GetComponent<Button>();
        CloseGetBtn.onClick.AddListener(OnCloseGetTaskRewardClick);


        MyTribeprofitTran = MiddleTran.Find("MyTribeprofit").transform;

        TribeProfitJS = skinTran.Find("ProfitJSPanel").transform;
        CloseTribefitJSBtn = TribeProfitJS.Find("Image/CloseButton").GetComponent<Button>();
        CloseTribefitJSBtn.onClick.AddListener(OnCloseTribeJSBtnClick);

        MyTribeTodayprofitTran = MiddleTran.Find("MyTribeTodayprofit").transform;

        // The referrer button sits in the top bar. Its popup (RefTran) stays hidden until a
        // GetRefuidInfo reply fills it.
        CheckRefBtn = TopTran .Find("MyRef").GetComponent<Button>();
        CheckRefBtn.onClick.AddListener(OnCheckMyrefBtnClick);
        RefTran = skinTran.Find("RefPanel");
        MyrefHeadImg = RefTran.Find("Image/headimg/Image").GetComponent<Image>();
        MyrefNickName = RefTran.Find("Image/NickName").GetComponent<Text>();
        MyrefWechat = RefTran.Find("Image/Wechat").GetComponent<Text>();
        CloseMyrefBtn = RefTran.Find("Image/CloseBtn").GetComponent<Button>();
        CloseMyrefBtn.onClick.AddListener(OnCloseMyrefBtnClick);
    }
    /// <summary>
    /// 检查我的推荐人，如果没有则弹出绑定界面
    /// </summary>
    private void OnCheckMyrefBtnClick()
    {
        // A RefUID of 0 means no referrer is bound. In that case the binding panel opens instead
        // of a request being sent, and no popup appears.
        if(PlayerData.Instance.RefUID==0)
        {
            //弹出绑定界面
            PanelMgr.instance.OpenPanel<BindingRefCode>("");
            return;
        }
        GetRefuidInfo getRefuidInfo = new GetRefuidInfo();
        WSManager.instance.Send(JsonMapper.ToJson(getRefuidInfo));
    }
    private void OnCloseMyrefBtnClick()
    {
        RefTran.gameObject.SetActive(false);
    }

    public override void OnShowed()
    {
        base.OnShowed();

    }

    void Start()
    {
        instance = this;
        // Every websocket message reaches this handler, which filters on "Whom". OnClosed removes
        // it, so subscribe and unsubscribe stay paired per panel.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        shuomingID = 0;
        GetTribeInfo(); //获取部落信息

        shareIconPath = Application.persistentDataPath + "/SharePicture/shlogo.png"; //绿区图片

        // Offset 0, count 3: exactly enough members to fill the avatar slots under
        // MyTribe/Friends.
        GetTribeConfig(0); //获取部落成员

        // On this screen the banner is only loaded on Android.
        if (Application.platform == RuntimePlatform.Android)
        {
            SDKManager._instance.LoadBannerAd();
        }

        GetShareUrl();
        Umeng.Analytics.Event("shsj_tribel");
    }


    /// <summary>
    /// Sends two independent requests. Each reply is handled on its own branch in OnServerMessage,
    /// so their arrival order does not matter.
    /// </summary>
    public void GetTribeInfo() 
    {
        GetTribalInfo getTribalInfo = new GetTribalInfo();
        WSManager.instance.Send(JsonMapper.ToJson(getTribalInfo));

        GetTribalTaskConfig getTribalTaskConfig = new GetTribalTaskConfig();
        WSManager.instance.Send(JsonMapper.ToJson(getTribalTaskConfig));
        
    }

    /// <summary>
    /// The reply stores the unescaped URL in Global.shareUrl, which both share calls pass on. A
    /// share made before the reply arrives uses whatever Global.shareUrl held at that point.
    /// </summary>
    public void GetShareUrl() 
    {
        //-获取微信分享URL-
        GetWechatBindingUrl getBindUrl = new GetWechatBindingUrl();
        WSManager.instance.Send(JsonMapper.ToJson(getBindUrl));
    }

    void GetPosterList() 
    {
        GetPosterConfig getPosterConfig = new GetPosterConfig();
        WSManager.instance.Send(JsonMapper.ToJson(getPosterConfig));
    }

    /// <summary>
    /// Called after each GetTribalInfo reply. It writes the floats with ToString, so 12.5 shows as
    /// "12.5" and 3 shows as "3".
    /// </summary>
    public void UpdatePlayerInfo() 
    {
        MyTribeprofitTran.Find("SumProfit/Money").GetComponent<Text>().text = TribalEarnings.ToString();
        MyTribeprofitTran.Find("FirstProfit/Money").GetComponent<Text>().text = TribeZLProfit.ToString();
        MyTribeprofitTran.Find("SecondProfit/Money").GetComponent<Text>().text = TribeZYProfit.ToString();
        MyTribeprofitTran.Find("SHFProfit/Money").GetComponent<Text>().text = SHFProfit.ToString();//山海分奖励
        // Remove before add so each button keeps a single click handler however many replies arrive.
        MyTribeprofitTran.Find("ShuoMing").GetComponent<Button>().onClick.RemoveListener(LookTribeProfitRule);
        MyTribeprofitTran.Find("ShuoMing").GetComponent<Button>().onClick.AddListener(LookTribeProfitRule);  //打开部落收益说明
        MyTribeprofitTran.GetComponent<Button>().onClick.RemoveListener(LookTribeProfit);
        MyTribeprofitTran.GetComponent<Button>().onClick.AddListener(LookTribeProfit); //跳转到部落收益打开
        MyTribeprofitTran.Find("Rules").GetComponent<Button>().onClick.RemoveListener(LookTribeRules);
        MyTribeprofitTran.Find("Rules").GetComponent<Button>().onClick.AddListener(LookTribeRules); //部落规则

        // The today card repeats the totals layout with the *Today* fields. Its only click handler
        // opens the same profit panel.
        MyTribeTodayprofitTran.Find("SumProfit/Money").GetComponent<Text>().text = TribalTodayEarnings.ToString();
        MyTribeTodayprofitTran.Find("FirstProfit/Money").GetComponent<Text>().text = TribeZLTodayProfit.ToString();
        MyTribeTodayprofitTran.Find("SecondProfit/Money").GetComponent<Text>().text = TribeZYTodayProfit.ToString();
        MyTribeTodayprofitTran.Find("SHFProfit/Money").GetComponent<Text>().text = SHFTodayProfit.ToString();//山海分奖励
        MyTribeTodayprofitTran.GetComponent<Button>().onClick.RemoveListener(LookTribeProfit);
        MyTribeTodayprofitTran.GetComponent<Button>().onClick.AddListener(LookTribeProfit);

        // The member-rule button is re-wired on every refresh in the same remove-then-add way.
        TribeUseNum.text = TribalMembersCount.ToString();
        MyTribeBtn.transform.Find("ShuoMing").GetComponent<Button>().onClick.RemoveListener(LookMyTribeRule);
        MyTribeBtn.transform.Find("ShuoMing").GetComponent<Button>().onClick.AddListener(LookMyTribeRule);
    }




    /// <summary>
    /// 部落收益说明
    /// </summary>
    private void LookTribeProfitRule() {
        shuomingID = 1;
        TribeProfitJS.gameObject.SetActive(true);
        TribeProfitJS.Find("Image/Text").GetComponent<Text>().text = "部落累计收益是部落中的族老和族员累计的活跃贡献奖励和分红奖励的总和。\n每日可以通过完成任务、观看视频广告、宠物培养、邀请好友、驯养等活跃奖励和部落成员分红奖励等获得部落收益。";
    }
    
    /// <summary>
    /// 我的部落说明
    /// </summary>
    private void LookMyTribeRule() {
        shuomingID = 0;
        TribeProfitJS.gameObject.SetActive(true);
        TribeProfitJS.Find("Image/Text").GetComponent<Text>().text = "我的部落成员分为族老和族员两种。\n族老：邀请的直属下级。除了获取其活跃奖励外，还可以获得其山海符分红的10%的奖励。\n族员：族老的直属下级。除了获取其一定的活跃奖励外，还可以获得其山海符分红的5%的奖励。";
    }
    private void OnCloseTribeJSBtnClick() {
        TribeProfitJS.gameObject.SetActive(false);
    }
    /// <summary>
    /// Each navigation handler opens a separate panel and logs an analytics event. This panel stays
    /// open underneath.
    /// </summary>
    void LookTribeProfit() {
        PanelMgr.instance.OpenPanel<SHTribeProfitManager>("");
        Umeng.Analytics.Event("shsj_tribel_profit");
    }
    void LookTribeRules() {
        PanelMgr.instance.OpenPanel<TribeRules>("");
        Umeng.Analytics.Event("shsj_tribel_rules");
    }
    void OnBackBtnClick() {
        Close();
    }

    /// <summary>
    /// Unsubscribes the handler added in Start, so a closed panel stops reacting to server replies.
    /// </summary>
    public override void OnClosed() {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    void OnCaSHBtnClick() {
        PanelMgr.instance.OpenPanel<SHTribeCashManager>("");
    }
    /// <summary>
    /// Members are paged by Offset and Count. The reply handler fills the avatar slots whose names
    /// match positions in the returned list.
    /// </summary>
    void GetTribeConfig(int start) 
    {
        GetTribalMembersList getTribalList = new GetTribalMembersList();
        getTribalList.Offset = start;
        getTribalList.Count = 3;

        var msg = JsonMapper.ToJson(getTribalList);
        WSManager.instance.Send(msg);
    }
    void OnOpenTribeListBtnClick() {
        PanelMgr.instance.OpenPanel<SHTribeListManager>("");
        Umeng.Analytics.Event("shsj_tribel_list");
    }
    /// <summary>
    /// Shares through the SDK with type 1, Global.shareUrl, a text carrying the player's UID as the
    /// invite code, a title, and a fixed remote image.
    /// </summary>
    void OnDownBtnClick() {
        var url = "https://mmbiz.qlogo.cn/mmbiz_png/UKErZS7y4p0yMibQ00KJUFdCBhJUybuOhOpY9Jus3UBDvmXpVv1X5WTbSf1mbdRuP0lqyUtCl0CDPDOa9SLfQHg/0?wx_fmt=png";
        var desc = string.Format("我正在山海世界养神兽赚零花钱！我的邀请码：{0}", PlayerData.Instance.UID);
        SDKManager._instance.Share(1, Global.shareUrl, desc, "快来一起养神兽吧", url);
    }
    public void DownloadImg(string url, string savePath, int type)
    {
        StartCoroutine(GetImage(url, savePath,type));
    }
    /// <summary>
    /// The downloaded bytes are written only when the request reports no error, but the share
    /// always runs. After a failed download, savePath holds whatever file was already there, or
    /// none.
    /// </summary>
    IEnumerator GetImage(string url, string savePath, int type)
    {
        UnityEngine.Networking.UnityWebRequest webRequest = new UnityEngine.Networking.UnityWebRequest(url);
        UnityEngine.Networking.DownloadHandlerTexture handlerTexture = new UnityEngine.Networking.DownloadHandlerTexture(true);
        webRequest.downloadHandler = handlerTexture;
        yield return webRequest.SendWebRequest();

        if (string.IsNullOrEmpty(webRequest.error))
        {
            File.WriteAllBytes(savePath, handlerTexture.data);
        }
        var desc = string.Format("我正在山海世界养神兽！我的邀请码：{0}", PlayerData.Instance.UID);
        SDKManager._instance.Share(1, Global.shareUrl, desc, "快来一起养神兽吧", savePath);
    }
    void OnShareBtnClick() 
    {
        PanelMgr.instance.OpenPanel<Invite>("");
        Umeng.Analytics.Event("shsj_tribel_openshare");
    }

    /// <summary>
    /// Only replies whose Result is true are processed; failed replies are dropped without
    /// feedback. Each branch matches one request type by its "Whom" string.
    /// </summary>
    void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData json = JsonMapper.ToObject(msg);
        if (json == null)
        {
            return;
        }

        if ((bool)json["Result"])
        {
            if (json["Whom"].ToString() == "GetTribalInfo")
            {
                // The member count is cast directly, so it must be an integer in the JSON. The
                // money fields go through ToString and float.Parse, which accepts both integer and
                // decimal JSON numbers.
                TribalMembersCount = (int)json["TribalMembersCount"];
                TribalEarnings = float.Parse(json["TribalEarnings"].ToString());
                TribalBalance = float.Parse(json["TribalBalance"].ToString());
                
                TribeZLProfit= float.Parse(json["EarningsSumOfSon"].ToString());
                TribeZYProfit = float.Parse(json["EarningsSumOfGrandSon"].ToString());
                SHFProfit = float.Parse(json["DividendSum"].ToString());

                TribalTodayEarnings = float.Parse(json["EarningsToday"].ToString());
                TribeZLTodayProfit = float.Parse(json["EarningsTodayOfSon"].ToString());
                TribeZYTodayProfit = float.Parse(json["EarningsTodayOfGrandSon"].ToString());
                SHFTodayProfit = float.Parse(json["DividendToday"].ToString());
                // The labels are refreshed only after all eight fields are set, so the two cards
                // never mix old and new values.
                UpdatePlayerInfo();
            }
            
            else if (json["Whom"].ToString() == "GetTribalTaskConfig")
            {
                JsonData reward = json["TribalTasks"];
                if (reward.IsArray)
                {
                    // An empty task array returns early. TribeTaskList and the existing rows stay
                    // as they were.
                    if (reward.Count < 1)
                    {
                        return;
                    }
                    // The list is replaced rather than appended to, so repeated replies do not
                    // duplicate tasks before the rows are rebuilt.
                    PlayerData.Instance.TribeTaskList = new List<TribalTask>();        
                    for (int i = 0; i < reward.Count; i++)
                    {
                        TribalTask tribalTask = ResolveMsgTools.Instance.ResolveTribeTaskConfig(reward[i]);
                        PlayerData.Instance.TribeTaskList.Add(tribalTask); 
                    }
                    AddTribeTaskItem(taskParent,PlayerData.Instance.TribeTaskList);
                }
            }
            else if (json["Whom"].ToString() == "GetTribalTaskReward")
            {

                // iOS loads a banner here, while other platforms show an express banner.
                // OnCloseGetTaskRewardClick later removes it.
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    SDKManager._instance.LoadBannerAd();
                }
                else {
                    Example._instance.ShowExpressBannerAd();
                }

                GetTaskTran.gameObject.SetActive(true);
                // Re-requesting the task config rebuilds the rows, so the claimed task switches to
                // its completed state. GetPlayerInfoMsg refreshes the player's data after the
                // reward.
                StartCoroutine(CountDown());
                GetTribalTaskConfig getTribalTaskConfig = new GetTribalTaskConfig();
                WSManager.instance.Send(JsonMapper.ToJson(getTribalTaskConfig));
                WSManager.instance.GetPlayerInfoMsg();
                GetTaskTran.Find("Image/Title").GetComponent<Text>().text = json["Description"].ToString();
                // The icon is chosen by the PrizeID cached in OnGetReward, not by anything in this
                // reply.
                GetTaskTran.Find("Image/RewardIMG").GetComponent<Image>().sprite= Resources.Load("TextureUI/icon/" + PrizeID, typeof(Sprite)) as Sprite;
                // PrizeType 1 shows the item name, the count and a count suffix; for example, a
                // name "A" with count 5 gives "A5个". Any other type shows a cash red packet of
                // PrizeCount 元.
                if (PrizeType == 1)
                {
                    GetTaskTran.Find("Image/RewardName").GetComponent<Text>().text = PrizeName + PrizeCount + "个";
                }
                else
                {
                    GetTaskTran.Find("Image/RewardName").GetComponent<Text>().text = "现金红包" + PrizeCount + "元";
                }
            }
            //获取微信绑定地址
            else if (json["Whom"].ToString() == "GetWechatBindingUrl")
            {
                // UnEscapeURL decodes the percent-escapes in the URL before storing it.
                Global.shareUrl = WWW.UnEscapeURL(json["URL"].ToString());
            }
            else if(json["Whom"].ToString() == "GetTribalMembersList")
            {
                JsonData MembersList = json["Members"];
                // With no members, a tip panel opens and the slots are left untouched.
                if (MembersList.Count < 1)
                {
                    PanelMgr.instance.OpenPanel<ShowTips>("", "您当前还没有部落成员");
                    return;
                }
                // The member list is rebuilt for each reply. Slot children named "0", "1", "2" are
                // matched to list positions; with two members, only "0" and "1" are activated.
                // Extra slots keep their previous state.
                PlayerData.Instance.TribalList = new List<TribalMember>();
                for (int id = 0; id < MembersList.Count; id++)
                {
                    TribalMember state = ResolveMsgTools.Instance.ResolveTribalMemberConfig(MembersList[id]);
                    PlayerData.Instance.TribalList.Add(state);
                    foreach (Transform child in MyTribeBtn.transform.Find("Friends"))
                    {
                        if (child.name == id.ToString())
                        {
                            child.gameObject.SetActive(true);

                            SDKManager._instance.SetHeadImg(state.Avatar, child.Find("Image").GetComponent<Image>());
                        }
                    }
                }

            }
            else if(json["Whom"].ToString() == "GetRefuidInfo")
            {
                MyrefNickName.text = json["NickName"].ToString();
                MyrefWechat.text ="微信号: "+ json["WechatAccount"].ToString();
                // Avatar strings shorter than six characters fall back to a bundled default head
                // icon instead of a remote image.
                if(json["Avatar"].ToString().Length >= 6)
                {
                    SDKManager._instance.SetHeadImg(json["Avatar"].ToString(), MyrefHeadImg);
                }else
                {
                    MyrefHeadImg.sprite = Resources.Load("TextureUI/HeadIcon/sh_juese05", typeof(Sprite)) as Sprite;
                }
                RefTran.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The claim popup's close button stays disabled for three seconds. Its label counts down 3, 2,
    /// 1, one second each, and then changes to the claim text and becomes clickable.
    /// </summary>
    IEnumerator CountDown() {
        CloseGetBtn.interactable = false;
        for (int count = 3; count > 0; count--) {

            CloseGetBtn.transform.Find("Text").GetComponent<Text>().text = count.ToString();
            yield return new WaitForSeconds(1);
        }
        CloseGetBtn.interactable = true;
        CloseGetBtn.transform.Find("Text").GetComponent<Text>().text = "领取奖励";
    }
    /// <summary>
    /// On Android the banner is removed and loaded again. Other platforms only remove it.
    /// </summary>
    void OnCloseGetTaskRewardClick() {
        if (Application.platform == RuntimePlatform.Android)
        {
            SDKManager._instance.RemoveBannerAd();
            SDKManager._instance.LoadBannerAd();
        }
        else
        {
            SDKManager._instance.RemoveBannerAd();
        }
        GetTaskTran.gameObject.SetActive(false);
    }
    /// <summary>
    /// Destroy is deferred until the end of the frame, so childCount and the child indices stay
    /// valid for the whole loop. The new rows are then added in list order.
    /// </summary>
    private void AddTribeTaskItem(Transform parentTran, List<TribalTask> data)
    {
        int count = parentTran.childCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                Destroy(parentTran.GetChild(i).gameObject);
            }
        }

        for (int i = 0; i < data.Count; i++)
        {
            GameObject newTask = Instantiate(taskItem, parentTran);
            UpdateItemInfo(newTask, i, data);
        }
    }
    private void UpdateItemInfo(GameObject item, int i, List<TribalTask> data)
    {
        // Naming the row by task ID keeps the row identifiable after the list is rebuilt.
        item.name = data[i].ID.ToString();
        item.transform.Find("WorkText").GetComponent<Text>().text = data[i].Description;
        // The progress display is capped at the target. With HasDone 7 and ConfigDone 5, the row
        // shows "5/5" rather than "7/5".
        if (data[i].HasDone >= data[i].ConfigDone)
        {
            
            item.transform.Find("progress").GetComponent<Text>().text = data[i].ConfigDone+"/"+ data[i].ConfigDone;
        }
        else
        {
            item.transform.Find("progress").GetComponent<Text>().text = data[i].HasDone+"/"+ data[i].ConfigDone;
        }
        // Unfinished tasks show their prize text and hide the claim button. Finished tasks either
        // show the completed label, if already claimed, or the claim button.
        if (data[i].HasDone < data[i].ConfigDone)
        {
            item.transform.Find("GetButton").transform.gameObject.SetActive(false);
            item.transform.Find("State").transform.gameObject.SetActive(true);
            if (data[i].TaskType == 1)
            {
                item.transform.Find("State").GetComponent<Text>().text = data[i].PrizeName + data[i].PrizeCount + "个";
            }
            else
            {
                item.transform.Find("State").GetComponent<Text>().text = "红包" + data[i].PrizeCount + "元";
            }
        }
        else
        {
            if (data[i].GotReward)
            {
                item.transform.Find("State").transform.gameObject.SetActive(true);
                item.transform.Find("State").GetComponent<Text>().text = "已完成";
                item.transform.Find("GetButton").transform.gameObject.SetActive(false);
            }
            else
            {
                item.transform.Find("State").transform.gameObject.SetActive(false);
                item.transform.Find("GetButton").transform.gameObject.SetActive(true);
                // The lambda captures this method's parameter i, so each row keeps its own index.
                // Each row is a fresh clone, so the listener is added once.
                item.transform.Find("GetButton").GetComponent<Button>().onClick.AddListener(() => { OnGetReward(data, i); });
            }
        }
    }
    /// <summary>
    /// Fills CheckRewardPanel with the same prize formatting as the claim popup, but it reads the
    /// task directly instead of the cached prize fields.
    /// </summary>
    private void CheckTaskReward(List<TribalTask> data, int i)
    {
        CheckTaskTran.gameObject.SetActive(true);
        CheckTaskTran.Find("Image/Title").GetComponent<Text>().text = data[i].Description;
        CheckTaskTran.Find("Image/RewardIMG").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + data[i].PrizeID, typeof(Sprite)) as Sprite;
        if (data[i].TaskType == 1)
        {
            CheckTaskTran.Find("Image/RewardName").GetComponent<Text>().text = data[i].PrizeName + data[i].PrizeCount + "个";

        }
        else
        {
            CheckTaskTran.Find("Image/RewardName").GetComponent<Text>().text = "现金红包" + data[i].PrizeCount + "元";

        }
    }
    private void OnCloseCheckBtnClick()
    {
        CheckTaskTran.gameObject.SetActive(false);
    }
    /// <summary>
    /// The prize fields are cached before the request is sent, because the reply carries only a
    /// description. The reply handler uses the cache for the icon and name.
    /// </summary>
    public void OnGetReward(List<TribalTask> data, int i)
    {
        PrizeID = data[i].PrizeID;
        PrizeName = data[i].PrizeName;
        PrizeType = data[i].TaskType;
        PrizeCount = data[i].PrizeCount;

        GetTribalTaskReward getReward = new GetTribalTaskReward();
        getReward.ID = data[i].ID;
        WSManager.instance.Send(JsonMapper.ToJson(getReward));

    }
}
