/*
 * A product-detail panel for one Taobao item that the user can buy with a subsidy red packet,
 * using the goods detail cached on SDKManager. OnShowing finds the widgets and wires the buttons,
 * and Start must run after it, since it uses those fields. Start subscribes to WebSocket messages
 * and fills in the price, subsidy, coupon and description fields. Buying sends a gift-money
 * request over the socket; OnServerMessage handles the reply by opening the returned coupon link
 * and refreshing the balance shown on SubsidyRedGoodsManager. The banner carousel swaps two Image
 * slots, and the detail-picture list is rebuilt with a height computed from each picture's size.
 */
using BestHTTP.WebSocket;
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;

public class SubsidyRedGoodDetailManager : PanelBase
{
    /// <summary>
    /// Set only in Start, so it stays null until the panel's first Start has run.
    /// </summary>
    public static SubsidyRedGoodDetailManager instance;
    /// <summary>
    /// Gates both the Escape-key back action and balance updates coming from the server;
    /// BackBtnClick clears it.
    /// </summary>
    bool isOPen;
    Button BackBtn;
    Transform mainTran;
    Transform parentTran;
    /// <summary>
    /// Index into tBGoodsDetail.imageUrls of the banner image currently centred; ScrollRotary keeps
    /// it within 0 to imageUrls.Count - 1.
    /// </summary>
    int currentIndex;
    Transform RotaryTran;
    Image Rotary_1;
    Image Rotary_2;
    /// <summary>
    /// mainImg is the slot on screen and otherImg the slot off screen; ScrollRotary swaps the two
    /// references after each slide, using tempImg only as the swap buffer.
    /// </summary>
    Image mainImg;
    Image otherImg;
    Image tempImg;
    Transform RotaryTipsTran;
    Transform GoodInfosTran;
    Transform GoodsDescTran;
    Transform RecommendTran;
    Transform RecommendParent;
    Button BuyBtn;
    GameObject GoodItem;
    /// <summary>
    /// Subsidy for this item in yuan, rounded to two decimals and at least 1 after UpdateGoodsInfo;
    /// OnBuyBtnClick may overwrite it with 1 or with the user's whole balance.
    /// </summary>
    float subsidyMoney;
    Text MysubsidyMoneyText;
    Button SubsidyCounponBtn;
    Button GoodsNameButton;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/goodgruide/SubsidyGoodsDetailsPanel";
        layer = PanelLayer.Panel;
    }
    /// <summary>
    /// Resolves every widget by hierarchy path, so renaming a child in the prefab makes Find return
    /// null here; the coupon line and the Buy button share the same purchase handler.
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();
        Transform transform = this.skin.transform;
        this.BackBtn = transform.Find("TOPImage/Back").GetComponent<Button>();
        this.BackBtn.onClick.AddListener(BackBtnClick);
        mainTran = transform.Find("Scroll View");
        this.parentTran = transform.Find("Scroll View/Viewport/Content");
        this.RotaryTran = this.parentTran.Find("Rotary/Scroll View/Viewport/Content");
        this.Rotary_1 = RotaryTran.Find("R_1").GetComponent<Image>();
        this.Rotary_2 = RotaryTran.Find("R_2").GetComponent<Image>();
        this.RotaryTipsTran = parentTran.Find("Rotary/Tips").transform;
        this.GoodInfosTran = parentTran.Find("GoodDetail");
        this.GoodsDescTran = parentTran.Find("GoodsDesc");
        this.RecommendTran = parentTran.Find("IntroductionPanel/Scroll View");
        this.RecommendParent = parentTran.Find("IntroductionPanel/Scroll View/Viewport/Content");
        this.GoodItem = Resources.Load("Prefabs/goodgruide/GoodsDetailPicImgItem", typeof(GameObject)) as GameObject;
        this.BuyBtn = transform.Find("BottomImage/Buy").GetComponent<Button>();
        this.BuyBtn.onClick.AddListener(OnBuyBtnClick);

        this.MysubsidyMoneyText = transform.Find("BottomImage/MyMoney").GetComponent<Text>();
        this.SubsidyCounponBtn = GoodInfosTran.Find("CouponInfo").GetComponent<Button>();
        this.SubsidyCounponBtn.onClick.AddListener(OnBuyBtnClick);

        this.GoodsNameButton = GoodInfosTran.Find("Name").GetComponent<Button>();
        this.GoodsNameButton.onClick.AddListener(OnGoodsNameBtnClick);

    }

    /// <summary>
    /// Subscribes to socket messages before filling the view, so replies to the detail request that
    /// follows are not missed; OnClosed removes this handler.
    /// </summary>
    void Start()
    {
        instance = this;
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        isOPen = true;
        SDKManager._instance.SetCancesScrosHeight(mainTran, 0, 120);
        mainImg = this.Rotary_1;
        otherImg = this.Rotary_2;

        subsidyMoney = 0;
        UpdateGoodsInfo();
    }
    /// <summary>
    /// Hands Escape handling back to the list panel by setting its isOPen before closing.
    /// </summary>
    public void BackBtnClick()
    {
        isOPen = false;
        SubsidyRedGoodsManager.instance.isOPen = true;
        this.Close();
    }
    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }
    void Update()
    {
        if (isOPen)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                BackBtnClick();
            }
        }
    }
    /// <summary>
    /// Fills all text fields from the cached detail and then starts the delayed detail-picture
    /// request.
    /// </summary>
    void UpdateGoodsInfo()
    {
        SetGoodsImageInfo();
        TBGoodsDetail tBGoodsDetail = SDKManager._instance.tBGoodsDetail;
        this.GoodInfosTran.Find("Name").GetComponent<Text>().text = "淘宝" + tBGoodsDetail.title;
        Global.OnTextChange(this.GoodInfosTran.Find("Name").GetComponent<Text>());
        this.GoodInfosTran.Find("Price").GetComponent<Text>().text = tBGoodsDetail.originalPrice.ToString();
        // The subsidy is actualPrice times commission percent times subsidy percent, e.g. 50 ×
        // 20/100 × 30/100 = 3.00; formatting to "0.00" and parsing back rounds it to two decimals.
        subsidyMoney = float.Parse((tBGoodsDetail.actualPrice * (tBGoodsDetail.commissionRate / 100d) * (SubsidyRedGoodsManager.instance.subsidyRate / 100f)).ToString("0.00"));//计算补贴金额，并保留俩位小数
        // Any subsidy below 1, including zero or negative results, is raised to 1, so the
        // displayed subsidy is never under 1.
        if (subsidyMoney < 1)
        {
            subsidyMoney = 1;
        }
        this.GoodInfosTran.Find("CouponInfo/SubsidyRed").GetComponent<Text>().text = subsidyMoney.ToString("0.00");
        // Final price is original minus coupon minus subsidy, e.g. 60 - 10 - 3 = 47.00; nothing
        // stops it from going negative.
        this.GoodInfosTran.Find("PostCouponPrice").GetComponent<Text>().text = (tBGoodsDetail.originalPrice - tBGoodsDetail.couponPrice - subsidyMoney).ToString("0.00");
        this.GoodInfosTran.Find("CouponInfo/Coupon").GetComponent<Text>().text = tBGoodsDetail.couponPrice.ToString();
        // Strike-through bar width is 19 units per character of originalPrice/100 as a string,
        // e.g. "0.6" has three characters, giving 57.
        this.GoodInfosTran.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(19 * (tBGoodsDetail.originalPrice / 100f).ToString().Length, 2);
        if (tBGoodsDetail.shopType == 0)
        {
            GoodInfosTran.transform.Find("shopIcon/Text").GetComponent<Text>().text = "淘宝";
        }
        else
        {
            GoodInfosTran.transform.Find("shopIcon/Text").GetComponent<Text>().text = "天猫";
        }
        this.GoodInfosTran.Find("Count").GetComponent<Text>().text = "已售 " + tBGoodsDetail.monthSales;
        // Falls back to the short title only for an empty string; a null desc takes the else
        // branch.
        if (tBGoodsDetail.desc == "")
        {
            this.GoodsDescTran.Find("Desc").GetComponent<Text>().text = tBGoodsDetail.dtitle;
        }
        else
        {
            this.GoodsDescTran.Find("Desc").GetComponent<Text>().text = tBGoodsDetail.desc;
        }
        Global.OnTextChange(this.GoodsDescTran.Find("Desc").GetComponent<Text>());
        // Balance comes from the list panel's subsidyMoney, shown with two decimals and a yuan
        // suffix.
        MysubsidyMoneyText.text = SubsidyRedGoodsManager.instance.subsidyMoney.ToString("0.00") + "元";
        // Savings shown on the Buy button are subsidy plus coupon, e.g. 3 + 10 shows "省 ¥13.00".
        BuyBtn.transform.Find("money").GetComponent<Text>().text = "省 ¥" + (subsidyMoney + tBGoodsDetail.couponPrice).ToString("0.00");
        StartCoroutine(SetGoodsDetailPics());
    }

    /// <summary>
    /// Waits half a second, then asks the SDK for the extended detail of the same goodsId.
    /// </summary>
    IEnumerator SetGoodsDetailPics()
    {
        yield return new WaitForSeconds(0.5f);
        SDKManager._instance.DTKGoodsDetail(SDKManager._instance.tBGoodsDetail.goodsId);
    }
    /// <summary>
    /// Loads the first image URL into the on-screen slot; needs at least one URL, or indexing
    /// throws.
    /// </summary>
    public void SetGoodsImageInfo()
    {
        SDKManager._instance.SetHeadImg(SDKManager._instance.tBGoodsDetail.imageUrls[0],mainImg);
    }

    /// <summary>
    /// Fills the centred slot with the current image and preloads the next one, wrapping to index 0
    /// after the last; the off-screen slot is only refreshed when there are more than two images.
    /// </summary>
    void UpdateRotatyShowInfo(int currentID)
    {
        SDKManager._instance.SetHeadImg(SDKManager._instance.tBGoodsDetail.imageUrls[currentIndex], this.mainImg);
        if (SDKManager._instance.tBGoodsDetail.imageUrls.Count > 2)
        {
            if (currentID < SDKManager._instance.tBGoodsDetail.imageUrls.Count - 1)
            {
                SDKManager._instance.SetHeadImg(SDKManager._instance.tBGoodsDetail.imageUrls[currentIndex + 1], this.otherImg);
            }
            else if (currentID == SDKManager._instance.tBGoodsDetail.imageUrls.Count - 1)
            {
                SDKManager._instance.SetHeadImg(SDKManager._instance.tBGoodsDetail.imageUrls[0], this.otherImg);
            }
        }

    }

    /// <summary>
    /// The first slide comes after three one-second waits; resetting the counter to 2 then slides
    /// every two seconds, so the loop never ends on its own.
    /// </summary>
    IEnumerator RotatyTimer()
    {
        int rotatyTime = 3;
        while (rotatyTime > 0)
        {
            yield return new WaitForSeconds(1F);
            if (--rotatyTime <= 0)
            {
                rotatyTime = 2;
                ScrollRotary(1);
            }
        }

    }

    /// <summary>
    /// Highlights the indicator dot whose GameObject name equals the index, scaled 1.2 and dark,
    /// and shows the rest white at normal scale.
    /// </summary>
    void UpdateRotaryTops(int curentID)
    {
        int num = 0;
        Guideplatform guideplatform = SDKManager._instance.guidePlatform;
        switch (guideplatform)
        {
            case Guideplatform.jingdong:
                num = PlayerData.Instance.JFgoodDetailInfo.imageUrls.Count;
                break;
            case Guideplatform.pinduoduo:
                num = SDKManager._instance.pDDGoodsDetail.goods_gallery_urls.Count;
                break;
            case Guideplatform.taobao:
                num = SDKManager._instance.tBGoodsDetail.imageUrls.Count;
                break;
        }
        // The count comes from the active platform's detail, and the tips parent must have at
        // least that many children or GetChild throws.
        for (int i = 0; i < num; i++)
        {
            if (curentID.ToString() == RotaryTipsTran.GetChild(i).transform.name)
            {
                RotaryTipsTran.GetChild(i).transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                RotaryTipsTran.GetChild(i).gameObject.SetActive(true);
                RotaryTipsTran.GetChild(i).transform.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.6f);
            }
            else
            {
                RotaryTipsTran.GetChild(i).gameObject.SetActive(true);
                RotaryTipsTran.GetChild(i).transform.localScale = new Vector3(1f, 1f, 1f);
                RotaryTipsTran.GetChild(i).transform.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.6f);
            }
        }

    }

    /// <summary>
    /// Advances the carousel by dir; the first three branches accept any new index from 0 to
    /// imageCount - 1, and anything outside wraps to 0.
    /// </summary>
    void ScrollRotary(int dir)
    {
        int imageCount = 0;
        imageCount = SDKManager._instance.tBGoodsDetail.imageUrls.Count;
        if (currentIndex + dir > 0 && currentIndex + dir < imageCount - 1)
        {
            currentIndex += dir;
        }
        else if (currentIndex + dir == 0)
        {
            currentIndex += dir;
        }
        else if (currentIndex + dir == imageCount - 1)
        {
            currentIndex += dir;
        }
        else
        {
            // E.g. with 4 images, index 3 and dir 1 gives 4, which matches no branch, so the index
            // wraps to 0.
            currentIndex = 0;
        }
        // For dir 1 the incoming image starts at +1074 and both slide left 1074 units in 0.2 s;
        // for any other dir the movement is mirrored.
        int tempx = dir == 1 ? -1074 : 1074;
        otherImg.transform.localPosition = new Vector3(-tempx, otherImg.transform.localPosition.y, 0);
        mainImg.transform.DOLocalMoveX(tempx, 0.2f);
        // The callback runs after the swap below, so inside it mainImg already names the slot that
        // has just slid to centre.
        otherImg.transform.DOLocalMoveX(0, 0.2f).OnComplete(() =>
        {
            this.UpdateRotatyShowInfo(currentIndex);
        });
        UpdateRotaryTops(currentIndex);
        // Swapping here keeps mainImg meaning the visible slot for the next slide.
        tempImg = mainImg;
        mainImg = otherImg;
        otherImg = tempImg;
    }

    /// <summary>
    /// Rebuilds the detail-picture list after a 0.2 s wait, using the picture list cached in
    /// tBGoodsDetail.
    /// </summary>
    public IEnumerator SetGoodDetailPics()
    {
        yield return new WaitForSeconds(0.2f);

        // The child count is read once, so the loop removes every item from the previous build.
        if (RecommendParent != null)
        {
            int num = RecommendParent.childCount;
            if (num > 0)
            {
                for (int i = 0; i < num; i++)
                {
                    Destroy(RecommendParent.GetChild(i).gameObject);
                }
            }

            if (SDKManager._instance.tBGoodsDetail.detailPics.Count > 0)
            {
                float height = 0;
                for (int i = 0; i < SDKManager._instance.tBGoodsDetail.detailPics.Count; i++)
                {
                    float itemHeigth = float.Parse(SDKManager._instance.tBGoodsDetail.detailPics[i].height.ToString());
                    float itemWigth = float.Parse(SDKManager._instance.tBGoodsDetail.detailPics[i].width.ToString());
                    GameObject item = UnityEngine.Object.Instantiate<GameObject>(GoodItem, RecommendParent);
                    item.name = GoodItem.name + i.ToString();
                    SDKManager._instance.SetHeadImg(SDKManager._instance.tBGoodsDetail.detailPics[i].img, item.transform.GetComponent<Image>());
                    // Each picture keeps its aspect ratio at 1080 wide, e.g. 800 high by 1600 wide
                    // gives 540.
                    item.transform.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, itemHeigth / itemWigth * 1080);
                    height += itemHeigth / itemWigth * 1080;
                }
                // The content height is the fixed 1640 of the upper sections plus all pictures;
                // the list is centred at half its height below the 1830 offset.
                this.parentTran.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1640 + height);
                this.RecommendTran.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                this.RecommendTran.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(height / 2 + 1830));
                this.RecommendParent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            }
            else
            {
                // With no detail pictures the old items are still cleared and only a "no detail"
                // tip is shown.
                PanelMgr.instance.OpenPanel<ShowTips>("", "暂无商品详情信息");
            }
        }

    }

    /// <summary>
    /// Without a Taobao relation ID the user is sent to relation login first and no request is
    /// sent.
    /// </summary>
    private void OnBuyBtnClick()//补贴
    {
        SDKManager._instance.jdzhuanlianType = JDZhuanLianType.subsidyRed;
        if (PlayerData.Instance.RelationID == 0)
        {
            SDKManager._instance.TaoBaoReletionLogin(PlayerData.Instance.UID);
            return;
        }
        // On a local server the subsidy is forced to 1 before the balance check.
        if (WSManager.instance.isLocalServer == true)
        {
            subsidyMoney = 1;
        }
        // If the balance covers the subsidy, the request asks for exactly the computed subsidy.
        if (SubsidyRedGoodsManager.instance.subsidyMoney >= subsidyMoney)
        {
            RequestSubsidyGiftMoney requestSubsidyGiftMoney = new RequestSubsidyGiftMoney();
            requestSubsidyGiftMoney.GoodsID = long.Parse(SDKManager._instance.tBGoodsDetail.goodsId);
            requestSubsidyGiftMoney.GoodsName = SDKManager._instance.tBGoodsDetail.dtitle;
            requestSubsidyGiftMoney.GoodsImageUrl = SDKManager._instance.tBGoodsDetail.mainPic;
            requestSubsidyGiftMoney.GiftMoney = subsidyMoney.ToString();
            WSManager.instance.Send(JsonMapper.ToJson(requestSubsidyGiftMoney));
        }
        else
        {
            // Otherwise, with at least 1 in balance, the whole balance is requested instead; below
            // 1 only a shortage tip is shown.
            if (SubsidyRedGoodsManager.instance.subsidyMoney >= 1)
            {
                subsidyMoney = SubsidyRedGoodsManager.instance.subsidyMoney;
                RequestSubsidyGiftMoney requestSubsidyGiftMoney = new RequestSubsidyGiftMoney();
                requestSubsidyGiftMoney.GoodsID = long.Parse(SDKManager._instance.tBGoodsDetail.goodsId);
                requestSubsidyGiftMoney.GoodsName = SDKManager._instance.tBGoodsDetail.dtitle;
                requestSubsidyGiftMoney.GoodsImageUrl = SDKManager._instance.tBGoodsDetail.mainPic;
                requestSubsidyGiftMoney.GiftMoney = subsidyMoney.ToString();
                WSManager.instance.Send(JsonMapper.ToJson(requestSubsidyGiftMoney));
            }
            else
            {
                PanelMgr.instance.OpenPanel<ShowTips>("", "您的补贴红包不足");
            }
        }
    }

    /// <summary>
    /// Ignores any reply whose Result is false; the Whom field names the request the reply belongs
    /// to.
    /// </summary>
    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData data = JsonMapper.ToObject(msg);
        if (data != null)
        {
            if ((bool)data["Result"])
            {
                if (data["Whom"].ToString() == "RequestSubsidyGiftMoney")
                {
                    // The coupon link arrives URL-escaped, is unescaped, opened in the Taobao app,
                    // and then the list panel is asked to reload the subsidy balance.
                    string url = WWW.UnEscapeURL(data["GiftCouponUrl"].ToString());
                    Debug.Log(url);

                    SDKManager._instance.OpenTaoBaoApp("",url);
                    SubsidyRedGoodsManager.instance.GetSubsidyInfo();
                }
                // The balance reply only updates the text while the panel is open, and shows it as
                // received, without the suffix added in UpdateGoodsInfo.
                if (data["Whom"].ToString() == "GetSubsidyGiftMoneyInfo")
                {
                    if (isOPen == true)
                    {
                        MysubsidyMoneyText.text = data["GiftMoney"].ToString();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Tapping the title copies the full title to the system clipboard and shows a confirmation
    /// tip.
    /// </summary>
    void OnGoodsNameBtnClick()
    {
        GUIUtility.systemCopyBuffer = SDKManager._instance.tBGoodsDetail.title;
        PanelMgr.instance.OpenPanel<ShowTips>("", "复制标题成功");
    }


}
