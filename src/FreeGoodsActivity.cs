/*
 * Runs the weekly free-goods panel over the shared websocket. Each user action sends a JSON
 * request through WSManager, and OnServerMessage tells the replies apart by their Whom field. The
 * info reply fills the goods fields and calls ShowPanelInfo, which decides whether the invite
 * button or the claim button shows. The URL reply stores the share link and opens the share panel,
 * whose buttons share that link. The buy reply starts a per-platform link conversion and then asks
 * for the info again. The handler is added in Start and removed in OnClosed, and the buy reply
 * uses fields filled by an earlier info reply.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP.WebSocket;
using UnityEngine.Events;
using UnityEngine.Networking;

public class FreeGoodsActivity : PanelBase
{
    /// <summary>
    /// Assigned in Start and not reset when the panel closes.
    /// </summary>
    public static FreeGoodsActivity instance;

    private Button backBtn;
    //Content
    private Transform parentTran;
    //Scroll View/Viewport/Content/GoodInfoTran
    private Image goodsImg;
    private Text goodsNameText;
    private Text oldPriceText;
    private Image progressImg;
    private Text progressText;
    private Text remainCountText;
    private Button inviteBtn;
    private Button buyBtn;
    private Text PlatformText;

    /// <summary>
    /// goodsID, goodsUrl, goodsCouponUrl and positionID are filled by the info reply and read again
    /// when the buy reply arrives, so a buy reply with no info reply before it would use their
    /// default values.
    /// </summary>
    private long goodsID;
    private string goodsUrl;
    private string goodsCouponUrl;
    private long positionID;
    private string goodsimgUrl;                     //分享所需商品图标路径
    /// <summary>
    /// Also used as the share title by both share buttons.
    /// </summary>
    private string goodsName;
    /// <summary>
    /// Built in OnShowed under Application.persistentDataPath.
    /// </summary>
    private string shareImagePath;
    private string shareIconPath;

    //SelectSharePanel
    private Transform ShareTran;
    //SelectSharePanel/WechatButton
    private Button wechatBtn;
    //SelectSharePanel/WechatmomentButton
    private Button wechatMomentBtn;
    private Button ShareTranBtn;
    /// <summary>
    /// Starts empty in Start and is set only by the URL reply, which is also what opens the share
    /// panel, so the share buttons normally see a filled link.
    /// </summary>
    private string shareUrl;

    /// <summary>
    /// Platform code from the info reply; 0 to 3 select both the label in ShowPanelInfo and the
    /// link-conversion branch in the buy reply.
    /// </summary>
    private int platformID;
    /// <summary>
    /// Progress needed to claim; it stays 100 until the info reply supplies NeedVal.
    /// </summary>
    private int needVal;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/FreeGoodsActivityPanel";
        layer = PanelLayer.Panel;
    }

    /// <summary>
    /// Looks up the skin's widgets by their paths in the prefab and wires the button handlers; a
    /// renamed child makes Find return null, and the GetComponent call on it then throws.
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();
        Transform trans = skin.transform;

        backBtn = trans.Find("TOPImage/Back").GetComponent<Button>();
        backBtn.onClick.AddListener(OnBackOnClick);

        parentTran = trans.Find("Scroll View/Viewport/Content");
        goodsImg = parentTran.Find("GoodInfoTran/GoodsImg").GetComponent<Image>();
        goodsNameText = parentTran.Find("GoodInfoTran/GoodsNameText").GetComponent<Text>();
        oldPriceText = parentTran.Find("GoodInfoTran/OldPrice").GetComponent<Text>();
        PlatformText = parentTran.Find("GoodInfoTran/shopIcon/Text").GetComponent<Text>();
        progressImg = parentTran.Find("GoodInfoTran/progressImg").GetComponent<Image>();
        progressText = parentTran.Find("GoodInfoTran/progressImg/progressText").GetComponent<Text>();
        remainCountText = parentTran.Find("GoodInfoTran/RemainCountText").GetComponent<Text>();
        inviteBtn = parentTran.Find("InviteButton").GetComponent<Button>();
        inviteBtn.onClick.AddListener(InviteBtnClick);
        buyBtn = parentTran.Find("BuyBtn").GetComponent<Button>();
        buyBtn.onClick.AddListener(BuyBtnClick);

        ShareTran = trans.Find("SelectSharePanel");
        // The share panel's own background Button closes it, so a tap on the panel outside the two
        // share buttons dismisses it.
        ShareTranBtn = ShareTran.GetComponent<Button>();
        ShareTranBtn.onClick.AddListener(OnCloseSharePanelClick);
        wechatBtn = ShareTran.Find("WechatButton").GetComponent<Button>();
        wechatBtn.onClick.AddListener(OnWechatBtnClick);
        wechatMomentBtn = ShareTran.Find("WechatmomentButton").GetComponent<Button>();
        wechatMomentBtn.onClick.AddListener(OnWechatMomentBtnClick);
    }

    public override void OnShowed()
    {
        base.OnShowed();
        shareImagePath = Application.persistentDataPath + "/SharePicture/FreeActivityShare.jpg";
        shareIconPath = Application.persistentDataPath + "/SharePicture/jd_miandan_share_icon.png";
    }

    /// <summary>
    /// Registers for server messages before the first info request is sent, so the reply reaches
    /// OnServerMessage; it also marks this as the main manager's current panel.
    /// </summary>
    private void Start()
    {
        instance = this;
        WSManager.instance.webSocket.OnMessage += this.OnServerMessage;
        SHLiveMainManager.instance.currentPanel = SHLiveMainManager.CurentPanel.FreeGoodActivity;
        shareUrl = "";
        // Default threshold until the info reply overwrites it with NeedVal.
        needVal = 100;

        GetFreeGoodInfo();
        Umeng.Analytics.Event("shsj_freeGood_enter");
    }

    //发送获取免单商家商品信息
    public void GetFreeGoodInfo()
    {
        // The answer arrives asynchronously in OnServerMessage with Whom set to
        // GetActivityInfoOfFreeGoodsThisWeek, and that branch calls ShowPanelInfo.
        GetActivityInfoOfFreeGoodsThisWeek mGet = new GetActivityInfoOfFreeGoodsThisWeek();
        string str = JsonMapper.ToJson(mGet);
        WSManager.instance.Send(str);
    }

    private void Update()
    {
        // Android's back key is read as Escape and is handled the same way as the on-screen back
        // button.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackOnClick();
        }
    }
    /// <summary>
    /// Relies on the widgets found in OnShowing, and each call overwrites the state left by the
    /// previous reply.
    /// </summary>
    private void ShowPanelInfo(string goodsName, string goodsImgUrl, double goodsPrice, int remainCount, int progress, int isGot, int canFree,int platformID)
    {
        goodsNameText.text = goodsName;
        Global.OnTextChange(goodsNameText);
        SDKManager._instance.SetHeadImg(goodsImgUrl, goodsImg);

        oldPriceText.text = goodsPrice.ToString();
        remainCountText.text = remainCount.ToString();
        //平台展示,0京东,1拼多多,2淘宝,3自营
        switch (platformID)
        {
            // An id outside 0 to 3 leaves the label unchanged.
            case 0:PlatformText.text = "京东"; break;
            case 1:PlatformText.text = "拼多多"; break;
            case 2:PlatformText.text = "淘宝"; break;
            case 3:PlatformText.text = "自营";break;
        }

        //是否能领取免单
        if (progress >= needVal)
        {
            //修改进度条显示
            progress = needVal;
            // Once the threshold is reached, the claim button replaces the invite button; progress
            // was capped just above, so 120 of 100 shows as 100/100.
            inviteBtn.gameObject.SetActive(false);
            buyBtn.gameObject.SetActive(true);

            // Only canFree == 1 with isGot not equal to 1 leaves the claim button clickable; every
            // other combination disables it, with a label saying the round is finished or over.
            if (canFree == 1)
            {
                //0未领取,1已领取
                if (isGot == 1)
                {
                    //已经领取
                    buyBtn.interactable = false;
                    buyBtn.transform.Find("Text").GetComponent<Text>().text = "本期已完成免单";
                }
                else
                {
                    //等待免单
                    buyBtn.interactable = true;
                    buyBtn.transform.Find("Text").GetComponent<Text>().text = "立即领取免单";
                }
            }
            else
            {
                //已经领取了免单,不允许再次领取
                if (isGot == 1)
                {
                    buyBtn.interactable = false;
                    buyBtn.transform.Find("Text").GetComponent<Text>().text = "本期已完成免单";
                }
                else
                {
                    //只参与活动不领取该商品,活动结束
                    buyBtn.interactable = false;
                    buyBtn.transform.Find("Text").GetComponent<Text>().text = "本期助力活动已结束";
                }
            }
        }
        else
        {
            //活动的进度还没到领取的进度
            inviteBtn.gameObject.SetActive(true);
            // Below the threshold only the invite button shows; it stays clickable while
            // remainCount is at least 1, and with 0 left it is disabled and given the ended label.
            buyBtn.gameObject.SetActive(false);

            //领取商品已经销完,活动结束
            if (remainCount < 1)
            {
                inviteBtn.interactable = false;
                inviteBtn.transform.Find("Text").GetComponent<Text>().text = "本期助力活动已结束";
            }
            else
            {
                inviteBtn.interactable = true;
            }
        }

        progressText.text = progress + "/" + needVal;
        // Float division for the fill: progress 40 with needVal 100 gives 0.4, and a capped
        // progress gives exactly 1.
        progressImg.fillAmount = progress / float.Parse(needVal.ToString());
    }

    //购买免费商品（转链接）
    void BuyBtnClick()
    {
        // Only asks the server; the link conversion itself happens when the RequestBuyFreeGoods
        // reply arrives in OnServerMessage.
        RequestBuyFreeGoods mBuyFreeGoods = new RequestBuyFreeGoods();
        string str = JsonMapper.ToJson(mBuyFreeGoods);
        WSManager.instance.Send(str);
    }
    void OnWechatBtnClick()
    {
        string imgUrl = "https://cdn.example/app/Hall/tanchuang/jd_miandan_share_icon.png";
        // On iPhone the share thumbnail is the fixed icon; on other platforms it is the goods
        // image from the last info reply.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            imgUrl = "https://cdn.example/app/Hall/tanchuang/jd_miandan_share_icon.png";
        }
        else
        {
            imgUrl = goodsimgUrl;
        }
        string commonText="我正在免费领取商品，帮我助力一下吧";

        string commonShareText = string.Format(goodsName, "");
        // This button passes 1 as the first Share argument and the other share button passes 2;
        // apart from that, the two handlers do the same thing.
        SDKManager._instance.Share(1,shareUrl, commonShareText, commonText, imgUrl);
        ShareTran.gameObject.SetActive(false);
        Umeng.Analytics.Event("shsj_freeGood_share_ok");
    }
    
    void OnWechatMomentBtnClick()
    {
        string imgUrl = "https://cdn.example/app/Hall/tanchuang/jd_miandan_share_icon.png";
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            imgUrl = "https://cdn.example/app/Hall/tanchuang/jd_miandan_share_icon.png";
        }
        else
        {
            imgUrl = goodsimgUrl;
        }
        string commonText = "我正在免费领取商品，帮我助力一下吧";

        string commonShareText = string.Format(goodsName, "");
        // Same as OnWechatBtnClick except for share type 2.
        SDKManager._instance.Share(2, shareUrl, commonShareText, commonText, imgUrl);
        ShareTran.gameObject.SetActive(false);
        Umeng.Analytics.Event("shsj_freeGood_share_ok");
    }
    
    //关闭分享小窗口
    void OnCloseSharePanelClick()
    {
        ShareTran.gameObject.SetActive(false);
    }
    
    //下载二维码分享小面板
    void OnDownBtnClick()
    {
        //使用固定好友信息进行二维码的显示
        string share = string.Format("我正在山海世界养神兽！我的邀请码：{0}", PlayerData.Instance.UID);
        var url = "https://mmbiz.qlogo.cn/mmbiz_png/UKErZS7y4p0yMibQ00KJUFdCBhJUybuOhOpY9Jus3UBDvmXpVv1X5WTbSf1mbdRuP0lqyUtCl0CDPDOa9SLfQHg/0?wx_fmt=png";
        // Shares the global invite link with the player's UID in the text, not the free-goods
        // link.
        SDKManager._instance.Share(1, Global.shareUrl, "快来一起养神兽吧", share, url);
    }
    //邀请好友助力
    void InviteBtnClick()
    {
        // The reply carries the share URL and opens the share panel; sharing happens only when one
        // of that panel's buttons is pressed.
        GetActivityUrlOfFreeGoods mGet = new GetActivityUrlOfFreeGoods();
        string str = JsonMapper.ToJson(mGet);
        WSManager.instance.Send(str);
        Umeng.Analytics.Event("shsj_freeGood_share");
    }
    //分享好友参与免费商家带免单
    private void SharePicture(string shareurl)
    {
        // Shares the given link directly with type 1 and the fixed icon, without going through the
        // share panel.
        string imgUrl = "https://cdn.example/app/Hall/tanchuang/jd_miandan_share_icon.png";
        string text = string.Format("我正在山海世界参加免单活动，点击帮我助力一下吧！", "");
        SDKManager._instance.Share(1, shareurl, text, "快帮我领免单", imgUrl);

        Umeng.Analytics.Event("shsj_freeGood_share_ok");
    }


    //返回按钮
    void OnBackOnClick()
    {
        //返回
        SHLiveMainManager.instance.currentPanel = SHLiveMainManager.CurentPanel.Hall;
        // Resets the main manager's panel marker before closing; OnClosed then removes the message
        // handler.
        Close();
    }

    public override void OnClosed()
    {
        base.OnClosed();
        // Mirrors the subscription in Start; without it a closed panel would keep receiving server
        // messages.
        WSManager.instance.webSocket.OnMessage -= this.OnServerMessage;
    }

    public void ReconnectAddListener()
    {
        // Removing first keeps the handler registered only once, even when it is already attached.
        WSManager.instance.webSocket.OnMessage -= this.OnServerMessage;
        WSManager.instance.webSocket.OnMessage += this.OnServerMessage;
    }

    private void OnServerMessage(WebSocket ws, string msg)
    {
        // Every socket message reaches this handler, so replies are told apart by Whom; only
        // replies with Result true are processed, and any Whom not matched below is ignored.
        JsonData jsondata = JsonMapper.ToObject(msg);
        if (jsondata != null && (bool)jsondata["Result"])
        {
            if (jsondata["Whom"].ToString() == "GetActivityInfoOfFreeGoodsThisWeek")
            {
                // Ids and the price are read through ToString and Parse, while counts use
                // LitJson's int conversion, which expects an integer JSON value.
                goodsID = long.Parse(jsondata["GoodsID"].ToString());
                goodsName = jsondata["GoodsName"].ToString();
                goodsimgUrl = jsondata["GoodsImageUrl"].ToString();
                double goodsPrice = double.Parse(jsondata["GoodsPrice"].ToString());
                int remainCount = (int)jsondata["RemainCount"];
                goodsUrl = jsondata["GoodsUrl"].ToString();
                goodsCouponUrl = jsondata["GoodsCouponUrl"].ToString();
                positionID = long.Parse(jsondata["PositionID"].ToString());
                // Copied to Global so it can be read outside this panel.
                Global.freeactivityPositionID = positionID;

                //用户自己的进度
                int progress = (int)jsondata["Progress"];
                int isGot = (int)jsondata["IsGot"];
                int canFree = (int)jsondata["CanFree"];
                platformID =(int)jsondata["PlatFormID"];
                needVal = (int)jsondata["NeedVal"];

                ShowPanelInfo(goodsName, goodsimgUrl, goodsPrice, remainCount, progress, isGot, canFree,platformID);
                return;
            }

            //获取助力链接成功
            if (jsondata["Whom"].ToString() == "GetActivityUrlOfFreeGoods")
            {
                // The URL arrives escaped and is unescaped before it becomes the share link.
                string url = WWW.UnEscapeURL(jsondata["URL"].ToString());
                Debug.Log("邀请" + url);
                shareUrl = url;
                ShareTran.gameObject.SetActive(true);
                
                return;
            }

            //点击免单购买成功后（获取了浮标和转链接）,后台返回来的结果
            if (jsondata["Whom"].ToString() == "RequestBuyFreeGoods")
            {
                // Marks the pending conversion as belonging to this activity before any platform
                // call is made.
                SDKManager._instance.jdzhuanlianType = JDZhuanLianType.freeact;
                // A platformID outside 0 to 2 converts nothing, but after the switch the info is
                // still requested again so the panel shows the updated claim state.
                switch (platformID)
                {
                    //京东平台
                    case 0:
                        //转链接
                        long temppositionID = positionID;
                        // The goods URL is also kept in Global before the conversion request with
                        // the coupon URL, UID and position id.
                        Global.freeactivityGoodUrl = goodsUrl;
                        SDKManager._instance.JDPromotionCodeReq(goodsUrl, goodsCouponUrl, PlayerData.Instance.UID, temppositionID, "");
                        break;
                    //拼多多平台
                    case 1:
                        //这里拼多多需要判断是测试服务器还是外部服务器;区分链接
                        string pid = "YOUR_PDD_PID";
                        // The pid depends on whether WSManager is connected to the local server.
                        if (WSManager.instance.isLocalServer)
                        {
                            pid = "YOUR_PDD_TEST_PID";
                        }
                        else
                        {
                            pid = "YOUR_PDD_PID";
                        }
                        //拼多多免单活动的转链接
                        SDKManager._instance.PinDuoDuoPromotionUrl(goodsID, PlayerData.Instance.UID, "", pid);
                        break;

                    //淘宝平台
                    case 2:
                        //淘宝转链接，用相应的授权ID转换
                        if (PlayerData.Instance.RelationID == 0)
                        {
                            // Without a RelationID the player is sent to the relation login
                            // instead, and the conversion is skipped this time; the info request
                            // after the switch still runs.
                            SDKManager._instance.TaoBaoReletionLogin(PlayerData.Instance.UID);
                            break;
                        }
                        string pidtaobao = "YOUR_TAOBAO_PID";
                        if (WSManager.instance.isLocalServer)
                        {
                            pidtaobao = "YOUR_TAOBAO_TEST_PID";
                        }
                        else
                        {
                            pidtaobao = "YOUR_TAOBAO_PID";
                        }
                        SDKManager._instance.DTKPrivilegeLink(goodsID.ToString(), pidtaobao, PlayerData.Instance.RelationID.ToString());
                        break;
                }

                //重新请求商家商品信息
                GetFreeGoodInfo();
                return;
            }
        }
        else
        {
            // Failures are shown only for the buy request, using the server's Description text in
            // a ShowTips panel; failed info or URL requests change nothing on screen.
            if (!(bool)jsondata["Result"])
            {
                if (jsondata["Whom"].ToString() == "RequestBuyFreeGoods")
                {
                    PanelMgr.instance.OpenPanel<ShowTips>("", jsondata["Description"].ToString());
               
                }
            }
        }
    }
}
