/*
 * Shows the goods that can be exchanged for crystals, one card per configured item, with a share
 * flow and a button to the exchange history. Start subscribes to the shared websocket, sizes the
 * outer scroll view and requests the goods config. OnServerMessage handles two replies: the config
 * list, stored in PlayerData.Instance.SHJGiftGoodsList and rendered as cards, and the share URL,
 * which opens the share chooser. A card's buy button stores that item in
 * PlayerData.Instance.SHJGiftGoodsinfo and opens SHJGiftExchangeManager, which reads it. OnClosed
 * removes the socket subscription.
 */
using System.Collections.Generic;
using BestHTTP.WebSocket;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SHJToGiftManager : PanelBase
{
    private Button BackBtn;

    /// <summary>
    /// Outer scroll view; Start adjusts its height.
    /// </summary>
    Transform vparentTran;
    /// <summary>
    /// Content of the outer scroll view; it holds a nested scroll view for the goods and a Tips
    /// element placed below it.
    /// </summary>
    Transform vParent;
    Transform goodsParent;
    private ScrollRect goodsViewRect;
    /// <summary>
    /// Running total of goods cards laid out. AddFreeSingleItem adds to it on each call and nothing
    /// here resets it, and every layout size there is derived from it.
    /// </summary>
    private int goodstjCount;
    private GameObject GoodsItem;

    private Button ExchangeLogBtn;

    private Transform ShareTran;
    private Button ShareBtn;
    /// <summary>
    /// Share link from the last GetSubsidyShareUrl reply, used by both share buttons.
    /// </summary>
    private string shareUrl;
    private Button wechatBtn;
    private Button wechatMomentBtn;
    private Button ShareTranBtn;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/goodgruide/SHJToGiftGoodsPanel";
        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();
        Transform skintran = skin.transform;

        BackBtn = skintran.Find("TOPImage/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);

        vparentTran = skintran.Find("Scroll View");
        vParent = skintran.Find("Scroll View/Viewport/Content");
        // The goods grid lives in a scroll view nested inside the outer content, so it is found
        // relative to vParent.
        goodsParent = vParent.Find("Scroll View/Viewport/Content");
        goodsViewRect = vParent.Find("Scroll View").GetComponent<ScrollRect>();
        GoodsItem = Resources.Load("Prefabs/goodgruide/SHJGoodsItem", typeof(GameObject)) as GameObject;


        ExchangeLogBtn = skintran.Find("TOPImage/ExchangeLogs").GetComponent<Button>();
        ExchangeLogBtn.onClick.AddListener(OnExchangeLogsBtnClick);

        ShareTran = skintran.Find("SelectSharePanel");
        ShareBtn = skintran.Find("Bottom/ShareButton").GetComponent<Button>();
        ShareBtn.onClick.AddListener(OnShareBtnClick);
        // The share panel's own Button acts as a backdrop: tapping outside the share buttons
        // closes the chooser.
        ShareTranBtn = ShareTran.GetComponent<Button>();
        ShareTranBtn.onClick.AddListener(OnCloseSharePanelClick);
        wechatBtn = ShareTran.Find("WechatButton").GetComponent<Button>();
        wechatBtn.onClick.AddListener(OnWechatBtnClick);
        wechatMomentBtn = ShareTran.Find("WechatmomentButton").GetComponent<Button>();
        wechatMomentBtn.onClick.AddListener(OnWechatMomentBtnClick);
        
    }

    private void Start()
    {
        // Subscribes before asking for the goods config so the reply is received here.
        WSManager.instance.webSocket.OnMessage+=OnServerMessage;
        SDKManager._instance.SetCancesScrosHeight(vparentTran, 190, 170);
        GetSHJGiftGoodsInfos();
    }
    
    /// <summary>
    /// 请求颜值币兑换商品数据
    /// </summary>
    private void GetSHJGiftGoodsInfos()
    {
        GetChangeGiftGoodsConfig req = new GetChangeGiftGoodsConfig();      
        WSManager.instance.Send(JsonMapper.ToJson(req));
    }

    private void OnExchangeLogsBtnClick()
    {
        // Opens the history panel on top. This panel stays subscribed, but its handler filters on
        // Whom and so ignores the history replies.
        PanelMgr.instance.OpenPanel<SHJToGiftLogsManager>("");
    }

    private void OnBackBtnClick()
    {      
        Close();
    }
    
    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    private void OnShareBtnClick()
    {
        // Only requests the share URL; the chooser appears when the reply arrives.
        GetSubsidyShareUrl req = new GetSubsidyShareUrl();
        WSManager.instance.Send(JsonMapper.ToJson(req));
    }

    private void OnCloseSharePanelClick()
    {
        ShareTran.gameObject.SetActive(false);
    }

    private void OnWechatBtnClick()
    {
        string imgurl = "https://assets.example/app/Hall/share/subsidy_share_icon.png";
        string desc = string.Format("每天登录都能领取购物补贴，太省钱啦！");
        // Shares on channel 1 with the link from the share reply; the other share button is
        // identical except that it uses channel 2.
        SDKManager._instance.Share(1, shareUrl, desc, "新人领88元购物补贴！", imgurl);
        ShareTran.gameObject.SetActive(false);
    }

    private void OnWechatMomentBtnClick()
    {
        string imgurl = "https://assets.example/app/Hall/share/subsidy_share_icon.png";
        string desc = string.Format("每天登录都能领取购物补贴，太省钱啦！");
        SDKManager._instance.Share(2, shareUrl, desc, "新人领88元购物补贴！",imgurl);
        ShareTran.gameObject.SetActive(false);
    }

    private void OnServerMessage(WebSocket ws , string msg)
    {
        // All socket messages pass through here. Only successful replies for the goods config or
        // the share URL are handled, and anything else is ignored.
        JsonData data = JsonMapper.ToObject(msg);
        if (data != null)
        {
            if ((bool)data["Result"])
            {
                if (data["Whom"].ToString() == "GetChangeGiftGoodsConfig")
                {                  
                    JsonData info = data["Configs"];
                    // The stored list is replaced on every config reply. An empty config returns
                    // before touching the grid, so any old cards stay on screen.
                    PlayerData.Instance.SHJGiftGoodsList = new List<ChangeGiftGoodsConfig>();
                    if (info.Count < 1)
                    {
                        return;
                    }
                    else
                    {
                        for (int i = 0; i < info.Count; i++)
                        {
                            ChangeGiftGoodsConfig temp = ResolveMsgTools.Instance.ResovleSHJGiftGoodsConfig(info[i]);
                            PlayerData.Instance.SHJGiftGoodsList.Add(temp);
                        }
                        AddFreeGoodsItem(PlayerData.Instance.SHJGiftGoodsList);
                    }
                   
                }else if (data["Whom"].ToString()=="GetSubsidyShareUrl")
                {
                    // The URL arrives escaped and is unescaped before it is stored; the share
                    // chooser is then made visible.
                    shareUrl = WWW.UnEscapeURL(data["URL"].ToString()); 
                    ShareTran.gameObject.SetActive(true);
                }

            }
        }
          
    }

    public void AddFreeGoodsItem(List<ChangeGiftGoodsConfig> data)
    {
        // Anchors the grid at the upper left so cards fill downward, then removes existing cards.
        // Destroy is deferred to frame end, so indexes stay valid. The new cards are then added
        // and the goods list is scrolled to the top.
        goodsParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        goodsParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        int num = goodsParent.childCount;
        if (num > 0)
        {
            for (int i = 0; i < num; i++)
            {
                GameObject.Destroy(goodsParent.GetChild(i).gameObject);
            }
        }
        AddFreeSingleItem(data);       
        goodsViewRect.verticalNormalizedPosition = 1;
    }

    public void AddFreeSingleItem(List<ChangeGiftGoodsConfig> data)
    {
        // Layout follows the running total: 310 units per card for the goods view, plus 1290 for
        // the outer content. E.g. 3 cards give an outer height of 2220, a goods view 930 high at y
        // −480 (930/2 + 15), and Tips at y −1035.
        goodstjCount += data.Count;
        vParent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (1290+310 *goodstjCount));
        goodsViewRect.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (310 *goodstjCount));
        goodsViewRect.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(310 *goodstjCount / 2 + 15));
        goodsViewRect.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 310 *goodstjCount);
        vParent.Find("Tips").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(310 *goodstjCount + 105));
        // An empty list still applies the sizes above but adds no cards.
        if (data.Count < 1)
        {
            return;
        }
        for (int i = 0; i < data.Count; i++)
        {
            GameObject item = GameObject.Instantiate(GoodsItem, goodsParent);
            item.name = GoodsItem.name + i.ToString();
            UpdateGoodsItem(item, i, data[i]);
        }
    }

    /// <summary>
    /// Fills one card with the picture (loaded through the SDK), name, price and Price/Image sized
    /// at 16 units per character of (coupon + price), gift money, coupon badge hidden when the
    /// coupon is 0, crystal cost and final price.
    /// </summary>
    private void UpdateGoodsItem(GameObject item, int i, ChangeGiftGoodsConfig data)
    {
        //设置商品的图片
        SDKManager._instance.SetHeadImg(data.GoodsImageUrl, item.transform.Find("GoodImg").GetComponent<Image>());
        item.transform.Find("Name").GetComponent<Text>().text = data.GoodsName;
        Global.OnTextChange(item.transform.Find("Name").GetComponent<Text>());
        item.transform.Find("Price").GetComponent<Text>().text ="¥"+ data.GoodsPrice.ToString();
        item.transform.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(16 * (data.GoodsCouponPrice+data.GoodsPrice).ToString().Length,2);
        item.transform.Find("Commission/Text").GetComponent<Text>().text ="礼金：¥"+ data.GiftMoney;

        if (data.GoodsCouponPrice == 0)
        {
            item.transform.Find("Coupon").gameObject.SetActive(false);
        }
        else
        {
            item.transform.Find("Coupon").gameObject.SetActive(true);
            item.transform.Find("Coupon/Text").GetComponent<Text>().text ="券："+data.GoodsCouponPrice;
        }

        item.transform.Find("SHJ").GetComponent<Text>().text = data.Shcrystal.ToString();
        // Final price is price minus coupon minus gift money to two decimals; e.g. 59 − 5 − 10
        // shows 44.00.
        item.transform.Find("PostCouponPrice").GetComponent<Text>().text =(data.GoodsPrice-data.GoodsCouponPrice-data.GiftMoney).ToString("0.00") + "  到手价";
        // Shop label for platform IDs 0 to 3; other IDs keep the prefab's text.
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
        // The lambda captures this card's config, so each buy button opens the exchange panel for
        // its own item.
        item.transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => { OnGoodsToBuyClick(data); });
    }

    private void OnGoodsToBuyClick(ChangeGiftGoodsConfig data)
    {
        // SHJGiftExchangeManager reads this field when it starts, so it must be set before
        // OpenPanel.
        PlayerData.Instance.SHJGiftGoodsinfo = data;
        PanelMgr.instance.OpenPanel<SHJGiftExchangeManager>("");
    }
}
