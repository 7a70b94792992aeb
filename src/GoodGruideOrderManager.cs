/*
 * Shows the player's order reward totals and opens the order-list, rules and profit-detail panels.
 * Init sets the prefab path and layer. OnShowing then looks up child objects in the loaded skin
 * and wires the button listeners. Start subscribes to the shared WebSocket's OnMessage and sends a
 * GetRewardInfo request, and OnServerMessage writes the reply into the ProfitPanel texts. OnClosed
 * removes the handler again. EnterTalveTroScene sends three config requests, picks the next scene
 * name by platform and mode, and loads the loading scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;
using DG.Tweening;
using QRCode;
using BestHTTP.WebSocket;
using UnityEngine.Events;
public class GoodGruideOrderManager : PanelBase
{
    /// <summary>
    /// Assigned in Start, so it refers to the most recently started instance of this panel.
    /// </summary>
    public static GoodGruideOrderManager instance;
    Transform MenuParent;
    Button HomeBtn;
    Button GoodsOrdersBtn;
    Image playerInfoHeadImg;
    Text playerNickname;
    Text GradeInfoText;
    Image GradeImg;
    Button MyOrdersBtn;
    Button TribeOrderBtn;
    Button TribePDDOrderBtn;
    Button TribeTBOrderBtn;
    Transform DetailTran;
    Button CheckDetailBtn;
    Button RulesBtn;
    Button SHSJBtn;
    /// <summary>
    /// Overwritten with the parsed EstimateRewardMoney value on each successful GetRewardInfo
    /// reply.
    /// </summary>
    public float ProfitSum;
    Button BackBtn;
    public override void Init(params object[] args)
    {
        base.Init(args);

        // These two fields are set in Init, before the skin is created from skinPath.
        skinPath = "Prefabs/goodgruide/GoodsOrdersCenterPanel";
        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();

        // All lookups below use paths relative to the skin root. If a child is missing, Find
        // returns null and the chained GetComponent throws a NullReferenceException.
        Transform skinTran = skin.transform;
    
        MenuParent = skinTran.Find("MenuControlObject/MenuBottomObject");
        GradeInfoText = skinTran.Find("PlayerInfoObject/GradeInfo").GetComponent<Text>();
        GradeImg = GradeInfoText.transform.Find("Image").GetComponent<Image>();

        MyOrdersBtn = skinTran.Find("OtherPanel/MyOrders").GetComponent<Button>();
        MyOrdersBtn.onClick.AddListener(OnMyOrderBtnClick);

        TribeOrderBtn = skinTran.Find("OtherPanel/TribeJDOrder").GetComponent<Button>();
        TribeOrderBtn.onClick.AddListener(OnTribeBtnClick);

        TribePDDOrderBtn = skinTran.Find("OtherPanel/TribePDDOrder").GetComponent<Button>();
        TribePDDOrderBtn.onClick.AddListener(OnTribePDDBtnClick);

        TribeTBOrderBtn = skinTran.Find("OtherPanel/TribeTBOrder").GetComponent<Button>();
        TribeTBOrderBtn.onClick.AddListener(OnTribeTBBtnClick);

        // DetailTran is kept as a field because OnServerMessage later finds its text children by
        // name.
        DetailTran = skinTran.Find("ProfitPanel");
        CheckDetailBtn = DetailTran.Find("Details").GetComponent<Button>();
        CheckDetailBtn.onClick.AddListener(OnCheckDetailInfoBtnClick);

        RulesBtn = skinTran.Find("OtherPanel/SHHelp").GetComponent<Button>();
        RulesBtn.onClick.AddListener(OnRulesBtnClick);

        BackBtn = skinTran.Find("Top/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackToHomeClick);
    }

    private void Start()
    {
        instance = this;

        // The handler receives every socket message, not only replies to this panel. That is why
        // OnServerMessage filters on the Whom field.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        UpdatePlayerDataInfo();
        Umeng.Analytics.Event("shhw_open_ordercenter");
    }
    
    void UpdatePlayerDataInfo()
    {
        GetRewardInfo getRewardInfo = new GetRewardInfo();
        // The reply arrives asynchronously through OnServerMessage, not as a return value.
        WSManager.instance.Send(JsonMapper.ToJson(getRewardInfo));
    }

    private void OnRulesBtnClick()
    {
        PanelMgr.instance.OpenPanel<JDGuideRulesManager>();
    }

    private void OnGoodsOrdersClick()
    {
        // Returns early when the mode is already persen, so the panel is not reopened on top of
        // itself.
        if (Global.goodmenutype == GoodMenuType.persen)
        {
            return;
        }
        Global.goodmenutype = GoodMenuType.persen;
        PanelMgr.instance.OpenPanel<GoodGruideOrderManager>();
    }

    private void OnBackToHomeClick()
    {
        Close();
    }

    private void OnGoodsMainClick()
    {
        if (Global.goodmenutype == GoodMenuType.home)
        {
            return;
        }
        // The panel closes before the mode changes to home.
        Close();
        Global.goodmenutype = GoodMenuType.home;
        UpdateBottomMenuStatic();

    }



    private void OnMyOrderBtnClick()
    {
        PanelMgr.instance.OpenPanel<MyGoodsOrderManager>();
    }

    private void OnTribeBtnClick()
    {
        // All three tribe buttons open the same panel. The platform it should use is passed
        // through guidePlatform, which is set before OpenPanel.
        SDKManager._instance.guidePlatform = Guideplatform.jingdong;
        PanelMgr.instance.OpenPanel<TribeGoodsOrderManager>();
    }

    private void OnTribePDDBtnClick()
    {
        SDKManager._instance.guidePlatform = Guideplatform.pinduoduo;
        PanelMgr.instance.OpenPanel<TribeGoodsOrderManager>();
    }

    private void OnTribeTBBtnClick()
    {
        SDKManager._instance.guidePlatform = Guideplatform.taobao;
        PanelMgr.instance.OpenPanel<TribeGoodsOrderManager>();
    }

    private void OnCheckDetailInfoBtnClick()
    {
        PanelMgr.instance.OpenPanel<JDGuideProfitDetailManger>();
        Umeng.Analytics.Event("shhw_check_profit");
    }

    public override void OnClosed()
    {
        base.OnClosed();
        // Unsubscribing here keeps a closed panel from handling socket messages and touching its
        // transforms.
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    public void UpdateBottomMenuStatic()
    {
    }

    void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData data = JsonMapper.ToObject(msg);
        if (data != null)
        {
            // Messages whose Result is false are ignored, as are messages with an unmatched Whom.
            if ((bool)data["Result"] == true)
            {
                switch (data["Whom"].ToString())
                {
                    case "GetRewardInfo":
                        {
                            // These four amounts are shown exactly as the server sends them. Only
                            // the total below is reformatted.
                            DetailTran.Find("SumSettlement").GetComponent<Text>().text = data["ClearedRewardMoney"].ToString();
                            DetailTran.Find("UnsettledSum").GetComponent<Text>().text = data["UnClearedRewardMoney"].ToString();
                            DetailTran.Find("Earnings_Today").GetComponent<Text>().text = data["TodayEstimateRewardMoney"].ToString();
                            DetailTran.Find("Earnings_ThisMonth").GetComponent<Text>().text = data["ThisMonthEstimateRewardMoney"].ToString();

                            // Parses the total and then formats it with two decimals. For example,
                            // "12.5" becomes 12.5f and is displayed as "12.50".
                            ProfitSum = float.Parse(data["EstimateRewardMoney"].ToString());
                            DetailTran.Find("Earnings_Sum").GetComponent<Text>().text = ProfitSum.ToString("0.00");
                        }
                        break;
                }
            }
        }
    }

    #region 跳转山海世界方法
    void OnTalveTroBtnClick()
    {
        
        // On Android and iPhone this only calls CheckLocationPermission and does not call
        // EnterTalveTroScene here. Other platforms enter the scene directly.
        if (Application.platform == RuntimePlatform.Android)
        {
            
            SDKManager._instance.CheckLocationPermission();
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            
            SDKManager._instance.CheckLocationPermission();
        }
        else
        {
            EnterTalveTroScene();
        }
    }

    public void EnterTalveTroScene()
    {
        
        // Nothing is sent and no scene loads while the socket is closed. The user gets a tip
        // instead.
        if (!WSManager.instance.webSocket.IsOpen)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "无法连接服务器，请检查网络后重新启动应用");
            return;
        }
        Umeng.Analytics.Event("homescene_talvetroshijie");
        // The three config requests are sent before the scene change. Their replies go to whatever
        // handlers are subscribed to OnMessage at that time.
        GetDogsConfig getDogsConfig = new GetDogsConfig();
        string jsonStr = JsonMapper.ToJson(getDogsConfig);
        WSManager.instance.Send(jsonStr);

        GetGoodsConfig getGoodsConfig = new GetGoodsConfig();
        string config = JsonMapper.ToJson(getGoodsConfig);
        WSManager.instance.Send(config);

        GetDebrisConfig getDebrisConfig = new GetDebrisConfig();
        string debrisConfig = JsonMapper.ToJson(getDebrisConfig);
        WSManager.instance.Send(debrisConfig);

        UpdateBottomMenuStatic();
        // iOS uses a different Shan scene. Every other mode and platform goes to QuanSheScene or
        // TalveTroScene.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Global.Smode == ScenceMode.Shan)
            {
                Global.nextSceneName = "TalveTroScene";
            }
            else
            {
                Global.nextSceneName = "QuanSheScene";
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Global.Smode == ScenceMode.Shan)
            {
                Global.nextSceneName = "TalveTroScene2";
            }
            else
            {
                Global.nextSceneName = "QuanSheScene";
            }
        }
        else
        {
            if (Global.Smode == ScenceMode.Shan)
            {
                Global.nextSceneName = "TalveTroScene";
            }
            else
            {
                Global.nextSceneName = "QuanSheScene";
            }
        }
        // Both scene names are set before LoadScene, so they are in place when LoadingScene
        // starts. For example, on iPhone in Shan mode nextSceneName is "TalveTroScene2".
        Global.lastSceneName = "HomeScene";
        SceneManager.LoadScene("LoadingScene");

    }
    #endregion

}
