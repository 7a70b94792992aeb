/*
 * Shows the signed-in user's orders for one shopping platform (JD, PDD or TB) and one order-status
 * tab, ten rows at a time. Clicking a platform or status button resets paging, sets the button
 * highlights and sends a first-page request through WSManager. Scrolling past the bottom of the
 * list sends a request for the next page. OnServerMessage parses each reply into the matching
 * PlayerData list. For PDD and TB it builds list rows from the prefab, and for JD it sends a
 * goods-info query for the orders' SkuIDs. The fields offset, isOrderInfo and the two reply
 * counters carry the paging and reply-matching state between these calls.
 */
using BestHTTP.WebSocket;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Panel listing the user's own affiliate orders for the selected guide platform and status.
/// Requests go out over the shared WebSocket and replies arrive in OnServerMessage, matched by
/// their "Whom" field and by the order the requests went out, so a late reply from a previous
/// platform or status is dropped.
/// </summary>
public class MyGoodsOrderManager : PanelBase
{
    /// <summary>
    /// Assigned in Start, so it stays null until the panel has run its first frame.
    /// </summary>
    public static MyGoodsOrderManager instance;
    private static readonly string no_breaking_space = "\u00A0";

    private GoodsOrderCheckStatus checkStatus;   //当前选中的商品推广订单状态

    private Button BackBtn;
    private Button AllBtn; //全部
    private Button PaidBtn;//已付款
    private Button CompletedBtn; //已完成
    private Button SettledBtn; //已结算
    private Button invalidBtn; //无效

    /// <summary>
    /// Number of rows already shown for the current platform and status, sent as the Offset of the
    /// next page request. It is reset to 0 on every tab or platform switch, and only the PDD and TB
    /// reply branches advance it.
    /// </summary>
    public int offset;    //偏移量
    private bool isOrderInfo = false;
    /// <summary>
    /// Size of the most recent reply's Infos array, including 0 for an empty reply.
    /// </summary>
    public int orderCount = 0;  //每次获取的订单数量
    private int pendingOrderReplies = 0;  // order requests sent whose replies have not arrived
    private int staleOrderReplies = 0;    // replies still to come that belong to a previous tab
    private Transform orderItemParent;
    private ScrollRect scrollViewRect;
    /// <summary>
    /// Row prefab loaded once in OnShowing and cloned under orderItemParent for every order shown.
    /// </summary>
    private GameObject oderItem;
    /// <summary>
    /// Only records the skin prefab path and the layer; the child lookups happen later, in
    /// OnShowing.
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/goodgruide/MyGuideOrderPanel";
        layer = PanelLayer.Panel;
    }

    /// <summary>
    /// Finds every button and the scroll view by child path under the skin and wires their
    /// listeners. If a path in the prefab is renamed, Find returns null and the GetComponent call
    /// throws. Start reads scrollViewRect and the platform buttons, so this method must run before
    /// Start.
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skin = this.skin.transform;
        BackBtn = skin.Find("TOPImage/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(BackBtnClick);

        AllBtn = skin.Find("SelectList/ALL").GetComponent<Button>();
        AllBtn.onClick.AddListener(OnCheckOrderALLClick);
        PaidBtn = skin.Find("SelectList/Paid").GetComponent<Button>();
        PaidBtn.onClick.AddListener(OnCheckOrderPaidClick);
        CompletedBtn = skin.Find("SelectList/Completed").GetComponent<Button>();
        CompletedBtn.onClick.AddListener(OnCheckOrderCompleteClick);
        SettledBtn = skin.Find("SelectList/Settled").GetComponent<Button>();
        SettledBtn.onClick.AddListener(OnCheckOrderSettledClick);
        invalidBtn = skin.Find("SelectList/invalid").GetComponent<Button>();
        invalidBtn.onClick.AddListener(OnCheckOrderInvalidClick);

        orderItemParent = skin.Find("Scroll View/Viewport/Content");
        scrollViewRect = skin.Find("Scroll View").GetComponent<ScrollRect>();
        scrollViewRect.onValueChanged.AddListener(CheckScrollPos);
        oderItem = Resources.Load("Prefabs/goodgruide/GoodOrderItem", typeof(GameObject)) as GameObject;

        platformJDBtn = skin.Find("TOPImage/Platform/JD").GetComponent<Button>();
        platformJDBtn.onClick.AddListener(OnPlatformJDBtnClick);
        platformPDDBtn = skin.Find("TOPImage/Platform/PDD").GetComponent<Button>();
        platformPDDBtn.onClick.AddListener(OnPlatformPDDBtnClick);
        platformTBBtn = skin.Find("TOPImage/Platform/TB").GetComponent<Button>();
        platformTBBtn.onClick.AddListener(OnPlatformTBBtnClick);
    }

    // Start is called before the first frame update
    void Start()
    {

        // The panel subscribes to the shared socket here and unsubscribes in OnClosed; every
        // message on the socket passes through OnServerMessage while the panel is open.
        instance = this;
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        Global.jdordertype = JDOrderType.my; //商品导购-我的订单

        // Opening the panel always starts on JD with the "all" tab, whatever platform was selected
        // before, so the highlight refresh and the first request below use JD codes.
        SDKManager._instance.guidePlatform = Guideplatform.jingdong; // 默认京东导购平台
        offset = 0;  //偏移量
        isOrderInfo = false;
        checkStatus = GoodsOrderCheckStatus.all;
        Global.isDownloadSkuImg = false;
        SDKManager._instance.SetCancesScrosHeight(scrollViewRect.transform, 370f, 0);
        UpdatePlatformInfos();
        // For JD, status 0 means all orders (the PDD and TB code for all is -2). This first
        // request has start 0, so it also marks any replies still owed to earlier requests as
        // stale.
        GetJDOrderInfos(offset, 0);
        Umeng.Analytics.Event("shhw_myoder");
    }
    // Update is called once per frame
    void Update()
    {
        // The Escape key (the Android back button in Unity) closes the panel the same way the back
        // button does.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackBtnClick();
        }
    }

    private void BackBtnClick()
    {
        Close();
    }

    public override void OnClosed()
    {
        base.OnClosed();
        // Without this unsubscribe, the closed panel would keep handling socket replies and
        // touching destroyed UI objects.
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    /// <summary>
    /// 下滑后刷新订单信息
    /// </summary>
    /// <param name="pos"></param>
    private void CheckScrollPos(Vector2 pos)
    {
        // ScrollRect reports a normalized y of 0 at the bottom, and a negative value while the
        // content is dragged past the bottom. A value below -0.03 therefore means the user pulled
        // up beyond the last row. isOrderInfo gates the request so that a drag sends at most one
        // next-page request until a reply has built new rows.
        if (pos.y < -0.03 && isOrderInfo == true)
        {
            // The status codes below are the same per-platform codes the tab buttons send, with
            // offset as the start position, so the request continues the list the user is viewing.
            switch (SDKManager._instance.guidePlatform)
            {
                case Guideplatform.jingdong:
                    switch (checkStatus)
                    {
                        case GoodsOrderCheckStatus.all:
                            GetJDOrderInfos(offset, 0);  //获取京东订单
                            break;
                        case GoodsOrderCheckStatus.paid:
                            GetJDOrderInfos(offset, 16);  //已付款
                            break;
                        case GoodsOrderCheckStatus.completed:
                            GetJDOrderInfos(offset, 17);  //已完成
                            break;
                        case GoodsOrderCheckStatus.settled:
                            GetJDOrderInfos(offset, 18);  //已结算
                            break;
                        case GoodsOrderCheckStatus.invalid:
                            GetJDOrderInfos(offset, 15);  //无效
                            break;
                    }
                    break;
                case Guideplatform.pinduoduo:
                    switch (checkStatus)
                    {
                        case GoodsOrderCheckStatus.all:
                            GetPDDOrderInfos(offset, -2);  // 获取拼多多订单
                            break;
                        case GoodsOrderCheckStatus.paid:
                            GetPDDOrderInfos(offset, 0);  //已付款
                            break;
                        case GoodsOrderCheckStatus.completed:
                            GetPDDOrderInfos(offset, 1);  //已完成
                            break;
                        case GoodsOrderCheckStatus.settled:
                            GetPDDOrderInfos(offset, 2);  //已结算
                            break;
                        case GoodsOrderCheckStatus.invalid:
                            GetPDDOrderInfos(offset, -1);  //无效
                            break;
                    }
                    break;
                case Guideplatform.taobao:
                    switch (checkStatus)
                    {
                        case GoodsOrderCheckStatus.all:
                            GetTBOrderInfos(offset, -2);  // 获取淘宝订单
                            break;
                        case GoodsOrderCheckStatus.paid:
                            GetTBOrderInfos(offset, 0);  //已付款
                            break;
                        case GoodsOrderCheckStatus.completed:
                            GetTBOrderInfos(offset, 1);  //已完成
                            break;
                        case GoodsOrderCheckStatus.settled:
                            GetTBOrderInfos(offset, 2);  //已结算
                            break;
                        case GoodsOrderCheckStatus.invalid:
                            GetTBOrderInfos(offset, -1);  //无效
                            break;
                    }
                    break;
            }
            // The flag is cleared after sending. It becomes true again only when an Add…Single
            // method finishes building rows, which stops repeated onValueChanged events during one
            // drag from sending duplicate pages.
            isOrderInfo = false;
        }
    }

    /// <summary>
    /// 点击京东导购平台
    /// </summary>
    private void OnPlatformJDBtnClick()
    {
        // Clicking the platform already selected does nothing, so the list is not reloaded. A
        // switch always returns to the "all" tab at offset 0 and requests that platform's first
        // page.
        if (SDKManager._instance.guidePlatform == Guideplatform.jingdong) return;
        SDKManager._instance.guidePlatform = Guideplatform.jingdong; // 京东导购平台
        offset = 0;
        checkStatus = GoodsOrderCheckStatus.all;
        UpdatePlatformInfos();
        UpdateCheckStatusInfo();
        GetJDOrderInfos(offset, 0);
    }
    /// <summary>
    /// 点击拼多多导购平台
    /// </summary>
    private void OnPlatformPDDBtnClick()
    {
        if (SDKManager._instance.guidePlatform == Guideplatform.pinduoduo) return;
        SDKManager._instance.guidePlatform = Guideplatform.pinduoduo; // 拼多多导购平台
        offset = 0;
        checkStatus = GoodsOrderCheckStatus.all;
        UpdatePlatformInfos();
        UpdateCheckStatusInfo();
        GetPDDOrderInfos(offset, -2);
    }
    /// <summary>
    /// 点击淘宝导购平台
    /// </summary>
    private void OnPlatformTBBtnClick()
    {
        if (SDKManager._instance.guidePlatform == Guideplatform.taobao) return;
        SDKManager._instance.guidePlatform = Guideplatform.taobao; // 淘宝导购平台
        offset = 0;
        checkStatus = GoodsOrderCheckStatus.all;
        UpdatePlatformInfos();
        UpdateCheckStatusInfo();
        GetTBOrderInfos(offset, -2);
    }

    private Button platformJDBtn;
    private Button platformPDDBtn;
    private Button platformTBBtn;

    /// <summary>
    /// Colours the selected platform's label orange-red (0.91, 0.18, 0) and the other two dark grey
    /// (0.196 each channel). It reads only guidePlatform, so it must be called after that value is
    /// set.
    /// </summary>
    private void UpdatePlatformInfos()
    {
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                platformJDBtn.transform.GetComponent<Text>().color = new Color(0.91f, 0.18f, 0, 1);
                platformPDDBtn.transform.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, 1);
                platformTBBtn.transform.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, 1);
                break;
            case Guideplatform.pinduoduo:
                platformJDBtn.transform.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, 1);
                platformPDDBtn.transform.GetComponent<Text>().color = new Color(0.91f, 0.18f, 0, 1);
                platformTBBtn.transform.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, 1);
                break;
            case Guideplatform.taobao:
                platformJDBtn.transform.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, 1);
                platformPDDBtn.transform.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, 1);
                platformTBBtn.transform.GetComponent<Text>().color = new Color(0.91f, 0.18f, 0, 1);
                break;
        }
    }

    /// <summary>
    /// 获取订单生态数据
    /// </summary>
    /// <param name="start">开始位置</param>
    /// <param name="status">状态 0全部 16已付款 17已完成 18已结算 15无效</param>
    private void GetJDOrderInfos(int start, int status)
    {
        // A start of 0 begins a new list, so every reply still owed at that moment is counted as
        // stale and skipped on arrival. For example, the PDD "all" request is sent (pending 1),
        // then the user taps Paid before its reply arrives: stale becomes 1 and pending 2. The
        // first reply makes pending 1, finds stale 1, sets it to 0 and is dropped; the second
        // reply makes pending 0 and is shown. Next-page requests have a start above 0 and only add
        // to pending.
        if (start == 0) staleOrderReplies = pendingOrderReplies;
        pendingOrderReplies++;
        GetMyOrders getMyOrder = new GetMyOrders();
        getMyOrder.Status = status;
        getMyOrder.Offset = start;
        // The page size is fixed at 10 in all three request methods, and the server's offset moves
        // by the number of rows actually returned.
        getMyOrder.Count = 10;
        string OrderInfos = JsonMapper.ToJson(getMyOrder);
        WSManager.instance.Send(OrderInfos);
    }
    /// <summary>
    /// 获取拼多多订单生态数据
    /// </summary>
    /// <param name="start">开始位置</param>
    /// <param name="status">状态 -2全部 0 已付款 1已完成 2.已结算 -1 无效</param>
    private void GetPDDOrderInfos(int start, int status)
    {
        if (start == 0) staleOrderReplies = pendingOrderReplies;
        pendingOrderReplies++;
        GetMyPDDOrders req = new GetMyPDDOrders();
        req.Status = status;
        req.Offset = start;
        req.Count = 10;
        string json = JsonMapper.ToJson(req);
        WSManager.instance.Send(json);
    }
    /// <summary>
    /// 获取淘宝订单生态数据
    /// </summary>
    /// <param name="start">开始位置</param>
    /// <param name="status">状态 -2全部 0 已付款 1已完成 2.已结算 -1 无效</param>
    private void GetTBOrderInfos(int start, int status)
    {
        if (start == 0) staleOrderReplies = pendingOrderReplies;
        pendingOrderReplies++;
        GetMyTBOrders req = new GetMyTBOrders();
        req.Status = status;
        req.Offset = start;
        req.Count = 10;
        string json = JsonMapper.ToJson(req);
        WSManager.instance.Send(json);
    }

    #region 按钮JD淘宝订单 状态切换
    /// <summary>
    /// 选择全部按钮点击
    /// </summary>
    private void OnCheckOrderALLClick()
    {
        // Each status button returns early when its tab is already selected. Otherwise it resets
        // offset to 0, updates the tab sprites and sends the first page using the code that the
        // current platform uses for that status.
        if (checkStatus == GoodsOrderCheckStatus.all) return;
        checkStatus = GoodsOrderCheckStatus.all;
        offset = 0;
        UpdateCheckStatusInfo();
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                GetJDOrderInfos(offset, 0);  //京东
                break;
            case Guideplatform.pinduoduo:
                GetPDDOrderInfos(offset, -2);
                break;
            case Guideplatform.taobao:
                GetTBOrderInfos(offset, -2);
                break;
        }
    }

    private void OnCheckOrderPaidClick()
    {
        if (checkStatus == GoodsOrderCheckStatus.paid) return;
        checkStatus = GoodsOrderCheckStatus.paid;
        offset = 0;
        UpdateCheckStatusInfo();
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                GetJDOrderInfos(offset, 16);  // 京东已付款
                break;
            case Guideplatform.pinduoduo:
                GetPDDOrderInfos(offset, 0);
                break;
            case Guideplatform.taobao:
                GetTBOrderInfos(offset, 0);
                break;
        }
    }

    private void OnCheckOrderCompleteClick()
    {
        if (checkStatus == GoodsOrderCheckStatus.completed) return;
        checkStatus = GoodsOrderCheckStatus.completed;
        offset = 0;
        UpdateCheckStatusInfo();
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                GetJDOrderInfos(offset, 17);  //京东已完成
                break;
            case Guideplatform.pinduoduo:
                GetPDDOrderInfos(offset, 1);
                break;
            case Guideplatform.taobao:
                GetTBOrderInfos(offset, 1);
                break;
        }
    }

    private void OnCheckOrderSettledClick()
    {
        if (checkStatus == GoodsOrderCheckStatus.settled) return;
        checkStatus = GoodsOrderCheckStatus.settled;
        offset = 0;
        UpdateCheckStatusInfo();
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                GetJDOrderInfos(offset, 18);  //京东已结算
                break;
            case Guideplatform.pinduoduo:
                GetPDDOrderInfos(offset, 2);
                break;
            case Guideplatform.taobao:
                GetTBOrderInfos(offset, 2);
                break;
        }
    }

    private void OnCheckOrderInvalidClick()
    {
        if (checkStatus == GoodsOrderCheckStatus.invalid) return;
        checkStatus = GoodsOrderCheckStatus.invalid;
        offset = 0;
        UpdateCheckStatusInfo();
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                GetJDOrderInfos(offset, 15);  // 京东无效
                break;
            case Guideplatform.pinduoduo:
                GetPDDOrderInfos(offset, -1);  // 无效
                break;
            case Guideplatform.taobao:
                GetTBOrderInfos(offset, -1);  //无效
                break;
        }
    }

    /// <summary>
    /// Loads the "_1" sprite for the selected tab and the "_0" sprite for the other four.
    /// Resources.Load runs on every call, and a sprite missing from Resources gives null, which
    /// leaves that button's Image without a sprite.
    /// </summary>
    public void UpdateCheckStatusInfo()
    {
        switch (checkStatus)
        {
            case GoodsOrderCheckStatus.all:
                AllBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_all_1", typeof(Sprite)) as Sprite;
                PaidBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_paid_0", typeof(Sprite)) as Sprite;
                CompletedBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_completed_0", typeof(Sprite)) as Sprite;
                SettledBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_settled_0", typeof(Sprite)) as Sprite;
                invalidBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_invalid_0", typeof(Sprite)) as Sprite;

                break;
            case GoodsOrderCheckStatus.paid:
                AllBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_all_0", typeof(Sprite)) as Sprite;
                PaidBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_paid_1", typeof(Sprite)) as Sprite;
                CompletedBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_completed_0", typeof(Sprite)) as Sprite;
                SettledBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_settled_0", typeof(Sprite)) as Sprite;
                invalidBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_invalid_0", typeof(Sprite)) as Sprite;
                break;
            case GoodsOrderCheckStatus.completed:
                AllBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_all_0", typeof(Sprite)) as Sprite;
                PaidBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_paid_0", typeof(Sprite)) as Sprite;
                CompletedBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_completed_1", typeof(Sprite)) as Sprite;
                SettledBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_settled_0", typeof(Sprite)) as Sprite;
                invalidBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_invalid_0", typeof(Sprite)) as Sprite;
                break;
            case GoodsOrderCheckStatus.settled:
                AllBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_all_0", typeof(Sprite)) as Sprite;
                PaidBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_paid_0", typeof(Sprite)) as Sprite;
                CompletedBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_completed_0", typeof(Sprite)) as Sprite;
                SettledBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_settled_1", typeof(Sprite)) as Sprite;
                invalidBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_invalid_0", typeof(Sprite)) as Sprite;
                break;
            case GoodsOrderCheckStatus.invalid:
                AllBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_all_0", typeof(Sprite)) as Sprite;
                PaidBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_paid_0", typeof(Sprite)) as Sprite;
                CompletedBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_completed_0", typeof(Sprite)) as Sprite;
                SettledBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_settled_0", typeof(Sprite)) as Sprite;
                invalidBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_invalid_1", typeof(Sprite)) as Sprite;
                break;
        }
    }

    #endregion


    /// <summary>
    /// Handles every message on the shared socket, not only order replies. Messages whose Whom is
    /// not one of the three order requests skip the counters and reach the Result check, but only
    /// the three order Whom values are acted on.
    /// </summary>
    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData json = JsonMapper.ToObject(msg);
        if (json == null)
            return;
        // A message without a Whom key is treated as an empty string, so it never touches the
        // order reply counters.
        string whom = json.Keys.Contains("Whom") ? json["Whom"].ToString() : "";
        if (whom == "GetMyOrders" || whom == "GetMyPDDOrders" || whom == "GetMyTBOrders")
        {
            // Counting a reply off pending before the stale check keeps the two counters
            // consistent, so that stale never exceeds the number of replies still owed.
            if (pendingOrderReplies > 0) pendingOrderReplies--;
            if (staleOrderReplies > 0)
            {
                staleOrderReplies--;
                return;
            }
        }
        // Only replies whose Result is true are shown. A failed order reply still used up its
        // place in the counters above, so the reply sequence stays aligned.
        if ((bool)json["Result"])
        {
            if (json["Whom"].ToString() == "GetMyOrders")
            {
                JsonData returnData = json["Infos"];
                // Each reply replaces the stored list, so the PlayerData list holds only the
                // latest page and not every page loaded so far.
                PlayerData.Instance.JDguideMyOrderList = new List<JDOrderInfo>();
                orderCount = returnData.Count;
                string urls = "";
                List<string> urlList = new List<string>();

                // An empty reply at offset 0 means the tab has no orders: a tip is shown and the
                // old rows are removed. At a later offset it means the end of the list, so the
                // rows already shown stay and isOrderInfo remains false.
                if (returnData.Count < 1)
                {
                    if (offset == 0)
                    {
                        PanelMgr.instance.OpenPanel<ShowTips>("", "还没有订单数据哦！");
                        ClearItem(); //清除子物体
                        return;
                    }
                    else
                    {
                        PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多数据了！");
                        return;
                    }
                }

                // Builds a comma-separated list of distinct SkuIDs for the goods-info query. For
                // example, orders with SkuIDs 5, 7 and 5 give urlList [5, 7] and urls "5,7".
                for (int i = 0; i < returnData.Count; i++)
                {
                    JDOrderInfo order = ResolveMsgTools.Instance.ResovleJDOrderConfig(returnData[i]);
                    PlayerData.Instance.JDguideMyOrderList.Add(order);
                    if(!urlList.Contains(order.SkuID.ToString()))
                    {
                        urlList.Add(order.SkuID.ToString());
                        if (urls == "")
                        {
                            urls = order.SkuID.ToString();
                        }
                        else
                        {
                            urls = urls + "," + order.SkuID.ToString();
                        }
                    }
                }
                // The JD branch builds no rows here and leaves offset unchanged.
                SDKManager._instance.GoodsInfoQuery(urls);
            }
            else if (json["Whom"].ToString() == "GetMyPDDOrders")
            {
                JsonData returnData = json["Infos"];
                PlayerData.Instance.MyPDDOrderList = new List<PDDOrderInfo>();
                orderCount = returnData.Count;
                if (returnData.Count < 1)
                {
                    if (offset == 0)
                    {
                        PanelMgr.instance.OpenPanel<ShowTips>("", "还没有订单数据哦！");
                        ClearItem(); //清除子物体
                        return;
                    }
                    else
                    {
                        PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多数据了！");
                        return;
                    }
                }

                for (int i = 0; i < returnData.Count; i++)
                {
                    PDDOrderInfo order = ResolveMsgTools.Instance.ResovlePDDOrderConfig(returnData[i]);
                    PlayerData.Instance.MyPDDOrderList.Add(order);
                }
                // At offset 0 the list is rebuilt from scratch and scrolled to the top. After
                // that, new rows are appended below the existing ones.
                if (offset == 0)
                {
                    AddPDDOrderItem(PlayerData.Instance.MyPDDOrderList);
                }
                else
                {
                    AddpddOrderSingle(PlayerData.Instance.MyPDDOrderList);
                }
                // Advances by the rows actually received, for example from 10 to 20 after a full
                // page, or from 20 to 23 after a final page of three.
                offset += returnData.Count;
            }
            else if (json["Whom"].ToString() == "GetMyTBOrders")
            {
                JsonData returnData = json["Infos"];
                PlayerData.Instance.MyTBOrderList = new List<TBOrderInfo>();
                orderCount = returnData.Count;
                if (returnData.Count < 1)
                {
                    if (offset == 0)
                    {
                        PanelMgr.instance.OpenPanel<ShowTips>("", "还没有订单数据哦！");
                        ClearItem(); //清除子物体
                        return;
                    }
                    else
                    {
                        PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多数据了！");
                        return;
                    }
                }

                for (int i = 0; i < returnData.Count; i++)
                {
                    TBOrderInfo order = ResolveMsgTools.Instance.ResovleTBOrderConfig(returnData[i]);
                    PlayerData.Instance.MyTBOrderList.Add(order);
                }
                if (offset == 0)
                {
                    AddTBOrderItem(PlayerData.Instance.MyTBOrderList);
                }
                else
                {
                    AddTBOrderSingle(PlayerData.Instance.MyTBOrderList);
                }
                // Same paging step as the PDD branch, for TB orders.
                offset += returnData.Count;
            }
        }
    }

    /// <summary>
    /// 添加订单item
    /// </summary>
    /// <param name="data"></param>
    public void AddPDDOrderItem(List<PDDOrderInfo> data)
    {
        // The top-left start corner and a top pivot of (0, 1) make the grid fill downward from the
        // top. Rows appended later therefore extend the content toward the bottom, where the
        // pull-to-load check looks.
        orderItemParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        orderItemParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        ClearItem();
        AddpddOrderSingle(data);
        // A vertical normalized position of 1 is the top of the scroll view, so a freshly built
        // first page is shown from its first row.
        scrollViewRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// Unlike the TB and JD versions, this method has no empty check, so it sets isOrderInfo even
    /// for an empty list.
    /// </summary>
    public void AddpddOrderSingle(List<PDDOrderInfo> data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            GameObject item = Instantiate(oderItem, orderItemParent);
            // The index restarts at 0 for each page, so appended pages reuse names like
            // "GoodOrderItem0". Rows cannot be told apart by name alone.
            item.name = oderItem.name + i.ToString();
            UpdatePDDOrderItem(item, data[i]);
        }
        isOrderInfo = true;
    }

    /// <summary>
    /// 更新拼多多订单item
    /// </summary>
    /// <param name="item"></param>
    /// <param name="data"></param>
    private void UpdatePDDOrderItem(GameObject item, PDDOrderInfo data)
    {
        // The PDD thumbnail URL is already on the order, so the image is requested straight away.
        // JD rows instead depend on the goodsImageUrls lookup.
        string urls = "";
        urls = data.GoodsThumbnailUrl;
        item.transform.Find("OrderID").GetComponent<Text>().text = "订单号:" + data.OrderID.ToString();
        item.transform.Find("Name").GetComponent<Text>().text = data.GoodsName;
        Global.OnTextChange(item.transform.Find("Name").GetComponent<Text>());
        item.transform.Find("Time").GetComponent<Text>().text = "下单时间：" + data.OrderTime;
        // OrderAmount is divided by 100f, for example 1999 shows as ¥19.99. The TB and JD rows
        // print their amount fields as received.
        item.transform.Find("PostCouponPrice").GetComponent<Text>().text = "订单金额：¥" + (data.OrderAmount / 100f);
        // When IsFree is 1, the badge is shown and the commission line shows the subsidy instead
        // of the estimated income.
        item.transform.Find("IsFree").gameObject.SetActive(data.IsFree == 1);
        if (data.IsFree == 1)
            item.transform.Find("Commission").GetComponent<Text>().text = "补贴金额：¥" + data.Subsidy;
        else
            item.transform.Find("Commission").GetComponent<Text>().text = "预估收入：¥" + data.EstimateMoney;
        // The codes match the PDD request codes (-1 invalid, 0 paid, 1 completed, 2 settled). Any
        // other value leaves the Status text as it is in the prefab.
        if (data.OrderStatus == -1)
        {
            item.transform.Find("Status").GetComponent<Text>().text = "无效";
        }
        else if (data.OrderStatus == 0)
        {
            item.transform.Find("Status").GetComponent<Text>().text = "已付款";
        }
        else if (data.OrderStatus == 1)
        {
            item.transform.Find("Status").GetComponent<Text>().text = "已完成";
        }
        else if (data.OrderStatus == 2)
        {
            item.transform.Find("Status").GetComponent<Text>().text = "已结算";
        }

        // The prefab's Buyer field is hidden on every row built by this panel, for all three
        // platforms.
        item.transform.Find("Buyer").gameObject.SetActive(false);

        //加载图片

        SDKManager._instance.SetHeadImg(urls, item.transform.Find("GoodImg").GetComponent<Image>());
    }

    /// <summary>
    /// 添加订单item
    /// </summary>
    /// <param name="data"></param>
    public void AddTBOrderItem(List<TBOrderInfo> data)
    {
        // Same layout reset, clear and scroll-to-top as AddPDDOrderItem, for TB rows.
        orderItemParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        orderItemParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        ClearItem();
        AddTBOrderSingle(data);
        scrollViewRect.verticalNormalizedPosition = 1;
    }

    public void AddTBOrderSingle(List<TBOrderInfo> data)
    {
        // An empty list returns before isOrderInfo is set, so pulling down again will not send
        // another request until a later reply builds rows.
        if (data.Count < 1)
            return;
        for (int i = 0; i < data.Count; i++)
        {
            GameObject item = Instantiate(oderItem, orderItemParent);
            item.name = oderItem.name + i.ToString();
            UpdateTBOrderItem(item, data[i]);
        }
        // Re-enables the pull-to-load request in CheckScrollPos now that this page's rows exist.
        isOrderInfo = true;
    }

    /// <summary>
    /// 更新订单item
    /// </summary>
    /// <param name="item"></param>
    /// <param name="data"></param>
    private void UpdateTBOrderItem(GameObject item, TBOrderInfo data)
    {
        string urls = "";
        urls = data.GoodsImg;
        item.transform.Find("OrderID").GetComponent<Text>().text = "订单号:" + data.OrderID;
        item.transform.Find("Name").GetComponent<Text>().text = data.GoodsName;
        Global.OnTextChange(item.transform.Find("Name").GetComponent<Text>());
        item.transform.Find("Time").GetComponent<Text>().text = "下单时间：" + data.OrderTime;
        // AlipayTotalPrice is concatenated without scaling, unlike the PDD amount, which is
        // divided by 100.
        item.transform.Find("PostCouponPrice").GetComponent<Text>().text = "订单金额：¥" + data.AlipayTotalPrice;
        item.transform.Find("IsFree").gameObject.SetActive(data.IsFree == 1);
        if (data.IsFree == 1)
            item.transform.Find("Commission").GetComponent<Text>().text = "补贴金额：¥" + data.Subsidy;
        else
            item.transform.Find("Commission").GetComponent<Text>().text = "预估收入：¥" + data.EstimateMoney;
        if (data.OrderStatus == -1)
        {
            item.transform.Find("Status").GetComponent<Text>().text = "无效";
        }
        else if (data.OrderStatus == 0)
        {
            item.transform.Find("Status").GetComponent<Text>().text = "已付款";
        }
        else if (data.OrderStatus == 1)
        {
            item.transform.Find("Status").GetComponent<Text>().text = "已完成";
        }
        else if (data.OrderStatus == 2)
        {
            item.transform.Find("Status").GetComponent<Text>().text = "已结算";
        }

        item.transform.Find("Buyer").gameObject.SetActive(false);

        //加载图片

        SDKManager._instance.SetHeadImg(urls, item.transform.Find("GoodImg").GetComponent<Image>());
    }

    /// <summary>
    /// 添加订单item
    /// </summary>
    /// <param name="data"></param>
    public void AddOrderItem(List<JDOrderInfo> data)
    {
        // JD version of the first-page rebuild: the same layout reset, clear and scroll to top,
        // followed by AddOrderSingle.
        orderItemParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        orderItemParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        ClearItem();
        AddOrderSingle(data);
        scrollViewRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// Like the TB version, it does nothing on an empty list and sets isOrderInfo only after
    /// building at least one row.
    /// </summary>
    public void AddOrderSingle(List<JDOrderInfo> data)
    {
        if (data.Count < 1)
            return;
        for (int i = 0; i < data.Count; i++)
        {
            GameObject item = Instantiate(oderItem, orderItemParent);
            item.name = oderItem.name + i.ToString();
            UpdateOrderItem(item, data[i]);
        }
        isOrderInfo = true;
    }

    /// <summary>
    /// 更新订单item
    /// </summary>
    /// <param name="item"></param>
    /// <param name="data"></param>
    private void UpdateOrderItem(GameObject item, JDOrderInfo data)
    {
        // The image is set only when the SkuID is not 0 and SDKManager.goodsImageUrls already
        // holds a URL for it. Otherwise GoodImg keeps the prefab's sprite.
        string urls = data.SkuID.ToString();
        if (urls != "0")
        {
            string urlZT = "";
            if (SDKManager._instance.goodsImageUrls.ContainsKey(urls))
            {
                urlZT = SDKManager._instance.goodsImageUrls[urls];
                SDKManager._instance.SetHeadImg(urlZT, item.transform.Find("GoodImg").GetComponent<Image>());
            }
        }

        item.transform.Find("OrderID").GetComponent<Text>().text = "订单号:" + data.OrderID.ToString();
        item.transform.Find("Name").GetComponent<Text>().text = data.SkuName;
        Global.OnTextChange(item.transform.Find("Name").GetComponent<Text>());
        item.transform.Find("Time").GetComponent<Text>().text = "下单时间：" + data.OrderTime;
        item.transform.Find("PostCouponPrice").GetComponent<Text>().text = "订单金额：¥" + data.EstimateCosPrice;
        item.transform.Find("IsFree").gameObject.SetActive(data.IsFree == 1);
        if (data.IsFree == 1)
            item.transform.Find("Commission").GetComponent<Text>().text = "补贴金额：¥" + data.Subsidy;
        else
            item.transform.Find("Commission").GetComponent<Text>().text = "预估收入：¥" + data.EstimateMoney;
        // JD uses its own status codes 15 to 18. The trailing comments give the matching PDD and
        // TB code for each; any other value leaves the prefab's Status text.
        if (data.OrderStatus == 15)//-1
        {
            item.transform.Find("Status").GetComponent<Text>().text = "无效";
        }
        else if (data.OrderStatus == 16)//0
        {
            item.transform.Find("Status").GetComponent<Text>().text = "已付款";
        }
        else if (data.OrderStatus == 17)//1
        {
            item.transform.Find("Status").GetComponent<Text>().text = "已完成";
        }
        else if (data.OrderStatus == 18)//2
        {
            item.transform.Find("Status").GetComponent<Text>().text = "已结算";
        }

        item.transform.Find("Buyer").gameObject.SetActive(false);
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so the child count and the GetChild(i)
    /// indices stay valid for the whole loop. Rows added in the same frame after this call are
    /// placed alongside children that have not yet been removed.
    /// </summary>
    private void ClearItem()
    {
        int itemCount = orderItemParent.childCount;
        if (itemCount > 0)
        {
            for (int i = 0; i < itemCount; i++)
            {
                Destroy(orderItemParent.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Sends a goods-info query for one SkuID, then reads PlayerData.Instance.SkuImgUrl right after
    /// the send call, logs it and returns it.
    /// </summary>
    public string SKUidUrl(string skuid)
    {
        string urls = "";
        SDKManager._instance.GoodsInfoQuery(skuid);// 发送链接获取商品信息
        urls = PlayerData.Instance.SkuImgUrl;
        Debug.Log("订单商品" + urls);
        return urls;
    }
}
