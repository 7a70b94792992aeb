/*
 * Drives a lucky-wheel panel that asks the server for the wheel's prize layout, spins the wheel to
 * the prize the server picks, and offers rewarded ads that add spins or multiply a prize. Start
 * subscribes OnServerMessage to the shared WebSocket and sends the config request; replies fill
 * the wheel slots, and a StartLuckyWheel reply stores the prize count and money, then calls
 * UpdateWheelResult to tween the wheel. The _isPause flag is shared state: it blocks a second spin
 * while a tween runs and gates the start button in UpdatePlayerInfo. Ad loading is tracked by
 * Global.isTurntableLoadAds so an ad is preloaded at most once until it is shown.
 */
using BestHTTP.WebSocket;
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TurntableManager : PanelBase
{

    /// <summary>
    /// Set in Start, not in Init or OnShowing, so it stays null until Unity first runs Start on
    /// this component.
    /// </summary>
    public static TurntableManager instance;

    private Transform turntableTran;
    private Button StartButton;
    private Button CloseButton;
    /// <summary>
    /// True while the wheel is idle. UpdateWheelResult ignores requests while it is false, and the
    /// tween's completion sets it back to true.
    /// </summary>
    private bool _isPause;
    private float _lastRatation = -22.5f;
    /// <summary>
    /// Full turns added before landing, so each spin rotates at least 3600 degrees.
    /// </summary>
    private int _cyclesNum = 10;
    /// <summary>
    /// Tween length in seconds; prize tips and re-enabling the start button wait for this to
    /// finish.
    /// </summary>
    private float _duration = 3;
    private Text wheelNum;
    private Button AddNumBtn;
    private Transform AdsPanel;
    private Text AdsTimes;
    private Button CloseAdsBtn;
    private Button AdsBtn;
    /// <summary>
    /// Money value from the last StartLuckyWheel reply, stored only when the prize's GoodsType is 4
    /// and read as a float when the tween ends.
    /// </summary>
    string SuiJiMoney;
    /// <summary>
    /// Prize multiplier from the last StartLuckyWheel reply, read later by the tween's completion
    /// callback.
    /// </summary>
    int Count;
    Transform DoubleAdsTrans;
    Button DoubleAdsBtn;
    Button CloseDoubleAdsBtn;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/TurntablePanel";
        layer = PanelLayer.Panel;

    }

    public override void OnShowing()
    {
        base.OnShowing();

        Transform trans = skin.transform;
        CloseButton = trans.Find("Close").GetComponent<Button>();
        CloseButton.onClick.AddListener(OnCloseBtnClick);
        turntableTran = trans.Find("Turntable").transform;
        StartButton = trans.Find("StartButton").GetComponent<Button>();
        StartButton.onClick.AddListener(OnStartBtnClick);
        wheelNum = trans.Find("Num/Num").GetComponent<Text>();
        AddNumBtn = trans.Find("AddButton").GetComponent<Button>();
        AddNumBtn.onClick.AddListener(OnAddNumBtnClick);
        AdsPanel = trans.Find("AdsPanel").transform;
        AdsTimes = AdsPanel.Find("tips").GetComponent<Text>();
        CloseAdsBtn = AdsPanel.Find("Close").GetComponent<Button>();
        CloseAdsBtn.onClick.AddListener(OnCloseAdsPanelBtnClick);
        AdsBtn = AdsPanel.Find("AdsButton").GetComponent<Button>();
        AdsBtn.onClick.AddListener(OnLookAdsBtnClick);
        DoubleAdsTrans = trans.Find("DoublePanel").transform;
        DoubleAdsBtn = DoubleAdsTrans.Find("AdsButton").GetComponent<Button>();
        DoubleAdsBtn.onClick.AddListener(OnDoubleAdsClick);
        CloseDoubleAdsBtn = DoubleAdsTrans.Find("Close").GetComponent<Button>();
        CloseDoubleAdsBtn.onClick.AddListener(OnCloseDoubleAdsClick);

    }
    void Start()
    {
        instance = this;
        // Subscribed here and removed in OnClosed; ReconnectAddListener repeats the subscription
        // after a reconnect.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        GetLuckyWheelConfig GLWC = new GetLuckyWheelConfig();
        string sendString = JsonMapper.ToJson(GLWC);
        WSManager.instance.Send(sendString);
        // Marks the wheel idle before UpdatePlayerInfo so the start button can enable when spins
        // remain.
        _isPause = true;
        UpdatePlayerInfo();
        AdsPanel.gameObject.SetActive(false);
        // On the HuaWei channel the add-spins button is hidden when the local build number exceeds
        // the server's SbunldCode.
        if (Global.appchannel == AppChannel.HuaWei)
        {
            if (Global.BunldID > PlayerData.Instance.SbunldCode)
            {
                AddNumBtn.gameObject.SetActive(false);
            }
            else
            {
                AddNumBtn.gameObject.SetActive(true);
            }
        }

        TalveTroManager.instance.currentPanel = TalveTroManager.CurentPanel.Turntable;

        // Preloads an iOS ad on entry; Android instead loads when the add-spins panel is opened.
        if (!Global.isTurntableLoadAds && Application.platform == RuntimePlatform.IPhonePlayer && PlayerData.Instance.remainAdsTime > 0)
        {
            LoadRewardADS();
        }
    }
    /// <summary>
    ///  开始抽取按钮
    /// </summary>
    public void OnStartBtnClick()
    {
        StartLuckyWheel SLW = new StartLuckyWheel();
        string sendString = JsonMapper.ToJson(SLW);
        WSManager.instance.Send(sendString);
        // Disabled at once so the request is not sent twice; the tween's completion re-enables it.
        StartButton.interactable = false;

        Umeng.Analytics.Event("shsj_turntable_start");
    }
    /// <summary>
    /// 增加抽取次数按钮
    /// </summary>
    public void OnAddNumBtnClick()
    {
        // With no ad views left, a tip is shown and neither the panel nor an ad load happens.
        if (PlayerData.Instance.remainAdsTime < 1)
        {
            PanelMgr.instance.OpenPanel<ShowTips>("", "今日增加转盘次数已用完，明天再来吧");
            return;
        }
        // A value of "0" skips the cooldown check. Otherwise the stored end time is parsed and the
        // absolute gap to now, in whole seconds, must reach 15. Example: 9 seconds elapsed gives
        // parameter 9, so the tip asks for 6 more seconds.
        if (Global.turntableADSEndTime == "0")
        {
            AdsPanel.gameObject.SetActive(true);
            AdsTimes.text = "每天晚上8点整重置视频次数(剩余" + PlayerData.Instance.remainAdsTime + "次)";
            if (Application.platform == RuntimePlatform.Android && !Global.isTurntableLoadAds && PlayerData.Instance.remainAdsTime > 0)
            {
                LoadRewardADS();
            }
        }
        else
        {
            DateTime dt = DateTime.Now;
            TimeSpan ts = dt.Subtract(DateTime.Parse(Global.turntableADSEndTime)).Duration();
            int parameter = (int)ts.TotalSeconds;
            if (parameter < 15)
            {
                PanelMgr.instance.OpenPanel<ShowTips>("", "增加转盘次数不要这么频繁哦！\n休息" + (15 - parameter) + "秒后再看吧");
                return;
            }
            else
            {

                AdsPanel.gameObject.SetActive(true);
                AdsTimes.text = "每天晚上8点整重置视频次数(剩余" + PlayerData.Instance.remainAdsTime + "次)";

                if (Application.platform == RuntimePlatform.Android && !Global.isTurntableLoadAds && PlayerData.Instance.remainAdsTime > 0)
                {
                    LoadRewardADS();
                }
            }
        }
        Umeng.Analytics.Event("shsj_turntable_add");

    }

    /// <summary>
    /// 加载广告
    /// </summary>
    public void LoadRewardADS()
    {
        Umeng.Analytics.Event("turntable_loadAds");
        // The ad ID depends on both the server mode and the platform. On any platform other than
        // Android or iPhone nothing is loaded, but the flag below is still set.
        if (WSManager.instance.isLocalServer)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                SDKManager._instance.LoadRewardAd("<TURNTABLE_AD_ID_TEST_ANDROID>", PlayerData.Instance.UID.ToString(), "t幸运轮盘", "android");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SDKManager._instance.LoadRewardAd("<TURNTABLE_AD_ID_IOS>", PlayerData.Instance.UID.ToString(), "幸运轮盘", "ios");
            }
        }
        else
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                SDKManager._instance.LoadRewardAd("<TURNTABLE_AD_ID_ANDROID>", PlayerData.Instance.UID.ToString(), "幸运轮盘", "android");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SDKManager._instance.LoadRewardAd("<TURNTABLE_AD_ID_IOS>", PlayerData.Instance.UID.ToString(), "幸运轮盘", "ios");
            }
        }
        // Keeps later calls from reloading until OnLookAdsBtnClick clears the flag when the ad is
        // shown.
        Global.isTurntableLoadAds = true;
    }
    /// <summary>
    /// 观看增加次数广告按钮
    /// </summary>
    public void OnLookAdsBtnClick()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Tags the pending reward as Roulette in SDKManager before the ad plays. The load flag
            // is also cleared so the next opening of the panel loads a new ad.
            SDKManager._instance.rewardenum = SDKManager.RewardEnum.Roulette;
            Global.isTurntableLoadAds = false;
            Umeng.Analytics.Event("turntable_showAds");
            SDKManager._instance.ShowRewardAd();
        }
    }
    IEnumerator LookRewardADS()
    {
        yield return new WaitForSeconds(0.5f);
        AdsPanel.gameObject.SetActive(false);
        SDKManager._instance.ShowRewardAd();
    }
    /// <summary>
    /// 关闭观看广告界面按钮
    /// </summary>
    public void OnCloseAdsPanelBtnClick()
    {
        AdsPanel.gameObject.SetActive(false);
        DoubleAdsTrans.gameObject.SetActive(false);
        // On Android or the Windows editor, only the HuaWei channel compares build numbers; every
        // other channel shows the button. On other platforms the build comparison always applies.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Global.appchannel == AppChannel.HuaWei)
            {
                if (Global.BunldID > PlayerData.Instance.SbunldCode)
                {
                    AddNumBtn.gameObject.SetActive(false);
                }
                else
                {
                    AddNumBtn.gameObject.SetActive(true);
                }
            }
            else
            {
                AddNumBtn.gameObject.SetActive(true);
            }
        }
        else
        {

            if (Global.BunldID > PlayerData.Instance.SbunldCode)
            {
                AddNumBtn.gameObject.SetActive(false);
            }
            else
            {
                AddNumBtn.gameObject.SetActive(true);
            }

        }

        if (Application.platform == RuntimePlatform.IPhonePlayer && !Global.isTurntableLoadAds && PlayerData.Instance.remainAdsTime > 0)
        {
            LoadRewardADS();
        }
        // Refreshes the spin count and button state, since watching an ad may have changed
        // TurntableNum.
        UpdatePlayerInfo();
    }

    /// <summary>
    /// 幸运轮盘转动后的结果判断
    /// </summary>
    /// <param name="ID"></param>
    private void UpdateWheelResult(int ID)
    {
        // Only one spin can run at a time; a call while a tween is active does nothing.
        if (_isPause)
        {
            _isPause = false;
            turntableTran.rotation = new Quaternion(0, 0, 0, 0);

            float eulerAngle = 0.0f;
            int type = PlayerData.Instance.GetLuckyWheelInfoFromID(ID).GoodsType;
            // Each GoodsType takes a 45-degree slice, and the extra 22.5 lands on the slice's
            // center. Example: type 3 gives 10 × 360 + 2 × 45 + 22.5 = 3712.5 degrees.
            eulerAngle = _cyclesNum * 360 + (type - 1) * 45 + 22.5f;
            // FastBeyond360 keeps the full 3600 degrees of turns instead of taking the shortest
            // path, and OutQuad slows the wheel as it ends.
            turntableTran.DORotate(new Vector3(0, 0, eulerAngle), _duration, RotateMode.FastBeyond360).SetEase(Ease.OutQuad).OnComplete(() =>
            {

                _isPause = true;//幸运轮盘重新上锁
                int type1 = PlayerData.Instance.GetLuckyWheelInfoFromID(ID).GoodsType;
                // Types 1 to 3 show Count items. Type 4 shows SuiJiMoney × Count, so "0.3" with
                // Count 2 shows 0.6. Type 6 shows 5 × Count, and type 7 shows 3 × Count.
                if (type1 == 3 || type1 == 1 || type1 == 2)
                {
                    PanelMgr.instance.OpenPanel<Tips>("", "恭喜您获得了" + Count + "个\n" + PlayerData.Instance.GetLuckyWheelInfoFromID(ID).GoodsName);
                }
                else if (type1 == 4)
                {
                    PanelMgr.instance.OpenPanel<Tips>("", "恭喜您获得了\n随机红包" + (float.Parse(SuiJiMoney) * Count) + "元");
                }
                else if (type1 == 8)
                {
                    // Type 8 opens the double panel after loading a separate ad, chosen by server
                    // mode and platform as in LoadRewardADS.
                    if (WSManager.instance.isLocalServer)
                    {
                        if (UnityEngine.Application.platform == RuntimePlatform.Android)
                        {
                            SDKManager._instance.LoadRewardAd("<DOUBLE_AD_ID_TEST_ANDROID>", PlayerData.Instance.UID.ToString(), "t转盘翻5倍", "android");
                        }
                        else if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            SDKManager._instance.LoadRewardAd("<DOUBLE_AD_ID_IOS>", PlayerData.Instance.UID.ToString(), "转盘翻5倍", "ios");
                        }
                    }
                    else
                    {
                        if (UnityEngine.Application.platform == RuntimePlatform.Android)
                        {
                            SDKManager._instance.LoadRewardAd("<DOUBLE_AD_ID_ANDROID>", PlayerData.Instance.UID.ToString(), "转盘翻5倍", "android");
                        }
                        else if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            SDKManager._instance.LoadRewardAd("<DOUBLE_AD_ID_IOS>", PlayerData.Instance.UID.ToString(), "转盘翻5倍", "ios");
                        }
                    }
                    DoubleAdsTrans.gameObject.SetActive(true);
                }
                else if (type1 == 5)
                {
                    PanelMgr.instance.OpenPanel<Tips>("", "恭喜您获得了\n红包" + Count + "元");
                }
                else if (type1 == 6)
                {
                    PanelMgr.instance.OpenPanel<Tips>("", "恭喜您获得了\n红包" + 5 * Count + "元");
                }
                else if (type1 == 7)
                {
                    PanelMgr.instance.OpenPanel<Tips>("", "恭喜您获得了\n驯养次数x" + 3 * Count);
                }
                // Runs for every prize type, so the start button re-enables even when the type
                // matches none of the branches.
                StartButton.interactable = true;
                return;
            });
        }
    }

    private void OnDoubleAdsClick()
    {
        // Shows whatever ad SDKManager has loaded, which is the double ad requested when a type 8
        // prize landed.
        SDKManager._instance.ShowRewardAd();

    }

    /// <summary>
    ///关闭转盘翻倍按钮
    /// </summary>
    public void OnCloseDoubleAdsClick()
    {
        DoubleAdsTrans.gameObject.SetActive(false);    
        // After the double panel is dismissed, the add-spins ad is loaded again, and the load flag
        // is set.
        LoadRewardADS();
    }



    public void UpdatePlayerInfo()
    {
        wheelNum.text = PlayerData.Instance.TurntableNum.ToString();
        // The button is disabled when no spins remain or a spin is still running. Example: the
        // StartLuckyWheel reply calls this after _isPause went false, so the button stays off
        // until the tween finishes.
        if (PlayerData.Instance.TurntableNum < 1 || !_isPause)
        {
            StartButton.interactable = false;
        }
        else
        {
            StartButton.interactable = true;
        }

    }

    /// <summary>
    /// 更新转盘中的物品
    /// </summary>
    /// <param name="data"></param>
    private void UpdateWheelInfo(ClientLuckyWheelConfig data)
    {
        // Slots are found by the child name "item" plus GoodsType, so each type maps to one fixed
        // slot on the wheel.
        Transform itemTrans = turntableTran.Find("item" + data.GoodsType);
        if (data.GoodsType == 3)
        {
            itemTrans.Find("Text").GetComponent<Text>().text = "随机碎片";
            itemTrans.GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/3001001", typeof(Sprite)) as Sprite;
        }
        else if (data.GoodsType == 8)
        {
            itemTrans.Find("Text").GetComponent<Text>().text = "宝箱X5";
            itemTrans.GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + data.GoodsID, typeof(Sprite)) as Sprite;
        }
        else
        {
            itemTrans.Find("Text").GetComponent<Text>().text = data.GoodsName;
            itemTrans.GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + data.GoodsID, typeof(Sprite)) as Sprite;
        }
    }

    private void OnCloseBtnClick()
    {
        // Hands the current-panel marker back to AR before the panel closes.
        TalveTroManager.instance.currentPanel = TalveTroManager.CurentPanel.AR;
        Close();
    }

    public override void OnClosed()
    {
        base.OnClosed();
        
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;

    }
    /// <summary>
    /// Removing first keeps the handler from being attached twice. Removing a handler that is not
    /// attached does nothing for a C# event.
    /// </summary>
    public void ReconnectAddListener() 
    {
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
    
    }
    private void OnServerMessage(WebSocket ws, string msg)
    {
        var result = JsonMapper.ToObject(msg);
        // The explicit bool cast is LitJson's conversion and needs a Result key that holds a
        // boolean.
        if (result != null && (bool)result["Result"])
        {
            if (result["Whom"].ToString() == "GetLuckyWheelConfig")
            {
                JsonData configs = result["Configs"];
                if (configs.IsArray)
                {
                    // An empty config array leaves the existing LuckyWheelConfigList in place; a
                    // non-empty one replaces it entirely.
                    if (configs.Count < 1)
                    {
                        return;
                    }
                    PlayerData.Instance.LuckyWheelConfigList = new List<ClientLuckyWheelConfig>();
                    for (int i = 0; i < configs.Count; i++)
                    {
                        ClientLuckyWheelConfig wheel = ResolveMsgTools.Instance.ResolveLuckyWheelConfig(configs[i]);
                        PlayerData.Instance.LuckyWheelConfigList.Add(wheel);
                        UpdateWheelInfo(wheel);

                    }
                }
            }
            else if (result["Whom"].ToString() == "StartLuckyWheel")
            {
                int luckyWheelID = (int)result["LuckyWheelID"];
                Count = (int)result["Count"];
                // Money is read only for type 4, the one prize whose tip uses SuiJiMoney.
                if (PlayerData.Instance.GetLuckyWheelInfoFromID(luckyWheelID).GoodsType == 4)
                {
                    SuiJiMoney = result["Money"].ToString();
                }
                UpdateWheelResult(luckyWheelID);
                // Requests fresh player info so TurntableNum can update; UpdatePlayerInfo then
                // runs with the current, possibly stale, value.
                WSManager.instance.GetPlayerInfoMsg();
                UpdatePlayerInfo();
                Umeng.Analytics.Event("shsj_turntable_OK");
            }
        }
    }

}
