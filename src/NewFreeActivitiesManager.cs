/*
 * Runs a new-player free-goods panel: it asks the server for the free-goods list over the shared
 * WebSocket, builds one grid item per entry, and turns a buy click into a confirm dialog and then
 * a shopping request. Start subscribes OnServerMessage and OnClosed unsubscribes it, and every
 * reply is routed by its "Whom" string. The item the player last clicked is kept in freeGoodsInfo,
 * and the server replies are handled against it. A second path asks the server for an invite URL
 * and then shows a panel of share buttons that pass that URL to SDKManager.Share.
 */
using BestHTTP.WebSocket;
using DTKPlugin;
using LitJson;
using QRCode;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NewFreeActivitiesManager : PanelBase
{
    /// <summary>
    /// Assigned in Start, so it stays null until the panel has been shown and its first frame has
    /// run.
    /// </summary>
    public static NewFreeActivitiesManager instance;

    private Button BackBtn;//返回按钮

    private Transform vparentTran;//Parent的父级
    //预购商品*********
    private Transform vParent;//竖直滚动的父级
    private Transform goodsParent;
    private ScrollRect goodsViewRect;
    /// <summary>
    /// Running total of items laid out; every layout size in AddFreeSingleItem is a multiple of it.
    /// </summary>
    private int goodstjCount;
    private GameObject GoodsItem;//每个商品的预购件

    /// <summary>
    /// Set only by OnGoodsToBuyClick; later server replies and the confirm dialogs all act on this
    /// item.
    /// </summary>
    private FreeShoppingConfig freeGoodsInfo;//免单商品的信息
    //***********************        
    private Button ShareButton;
    private Transform ShareTran;
    private Button wechatBtn;
    private Button wechatMomentBtn;
    private Button ShareTranBtn;


    /// <summary>
    /// Filled from the "GetActivityUrlOfInvite" reply, so the share buttons only have a URL after
    /// that reply arrives.
    /// </summary>
    private string shareUrl;//分享链接
    private Transform pddAppTran;//pdd相关的弹窗
    private Button AppOKBtn;
    private Button AppCancelBtn;

    private Transform NewBuyTran;
    private Button NewBuyOkBtn;
    private Button NewBuyCancelBtn;

    private Button RulesBtn;

    /// <summary>
    /// Only records which prefab to load and which layer to use; the scene lookups happen in
    /// OnShowing, once the skin exists.
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/goodgruide/FirstZeroGoodsPanel";
        layer = PanelLayer.Panel;
    }
    /// <summary>
    /// Finds child objects by fixed hierarchy paths and wires their buttons; a renamed prefab child
    /// would make Find return null here.
    /// </summary>
    public override void  OnShowing()
    {
        base.OnShowing();
        Transform skinTrans = skin.transform;
        BackBtn = skinTrans.Find("TOPImage/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);

        RulesBtn = skinTrans.Find("TOPImage/Rules").GetComponent<Button>();
        RulesBtn.onClick.AddListener(OnRulesBtnClick);
        //预购商品起位置
        vparentTran = skinTrans.Find("Scroll View");
        vParent = skinTrans.Find("Scroll View/Viewport/Content");
        // The goods grid is a nested scroll view inside the outer content, so these paths are
        // relative to vParent.
        goodsParent = vParent.Find("Scroll View/Viewport/Content");
        goodsViewRect = vParent.Find("Scroll View").GetComponent<ScrollRect>();
        GoodsItem = Resources.Load("Prefabs/goodgruide/NewPlayerGiftGoodItem", typeof(GameObject)) as GameObject;

        ShareButton = skinTrans.Find("Bottom/ShareButton").GetComponent<Button>();
        ShareButton.onClick.AddListener(OnShareBtnClick);
        ShareTran = skinTrans.Find("SelectSharePanel");
        ShareTranBtn = ShareTran.GetComponent<Button>();
        ShareTranBtn.onClick.AddListener(OnCloseSharePanelClick);
        wechatBtn = ShareTran.Find("WechatButton").GetComponent<Button>();
        wechatBtn.onClick.AddListener(OnWechatBtnClick);
        wechatMomentBtn = ShareTran.Find("WechatmomentButton").GetComponent<Button>();
        wechatMomentBtn.onClick.AddListener(OnWechatMomentBtnClick);

        pddAppTran = skinTrans.Find("IsOpenAppPanel");
        AppOKBtn = pddAppTran.Find("Image/OKButton").GetComponent<Button>();
        AppOKBtn.onClick.AddListener(OnAppOKBtnClick);
        AppCancelBtn = pddAppTran.Find("Image/CloseButton").GetComponent<Button>();
        AppCancelBtn.onClick.AddListener(OnAppCancelClick);

        NewBuyTran = skinTrans.Find("IsBuyThisPanel");
        NewBuyOkBtn = NewBuyTran.Find("Image/OKButton").GetComponent<Button>();
        NewBuyOkBtn.onClick.AddListener(OnNewBuyOkClick);
        NewBuyCancelBtn = NewBuyTran.Find("Image/CloseButton").GetComponent<Button>();
        NewBuyCancelBtn.onClick.AddListener(OnNewBuyCancelClick);
    }
    /// <summary>
    /// Depends on OnShowing having already filled vparentTran. Marking this panel as current and
    /// setting cuttentSignID to 2 are both undone by OnBackBtnClick.
    /// </summary>
    void Start()
    {
        instance = this;
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        Global.currentPanel = "FirstZeroGoodsPanel";
        PlayerData.Instance.cuttentSignID = 2;
        SDKManager._instance.SetCancesScrosHeight(vparentTran, 190, 0);
        // The list request is sent only after OnServerMessage is subscribed on the line above, so
        // the reply cannot be missed.
        GetFreeGoodsList();

        Umeng.Analytics.Event("newfreegood_enter");
    }
    void Update()
    {
        // Escape only goes back while Global.currentPanel still holds the name set in Start, so a
        // panel opened on top that changes it blocks this handler.
        if (Global.currentPanel == "FirstZeroGoodsPanel")
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackBtnClick();
            }
        }

    }

    //拼多多app打开确认
    private void OnAppOKBtnClick()
    {
        PlayerPrefs.SetString("openpdd" + PlayerData.Instance.UID, "0");
        pddAppTran.gameObject.SetActive(false);
        SDKManager._instance.jdzhuanlianType = JDZhuanLianType.newfreeGoods;
        string pid = "PDD_PID_PLACEHOLDER";
        // The pid depends only on whether WSManager is pointed at the local server.
        if (WSManager.instance.isLocalServer)
        {
            pid = "PDD_TEST_PID_PLACEHOLDER";
        }
        else
        {
            pid = "PDD_PID_PLACEHOLDER";
        }
        SDKManager._instance.PinDuoDuoPromotionUrl(freeGoodsInfo.GoodsID, PlayerData.Instance.UID, "", pid);

    }
    private void OnAppCancelClick()
    {
        pddAppTran.gameObject.SetActive(false);
    }
    //百分百返利新手免费领取的规则
    private void OnRulesBtnClick()
    {
        PanelMgr.instance.OpenPanel<NewPlayerFreeRulesManager>("");
    }
    //获得新手签到任务的任务状态
    public void GetSignTaskInfos()
    {
        GetDailyTaskInfo req = new GetDailyTaskInfo();
        WSManager.instance.Send(JsonMapper.ToJson(req));
    }
    /// <summary>
    /// Copies a DailyTask into SDKManager's shared sign-task record; HasFinished 0 gives HasDone
    /// false, and any other value gives true.
    /// </summary>
    public void UpdateSignTaskInfo(DailyTask data)
    {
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
    }
    //获得免单商品
    private void GetFreeGoodsList()
    {
        GetFreeShoppingConfig req = new GetFreeShoppingConfig();
        WSManager.instance.Send(JsonMapper.ToJson(req));
    }
    //返回
    private void OnBackBtnClick()
    {
        // Restores cuttentSignID to 1, reversing the 2 set in Start, before the panel closes.
        PlayerData.Instance.cuttentSignID = 1;
        Close();
    }
    public override void OnClosed()
    {
        base.OnClosed();
        // Pairs with the subscription in Start, so replies stop reaching this closed panel.
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }
    //分享===领取赠品
    private void OnShareBtnClick()
    {
        GetActivityUrlOfInvite req = new GetActivityUrlOfInvite();
        WSManager.instance.Send(JsonMapper.ToJson(req));

    }
    private void OnCloseSharePanelClick()
    {
        ShareTran.gameObject.SetActive(false);
    }
    private void OnWechatBtnClick()
    {
        string shareImg = "https://cdn.example/app/Hall/tanchuang/jd_miandan_share_icon.png";
        string shareTit = string.Format("山海世界百万新人补贴，每人都可领取0元商品！");
        // The first argument picks the share target: 1 here and 2 in the handler below, both with
        // the same URL, title, text and image.
        SDKManager._instance.Share(1, this.shareUrl, shareTit, "我已经领到了，新人免费领0元商品！", shareImg);
        ShareTran.gameObject.SetActive(false);

        Umeng.Analytics.Event("newfreegood_share_wx");
    }
    private void OnWechatMomentBtnClick()
    {
        string shareImg = "https://cdn.example/app/Hall/tanchuang/jd_miandan_share_icon.png";
        string shareTit = string.Format("山海世界百万新人补贴，每人都可领取0元商品！");
        SDKManager._instance.Share(2, this.shareUrl, shareTit, "我已经领到了，新人免费领0元商品！", shareImg);
        ShareTran.gameObject.SetActive(false);

        Umeng.Analytics.Event("newfreegood_share_wxq");
    }
    //与服务器交互
    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData jd = JsonMapper.ToObject(msg);
        if (jd != null)
        {
            if ((bool)jd["Result"])
            {
                if (jd["Whom"].ToString() == "GetFreeShoppingConfig")
                {

                    JsonData data = jd["Configs"];
                    // The list is replaced on every reply. An empty "Configs" leaves it empty and
                    // skips building items, but the sign-task check below still runs.
                    PlayerData.Instance.NewFreeGoodsList = new List<FreeShoppingConfig>();
                    if (data.Count >= 1)
                    {

                        for (int i = 0; i < data.Count; i++)
                        {
                            FreeShoppingConfig freeGood = ResolveMsgTools.Instance.ResovleFreeShopingConfig(data[i]);
                            PlayerData.Instance.NewFreeGoodsList.Add(freeGood);
                        }
                        AddFreeGoodsItem(PlayerData.Instance.NewFreeGoodsList);
                    }
                    // A follow-up request is sent unless the shared sign-task ID is already 2; its
                    // reply is not handled in this method.
                    if (SDKManager._instance.signtaskInfo.ID != 2)
                    {
                        GetSignTaskInfos();
                    }


                }
                else if (jd["Whom"].ToString() == "RequestFirstShopping")
                {
                    // Branches on the platform of the item last clicked; PlatFormID values outside
                    // 0 to 2 do nothing here apart from the analytics event.
                    switch (freeGoodsInfo.PlatFormID)
                    {
                        case 0:
                            SDKManager._instance.jdzhuanlianType = JDZhuanLianType.newfreeGoods;
                            long positionId = 0;
                            // On the local server a fixed position ID replaces the item's own
                            // PositionID.
                            if (WSManager.instance.isLocalServer)
                            {
                                positionId = 3002783038;
                            }
                            else
                            {
                                positionId = freeGoodsInfo.PositionID;
                            }
                            // The goods URL and chosen position are copied into Global statics
                            // before the promotion request goes out.
                            Global.freeactivityGoodUrl = freeGoodsInfo.GoodsUrl;
                            Global.freeactivityPositionID = positionId;
                            SDKManager._instance.JDPromotionCodeReq(freeGoodsInfo.GoodsUrl, freeGoodsInfo.GoodsCouponUrl, PlayerData.Instance.UID, positionId, "");
                            break;
                        case 1:
                            SDKManager._instance.jdzhuanlianType = JDZhuanLianType.newfreeGoods;
                            // The first-open check is answered per UID by SDKManager. On WebGL the
                            // promotion call is made at once; on other platforms the confirm
                            // dialog is shown and OnAppOKBtnClick makes the call.
                            if (SDKManager._instance.isFirstOPenPDD(PlayerData.Instance.UID))
                            {
                                //小程序打开，授权成功自动跳转
                                if (Application.platform == RuntimePlatform.WebGLPlayer)
                                {

                                    string pid = "PDD_PID_PLACEHOLDER";
                                    if (WSManager.instance.isLocalServer)
                                    {
                                        pid = "PDD_TEST_PID_PLACEHOLDER";
                                    }
                                    else
                                    {
                                        pid = "PDD_PID_PLACEHOLDER";
                                    }
                                    SDKManager._instance.PinDuoDuoPromotionUrl(freeGoodsInfo.GoodsID, PlayerData.Instance.UID, "", pid);
                                }
                                else//app跳转需要确认
                                {
                                    pddAppTran.gameObject.SetActive(true);
                                }


                            }
                            else
                            {
                                string pid = "PDD_PID_PLACEHOLDER";
                                if (WSManager.instance.isLocalServer)
                                {
                                    pid = "PDD_TEST_PID_PLACEHOLDER";
                                }
                                else
                                {
                                    pid = "PDD_PID_PLACEHOLDER";
                                }
                                SDKManager._instance.PinDuoDuoPromotionUrl(freeGoodsInfo.GoodsID, PlayerData.Instance.UID, "", pid);
                            }
                            break;
                        case 2:
                            SDKManager._instance.jdzhuanlianType = JDZhuanLianType.newfreeGoods;
                            // A RelationID of 0 sends the player to the relation login instead of
                            // requesting the privilege link.
                            if (PlayerData.Instance.RelationID == 0)
                            {
                                SDKManager._instance.TaoBaoReletionLogin(PlayerData.Instance.UID);
                            }
                            else
                            {
                                string pid = "TAOBAO_PID_PLACEHOLDER";
                                if (WSManager.instance.isLocalServer)
                                {
                                    pid = "TAOBAO_TEST_PID_PLACEHOLDER";
                                }
                                else
                                {
                                    pid = "TAOBAO_PID_PLACEHOLDER";
                                }
                                SDKManager._instance.DTKPrivilegeLink(this.freeGoodsInfo.GoodsID.ToString(), pid, PlayerData.Instance.RelationID.ToString());
                            }

                            break;
                    }

                    Umeng.Analytics.Event("newfreegood_buygood");
                }
                else if (jd["Whom"].ToString() == "RequestNewPlayerShopping")
                {
                    switch (freeGoodsInfo.PlatFormID)
                    {
                        case 0:
                            SDKManager._instance.jdzhuanlianType = JDZhuanLianType.newfreeGoods;
                            break;
                        case 1:
                            SDKManager._instance.jdzhuanlianType = JDZhuanLianType.newfreeGoods;
                            break;
                        case 2:
                            SDKManager._instance.jdzhuanlianType = JDZhuanLianType.newfreeGoods;
                            string couponURL = WWW.UnEscapeURL(jd["GiftCouponUrl"].ToString());
                            SDKManager._instance.OpenTaoBaoApp("", couponURL);
                            WSManager.instance.GetPlayerInfoMsg();
                            break;
                    }

                    Umeng.Analytics.Event("newfreegood_buygood");
                }
                //获得domaikey的分享链接
                else if (jd["Whom"].ToString() == "GetActivityUrlOfInvite")
                {
                    // The URL is unescaped before it is stored, and the share panel opens only
                    // once it is known.
                    shareUrl = WWW.UnEscapeURL(jd["URL"].ToString());
                    ShareTran.gameObject.SetActive(true);

                    Umeng.Analytics.Event("newfreegood_share_start");
                }
            }
            else
            {
                if (!(bool)jd["Result"])
                {
                    if (jd["Whom"].ToString() == "RequestFirstShopping")
                    {
                        PanelMgr.instance.OpenPanel<ShowTips>("", jd["Description"].ToString());
                    }
                }
            }

        }
    }
    //添加免单商品Item
    public void AddFreeGoodsItem(List<FreeShoppingConfig> data)
    {
        goodsParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        // The upper-left start corner and top-left pivot make the grid fill downward from its top
        // edge.
        goodsParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        // The child count is read once before the loop. Destroy only takes effect at the end of
        // the frame, so GetChild(i) still finds every old child during the loop.
        int childCount = goodsParent.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                Destroy(goodsParent.GetChild(i).gameObject);
            }
        }
        AddFreeSingleItem(data);
        goodsViewRect.verticalNormalizedPosition = 1;
    }
    /// <summary>
    /// Sizes the layout from the running count. With 3 items the outer content is 1790 + 390×3 =
    /// 2960 tall, the grid 1170 tall at y = −(585 + 415) = −1000, and Tips at −(1170 + 515) =
    /// −1685. The integer division in the grid offset drops the half unit for odd counts.
    /// </summary>
    public void AddFreeSingleItem(List<FreeShoppingConfig> data)
    {
        // += adds to earlier totals, so calling this twice with 3 items each lays out space for 6.
        goodstjCount += data.Count;
        vParent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1790 + 390 * goodstjCount);
        goodsViewRect.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 390 * goodstjCount);
        goodsViewRect.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(390 * goodstjCount / 2 + 415));
        goodsViewRect.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 390 * goodstjCount);
        vParent.Find("Tips").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(390 * goodstjCount + 515));
        // With an empty list the sizes are still applied, so the area shrinks to the empty layout
        // (content 1790 tall, Tips at −515) before returning.
        if (data.Count < 1)
        {
            return;
        }

        for (int i = 0; i < data.Count; i++)
        {
            GameObject item = Instantiate(GoodsItem, goodsParent);
            item.name = GoodsItem.name + i;
            UpdateGoodsItem(item, i, data[i]);
        }
    }
    /// <summary>
    /// Fills one prefab instance from a config. The coupon badge is hidden when the coupon price is
    /// 0, and the shown price is the coupon price plus the goods price.
    /// </summary>
    private void UpdateGoodsItem(GameObject item, int i, FreeShoppingConfig data)
    {
        SDKManager._instance.SetHeadImg(data.GoodsImageUrl, item.transform.Find("GoodImg").GetComponent<Image>());
        item.transform.Find("Name").GetComponent<Text>().text = data.GoodsName;
        Global.OnTextChange(item.transform.Find("Name").GetComponent<Text>());
        item.transform.Find("Commission/Text").GetComponent<Text>().text = "新人红包：¥" + data.GoodsPrice;
        if (data.GoodsCouponPrice == 0)
        {
            item.transform.Find("Coupon").gameObject.SetActive(false);
        }
        else
        {
            item.transform.Find("Coupon").gameObject.SetActive(true);
            item.transform.Find("Coupon/Text").GetComponent<Text>().text = "券：" + data.GoodsCouponPrice.ToString();
        }

        item.transform.Find("Price").GetComponent<Text>().text = "¥" + (data.GoodsCouponPrice + data.GoodsPrice).ToString();
        // The strike line under the price is 16 units per character of the summed price text,
        // without the currency sign; a sum that prints as "25" gives a width of 32.
        item.transform.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(16 * ((data.GoodsCouponPrice + data.GoodsPrice).ToString()).Length, 2);
        // Sets the shop label text per PlatFormID; any other ID leaves the prefab's text as it is.
        switch (data.PlatFormID)
        {
            case 0:
                item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "京东";
                break;
            case 1:
                item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "拼多多";
                break;
            case 2:
                item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "淘宝";
                break;
            case 3:
                item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "自营";
                break;
        }
        item.transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(
            delegate ()
            {
                // The delegate captures this item's config, so each button buys its own entry.
                OnGoodsToBuyClick(data);
            });
    }

    //点击预购件的购买
    private void OnGoodsToBuyClick(FreeShoppingConfig data)
    {
        this.freeGoodsInfo = data;
        switch (this.freeGoodsInfo.PlatFormID)
        {
            case 0:
                NewBuyTran.gameObject.SetActive(true);
                break;
            case 1:
                NewBuyTran.gameObject.SetActive(true);
                break;
            case 2:
                if (PlayerData.Instance.RelationID == 0)
                {
                    SDKManager._instance.TaoBaoReletionLogin(PlayerData.Instance.UID);
                }
                else
                {
                    NewBuyTran.gameObject.SetActive(true);
                }
                break;
        }


    }

    private void OnNewBuyOkClick()
    {
        // Sends only the ID of the selected config; the reply is handled in the
        // "RequestNewPlayerShopping" branch of OnServerMessage.
        RequestNewPlayerShopping req = new RequestNewPlayerShopping();
        req.ID = freeGoodsInfo.ID;
        WSManager.instance.Send(JsonMapper.ToJson(req));
        NewBuyTran.gameObject.SetActive(false);
    }

    private void OnNewBuyCancelClick()
    {
        NewBuyTran.gameObject.SetActive(false);
    }
}
