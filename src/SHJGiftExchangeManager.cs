/*
 * Shows one exchange offer and turns a tap on its exchange button into a server request and, on
 * success, a handoff to the ordering step through SDKManager. All data comes from
 * PlayerData.Instance.SHJGiftGoodsinfo, which has to be filled before the panel opens. OnShowing
 * binds the skin's widgets, then Start subscribes to the shared websocket and fills the texts from
 * that record. OnExchangeGiftClick sends a RequestGiftCouponKey, and OnServerMessage picks out the
 * matching reply and passes the returned key or URL on by platform ID. OnClosed removes the socket
 * subscription.
 */
using BestHTTP.WebSocket;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SHJGiftExchangeManager : PanelBase
{
    private Button BackBtn;

    private Transform scrolltran;
    private Transform scrollParent;

    private Transform giftTran;
    private Text GiftInfoText;
    private Text SHJInfoText;


    private Button SHJExchangeBtn;

    /// <summary>
    /// Only records which skin prefab and layer to use; widgets are looked up later in OnShowing,
    /// once the skin exists.
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/goodgruide/SHJGiftExchangePanel";
        layer = PanelLayer.Panel;
    }

    /// <summary>
    /// Resolves every widget by path under the loaded skin; the paths must match the prefab, or
    /// Find returns null and the following GetComponent call throws.
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skintran = skin.transform;

        BackBtn = skintran.Find("TOPImage/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);

        scrolltran = skintran.Find("Scroll View");
        scrollParent = scrolltran.Find("Viewport/Content");

        giftTran = scrollParent.Find("GiftTran");
        GiftInfoText = giftTran.Find("Giftbg/GiftInfo").GetComponent<Text>();
        SHJInfoText = giftTran.Find("Giftbg/SHJ").GetComponent<Text>();

        SHJExchangeBtn = scrollParent.Find("ExchangeBtn").GetComponent<Button>();
        SHJExchangeBtn.onClick.AddListener(OnExchangeGiftClick);
    }

    /// <summary>
    /// Subscribes first so replies to later exchange taps reach OnServerMessage. SetGiftInfos reads
    /// fields bound in OnShowing, so OnShowing must have run before this.
    /// </summary>
    private void Start()
    {
        WSManager.instance.webSocket.OnMessage+=OnServerMessage;
        SetGiftInfos();
    }

    /// <summary>
    /// 设置礼包数据
    /// </summary>
    private void SetGiftInfos()
    {
        // Fills the two header texts with the gift money amount and the crystal cost, then fills
        // the product card below them.
        GiftInfoText.text = PlayerData.Instance.SHJGiftGoodsinfo.GiftMoney + "元商品礼金券";
        SHJInfoText.text = PlayerData.Instance.SHJGiftGoodsinfo.Shcrystal + "山海晶";
        SetGiftGoodsInfo();
    }

    /// <summary>
    /// Chooses the request path by platform ID. 0 sends the coupon-key request at once, 1 does
    /// nothing, 2 first needs a nonzero RelationID, and any other value is ignored.
    /// </summary>
    private void OnExchangeGiftClick()
    {
        switch (PlayerData.Instance.SHJGiftGoodsinfo.PlatFormID)
        {
            case 0:
                RequestGiftCouponKey reqkey1 = new RequestGiftCouponKey();
                reqkey1.ID = PlayerData.Instance.SHJGiftGoodsinfo.ID;
                WSManager.instance.Send(JsonMapper.ToJson(reqkey1));
                break;
            case 1:
                break;
            case 2:
                // With no relation bound yet, starts the SDK relation login for this UID and
                // returns without sending, so nothing is exchanged until the button is tapped
                // again.
                if (PlayerData.Instance.RelationID == 0)
                {
                    SDKManager._instance.TaoBaoReletionLogin(PlayerData.Instance.UID);
                    return;
                }
                
                // Same request as platform 0; for platform 2 the reply handler reads a URL instead
                // of a key.
                RequestGiftCouponKey reqkey2 = new RequestGiftCouponKey();
                reqkey2.ID = PlayerData.Instance.SHJGiftGoodsinfo.ID;
                WSManager.instance.Send(JsonMapper.ToJson(reqkey2));
                break;
        }
    }

    /// <summary>
    /// 显示->颜值币兑换的商品信息 
    /// </summary>
    private void SetGiftGoodsInfo()
    {
        // Fills the SHJGoodsItem card already placed in the content rather than instantiating one,
        // using the same field layout as the list cards in SHJToGiftManager.
        Transform tempitem = scrollParent.Find("SHJGoodsItem");

        //设置商品的图片
        SDKManager._instance.SetHeadImg(PlayerData.Instance.SHJGiftGoodsinfo.GoodsImageUrl, tempitem.transform.Find("GoodImg").GetComponent<Image>());
        tempitem.transform.Find("Name").GetComponent<Text>().text = PlayerData.Instance.SHJGiftGoodsinfo.GoodsName;
        Global.OnTextChange(tempitem.transform.Find("Name").GetComponent<Text>());
        tempitem.transform.Find("Price").GetComponent<Text>().text = "¥" + PlayerData.Instance.SHJGiftGoodsinfo.GoodsPrice.ToString();
        // Sizes Price/Image to 16 units per character of (coupon + price) as a string, and 2 high;
        // e.g. coupon 10 and price 89.9 give "99.9", four characters, so 64 by 2.
        tempitem.transform.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(16 * (PlayerData.Instance.SHJGiftGoodsinfo.GoodsCouponPrice + PlayerData.Instance.SHJGiftGoodsinfo.GoodsPrice).ToString().Length, 2);
        tempitem.transform.Find("Commission/Text").GetComponent<Text>().text = "礼金：¥" + PlayerData.Instance.SHJGiftGoodsinfo.GiftMoney;

        // A zero coupon hides the coupon badge; otherwise the badge is shown and labelled with the
        // coupon amount.
        if (PlayerData.Instance.SHJGiftGoodsinfo.GoodsCouponPrice == 0)
        {
            tempitem.transform.Find("Coupon").gameObject.SetActive(false);
        }
        else
        {
            tempitem.transform.Find("Coupon").gameObject.SetActive(true);
            tempitem.transform.Find("Coupon/Text").GetComponent<Text>().text = "券：" + PlayerData.Instance.SHJGiftGoodsinfo.GoodsCouponPrice;
        }

        tempitem.transform.Find("SHJ").GetComponent<Text>().text = PlayerData.Instance.SHJGiftGoodsinfo.Shcrystal.ToString();
        // Final price is price minus coupon minus gift money, shown with two decimals; e.g. 89.9 −
        // 10 − 5 shows 74.90.
        tempitem.transform.Find("PostCouponPrice").GetComponent<Text>().text = (PlayerData.Instance.SHJGiftGoodsinfo.GoodsPrice - PlayerData.Instance.SHJGiftGoodsinfo.GoodsCouponPrice - PlayerData.Instance.SHJGiftGoodsinfo.GiftMoney).ToString("0.00") + "  到手价";
        // Sets the shop label for platform IDs 0 to 3; any other ID leaves the prefab's text as it
        // is.
        switch (PlayerData.Instance.SHJGiftGoodsinfo.PlatFormID)
        {
            case 0:
                tempitem.transform.Find("shopIcon/Text").GetComponent<Text>().text = "京东";
                break;
            case 1:
                tempitem.transform.Find("shopIcon/Text").GetComponent<Text>().text = "拼多多";
                break;
            case 2:
                tempitem.transform.Find("shopIcon/Text").GetComponent<Text>().text = "淘宝";
                break;
            case 3:
                tempitem.transform.Find("shopIcon/Text").GetComponent<Text>().text = "自营";
                break;
        }
    }

    private void OnBackBtnClick()
    {
        Close();
    }

    /// <summary>
    /// Detaches from the shared websocket so the closed panel no longer reacts to replies.
    /// </summary>
    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    /// <summary>
    /// Every socket message reaches this handler, including replies meant for other open panels, so
    /// only successful replies whose Whom is RequestGiftCouponKey are acted on.
    /// </summary>
    private void OnServerMessage(WebSocket ws ,string msg)
    {
        JsonData data = JsonMapper.ToObject(msg);
        if (data != null)
        {
            if ((bool)data["Result"])
            {
                if (data["Whom"].ToString() == "RequestGiftCouponKey")
                {
                    PanelMgr.instance.OpenPanel<ShowTips>("", "兑换成功，正在跳转下单...");
                    // Marks the coming SDK promotion step as a gift-goods exchange before the
                    // platform call is made.
                    SDKManager._instance.jdzhuanlianType = JDZhuanLianType.giftGoods;
                    switch (PlayerData.Instance.SHJGiftGoodsinfo.PlatFormID)
                    {
                        case 0:
                            // Platform 0: the returned GiftCouponKey goes with the goods URL,
                            // coupon URL, UID and position ID to the SDK promotion-code request.
                            string key=data["GiftCouponKey"].ToString();
                            SDKManager._instance.JDPromotionCodeReq(PlayerData.Instance.SHJGiftGoodsinfo.GoodsUrl, PlayerData.Instance.SHJGiftGoodsinfo.GoodsCouponUrl, PlayerData.Instance.UID, PlayerData.Instance.SHJGiftGoodsinfo.PositionID, key);
                            break;
                        case 2:
                            // Platform 2: the returned GiftCouponUrl arrives URL-escaped, so it is
                            // unescaped before the SDK opens it; player info is then requested
                            // again from the server.
                            string tbUrl = UnityEngine.WWW.UnEscapeURL(data["GiftCouponUrl"].ToString());
                            SDKManager._instance.OpenTaoBaoApp("", tbUrl);
                            WSManager.instance.GetPlayerInfoMsg();
                            break;
                    }
                }
            }
        }
    }
}
