/*
 * Shows the orders credited to the player's tribe for whichever shopping platform SDKManager
 * selects (jingdong, pinduoduo or taobao), split by level (zulao or zuyuan) and by status tab.
 * Opening the panel, clicking a level or tab button, or pulling the list past its bottom each ends
 * in a request for a page of 10 orders, sent over the shared websocket. The reply arrives later in
 * OnServerMessage, which drops replies that belong to an earlier tab, stores the page in
 * PlayerData and builds or appends row objects under the scroll view. The fields offset,
 * isOrderInfo and checkStatus link these steps: offset is the start of the next page, isOrderInfo
 * arms the scroll trigger once rows exist, and checkStatus picks the status code. Start relies on
 * references that OnShowing looks up, such as scrollViewRect and TitleText.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Umeng;
using BestHTTP.WebSocket;

public class TribeGoodsOrderManager : PanelBase
{
    /// <summary>
    /// Set in Start to the panel that started most recently; OnClosed does not clear it.
    /// </summary>
    public static TribeGoodsOrderManager instance;

    /// <summary>
    /// The selected status tab. Tab handlers compare against it to ignore a repeat click, and
    /// CheckScrollPos maps it to the platform's status code for the next page.
    /// </summary>
    GoodsOrderCheckStatus checkStatus = GoodsOrderCheckStatus.all;
    private Button BackBtn;
    private Button AllBtn;
    private Button PaidBtn;
    private Button CompletedBtn;
    private Button SettledBtn;
    private Button invalidBtn;

    /// <summary>
    /// Number of rows already received for the current tab and level. It is sent as the Offset of
    /// the next page request and reset to 0 whenever the tab or level changes. OnServerMessage
    /// reads 0 as a sign that a reply is a first page. Only the pinduoduo and taobao reply branches
    /// advance it.
    /// </summary>
    public int offset = 0;
    /// <summary>
    /// Gate for the scroll trigger. It is set true after a batch of rows is added and cleared when
    /// a next-page request goes out, so one pull sends one request. It stays false after an empty
    /// reply, so further pulling sends nothing.
    /// </summary>
    private bool isOrderInfo = false;
    /// <summary>
    /// Number of entries in the most recent reply that got past the stale check and had Result
    /// true.
    /// </summary>
    public int orderCount = 0;
    private int pendingOrderReplies = 0;  // order requests sent whose replies have not arrived
    private int staleOrderReplies = 0;    // replies still to come that belong to a previous tab

    private Transform orderItemParent;
    private ScrollRect scrollViewRect;
    /// <summary>
    /// Row prefab loaded in OnShowing. Every order row is an instance of it placed under
    /// orderItemParent.
    /// </summary>
    private GameObject oderItem;

    private Button ZLBtn;
    private Button ZYBtn;
    private Text TitleText;

    /// <summary>
    /// Runs before the skin exists. It only records which prefab PanelBase loads as the skin and
    /// which layer the panel is shown on.
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/goodgruide/TribeGuideOrderPanel";
        layer = PanelLayer.Panel;
    }

    /// <summary>
    /// Looks up the skin's buttons and scroll view by fixed child paths and wires their handlers.
    /// If a child is renamed in the prefab, Find returns null and the GetComponent call on it
    /// throws.
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();
        Transform Trans = skin.transform;
        BackBtn = Trans.Find("TOPImage/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(BackBtnClick);

        TitleText = Trans.Find("TOPImage/Title").GetComponent<Text>();

        AllBtn = Trans.Find("SelectList/ALL").GetComponent<Button>();
        AllBtn.onClick.AddListener(OnCheckOrderALLClick);
        PaidBtn = Trans.Find("SelectList/Paid").GetComponent<Button>();
        PaidBtn.onClick.AddListener(OnCheckOrderPaidClick);
        CompletedBtn = Trans.Find("SelectList/Completed").GetComponent<Button>();
        CompletedBtn.onClick.AddListener(OnCheckOrderCompleteClick);
        SettledBtn = Trans.Find("SelectList/Settled").GetComponent<Button>();
        SettledBtn.onClick.AddListener(OnCheckOrderSettledClick);
        invalidBtn = Trans.Find("SelectList/invalid").GetComponent<Button>();
        invalidBtn.onClick.AddListener(OnCheckOrderInvalidClick);

        ZLBtn = Trans.Find("TribSelectList/ZL").GetComponent<Button>();
        ZLBtn.onClick.AddListener(OnZLbtnClick);

        ZYBtn = Trans.Find("TribSelectList/ZY").GetComponent<Button>();
        ZYBtn.onClick.AddListener(OnZYbtnClick);

        orderItemParent = Trans.Find("Scroll View/Viewport/Content");
        scrollViewRect = Trans.Find("Scroll View").GetComponent<ScrollRect>();
        // Fires on every scroll movement, including overscroll. CheckScrollPos decides whether a
        // movement means "load more".
        scrollViewRect.onValueChanged.AddListener(CheckScrollPos);
        oderItem = Resources.Load("Prefabs/goodgruide/TribeGoodOrderItem", typeof(GameObject)) as GameObject;
    }

    /// <summary>
    /// Subscribes to socket messages before sending the first request, so the handler is attached
    /// before any reply is processed. It then resets the level to zulao and the tab to all. The
    /// first page uses status code 0 for jingdong and -2 for the other two platforms, which are the
    /// codes for the "all" tab.
    /// </summary>
    void Start()
    {
        instance = this;
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        // Global.jdordertype is shared state. The Get*OrderInfos methods read it to choose between
        // the Son and GrandSon message types, so it must be set before they are called.
        Global.jdordertype = JDOrderType.zulao;
        offset = 0;
        checkStatus = GoodsOrderCheckStatus.all;
        SDKManager._instance.SetCancesScrosHeight(scrollViewRect.transform, 445, 0);

        // A platform other than these three leaves the title as the prefab sets it and sends no
        // request.
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                {
                    TitleText.text = "部落京东订单";
                    GetJDOrderInfos(offset, 0);
                }
                break;
            case Guideplatform.pinduoduo:
                {
                    TitleText.text = "部落拼多多订单";
                    GetPDDOrderInfos(offset, -2);
                }
                break;
            case Guideplatform.taobao:
                {
                    TitleText.text = "部落淘宝订单";
                    GetTBOrderInfos(offset, -2);
                }
                break;
        }
        // Reports one Umeng analytics event each time the panel starts.
        Umeng.Analytics.Event("shhw_tribeoder");
    }

    /// <summary>
    /// Escape is the key Unity reports for the Android back button, so the hardware back button
    /// closes the panel the same way the on-screen back button does.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackBtnClick();
        }
    }

    private void BackBtnClick()
    {
        Close();
    }

    /// <summary>
    /// Undoes the subscription made in Start, so a closed panel no longer handles order replies
    /// arriving on the shared socket.
    /// </summary>
    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    /// <summary>
    /// A normalized y below 0 means the content has been pulled past its bottom edge. The -0.01
    /// margin ignores tiny overscroll jitter. Each case passes the jingdong code, then the
    /// pinduoduo and taobao code: 0/-2 all, 16/0 paid, 17/1 completed, 18/2 settled, 15/-1 invalid.
    /// </summary>
    private void CheckScrollPos(Vector2 pos)
    {
        // The isOrderInfo check means no request goes out before the first batch of rows exists,
        // or while a next-page request is still waiting for its reply.
        if (pos.y < -0.01 && isOrderInfo)
        {
            switch (checkStatus)
            {
                case GoodsOrderCheckStatus.all:
                    RequestNextPage(0, -2);
                    break;
                case GoodsOrderCheckStatus.paid:
                    RequestNextPage(16, 0);
                    break;
                case GoodsOrderCheckStatus.completed:
                    RequestNextPage(17, 1);
                    break;
                case GoodsOrderCheckStatus.settled:
                    RequestNextPage(18, 2);
                    break;
                case GoodsOrderCheckStatus.invalid:
                    RequestNextPage(15, -1);
                    break;
            }
            // Cleared here and set again only when a reply adds rows, so the many onValueChanged
            // calls during one pull send a single request.
            isOrderInfo = false;
        }
    }

    /// <summary>
    /// Requests the next page for the current tab, starting at offset. It passes the jingdong code
    /// or the shared pinduoduo/taobao code depending on the platform, and sends nothing for any
    /// other platform.
    /// </summary>
    private void RequestNextPage(int jdStatus, int otherStatus)
    {
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                GetJDOrderInfos(offset, jdStatus);
                break;
            case Guideplatform.pinduoduo:
                GetPDDOrderInfos(offset, otherStatus);
                break;
            case Guideplatform.taobao:
                GetTBOrderInfos(offset, otherStatus);
                break;
        }
    }

    /// <summary>
    /// Switches to the zulao level, ignoring a click on the level already shown. The tab is reset
    /// to all and offset to 0, and both sets of button sprites are refreshed before the first page
    /// is requested. Because offset is 0, the Get*OrderInfos call marks every reply still in flight
    /// as stale.
    /// </summary>
    private void OnZLbtnClick()
    {
        if (Global.jdordertype == JDOrderType.zulao) return;
        Global.jdordertype = JDOrderType.zulao;
        checkStatus = GoodsOrderCheckStatus.all;
        offset = 0;

        UpdateTribeInfo();
        UpdateCheckStatusInfo();

        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                {
                    GetJDOrderInfos(offset, 0);
                }
                break;
            case Guideplatform.pinduoduo:
                {
                    GetPDDOrderInfos(offset, -2);
                }
                break;
            case Guideplatform.taobao:
                {
                    GetTBOrderInfos(offset, -2);
                }
                break;
        }

    }

    /// <summary>
    /// Follows the same steps as OnZLbtnClick for the zuyuan level. The Get*OrderInfos methods turn
    /// this level into the GrandSon request types.
    /// </summary>
    private void OnZYbtnClick()
    {
        if (Global.jdordertype == JDOrderType.zuyuan) return;

        Global.jdordertype = JDOrderType.zuyuan;
        checkStatus = GoodsOrderCheckStatus.all;
        offset = 0;
        UpdateTribeInfo();
        UpdateCheckStatusInfo();

        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                {
                    GetJDOrderInfos(offset, 0);
                }
                break;
            case Guideplatform.pinduoduo:
                {
                    GetPDDOrderInfos(offset, -2);
                }
                break;
            case Guideplatform.taobao:
                {
                    GetTBOrderInfos(offset, -2);
                }
                break;
        }
    }

    /// <summary>
    /// Page requests are sent over the shared websocket and fixed at 10 rows. The reply comes back
    /// asynchronously in OnServerMessage and is matched by its "Whom" name and by the order the
    /// requests went out, so a late reply from a previous tab is dropped. The level chooses the
    /// message type: zulao uses the Son request, zuyuan uses the GrandSon request. Any other level
    /// sends nothing.
    /// </summary>
    private void GetPDDOrderInfos(int start, int status)
    {
        // A start of 0 begins a new list, so every reply still awaited belongs to an older tab or
        // level. The count is copied before the increment, so the new request is not itself marked
        // stale. Example: with two pages pending (pending 2), the user clicks Paid, giving stale 2
        // and pending 3. OnServerMessage then drops the next two order replies and handles the
        // third.
        if (start == 0) staleOrderReplies = pendingOrderReplies;
        pendingOrderReplies++;
        JDOrderType jDOrderType = Global.jdordertype;
        if (jDOrderType != JDOrderType.zulao)
        {
            if (jDOrderType == JDOrderType.zuyuan)
            {
                var data = new GetMyGrandSonPDDOrders { Status = status, Offset = start, Count = 10 };
                var jsonData = JsonMapper.ToJson(data);
                WSManager.instance.Send(jsonData);
            }
        }
        else
        {
            var data = new GetMySonPDDOrders { Status = status, Offset = start, Count = 10 };
            var jsonData = JsonMapper.ToJson(data);
            WSManager.instance.Send(jsonData);
        }
    }

    /// <summary>
    /// Uses the same stale counting and level dispatch as GetPDDOrderInfos, with the taobao message
    /// types. Pinduoduo and taobao share the status codes -2 to 2.
    /// </summary>
    private void GetTBOrderInfos(int start, int status)
    {
        if (start == 0) staleOrderReplies = pendingOrderReplies;
        pendingOrderReplies++;
        JDOrderType jDOrderType = Global.jdordertype;
        if (jDOrderType != JDOrderType.zulao)
        {
            if (jDOrderType == JDOrderType.zuyuan)
            {
                var data = new GetMyGrandSonTBOrders { Status = status, Offset = start, Count = 10 };
                var jsonData = JsonMapper.ToJson(data);
                WSManager.instance.Send(jsonData);
            }
        }
        else
        {
            var data = new GetMySonTBOrders { Status = status, Offset = start, Count = 10 };
            var jsonData = JsonMapper.ToJson(data);
            WSManager.instance.Send(jsonData);
        }
    }

    /// <summary>
    /// Uses the same stale counting and level dispatch as GetPDDOrderInfos, with the jingdong
    /// message types. Jingdong's status codes are 0 for all and 15 to 18 for the other tabs.
    /// </summary>
    private void GetJDOrderInfos(int start, int status)
    {
        if (start == 0) staleOrderReplies = pendingOrderReplies;
        pendingOrderReplies++;
        JDOrderType jDOrderType = Global.jdordertype;
        if (jDOrderType != JDOrderType.zulao)
        {
            if (jDOrderType == JDOrderType.zuyuan)
            {
                var data = new GetMyGrandSonOrders { Status = status, Offset = start, Count = 10 };
                var jsonData = JsonMapper.ToJson(data);
                WSManager.instance.Send(jsonData);
            }
        }
        else
        {
            var data = new GetMySonOrders { Status = status, Offset = start, Count = 10 };
            var jsonData = JsonMapper.ToJson(data);
            WSManager.instance.Send(jsonData);
        }
    }

    /// <summary>
    /// All tab handlers share one shape. They ignore a click on the current tab, set checkStatus,
    /// reset offset to 0 so the reply is treated as a first page and earlier replies as stale,
    /// refresh the tab sprites, and then request with the platform's code. For this tab the code is
    /// 0 for jingdong and -2 for the others.
    /// </summary>
    private void OnCheckOrderALLClick()
    {
        if (checkStatus == GoodsOrderCheckStatus.all)
        {
            return;
        }
        checkStatus = GoodsOrderCheckStatus.all;
        offset = 0;

        UpdateCheckStatusInfo();

        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                {
                    GetJDOrderInfos(offset, 0);
                }
                break;
            case Guideplatform.pinduoduo:
                {
                    GetPDDOrderInfos(offset, -2);
                }
                break;
            case Guideplatform.taobao:
                {
                    GetTBOrderInfos(offset, -2);
                }
                break;
        }

    }

    /// <summary>
    /// Paid tab: code 16 for jingdong and 0 for pinduoduo and taobao, the same codes the row
    /// updaters label as paid.
    /// </summary>
    private void OnCheckOrderPaidClick()
    {
        if (checkStatus == GoodsOrderCheckStatus.paid)
        {
            return;
        }
        checkStatus = GoodsOrderCheckStatus.paid;
        offset = 0;

        UpdateCheckStatusInfo();
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                {
                    GetJDOrderInfos(offset, 16);
                }
                break;
            case Guideplatform.pinduoduo:
                {
                    GetPDDOrderInfos(offset, 0);
                }
                break;
            case Guideplatform.taobao:
                {
                    GetTBOrderInfos(offset, 0);
                }
                break;
        }
    }

    /// <summary>
    /// Completed tab: code 17 for jingdong and 1 for the other two platforms.
    /// </summary>
    private void OnCheckOrderCompleteClick()
    {
        if (checkStatus == GoodsOrderCheckStatus.completed)
        {
            return;
        }
        checkStatus = GoodsOrderCheckStatus.completed;
        offset = 0;
        UpdateCheckStatusInfo();
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                {
                    GetJDOrderInfos(offset, 17);
                }
                break;
            case Guideplatform.pinduoduo:
                {
                    GetPDDOrderInfos(offset, 1);
                }
                break;
            case Guideplatform.taobao:
                {
                    GetTBOrderInfos(offset, 1);
                }
                break;
        }
    }

    /// <summary>
    /// Settled tab: code 18 for jingdong and 2 for the other two platforms.
    /// </summary>
    private void OnCheckOrderSettledClick()
    {
        if (checkStatus == GoodsOrderCheckStatus.settled)
        {
            return;
        }
        checkStatus = GoodsOrderCheckStatus.settled;
        offset = 0;
        UpdateCheckStatusInfo();
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                {
                    GetJDOrderInfos(offset, 18);
                }
                break;
            case Guideplatform.pinduoduo:
                {
                    GetPDDOrderInfos(offset, 2);
                }
                break;
            case Guideplatform.taobao:
                {
                    GetTBOrderInfos(offset, 2);
                }
                break;
        }
    }

    /// <summary>
    /// Invalid tab: code 15 for jingdong and -1 for the other two platforms.
    /// </summary>
    private void OnCheckOrderInvalidClick()
    {
        if (checkStatus == GoodsOrderCheckStatus.invalid)
        {
            return;
        }
        checkStatus = GoodsOrderCheckStatus.invalid;
        offset = 0;
        UpdateCheckStatusInfo();
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                {
                    GetJDOrderInfos(offset, 15);
                }
                break;
            case Guideplatform.pinduoduo:
                {
                    GetPDDOrderInfos(offset, -1);
                }
                break;
            case Guideplatform.taobao:
                {
                    GetTBOrderInfos(offset, -1);
                }
                break;
        }
    }

    /// <summary>
    /// Highlights the selected tab by giving it its _1 sprite and every other tab its _0 sprite.
    /// Each case sets all five buttons, so no highlight is left over from the previous tab. Every
    /// sprite is loaded from Resources on each call.
    /// </summary>
    public void UpdateCheckStatusInfo()
    {
        switch (checkStatus)
        {
            case GoodsOrderCheckStatus.all:
                {
                    AllBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_all_1", typeof(Sprite)) as Sprite;
                    PaidBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_paid_0", typeof(Sprite)) as Sprite;
                    CompletedBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_completed_0", typeof(Sprite)) as Sprite;
                    SettledBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_settled_0", typeof(Sprite)) as Sprite;
                    invalidBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_invalid_0", typeof(Sprite)) as Sprite;
                }
                break;
            case GoodsOrderCheckStatus.paid:
                {
                    AllBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_all_0", typeof(Sprite)) as Sprite;
                    PaidBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_paid_1", typeof(Sprite)) as Sprite;
                    CompletedBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_completed_0", typeof(Sprite)) as Sprite;
                    SettledBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_settled_0", typeof(Sprite)) as Sprite;
                    invalidBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_invalid_0", typeof(Sprite)) as Sprite;
                }
                break;
            case GoodsOrderCheckStatus.completed:
                {
                    AllBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_all_0", typeof(Sprite)) as Sprite;
                    PaidBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_paid_0", typeof(Sprite)) as Sprite;
                    CompletedBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_completed_1", typeof(Sprite)) as Sprite;
                    SettledBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_settled_0", typeof(Sprite)) as Sprite;
                    invalidBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_invalid_0", typeof(Sprite)) as Sprite;
                }
                break;
            case GoodsOrderCheckStatus.settled:
                {
                    AllBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_all_0", typeof(Sprite)) as Sprite;
                    PaidBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_paid_0", typeof(Sprite)) as Sprite;
                    CompletedBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_completed_0", typeof(Sprite)) as Sprite;
                    SettledBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_settled_1", typeof(Sprite)) as Sprite;
                    invalidBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_invalid_0", typeof(Sprite)) as Sprite;
                }
                break;
            case GoodsOrderCheckStatus.invalid:
                {
                    AllBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_all_0", typeof(Sprite)) as Sprite;
                    PaidBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_paid_0", typeof(Sprite)) as Sprite;
                    CompletedBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_completed_0", typeof(Sprite)) as Sprite;
                    SettledBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_settled_0", typeof(Sprite)) as Sprite;
                    invalidBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/order/order_invalid_1", typeof(Sprite)) as Sprite;
                }
                break;
        }
    }

    /// <summary>
    /// Uses the same scheme for the two level buttons: the active sprite for the current level and
    /// the nomal sprite for the other. Any other level value leaves both sprites unchanged.
    /// </summary>
    public void UpdateTribeInfo()
    {
        switch (Global.jdordertype)
        {
            case JDOrderType.zulao:
                {
                    ZLBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/Tribe/tribe_zulao_active", typeof(Sprite)) as Sprite;
                    ZYBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/Tribe/tribe_zuyuan_nomal", typeof(Sprite)) as Sprite;
                }
                break;
            case JDOrderType.zuyuan:
                {
                    ZLBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/Tribe/tribe_zulao_nomal", typeof(Sprite)) as Sprite;
                    ZYBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/Tribe/tribe_zuyuan_active", typeof(Sprite)) as Sprite;
                }
                break;
        }
    }

    /// <summary>
    /// Receives every message on the shared socket, so it filters by the Whom field. Order replies
    /// first settle the pending and stale counters, and a stale reply returns before anything is
    /// shown. A reply with Result true is then routed, by exact Whom name, to one of six branches:
    /// jingdong, pinduoduo or taobao, each split into son and grandson.
    /// </summary>
    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData jd = JsonMapper.ToObject(msg);
        if (jd != null)
        {
            // A message without a Whom key yields an empty string. That matches neither prefix, so
            // the message does not touch the counters.
            string whom = jd.Keys.Contains("Whom") ? jd["Whom"].ToString() : "";
            if (whom.StartsWith("GetMySon") || whom.StartsWith("GetMyGrandSon"))
            {
                // The guarded decrements keep both counters at zero or above, even when a matching
                // reply arrives for a request this panel never counted.
                if (pendingOrderReplies > 0) pendingOrderReplies--;
                if (staleOrderReplies > 0)
                {
                    staleOrderReplies--;
                    return;
                }
            }
            // When Result is false, nothing is shown and offset and isOrderInfo keep their current
            // values.
            if ((bool)jd["Result"])
            {
                // Jingdong son orders. This branch replaces PlayerData's jingdong list with the
                // page and asks SDKManager for goods info on the page's SKUs. It neither builds
                // rows nor moves offset.
                if (jd["Whom"].ToString() == "GetMySonOrders")
                {
                    JsonData orderInfoData = jd["Infos"];
                    PlayerData.Instance.JDguideMyOrderList = new List<JDOrderInfo>();
                    orderCount = orderInfoData.Count;

                    // skuIds is built as a comma-separated list. SkuIDs 5 and 7 give "5,7", and a
                    // single order gives "5" with no comma.
                    string skuIds = "";
                    List<string> idList = new List<string>();
                    if (orderInfoData.Count >= 1)
                    {
                        for (int i = 0; i < orderInfoData.Count; i++)
                        {
                            JDOrderInfo orderinfo = ResolveMsgTools.Instance.ResovleJDOrderConfig(orderInfoData[i]);
                            PlayerData.Instance.JDguideMyOrderList.Add(orderinfo);
                            if (!idList.Contains(orderinfo.SkuID.ToString()))
                            {
                                if (skuIds == "")
                                {
                                    skuIds = orderinfo.SkuID.ToString();
                                }
                                else
                                {
                                    skuIds = skuIds + "," + orderinfo.SkuID.ToString();
                                }
                            }
                        }

                        // Reached only when the page has at least one order, so the query always
                        // carries at least one id.
                        SDKManager._instance.GoodsInfoQuery(skuIds);
                    }
                    else
                    {
                        // Handles an empty page. With offset 0, the tab has no orders at all, so
                        // the tip says so and the rows from the previous tab are cleared. With
                        // offset above 0, the existing rows stay and the tip reports the end of
                        // the list.
                        if (offset == 0)
                        {
                            PanelMgr.instance.OpenPanel<ShowTips>("", "还没有订单数据哦！");
                            ClearItem();
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多数据了！");
                        }
                    }
                }

                // Jingdong grandson orders, handled with the same steps as the son branch above.
                if (jd["Whom"].ToString() == "GetMyGrandSonOrders")
                {
                    JsonData orderInfoData = jd["Infos"];
                    PlayerData.Instance.JDguideMyOrderList = new List<JDOrderInfo>();
                    orderCount = orderInfoData.Count;

                    string skuIds = "";
                    List<string> idList = new List<string>();
                    if (orderInfoData.Count >= 1)
                    {
                        for (int i = 0; i < orderInfoData.Count; i++)
                        {
                            JDOrderInfo orderinfo = ResolveMsgTools.Instance.ResovleJDOrderConfig(orderInfoData[i]);
                            PlayerData.Instance.JDguideMyOrderList.Add(orderinfo);
                            if (!idList.Contains(orderinfo.SkuID.ToString()))
                            {
                                if (skuIds == "")
                                {
                                    skuIds = orderinfo.SkuID.ToString();
                                }
                                else
                                {
                                    skuIds = skuIds + "," + orderinfo.SkuID.ToString();
                                }
                            }
                        }

                        SDKManager._instance.GoodsInfoQuery(skuIds);
                    }
                    else
                    {
                        if (offset == 0)
                        {
                            PanelMgr.instance.OpenPanel<ShowTips>("", "还没有订单数据哦！");
                            ClearItem();
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多数据了！");
                        }
                    }
                }

                // Pinduoduo son orders. The PlayerData list is recreated for each reply, so it
                // holds only this page; the rows on screen carry the earlier pages.
                if (jd["Whom"].ToString() == "GetMySonPDDOrders")
                {
                    JsonData orderInfoData = jd["Infos"];
                    PlayerData.Instance.MyPDDOrderList = new List<PDDOrderInfo>();
                    orderCount = orderInfoData.Count;
                    if (orderInfoData.Count >= 1)
                    {
                        for (int i = 0; i < orderInfoData.Count; i++)
                        {
                            PDDOrderInfo orderinfo = ResolveMsgTools.Instance.ResovlePDDOrderConfig(orderInfoData[i]);
                            PlayerData.Instance.MyPDDOrderList.Add(orderinfo);
                        }

                        // offset is still 0 for a first page, because the tab and level handlers
                        // reset it before requesting. A first page rebuilds the list, and a later
                        // page appends to it.
                        if (offset == 0)
                        {
                            AddPDDOrderItem(PlayerData.Instance.MyPDDOrderList);
                        }
                        else
                        {
                            AddPDDOrderSingle(PlayerData.Instance.MyPDDOrderList);
                        }

                        // Advances by the number of rows received. After a first page of 10, the
                        // next scroll request sends Offset 10; if the following page returns 4
                        // rows, offset becomes 14.
                        offset += orderInfoData.Count;
                    }
                    else
                    {
                        if (offset == 0)
                        {
                            PanelMgr.instance.OpenPanel<ShowTips>("", "还没有订单数据哦！");
                            ClearItem();
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多数据了！");
                        }
                    }
                }

                // Pinduoduo grandson orders, handled with the same steps as the pinduoduo son
                // branch.
                if (jd["Whom"].ToString() == "GetMyGrandSonPDDOrders")
                {
                    JsonData orderInfoData = jd["Infos"];
                    PlayerData.Instance.MyPDDOrderList = new List<PDDOrderInfo>();
                    orderCount = orderInfoData.Count;
                    if (orderInfoData.Count >= 1)
                    {
                        Debug.Log("订单数量" + orderInfoData.Count);
                        for (int i = 0; i < orderInfoData.Count; i++)
                        {
                            PDDOrderInfo orderinfo = ResolveMsgTools.Instance.ResovlePDDOrderConfig(orderInfoData[i]);
                            PlayerData.Instance.MyPDDOrderList.Add(orderinfo);
                        }

                        if (offset == 0)
                        {
                            AddPDDOrderItem(PlayerData.Instance.MyPDDOrderList);
                        }
                        else
                        {
                            AddPDDOrderSingle(PlayerData.Instance.MyPDDOrderList);
                        }

                        offset += orderInfoData.Count;
                    }
                    else
                    {
                        if (offset == 0)
                        {
                            PanelMgr.instance.OpenPanel<ShowTips>("", "还没有订单数据哦！");
                            ClearItem();
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多数据了！");
                        }
                    }
                }

                // Taobao son orders. The steps match the pinduoduo branches but use the taobao
                // parser and row builders.
                if (jd["Whom"].ToString() == "GetMySonTBOrders")
                {
                    JsonData orderInfoData = jd["Infos"];
                    PlayerData.Instance.MyTBOrderList = new List<TBOrderInfo>();
                    orderCount = orderInfoData.Count;
                    if (orderInfoData.Count >= 1)
                    {
                        for (int i = 0; i < orderInfoData.Count; i++)
                        {
                            TBOrderInfo orderinfo = ResolveMsgTools.Instance.ResovleTBOrderConfig(orderInfoData[i]);
                            PlayerData.Instance.MyTBOrderList.Add(orderinfo);
                        }

                        if (offset == 0)
                        {
                            AddTBOrderItem(PlayerData.Instance.MyTBOrderList);
                        }
                        else
                        {
                            AddTBOrderSingle(PlayerData.Instance.MyTBOrderList);
                        }

                        offset += orderInfoData.Count;
                    }
                    else
                    {
                        if (offset == 0)
                        {
                            PanelMgr.instance.OpenPanel<ShowTips>("", "还没有订单数据哦！");
                            ClearItem();
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多数据了！");
                        }
                    }
                }

                // Taobao grandson orders, handled with the same steps as the taobao son branch.
                if (jd["Whom"].ToString() == "GetMyGrandSonTBOrders")
                {
                    JsonData orderInfoData = jd["Infos"];
                    PlayerData.Instance.MyTBOrderList = new List<TBOrderInfo>();
                    orderCount = orderInfoData.Count;
                    if (orderInfoData.Count >= 1)
                    {
                        for (int i = 0; i < orderInfoData.Count; i++)
                        {
                            TBOrderInfo orderinfo = ResolveMsgTools.Instance.ResovleTBOrderConfig(orderInfoData[i]);
                            PlayerData.Instance.MyTBOrderList.Add(orderinfo);
                        }

                        if (offset == 0)
                        {
                            AddTBOrderItem(PlayerData.Instance.MyTBOrderList);
                        }
                        else
                        {
                            AddTBOrderSingle(PlayerData.Instance.MyTBOrderList);
                        }
                        offset += orderInfoData.Count;
                    }
                    else
                    {
                        if (offset == 0)
                        {
                            PanelMgr.instance.OpenPanel<ShowTips>("", "还没有订单数据哦！");
                            ClearItem();
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多数据了！");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the list from a first page. The grid's start corner is set to upper-left and the
    /// content's pivot to its top edge, so rows fill downward from the top. Old rows are then
    /// removed, the page is added, and the view is scrolled to the top (normalized position 1).
    /// </summary>
    public void AddTBOrderItem(List<TBOrderInfo> data)
    {
        orderItemParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        orderItemParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);

        ClearItem();

        AddTBOrderSingle(data);

        scrollViewRect.verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// Appends one row per entry and then arms the scroll trigger. Rows are named by their index
    /// within this page, so rows from different pages share names. An empty list adds no rows but
    /// still sets isOrderInfo.
    /// </summary>
    public void AddTBOrderSingle(List<TBOrderInfo> data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            // Instantiating with orderItemParent as parent lets the GridLayoutGroup place the row;
            // no position is set here.
            GameObject item = Instantiate(oderItem, orderItemParent);
            item.name = oderItem.name + i.ToString();
            UpdateTBOrderItem(item, data[i]);
        }
        isOrderInfo = true;
    }

    /// <summary>
    /// Fills a taobao order row by looking up its children by name. When IsFree is 1, the IsFree
    /// marker is shown and the Commission text shows the subsidy instead of the estimated income.
    /// </summary>
    private void UpdateTBOrderItem(GameObject item, TBOrderInfo data)
    {
        string img = data.GoodsImg;
        item.transform.Find("OrderID").GetComponent<Text>().text = "订单号:" + data.OrderID;
        item.transform.Find("Time").GetComponent<Text>().text = "下单时间：" + data.OrderTime;
        item.transform.Find("PostCouponPrice").GetComponent<Text>().text = "订单金额：¥" + data.AlipayTotalPrice;

        item.transform.Find("IsFree").gameObject.SetActive(data.IsFree == 1);
        if (data.IsFree == 1)
        {
            item.transform.Find("Commission").GetComponent<Text>().text = $"补贴金额：¥{data.Subsidy}";
        }
        else
        {
            item.transform.Find("Commission").GetComponent<Text>().text = "预估收入：¥" + data.EstimateMoney;
        }

        //订单状态 -1 无效 0 已付款 1 已完成 2 已结算'
        if (data.OrderStatus == -1)
        {
            // Only the codes -1, 0, 1 and 2 set a label. Any other code leaves the Status text as
            // the prefab has it.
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
        // The Buyer child is switched on for every row before its text is set, so the contributor
        // line always appears.
        item.transform.Find("Buyer").gameObject.SetActive(true);
        item.transform.Find("Buyer").GetComponent<Text>().text = "贡献人:" + data.UserName;
    }

    /// <summary>
    /// Rebuilds the list from a pinduoduo first page, with the same layout, clearing and
    /// scroll-to-top steps as AddTBOrderItem.
    /// </summary>
    public void AddPDDOrderItem(List<PDDOrderInfo> data)
    {
        orderItemParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        orderItemParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);

        ClearItem();

        AddPDDOrderSingle(data);

        scrollViewRect.verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// Appends pinduoduo rows and arms the scroll trigger, like AddTBOrderSingle, including on an
    /// empty list.
    /// </summary>
    public void AddPDDOrderSingle(List<PDDOrderInfo> data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            GameObject item = Instantiate(oderItem, orderItemParent);
            item.name = oderItem.name + i.ToString();
            UpdatePDDOrderItem(item, data[i]);
        }
        isOrderInfo = true;
    }

    /// <summary>
    /// Lays out the row like UpdateTBOrderItem. The amount comes from OrderAmount divided by 100f,
    /// so a stored 1999 is shown as 19.99.
    /// </summary>
    private void UpdatePDDOrderItem(GameObject item, PDDOrderInfo data)
    {
        string img = data.GoodsThumbnailUrl;
        item.transform.Find("OrderID").GetComponent<Text>().text = "订单号:" + data.OrderID;
        item.transform.Find("Time").GetComponent<Text>().text = "下单时间：" + data.OrderTime;
        item.transform.Find("PostCouponPrice").GetComponent<Text>().text = "订单金额：¥" + data.OrderAmount / 100f;

        item.transform.Find("IsFree").gameObject.SetActive(data.IsFree == 1);
        if (data.IsFree == 1)
        {
            item.transform.Find("Commission").GetComponent<Text>().text = $"补贴金额：¥{data.Subsidy}";
        }
        else
        {
            item.transform.Find("Commission").GetComponent<Text>().text = "预估收入：¥" + data.EstimateMoney;
        }

        //订单状态 -1 无效 0 已付款 1 已完成 2 已结算'
        if (data.OrderStatus == -1)
        {
            // Uses the same -1 to 2 status codes as taobao. Other codes leave the Status text
            // unchanged.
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
        item.transform.Find("Buyer").gameObject.SetActive(true);
        item.transform.Find("Buyer").GetComponent<Text>().text = "贡献人:" + data.UserName;
    }

    /// <summary>
    /// Rebuilds the list from a jingdong page, with the same layout, clearing and scroll-to-top
    /// steps as AddTBOrderItem.
    /// </summary>
    public void AddOrderItem(List<JDOrderInfo> data)
    {
        orderItemParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        orderItemParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);

        ClearItem();

        AddOrderSingle(data);

        scrollViewRect.verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// Unlike the taobao and pinduoduo versions, an empty list returns before isOrderInfo is set,
    /// so the scroll trigger keeps its previous state.
    /// </summary>
    public void AddOrderSingle(List<JDOrderInfo> data)
    {
        if (data.Count < 1)
        {
            return;
        }
        for (int i = 0; i < data.Count; i++)
        {
            GameObject item = GameObject.Instantiate(oderItem, orderItemParent);
            item.name = oderItem.name + i.ToString();
            UpdateOrderItem(item, data[i]);
        }
        isOrderInfo = true;
    }

    /// <summary>
    /// Fills a jingdong row. The amount comes from EstimateCosPrice, and the Commission text always
    /// shows the estimated income, even when the IsFree marker is shown.
    /// </summary>
    private void UpdateOrderItem(GameObject item, JDOrderInfo data)
    {
        string skuid = data.SkuID.ToString();

        if (skuid != "0")
        {
            SDKManager._instance.goodsImageUrls.ContainsKey(skuid);
        }

        item.transform.Find("OrderID").GetComponent<Text>().text = "订单号:" + data.OrderID.ToString();
        item.transform.Find("Time").GetComponent<Text>().text = "下单时间：" + data.OrderTime;
        item.transform.Find("PostCouponPrice").GetComponent<Text>().text = "订单金额：¥" +
                data.EstimateCosPrice.ToString();
        item.transform.Find("Commission").GetComponent<Text>().text = "预估收入：¥" +
            data.EstimateMoney.ToString();

        item.transform.Find("IsFree").gameObject.SetActive(data.IsFree == 1);

        //订单状态 15 无效 16 已付款 17 已完成 18 已结算
        if (data.OrderStatus == 15)
        {
            // Jingdong uses codes 15 to 18 for the four labels. Any other code leaves the Status
            // text unchanged.
            item.transform.Find("Status").GetComponent<Text>().text = "无效";
        }
        else if (data.OrderStatus == 16)
        {
            item.transform.Find("Status").GetComponent<Text>().text = "已付款";
        }
        else if (data.OrderStatus == 17)
        {
            item.transform.Find("Status").GetComponent<Text>().text = "已完成";
        }
        else if (data.OrderStatus == 18)
        {
            item.transform.Find("Status").GetComponent<Text>().text = "已结算";
        }

        item.transform.Find("Buyer").gameObject.SetActive(true);
        item.transform.Find("Buyer").GetComponent<Text>().text = "贡献人:" + data.UserName;
    }

    /// <summary>
    /// Removes every row under the content. The child count is read once and the loop indexes by i
    /// without adjusting, which works because Unity's Destroy takes effect at the end of the frame,
    /// so the children stay in place during the loop. Rows instantiated after this call in the same
    /// frame come after the counted children and are kept.
    /// </summary>
    private void ClearItem()
    {
        int childCount = orderItemParent.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                GameObject.Destroy(orderItemParent.GetChild(i).gameObject);
            }
        }
    }
}
