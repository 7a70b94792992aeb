/*
 * Runs the domestication mini-game panel. It asks the server for the player's play status over the
 * shared websocket and shows rest time and remaining plays. It starts a run when the server allows
 * it, then turns obstacle data pushed by the server into ball or wood objects in one of three
 * lanes. All server replies go through OnServerMessage, which branches on the "Whom" field and
 * updates domStatus. Because domStatus decides what an info reply does, the success, failure and
 * ad-reward paths set it before they call GetDomesticationInfo. Several coroutines share
 * remainTimes and cutentGameTimes, and StopAllCoroutines halts them together.
 */
using BestHTTP.WebSocket;
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DomesticationManager : PanelBase
{
    /// <summary>
    /// Panel state that decides how a GetParkourGameInfo reply is handled. Ready rebuilds the idle
    /// screen, Game ignores the reply, Succesful only preloads an ad, and Fail preloads an ad and
    /// opens the fail panel.
    /// </summary>
    public enum DomesticatioStatus
    {
        Ready,
        Game,
        Fail,
        Succesful
    }

    /// <summary>
    /// Set in Start, so it is null until this component's Start has run.
    /// </summary>
    public static DomesticationManager instance;
    /// <summary>
    /// Set by the server-reply handlers and by the fail, success and sleep buttons. GameTimer keeps
    /// looping only while this is Game.
    /// </summary>
    public DomesticatioStatus domStatus;

    //界面UI
    Transform RightTopInfoTrans;//游戏右上角信息
    Transform MiddleTrans;//游戏中部信息
    Button GameStartBtn;//游戏中部开始游戏按钮
    Button HomeSleepBtn;//游戏中部休息去按钮
    Text RemainingTimeText;//还需休息时间
    Text PlayNumText;//驯养次数
    /// <summary>
    /// Remaining plays for today, taken from CanPlayTimes in each info reply. When it is 0 or less,
    /// both start buttons show the used-up tip instead of starting.
    /// </summary>
    int playNum = 0;
    /// <summary>
    /// Remaining rest in seconds from the server. SleepTimer and FailedTimesUpdate both count it
    /// down locally once per second between info replies.
    /// </summary>
    int remainTimes = 0;
    /// <summary>
    /// Server flag that lets a run start directly. When it is false but plays remain, the start
    /// button goes through a reward ad instead.
    /// </summary>
    bool isCanPlay;

    Text WeekBestTime;//当前赛季最佳时间
    Text CuttonGameTimesText;//游戏中时间
    int leftTime;

    /// <summary>
    /// Taken from the ParkourGameStart reply and sent back in GameOverInfo, so GameOverInfo only
    /// refers to the right run after a start reply has arrived.
    /// </summary>
    public int GameID = 0;
    GameObject BallItem;
    GameObject WoodItem;
    /// <summary>
    /// Set true when a run starts. BallsManager clears it while it waits and sets it again after
    /// spawning one obstacle.
    /// </summary>
    bool isCreateBalls = false;
    /// <summary>
    /// Whole seconds since starttime, refreshed by GameTimer each second. It picks the music cues,
    /// SpeedContor's speed, IntervalTime's delay and the time shown on the fail screen.
    /// </summary>
    int cutentGameTimes;
    /// <summary>
    /// Local clock time stored as text when a run starts. GameTimer parses it back with
    /// DateTime.Parse, so it keeps only the precision of the default string form.
    /// </summary>
    string starttime;
    int ballNums = 0;

    Transform GameSucessfulTran;//游戏成功界面
    Image SucessfulPrizeImage;//奖励图片
    Text SucessfulPrizeInfo;//奖励信息
    /// <summary>
    /// Prize id from a successful ParkourGameOver reply. Its leading digit picks which icon path is
    /// loaded.
    /// </summary>
    int SucessfulPrizeID;
    Button SucessfulOKBtn;//领取奖励
    Text SuccessfulScoreText;//本局成绩

    Transform GameFailTran;//游戏开始\失败界面
    Button FailedRestartBtn;//重新驯养
    Button FailedSleepBtn;//失败去休息按钮
    Text FailedSleepTimesText;
    Text FailedOutNum;//还剩余驯养次数
    Text FailedScoreText;//本局成绩


    Button DomsRankBtn;//游戏中排行榜按钮
    Button RulesBtn;//规则按钮

    Button RulesCloseBtn;//规则关闭按钮
    Transform RulesPanel;//规则面板
    string RulesUrl;//规则图片链接

    /// <summary>
    /// Only sets where the skin prefab is loaded from and which layer it goes on. The child lookups
    /// happen later in OnShowing.
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/Domestication/DomesticationPanel";
        layer = PanelLayer.Panel;
    }

    /// <summary>
    /// Looks up every UI part by its path under the skin and wires each button's click handler. A
    /// renamed child in the prefab will make Find return null and break these lines. The two
    /// obstacle prefabs are loaded here too, and AddBallItem and AddServBallItem need them.
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();
        Transform trans = skin.transform;
        #region 分类icon
        RightTopInfoTrans = trans.Find("RightTopInfo").transform;
        MiddleTrans = trans.Find("MddleInfo").transform;
        GameStartBtn = MiddleTrans.Find("StartButton").GetComponent<Button>();
        GameStartBtn.onClick.AddListener(OnStartGameBtnClick);
        HomeSleepBtn = MiddleTrans.Find("SleepButton").GetComponent<Button>();
        HomeSleepBtn.onClick.AddListener(OnBackToSHBtnClick);
        RemainingTimeText = MiddleTrans.Find("SleepTimeBG/SleepTimes").GetComponent<Text>();
        PlayNumText = MiddleTrans.Find("NumBG/Num").GetComponent<Text>();

        BallItem = Resources.Load("Prefabs/Domestication/Ball", typeof(GameObject)) as GameObject;
        WoodItem = Resources.Load("Prefabs/Domestication/Wood", typeof(GameObject)) as GameObject;

        WeekBestTime = trans.Find("LeftTopInfo/BestTime").GetComponent<Text>();
        CuttonGameTimesText = trans.Find("LeftTopInfo/CuttentTime").GetComponent<Text>();

        GameFailTran = trans.Find("FailPanel").transform;
        FailedRestartBtn = GameFailTran.Find("Image/StartButton").GetComponent<Button>();
        FailedRestartBtn.onClick.AddListener(OnFailedRestartBtnClick);
        FailedSleepBtn = GameFailTran.Find("Image/SleepButton").GetComponent<Button>();
        FailedSleepBtn.onClick.AddListener(OnFailedSleepBtnClick);
        FailedSleepTimesText = GameFailTran.Find("Image/SleepTime").GetComponent<Text>();
        FailedOutNum = GameFailTran.Find("Image/Num").GetComponent<Text>();
        FailedScoreText = GameFailTran.Find("Image/ThisScore").GetComponent<Text>();

        GameSucessfulTran = trans.Find("SuccessPanel").transform;
        SucessfulPrizeImage = GameSucessfulTran.Find("Image/RewardBG/Image").GetComponent<Image>();
        SucessfulPrizeInfo = GameSucessfulTran.Find("Image/RewardInfo").GetComponent<Text>();
        SucessfulOKBtn = GameSucessfulTran.Find("Image/Button").GetComponent<Button>();
        SucessfulOKBtn.onClick.AddListener(OnSuccesfulOKBtnClick);
        SuccessfulScoreText = GameSucessfulTran.Find("Image/ThisScore").GetComponent<Text>();


        DomsRankBtn = trans.Find("RightTopInfo/RankingButton").GetComponent<Button>();
        DomsRankBtn.onClick.AddListener(OnRankBtnClick);
        RulesBtn = trans.Find("RightTopInfo/RuleButton").GetComponent<Button>();
        RulesBtn.onClick.AddListener(OnRulesBtnClick);

        RulesPanel = trans.Find("RulesPanel").transform;
        RulesCloseBtn = RulesPanel.Find("BG/CloseButton").GetComponent<Button>();
        RulesCloseBtn.onClick.AddListener(OnRulesCloseBtnClick);
        #endregion
    }

    /// <summary>
    /// Registers the message handler before sending the info request, so the reply is not missed,
    /// and resets the state to Ready so that reply builds the idle screen.
    /// </summary>
    private void Start()
    {
        instance = this;
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        domStatus = DomesticatioStatus.Ready;
        isCreateBalls = false;
        GetDomesticationInfo();//进入游戏界面发送驯养获取信息

    }
    /// <summary>
    /// 发送驯养获取信息
    /// </summary>
    public void GetDomesticationInfo()
    {
        GetParkourGameInfo getParkourGameInfo = new GetParkourGameInfo();
        WSManager.instance.Send(JsonMapper.ToJson(getParkourGameInfo));
    }

    /// <summary>
    /// 更新右侧信息
    /// </summary>
    void UpadateGameInfo()
    {
        if (remainTimes <= 0)
        {
            RemainingTimeText.text = "精神饱满";
            GameStartBtn.transform.Find("Image").gameObject.SetActive(false);
        }
        else if (remainTimes <= 60)
        {
            RemainingTimeText.text = "还需休息:" + remainTimes + "秒";
            GameStartBtn.transform.Find("Image").gameObject.SetActive(true);
        }
        else
        {
            GameStartBtn.transform.Find("Image").gameObject.SetActive(true);
            RemainingTimeText.text = "还需休息:" + remainTimes / 60 + "分" + remainTimes % 60 + "秒";
        }
        PlayNumText.text = "今日还可以驯养:" + playNum.ToString() + "次";
    }

    /// <summary>
    /// 回去驯兽界面
    /// </summary>
    void OnBackToSHBtnClick()
    {
        Global.lastSceneName = "DomesticationScene";
        WSManager.instance.GetPlayerInfoMsg();//每次返回更新人物信息
        AudioManager.Instance.CloseBgMusic(0);//关闭音乐
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Global.Smode == ScenceMode.Share)
            {
                Global.nextSceneName = "QuanSheScene";
                SceneManager.LoadScene("QuanSheScene");
            }
            else
            {
                Global.nextSceneName = "TalveTroScene";
                SceneManager.LoadScene("TalveTroScene");
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Global.Smode == ScenceMode.Share)
            {
                Global.nextSceneName = "QuanSheScene";
                SceneManager.LoadScene("QuanSheScene");
            }
            else
            {
                Global.nextSceneName = "TalveTroScene2";
                SceneManager.LoadScene("TalveTroScene2");
            }
        }
        else
        {
            if (Global.Smode == ScenceMode.Share)
            {
                Global.nextSceneName = "QuanSheScene";
                SceneManager.LoadScene("QuanSheScene");
            }
            else
            {
                Global.nextSceneName = "TalveTroScene";
                SceneManager.LoadScene("TalveTroScene");
            }
        }
    }
    /// <summary>
    /// 销毁接口
    /// </summary>
    private void OnDestroy()
    {
        Close();
    }
    //关闭面板时的处理事件
    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;//关闭展示面板移除监听方法
    }
    /// <summary>
    /// 开始游戏发送开始请求
    /// </summary>
    void OnStartGameBtnClick()
    {
        if (isCanPlay)
        {
            if (playNum > 0)
            {
                ParkourGameStart parkourGameStart = new ParkourGameStart();
                WSManager.instance.Send(JsonMapper.ToJson(parkourGameStart));
            }
            else PanelMgr.instance.OpenPanel<ShowTips>("", "今天驯养次数已用完，明天再来吧");
        }
        else
        {
            if (playNum < 1) PanelMgr.instance.OpenPanel<ShowTips>("", "今天驯养次数已用完，明天再来吧");
            else
            {
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    
                    SDKManager._instance.rewardenum = SDKManager.RewardEnum.Domestication;
                    if (Global.turntableADSEndTime == "0")
                    {
                        SDKManager._instance.ShowRewardAd();//弹出广告成功之后开始游戏
                    }
                    else
                    {
                        DateTime theDayBegin = DateTime.Now;//获取当前日期
                        // Duration makes the gap positive, so a stored time in the future still
                        // counts as elapsed seconds and does not give a negative wait.
                        TimeSpan ts = theDayBegin.Subtract(DateTime.Parse(Global.turntableADSEndTime)).Duration();//返回开始看广告到现在的时间
                        int intervaltime = (int)ts.TotalSeconds;//观看广告的时长
                        if (intervaltime < 25) PanelMgr.instance.OpenPanel<ShowTips>("",$"观看广告不要这么频繁哦！\n休息{25-intervaltime}秒后再看吧");
                        else
                        {
                            Umeng.Analytics.Event("domestication_showAds");//友盟统计
                            SDKManager._instance.ShowRewardAd();//否则就想广告加载
                        }
                    }
                }
                else
                {
                    SDKManager._instance.rewardenum = SDKManager.RewardEnum.Domestication;
                }
            }
        }
    }
    /// <summary>
    /// 开始奖励广告游戏
    /// </summary>
    void RewardADSStartGame()
    {
        ParkourGameStart parkourGameStart = new ParkourGameStart();
        WSManager.instance.Send(JsonMapper.ToJson(parkourGameStart));
    }

    /// <summary>
    /// 发送游戏结束信息
    /// </summary>
    public void GameOverInfo()
    {
        ParkourGameOver parkourGameOver = new ParkourGameOver();
        parkourGameOver.GameID = GameID;
        WSManager.instance.Send(JsonMapper.ToJson(parkourGameOver));
    }
    //打开排行榜面板
    void OnRankBtnClick()
    {
        PanelMgr.instance.OpenPanel<DomesticationRank>("");
        Umeng.Analytics.Event("shsj_domestation_rank");
        // Stops every coroutine on this component, including SleepTimer, FailedTimesUpdate,
        // GameTimer and CountDown, so any local countdown freezes until another info reply or
        // start restarts one.
        StopAllCoroutines();
    }
    //打开规则面板
    void OnRulesBtnClick()
    {
        RulesUrl = "https://cdn.example/app/game/xunyang/rules.png";
        // Loads the rules image into the scroll view's image each time the panel opens, before the
        // panel is shown.
        SDKManager._instance.SetHeadImg(RulesUrl, RulesPanel.Find("BG/Scroll View/Viewport/Content/Image").GetComponent<Image>());
        RulesPanel.gameObject.SetActive(true);
        Umeng.Analytics.Event("shsj_domestation_rules");
    }
    //关闭规则界面
    void OnRulesCloseBtnClick()
    {
        RulesPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// 每次连接服务器都要重新监听事件
    /// </summary>
    public void ReconnectAddListener()
    {
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
    }
    //消息处理中心
    void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData data = JsonMapper.ToObject(msg);
        if (data != null)
        {
            if ((bool)data["Result"])
            {
                if (data["Whom"].ToString() == "GetParkourGameInfo")//获取驯养信息
                {
                    remainTimes = (int)data["RemainingTime"];//休息剩余时间
                    playNum = (int)data["CanPlayTimes"];//可以游戏的剩余次数
                    isCanPlay = (bool)data["CanPlay"];
                    int weekBestTime = (int)data["BestScore"];
                    // BestScore is in milliseconds. For example, 83456 gives 83 seconds, which is
                    // 1 minute and 23 seconds, plus 456 % 1000 / 10 = 45 hundredths, shown as
                    // 1分23秒45. The % 3600 drops whole hours.
                    WeekBestTime.text = weekBestTime / 1000 % 3600 / 60 + "分" + weekBestTime / 1000 % 3600 % 60 + "秒" + weekBestTime % 1000 / 10;

                    // The same reply does different work by state. Ready shows the idle UI and
                    // starts SleepTimer if rest remains. Game does nothing. Succesful only
                    // preloads a reward ad. Fail preloads an ad and opens the fail panel with the
                    // fresh playNum and remainTimes.
                    switch (domStatus)
                    {
                        case DomesticatioStatus.Ready:
                            CuttonGameTimesText.text = "0分0秒00";
                            MiddleTrans.gameObject.SetActive(true);
                            RightTopInfoTrans.gameObject.SetActive(true);
                            DomesticationRoot.instance.UpdateOutAnim();
                            if (remainTimes > 0)
                            {
                                LoadDomesRewardADS();
                                UpadateGameInfo();
                                StartCoroutine(SleepTimer());
                            }
                            else
                            {
                                UpadateGameInfo();
                            }
                            break;
                        case DomesticatioStatus.Game:
                            break;
                        case DomesticatioStatus.Succesful:
                            LoadDomesRewardADS();
                            break;
                        case DomesticatioStatus.Fail:
                            LoadDomesRewardADS();
                            // Here the time is shown in whole minutes and seconds only, using the
                            // seconds counted by GameTimer rather than the server's millisecond
                            // score.
                            CuttonGameTimesText.text = cutentGameTimes / 60 + "分" + cutentGameTimes % 60 + "秒";
                            DomesticationFailedInfo();
                            break;
                    }
                }
                else if (data["Whom"].ToString() == "ParkourGameOver")//驯养结束
                {
                    // Success path. Obstacles and timers are cleared before the panel opens, so
                    // GameTimer stops and the shown time is not overwritten.
                    domStatus = DomesticatioStatus.Succesful;
                    ClearBalls();
                    StopAllCoroutines();//先暂停之前的协程
                    AudioManager.Instance.CloseBgMusic(0);//关闭背景音乐
                    AudioManager.Instance.PlayOneSound(1);//播放成功音效
                    SucessfulPrizeID = (int)data["PrizeID"];
                    // The icon is chosen by the prize id's first digit. For an id starting with 1,
                    // the last digit is dropped, so 1234 loads icon 123. Any other id, such as
                    // 2301, loads its own number.
                    if (SucessfulPrizeID.ToString().Substring(0, 1) == "1")
                    {
                        SucessfulPrizeImage.sprite = Resources.Load("TextureUI/icon/" + SucessfulPrizeID / 10, typeof(Sprite)) as Sprite;
                    }
                    else
                    {
                        SucessfulPrizeImage.sprite = Resources.Load("TextureUI/icon/" + SucessfulPrizeID, typeof(Sprite)) as Sprite;
                    }
                    // Score is in milliseconds. For example, 75230 becomes 1 minute, 15 seconds
                    // and 23 hundredths, shown as 1分15秒23.
                    CuttonGameTimesText.text = (int)data["Score"] / 1000 / 60 + "分" + (int)data["Score"] / 1000 % 60 + "秒" + (int)data["Score"] % 1000 / 10;
                    SuccessfulScoreText.text = "本局成绩为:" + (int)data["Score"] / 1000 / 60 + "分" + (int)data["Score"] / 1000 % 60 + "秒" + (int)data["Score"] % 1000 / 10;
                    SucessfulPrizeInfo.text = data["Description"].ToString() + "x" + (int)data["PrizeCount"];
                    GameSucessfulTran.gameObject.SetActive(true);
                    //加载banner广告
                    if (Application.platform == RuntimePlatform.IPhonePlayer) SDKManager._instance.LoadBannerAd();
                    else Example._instance.ShowExpressBannerAd();
                    Umeng.Analytics.Event("shsj_domestation_getreward");
                    // CountDown keeps the claim button disabled for three seconds after the
                    // success panel appears.
                    StartCoroutine(CountDown());
                }
                else if (data["Whom"].ToString() == "ParkourGameStart")//驯养开始
                {
                    // A confirmed start hides the idle UI, stores the run id and start time, and
                    // restarts GameTimer. StopAllCoroutines comes first so a running SleepTimer
                    // cannot overwrite the idle text or fire another info request during play.
                    domStatus = DomesticatioStatus.Game;
                    MiddleTrans.gameObject.SetActive(false);
                    RightTopInfoTrans.gameObject.SetActive(false);
                    GameID = (int)data["GameID"];
                    AudioManager.Instance.PlayBgMusic(0);//播放背景音乐
                    isCreateBalls = true;
                    starttime = DateTime.Now.ToString();
                    Umeng.Analytics.Event("shsj_domestation_start");
                    if (Application.platform == RuntimePlatform.Android) SDKManager._instance.LoadBannerAd();
                    StopAllCoroutines();
                    StartCoroutine(GameTimer());
                }
                else if (data["Whom"].ToString() == "ServerPushWatchTheAds")//驯养看完广告请求回复
                {
                    // Only value 2 is acted on. It closes the fail panel if one is open, resets to
                    // Ready and re-requests info, so the reply rebuilds the idle screen. It also
                    // stores now as the last ad time that the 25-second cooldown checks.
                    switch ((int)data["IntParm"])
                    {
                        case 0:
                            break;
                        case 1:
                            break;
                        case 2://成功看完广告
                            {
                                Umeng.Analytics.Event("shsj_domestation_rewardads");
                                if (domStatus == DomesticatioStatus.Fail)
                                {
                                    GameFailTran.gameObject.SetActive(false);//重新开始
                                    DomesticationRoot.instance.UpdateOutAnim();
                                }
                                domStatus = DomesticatioStatus.Ready;
                                GetDomesticationInfo();
                                Global.turntableADSEndTime = DateTime.Now.ToString();//略过广告更新时间
                            }
                            break;
                        default:
                            break;
                    }
                }
                else if (data["Whom"].ToString() == "PushParkourGameData")
                {
                    //移动的障碍物的id
                    JsonData barrierinfo = data["BarrierInfo"];
                    // The barrier config is resolved from the same JSON three times, once for each
                    // field. Site picks the lane in AddServBallItem.
                    int barrierid = ResolveMsgTools.Instance.ResoveDomesBarrierConfig(barrierinfo).ID;
                    int speed = ResolveMsgTools.Instance.ResoveDomesBarrierConfig(barrierinfo).Speed;
                    int wayId = ResolveMsgTools.Instance.ResoveDomesBarrierConfig(barrierinfo).Site;
                    AddServBallItem(wayId, speed, barrierid);
                }
                else if (data["Whom"].ToString() == "BroadcastPush")
                {
                    // Broadcast notices are dropped during a run so the board panel does not open
                    // over the game. In every other state they are queued and shown.
                    if (domStatus == DomesticatioStatus.Game)
                    {
                        return;
                    }
                    BoardPanelManager.Instance?.contentList.Add(data["Description"].ToString());
                    BoardPanelManager.Instance?.OpenBoardPanel();
                }
            }
            else
            {
                if ((bool)data["Result"] == false)
                {
                    // Failure path. The fail panel is not opened here. Setting Fail and then
                    // requesting info makes the info reply call DomesticationFailedInfo with
                    // up-to-date play count and rest time.
                    if (data["Whom"].ToString() == "ParkourGameOver")
                    {
                        ClearBalls();
                        Umeng.Analytics.Event("shsj_domestation_failed");
                        domStatus = DomesticatioStatus.Fail;
                        AudioManager.Instance.CloseBgMusic(0);//关闭背景音乐
                        FailedScoreText.text = "本局成绩为:" + (int)data["Score"] / 1000 / 60 + "分" + (int)data["Score"] / 1000 % 60 + "秒" + (int)data["Score"] % 1000 / 10;
                        SuccessfulScoreText.text = "本局成绩为:" + (int)data["Score"] / 1000 / 60 + "分" + (int)data["Score"] / 1000 % 60 + "秒" + (int)data["Score"] % 1000 / 10;
                        AudioManager.Instance.PlayOneSound(0);//播放失败音效
                        StopAllCoroutines();
                        GetDomesticationInfo();
                    }
                }
            }
        }
    }
    /// <summary>
    /// 开启游戏失败奖励广告
    /// </summary>
    public void LoadDomesRewardADS()
    {
        if (WSManager.instance.isLocalServer)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                SDKManager._instance.LoadRewardAd("ANDROID_TEST_REWARD_AD_SLOT_ID", PlayerData.Instance.UID.ToString(), "t驯养", "android");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SDKManager._instance.LoadRewardAd("IOS_REWARD_AD_SLOT_ID", PlayerData.Instance.UID.ToString(), "驯养", "ios");
            }
        }
        else
        {
            Umeng.Analytics.Event("domestication_loadAds");
            if (Application.platform == RuntimePlatform.Android)
            {
                SDKManager._instance.LoadRewardAd("ANDROID_REWARD_AD_SLOT_ID", PlayerData.Instance.UID.ToString(), "驯养", "android");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SDKManager._instance.LoadRewardAd("IOS_REWARD_AD_SLOT_ID", PlayerData.Instance.UID.ToString(), "驯养", "ios");
            }
        }
    }
    //驯养失败
    private void DomesticationFailedInfo()
    {
        ClearBalls();
        FailedOutNum.text = playNum.ToString();
        if (playNum < 1)
        {
            FailedRestartBtn.interactable = false;
            FailedSleepTimesText.text = "今日已驯养完成";
        }
        else
        {
            FailedRestartBtn.interactable = true;
            FailedSleepTimesText.text = remainTimes.ToString();
        }
        StartCoroutine(FailedTimesUpdate());
        GameFailTran.gameObject.SetActive(true);
    }
    /// <summary>
    /// 驯养失败时间更新
    /// </summary>
    IEnumerator FailedTimesUpdate()
    {
        while (remainTimes > 0)
        {
            FailedSleepTimesText.text = "还需休息:" + remainTimes / 60 + "分" + remainTimes % 60 + "秒";
            yield return new WaitForSeconds(1f);
            remainTimes--;
        }
    }
    /// <summary>
    /// 清除所有球
    /// </summary>
    void ClearBalls()
    {
        if (DomesticationRoot.instance.BallsParents.transform.childCount > 0)
        {
            for (int i = 0; i < DomesticationRoot.instance.BallsParents.transform.childCount; i++)
            {
                Destroy(DomesticationRoot.instance.BallsParents.GetChild(i).gameObject);
            }
        }
    }
    /// <summary>
    /// 驯养失败界面重新驯养按钮点击事件
    /// </summary>
    void OnFailedRestartBtnClick()
    {
        SDKManager._instance.rewardenum = SDKManager.RewardEnum.Domestication; ;
        domStatus = DomesticatioStatus.Fail;
        if (remainTimes < 1)
        {
            domStatus = DomesticatioStatus.Ready;
            GameFailTran.gameObject.SetActive(false);//重新开始
            DomesticationRoot.instance.UpdateOutAnim();
            RewardADSStartGame();
        }
        else
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (Global.turntableADSEndTime == "0")
                {
                    SDKManager._instance.ShowRewardAd();//弹出广告成功之后开始游戏
                }
                else
                {
                    DateTime theDayBegin = DateTime.Now;//获取当前日期
                    TimeSpan ts = theDayBegin.Subtract(DateTime.Parse(Global.turntableADSEndTime)).Duration();//返回开始看广告到现在的时间
                    int intervaltime = (int)ts.TotalSeconds;//观看广告的时长
                    if (intervaltime < 25) PanelMgr.instance.OpenPanel<ShowTips>("", $"观看广告不要这么频繁哦！\n休息{25 - intervaltime}秒后再看吧");
                    else
                    {
                        Umeng.Analytics.Event("domestication_showAds");//友盟统计
                        SDKManager._instance.ShowRewardAd();//否则就想广告加载
                    }
                }
            }
        }
    }
    ////驯养失败界面休息去按钮的点击事件
    void OnFailedSleepBtnClick()
    {
        GameFailTran.gameObject.SetActive(false);
        domStatus = DomesticatioStatus.Ready;
        AudioManager.Instance.CloseBgMusic(0);
        GetDomesticationInfo();
    }
    /// <summary>
    /// 成功界面的领取奖励按钮点击事件
    /// </summary>
    void OnSuccesfulOKBtnClick()
    {
        domStatus = DomesticatioStatus.Ready;
        DomesticationRoot.instance.UpdateOutAnim();
        SDKManager._instance.RemoveBannerAd();//移除广告
        GameSucessfulTran.gameObject.SetActive(false);//关闭界面
        MiddleTrans.gameObject.SetActive(true);
        RightTopInfoTrans.gameObject.SetActive(true);
        GetDomesticationInfo();
    }
    /// <summary>
    /// 领取奖励按钮倒计时
    /// </summary>
    /// <returns></returns>
    IEnumerator CountDown()
    {
        SucessfulOKBtn.interactable = false;
        for (int count = 3; count > 0; count--)
        {
            SucessfulOKBtn.transform.Find("Text").GetComponent<Text>().text = count.ToString();
            yield return new WaitForSeconds(1f);
        }
        SucessfulOKBtn.interactable = true;
        SucessfulOKBtn.transform.Find("Text").GetComponent<Text>().text = "领取奖励";
    }

    /// <summary>
    /// 驯养休息计时器
    /// </summary>
    /// <returns></returns>
    IEnumerator SleepTimer()
    {
        while (remainTimes > 0)
        {
            UpadateGameInfo();
            yield return new WaitForSeconds(1f);
            remainTimes--;
        }
        GetDomesticationInfo();
    }
    /// <summary>
    /// 游戏状态下的计时器
    /// </summary>
    /// <returns></returns>
    IEnumerator GameTimer()
    {
        while (domStatus == DomesticatioStatus.Game)
        {
            TimeSpan ts = DateTime.Now.Subtract(DateTime.Parse(starttime)).Duration();
            cutentGameTimes = (int)ts.TotalSeconds;
            if (cutentGameTimes == 46)
            {
                AudioManager.Instance.PlayBgMusic(1);
            }
            else if (cutentGameTimes == 102)
            {
                AudioManager.Instance.CloseBgMusic(1);
                AudioManager.Instance.PlayOneSound(4);
            }
            else if (cutentGameTimes == 106)
            {
                AudioManager.Instance.PlayBgMusic(2);
            }
            CuttonGameTimesText.text = cutentGameTimes / 60 + "分" + cutentGameTimes % 60 + "秒";
            yield return new WaitForSeconds(1f);
        }
    }
    /// <summary>
    /// 创建障碍物
    /// </summary>
    /// <returns></returns>
    IEnumerator BallsManager()
    {
        isCreateBalls = false;
        float t = IntervalTime();
        yield return new WaitForSeconds(t);
        int ranNum = UnityEngine.Random.Range(1, 10000);
        AddBallItem(ranNum, SpeedContor());
        isCreateBalls = true;
    }
    /// <summary>
    /// 测试创建障碍
    /// </summary>
    /// <param name="wayID"></param>
    /// <param name="speed"></param>
    void AddBallItem(int wayID, int speed)
    {
        GameObject ball;
        int food = UnityEngine.Random.Range(0, 10000);
        if (food < 5000)
        {
            ball = Instantiate<GameObject>(BallItem, DomesticationRoot.instance.BallsParents);
        }
        else
        {
            ball = Instantiate<GameObject>(WoodItem, DomesticationRoot.instance.BallsParents);
        }
        ball.GetComponent<BallsContror>().speed = speed;
        if (wayID < 3330)
        {
            ball.transform.localPosition = new Vector3(-11.9f, 0.12f, 25);
        }
        else if (wayID < 6660)
        {
            ball.transform.localPosition = new Vector3(-10.2f, 0.12f, 25);
        }
        else
        {
            ball.transform.localPosition = new Vector3(-8.5f, 0.12f, 25);
        }

    }
    /// <summary>
    /// 服务器发送给客户端的驯养障碍信息
    /// </summary>
    /// <param name="wayID"></param>
    /// <param name="speed"></param>
    /// <param name="barrierID"></param>
    void AddServBallItem(int wayID, int speed, int barrierID)
    {
        GameObject ball;
        int food = UnityEngine.Random.Range(0, 10000);
        if (food < 7500)
        {
            ball = Instantiate<GameObject>(BallItem, DomesticationRoot.instance.BallsParents);
        }
        else
        {
            ball = Instantiate<GameObject>(WoodItem, DomesticationRoot.instance.BallsParents);
        }
        ball.GetComponent<BallsContror>().speed = speed;
        ball.GetComponent<BallsContror>().barrierID = barrierID;
        if (wayID == 1)
        {
            ball.transform.localPosition = new Vector3(-11.9f, 0, 25);
        }
        else if (wayID == 2)
        {
            ball.transform.localPosition = new Vector3(-10.2f, 0, 25);
        }
        else
        {
            ball.transform.localPosition = new Vector3(-8.5f, 0, 25);
        }
    }
    /// <summary>
    /// 速度控制
    /// </summary>
    /// <returns></returns>
    int SpeedContor()
    {
        int ballspeed = 0;
        if (cutentGameTimes < 10)
        {
            ballspeed = 2;
        }
        else if (cutentGameTimes < 40)
        {
            ballspeed = 3;
        }
        else if (cutentGameTimes < 70)
        {
            ballspeed = 5;
        }
        else if (cutentGameTimes < 100)
        {
            ballspeed = 8;
        }
        else ballspeed = UnityEngine.Random.Range(8, 10);

        return ballspeed;
    }
    /// <summary>
    /// 时间间隔
    /// </summary>
    /// <returns></returns>
    float IntervalTime()
    {
        float time = 1;
        if (cutentGameTimes < 10)
        {
            time = 3f;
        }
        else if (cutentGameTimes < 15)
        {
            time = 5;
        }
        else if (cutentGameTimes < 40)
        {
            time = 2f;
        }
        else if (cutentGameTimes < 45)
        {
            time = 5f;
        }
        else if (cutentGameTimes < 70)
        {
            time = 1f;
        }
        else if (cutentGameTimes < 75)
        {
            time = 3f;
        }
        else if (cutentGameTimes < 100)
        {
            time = 0.8f;
        }
        else if (cutentGameTimes < 105)
        {
            time = 3f;
        }
        else if (cutentGameTimes < 130)
        {
            time = 0.7f;
        }
        else if (cutentGameTimes < 150)
        {
            time = 0.6f;
        }
        else if (cutentGameTimes < 180)
        {
            time = 0.5f;
        }
        else if (cutentGameTimes < 210)
        {
            time = 0.45f;
        }
        else time = 0.4f;


        return time;
    }
}
