/*
 * Builds and drives a product detail panel that shows one item from whichever shopping platform
 * SDKManager._instance.guidePlatform selects (jingdong, pinduoduo or taobao). OnShowing looks up
 * the skin's child objects and wires the buttons. Start then runs UpdateGoodsInfo, which fills the
 * image carousel, the name, price, coupon, commission and shop fields, and asks SDKManager for a
 * list of related goods. The AddRecommendGoodsItem overloads turn that list into clickable cards
 * and resize the scroll content to fit them. The share and buy buttons pick per-platform request
 * parameters and hand off to SDKManager. Shared state lives in PlayerData.Instance and
 * SDKManager._instance, and this panel both reads and writes it, for example jdgetType and the
 * current goods detail objects.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Detail panel for a single product; the three platforms use parallel code paths chosen by
/// guidePlatform.
/// </summary>
public class JDGoodDetailManager : PanelBase
{
    /// <summary>
    /// Records the skin prefab path and the panel layer after the base initialisation has run.
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/goodgruide/GoodsDetailsPanel";
        layer = PanelLayer.Panel;
    }

    /// <summary>
    /// Set in Start to the most recently started panel so other code can reach it through a static
    /// reference.
    /// </summary>
    public static JDGoodDetailManager instance;
    private Button BackBtn;

    #region 滚动图
    /// <summary>
    /// Root scroll view and its content; parentTran is resized as recommendation cards are added.
    /// </summary>
    private Transform mainTran;
    private Transform parentTran;
    /// <summary>
    /// Index of the carousel image shown now; starts at 0 and is advanced only by ScrollRotary.
    /// </summary>
    private int currentIndex;

    private Transform RotaryTran;
    private Image Rotary_1;
    private Image Rotary_2;

    /// <summary>
    /// mainImg is the visible carousel slot and otherImg is the off-screen slot that slides in;
    /// ScrollRotary swaps them through tempImg after every slide.
    /// </summary>
    private Image mainImg;
    private Image otherImg;
    private Image tempImg;

    private Transform RotaryTipsTran;
    #endregion

    #region 产品信息
    private static readonly string no_breaking_space = "\u00A0";
    private Transform GoodInfosTran;
    private Transform GoodsDescTran;
    private Button ShareBtn;
    private Button BuyBtn;
    #endregion

    #region 荐货
    private Transform RecommendTran;
    private Transform RecommendParent;
    private GameObject GoodItem;
    private ScrollRect RecommendViewRect;
    /// <summary>
    /// Reset to false in Start and set to true once a recommendation list has been built.
    /// </summary>
    private bool isRecommendGoods;
    #endregion

    #region 赚钱规则
    private Button RulesBtn;
    private Button RulesCloseBtn;
    private Transform RulesTran;
    #endregion

    #region 拼多多跳转app

    private Transform pddAppTran;//pin duo duo 弹出框
    Button AppOKBtn;//确定按钮
    Button AppCancelBtn;//取消按钮

    #endregion

    /// <summary>
    /// Each Find path must exist in the skin prefab, or the chained GetComponent call throws. Start
    /// reads several of these references, so this lookup has to run before it.
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();

        // The top bar, bottom buttons, rules panel and app dialog hang off the skin root, while
        // the carousel, details and recommendations sit under the scroll content (parentTran).
        Transform parent = skin.transform;
        BackBtn = parent.Find("TOPImage/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(BackBtnClick);

        #region 滚动图
        mainTran = parent.Find("Scroll View");
        parentTran = parent.Find("Scroll View/Viewport/Content");

        RotaryTran = parentTran.Find("Rotary/Scroll View/Viewport/Content");
        Rotary_1 = RotaryTran.Find("R_1").GetComponent<Image>();
        Rotary_2 = RotaryTran.Find("R_2").GetComponent<Image>();

        RotaryTipsTran = parentTran.Find("Rotary/Tips").transform;
        #endregion

        #region 产品信息
        GoodInfosTran = parentTran.Find("GoodDetail");
        GoodsDescTran = parentTran.Find("GoodsDesc");

        ShareBtn = parent.Find("BottomImage/Share").GetComponent<Button>();
        ShareBtn.onClick.AddListener(OnGoodShareClick);
        BuyBtn = parent.Find("BottomImage/Buy").GetComponent<Button>();
        BuyBtn.onClick.AddListener(OnBuyBtnClick);

        #endregion

        #region 荐货
        RecommendTran = parentTran.Find("IntroductionPanel/Scroll View");
        RecommendParent = parentTran.Find("IntroductionPanel/Scroll View/Viewport/Content");
        // Card prefab used by every AddRecommendSingleItem overload; loaded once per showing from
        // Resources.
        GoodItem = Resources.Load("Prefabs/goodgruide/GoodItem", typeof(GameObject)) as GameObject;
        #endregion

        #region 赚钱规则
        RulesBtn = parentTran.Find("MoneyRules").GetComponent<Button>();
        RulesBtn.onClick.AddListener(OnRulesBtnClick);

        RulesTran = parent.Find("RulesPanel");
        RulesCloseBtn = RulesTran.Find("TOPImage/Back").GetComponent<Button>();
        RulesCloseBtn.onClick.AddListener(OnCloseRulesBtnClick);
        #endregion

        #region 拼多多跳转app
        pddAppTran = parent.Find("IsOpenAppPanel");
        AppOKBtn = pddAppTran.Find("Image/OKButton").GetComponent<Button>();
        AppOKBtn.onClick.AddListener(OnAppOKBtnClick);

        AppCancelBtn = pddAppTran.Find("Image/CloseButton").GetComponent<Button>();
        AppCancelBtn.onClick.AddListener(OnAppCancelClick);
        #endregion

        // The name label also acts as a button that copies the title to the clipboard.
        GoodsNameButton = GoodInfosTran.Find("Name").GetComponent<Button>();
        GoodsNameButton.onClick.AddListener(OnGoodsNameBtnClick);
    }

    Button GoodsNameButton;
    // Start is called before the first frame update
    void Start()
    {
        // Published only here; each new panel that starts replaces the previous reference.
        instance = this;
        SDKManager._instance.SetCancesScrosHeight(mainTran, 0, 120);

        // The two carousel slots must be assigned before UpdateGoodsInfo, because
        // SetGoodsImageInfo writes the first image into mainImg.
        mainImg = Rotary_1;
        otherImg = Rotary_2;
        isRecommendGoods = false;

        // Fills the panel from data that is already stored, or for pinduoduo search and hall
        // entries, starts a detail request instead.
        UpdateGoodsInfo();
    }

    /// <summary>
    /// OK button of the app dialog that OnBuyBtnClick shows on non-Android pinduoduo first-time
    /// buys; it performs the same promotion request as the direct path.
    /// </summary>
    void OnAppOKBtnClick()
    {
        // Stores "0" in PlayerPrefs under a key built from "openpdd" plus the user ID, so the
        // value is kept per user and survives restarts.
        PlayerPrefs.SetString("openpdd" + PlayerData.Instance.UID, "0");
        pddAppTran.gameObject.SetActive(false);
        SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
        // The adzone ID depends only on whether WSManager reports a local server.
        string AdzoneIDPDD = "0";
        if (WSManager.instance.isLocalServer)
        {
            AdzoneIDPDD = "YOUR_PDD_PID_TEST";
        }
        else
        {
            AdzoneIDPDD = "YOUR_PDD_PID";
        }
        // Passes the goods and search IDs from the pinduoduo detail currently held by SDKManager,
        // so that detail must be loaded before the dialog is confirmed.
        SDKManager._instance.PinDuoDuoPromotionUrl(SDKManager._instance.pDDGoodsDetail.goods_id, PlayerData.Instance.UID, SDKManager._instance.pDDGoodsDetail.search_id, AdzoneIDPDD);
    }

    void OnAppCancelClick()
    {
        pddAppTran.gameObject.SetActive(false);
    }

    /// <summary>
    /// Dispatches on guidePlatform; for an unlisted platform value nothing on the panel is filled.
    /// </summary>
    void UpdateGoodsInfo()
    {
        switch (SDKManager._instance.guidePlatform)
        {
            // Jingdong data is already complete in PlayerData.Instance.JFgoodDetailInfo, so the
            // panel renders it at once without a detail request.
            case Guideplatform.jingdong:
                SetGoodsImageInfo();

                GoodInfosTran.Find("Name").GetComponent<Text>().text = PlayerData.Instance.JFgoodDetailInfo.skuName;
                Global.OnTextChange(GoodInfosTran.Find("Name").GetComponent<Text>());
                GoodInfosTran.Find("Price").GetComponent<Text>().text = PlayerData.Instance.JFgoodDetailInfo.price.ToString();


                // Commission shown is couponCommission × CommissionSelf with two decimals; e.g. 4
                // × 0.5 gives "2.00".
                GoodInfosTran.Find("Commission/Text").GetComponent<Text>().text = "返：" + ((PlayerData.Instance.JFgoodDetailInfo.couponCommission) * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00");

                // An empty couponLink means there is no coupon, so the coupon badge and price icon
                // are hidden and the lowest price is shown with a currency sign.
                if (PlayerData.Instance.JFgoodDetailInfo.couponLink == "")
                {
                    GoodInfosTran.Find("PostCouponPrice/icon").gameObject.SetActive(false);
                    GoodInfosTran.Find("PostCouponPrice").GetComponent<Text>().text = "¥" + PlayerData.Instance.JFgoodDetailInfo.lowestCouponPrice.ToString();
                    GoodInfosTran.Find("Coupon").gameObject.SetActive(false);
                }
                else
                {
                    GoodInfosTran.Find("PostCouponPrice").GetComponent<Text>().text = PlayerData.Instance.JFgoodDetailInfo.lowestCouponPrice.ToString() + "  券后";
                    GoodInfosTran.Find("Coupon/Text").GetComponent<Text>().text = "券：" + PlayerData.Instance.JFgoodDetailInfo.discount.ToString();
                    GoodInfosTran.Find("Coupon").gameObject.SetActive(true);

                }
                // The bar under the list price is 2 units high and 22 units wide per character of
                // the printed price; e.g. "129.9" has 5 characters and gives 110.
                GoodInfosTran.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(22 * PlayerData.Instance.JFgoodDetailInfo.price.ToString().Length, 2);

                GoodInfosTran.Find("Shop/Shop").GetComponent<Text>().text = PlayerData.Instance.JFgoodDetailInfo.shopName;
                GoodInfosTran.transform.Find("Shop/Text").GetComponent<Text>().text = "京东";

                GoodInfosTran.Find("Count").GetComponent<Text>().text = "已售 " + PlayerData.Instance.JFgoodDetailInfo.inOrderCount30Days.ToString();

                ShareBtn.transform.Find("money").GetComponent<Text>().text = "赚 ¥" + ((PlayerData.Instance.JFgoodDetailInfo.couponCommission) * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00");
                // The saving equals the commission plus the coupon discount; e.g. commission 2.00
                // and discount 10 give "12.00".
                BuyBtn.transform.Find("money").GetComponent<Text>().text = "省 ¥" + ((PlayerData.Instance.JFgoodDetailInfo.couponCommission) * PlayerData.Instance.userGradeInfo.CommissionSelf + PlayerData.Instance.JFgoodDetailInfo.discount).ToString("0.00");

                // Loads related goods starting at offset 0; the reply is expected to arrive
                // through the matching AddRecommendGoodsItem overload.
                GetSearchGoods(0);

                // Runs after the fields are filled; the item description is written separately by
                // SetJDGoodsCotentInfo.
                SDKManager._instance.GetJTTGoodsInfo(PlayerData.Instance.JFgoodDetailInfo.skuId);
                break;
            case Guideplatform.pinduoduo:
                // For search and hall entries only pddgoodInfo is known, so a full detail request
                // is sent; for detail entries pDDGoodsDetail is already loaded and is rendered at
                // once.
                switch (SDKManager._instance.jdgetType)
                {
                    case JDGetType.search:
                        SDKManager._instance.PinDuoDuoGoodsDetail(SDKManager._instance.pddgoodInfo.goods_id, SDKManager._instance.pddgoodInfo.search_id);
                        break;
                    case JDGetType.detail:
                        SetPDDGoodsInfos();
                        break;
                    case JDGetType.hall:
                        SDKManager._instance.PinDuoDuoGoodsDetail(SDKManager._instance.pddgoodInfo.goods_id, SDKManager._instance.pddgoodInfo.search_id);
                        break;
                }
                break;
            case Guideplatform.taobao:
                SetTBGoodsInfos();
                break;

        }
    }

    /// <summary>
    /// Renders SDKManager._instance.pDDGoodsDetail. Prices in this object are divided by 100 for
    /// display, so 2990 shows as 29.9.
    /// </summary>
    public void SetPDDGoodsInfos()
    {
        PDDGoodsDetail pDDGoods = SDKManager._instance.pDDGoodsDetail;

        SetGoodsImageInfo();

        GoodInfosTran.Find("Name").GetComponent<Text>().text = pDDGoods.goods_name;
        Global.OnTextChange(GoodInfosTran.Find("Name").GetComponent<Text>());
        // Unlike the other two platforms, the list price shown here is the minimum group price.
        GoodInfosTran.Find("Price").GetComponent<Text>().text = (pDDGoods.min_group_price / 100f).ToString();


        // Commission = (min_group_price − coupon_discount) / 100 × promotion_rate / 1000 ×
        // CommissionSelf. E.g. 2990, 500, rate 200, share 0.5 gives 24.9 × 0.2 × 0.5, shown as
        // "2.49".
        GoodInfosTran.Find("Commission/Text").GetComponent<Text>().text = "赚：" + ((pDDGoods.min_group_price - pDDGoods.coupon_discount) / 100f * (pDDGoods.promotion_rate / 1000f * 100f / 100f) * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00");

        // A zero coupon_discount hides the coupon badge; otherwise the post-coupon price is the
        // group price minus the discount, e.g. (2990 − 500) / 100 = 24.9.
        if (pDDGoods.coupon_discount == 0)
        {
            GoodInfosTran.Find("PostCouponPrice/icon").gameObject.SetActive(false);
            GoodInfosTran.Find("PostCouponPrice").GetComponent<Text>().text = "¥" + (pDDGoods.min_group_price / 100f).ToString();
            GoodInfosTran.Find("Coupon").gameObject.SetActive(false);
        }
        else
        {
            GoodInfosTran.Find("PostCouponPrice").GetComponent<Text>().text = ((pDDGoods.min_group_price - pDDGoods.coupon_discount) / 100f).ToString() + "  券后";
            GoodInfosTran.Find("Coupon/Text").GetComponent<Text>().text = "券：" + (pDDGoods.coupon_discount / 100f).ToString();
            GoodInfosTran.Find("Coupon").gameObject.SetActive(true);
        }

        GoodInfosTran.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(22 * (pDDGoods.min_group_price / 100f).ToString().Length, 2);

        GoodInfosTran.Find("Shop/Shop").GetComponent<Text>().text = pDDGoods.mall_name;
        GoodInfosTran.transform.Find("Shop/Text").GetComponent<Text>().text = "拼多多";

        GoodInfosTran.Find("Count").GetComponent<Text>().text = "已售 " + pDDGoods.sales_tip;
        GoodsDescTran.Find("Desc").GetComponent<Text>().text = pDDGoods.goods_desc;
        Global.OnTextChange(GoodsDescTran.Find("Desc").GetComponent<Text>());
        ShareBtn.transform.Find("money").GetComponent<Text>().text = "赚 ¥" + ((pDDGoods.min_group_price - pDDGoods.coupon_discount) / 100f * (pDDGoods.promotion_rate / 1000f * 100f / 100f) * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00");
        // The saving is the commission plus the coupon in currency units; with the numbers above,
        // 2.49 + 5 gives "7.49".
        BuyBtn.transform.Find("money").GetComponent<Text>().text = "省 ¥" + ((pDDGoods.min_group_price - pDDGoods.coupon_discount) / 100f * (pDDGoods.promotion_rate / 1000f * 100f / 100f) * PlayerData.Instance.userGradeInfo.CommissionSelf + pDDGoods.coupon_discount / 100f).ToString("0.00");

        // Also sets jdgetType to detail, so a later UpdateGoodsInfo call renders the loaded detail
        // and does not fetch it again.
        GetSearchGoods(0);
    }

    /// <summary>
    /// Renders SDKManager._instance.tBGoodsDetail; these prices are used as they are, with no
    /// scaling by 100.
    /// </summary>
    public void SetTBGoodsInfos()
    {
        SetGoodsImageInfo();

        TBGoodsDetail pDDGoods = SDKManager._instance.tBGoodsDetail;

        GoodInfosTran.Find("Name").GetComponent<Text>().text = pDDGoods.title;
        Global.OnTextChange(GoodInfosTran.Find("Name").GetComponent<Text>());

        GoodInfosTran.Find("Price").GetComponent<Text>().text = pDDGoods.originalPrice.ToString();


        // Commission = actualPrice × commissionRate / 100 × CommissionSelf; e.g. 50 × 20 / 100 ×
        // 0.5 gives "5.00".
        GoodInfosTran.Find("Commission/Text").GetComponent<Text>().text = "赚：" + ((pDDGoods.actualPrice * (pDDGoods.commissionRate / 100d)) * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00");

        // A couponPrice of 0 shows the original price without a coupon; otherwise actualPrice is
        // shown as the post-coupon price.
        if (pDDGoods.couponPrice == 0)
        {
            GoodInfosTran.Find("PostCouponPrice/icon").gameObject.SetActive(false);
            GoodInfosTran.Find("PostCouponPrice").GetComponent<Text>().text = "¥" + pDDGoods.originalPrice.ToString();
            GoodInfosTran.Find("Coupon").gameObject.SetActive(false);
        }
        else
        {
            GoodInfosTran.Find("PostCouponPrice").GetComponent<Text>().text = pDDGoods.actualPrice.ToString() + "  券后";
            GoodInfosTran.Find("Coupon/Text").GetComponent<Text>().text = "券：" + pDDGoods.couponPrice.ToString();
            GoodInfosTran.Find("Coupon").gameObject.SetActive(true);
        }


        GoodInfosTran.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(22 * pDDGoods.originalPrice.ToString().Length, 2);

        GoodInfosTran.Find("Shop/Shop").GetComponent<Text>().text = pDDGoods.shopName;
        // shopType 0 selects one shop label and any other value selects the second.
        if (pDDGoods.shopType == 0)
        {
            GoodInfosTran.transform.Find("Shop/Text").GetComponent<Text>().text = "淘宝";
        }
        else
        {
            GoodInfosTran.transform.Find("Shop/Text").GetComponent<Text>().text = "天猫";
        }

        GoodInfosTran.Find("Count").GetComponent<Text>().text = "已售 " + pDDGoods.monthSales;
        GoodsDescTran.Find("Desc").GetComponent<Text>().text = pDDGoods.desc;
        Global.OnTextChange(GoodsDescTran.Find("Desc").GetComponent<Text>());

        // message is the commission and message1 adds the coupon amount; e.g. 5.00 + 10 gives a
        // saving of "15.00".
        var message = (pDDGoods.actualPrice * (pDDGoods.commissionRate / 100d)) * PlayerData.Instance.userGradeInfo.CommissionSelf;
        var message1 = (pDDGoods.actualPrice * (pDDGoods.commissionRate / 100d)) * PlayerData.Instance.userGradeInfo.CommissionSelf + pDDGoods.couponPrice;
        ShareBtn.transform.Find("money").GetComponent<Text>().text = "赚 ¥" + message.ToString("0.00");
        BuyBtn.transform.Find("money").GetComponent<Text>().text = "省 ¥" + message1.ToString("0.00");

        GetSearchGoods(0);
    }

    /// <summary>
    /// Writes the jingdong description, falling back to a fixed text when link_content is empty;
    /// the fallback skips Global.OnTextChange.
    /// </summary>
    public void SetJDGoodsCotentInfo()
    {
        if (PlayerData.Instance.JFgoodDetailInfo.link_content == "")
        {
            GoodsDescTran.Find("Desc").GetComponent<Text>().text = "京东商城,品质无忧,万里挑一!";
        }
        else
        {
            GoodsDescTran.Find("Desc").GetComponent<Text>().text = PlayerData.Instance.JFgoodDetailInfo.link_content;
            Global.OnTextChange(GoodsDescTran.Find("Desc").GetComponent<Text>());
        }

    }


    /// <summary>
    /// start is used only by the jingdong query; the pinduoduo and taobao queries always request
    /// page 1 with 10 results.
    /// </summary>
    public void GetSearchGoods(int start)
    {
        // Switches the shared fetch mode to detail before querying, which changes how
        // UpdateGoodsInfo treats pinduoduo the next time the panel opens.
        SDKManager._instance.jdgetType = JDGetType.detail;
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                // Queries by the current item's category name, from offset start with a page size
                // of 5.
                SDKManager._instance.JDGoodsQuery(PlayerData.Instance.JFgoodDetailInfo.cidName, start, 5, "", "", 1, 0, "");
                break;
            case Guideplatform.pinduoduo:
                string AdzoneIdpdd = "YOUR_PDD_PID";
                if (WSManager.instance.isLocalServer)
                {
                    AdzoneIdpdd = "YOUR_PDD_PID_TEST";
                }
                else
                {
                    AdzoneIdpdd = "YOUR_PDD_PID";
                }
                // Queries with the optname of the loaded pinduoduo detail, so pDDGoodsDetail must
                // be set before this call.
                SDKManager._instance.PinDuoDuoGoodsQuery(SDKManager._instance.pDDGoodsDetail.optname, 1, 10, 0, true, PlayerData.Instance.UID, AdzoneIdpdd);
                break;
            case Guideplatform.taobao:
                // Taobao adzone ID, chosen by whether WSManager reports a local server.
                long AdzoneIDtb = 110868800012;
                if (WSManager.instance.isLocalServer)
                {
                    AdzoneIDtb = 110819000272;
                }
                else
                {
                    AdzoneIDtb = 110868800012;
                }
                // Queries by the cid1 category of the current taobao detail.
                SDKManager._instance.TaoBaoOptimusMaterial(SDKManager._instance.tBGoodsDetail.cid1, "", false, AdzoneIDtb, 1, 10, false);
                break;
        }
    }

    /// <summary>
    /// Replaces the recommendation cards with a jingdong list; an empty list only clears the old
    /// cards.
    /// </summary>
    public void AddRecommendGoodsItem(List<JFGoodsInfo> data)
    {
        int allCount = RecommendParent.childCount;
        if (allCount > 0)
        {
            // Object.Destroy is deferred to the end of the frame, so childCount and GetChild(i)
            // stay valid while this loop runs.
            for (int i = 0; i < allCount; i++)
            {
                Object.Destroy(RecommendParent.GetChild(i).gameObject);
            }
        }

        // Resetting the grid start corner and the pivot to the top-left makes new cards fill from
        // the top of the content.
        if (data.Count > 0)
        {
            RecommendParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
            RecommendParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
            AddRecommendSingleItem(data);
        }
    }

    /// <summary>
    /// Sizes the layout for data.Count cards of 390 units each, then creates and fills one card per
    /// item.
    /// </summary>
    public void AddRecommendSingleItem(List<JFGoodsInfo> data)
    {
        // Content height = 1650 fixed units plus 390 per card; e.g. 5 cards give 1650 + 1950 =
        // 3600.
        parentTran.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1650 + 390 * data.Count);
        RecommendTran.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 390 * data.Count);

        // Moves the list centre below the fixed 1820-unit header; e.g. 5 cards give y = −(975 +
        // 1820) = −2795. Because 390 is even, the halving never truncates.
        RecommendTran.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(390 * data.Count / 2 + 1820));

        RecommendParent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 390 * data.Count);

        // When called directly with an empty list, the sizes above are still applied, but no cards
        // are created and the flag stays unchanged.
        if (data.Count < 1) { return; }
        for (int i = 0; i < data.Count; i++)
        {
            GameObject theItem = Instantiate(GoodItem, RecommendParent);
            theItem.name = GoodItem.name + i.ToString();
            UpdateGoodsItem(theItem, i, data[i]);
        }

        isRecommendGoods = true;
    }
    /// <summary>
    /// Fills one jingdong card; the i parameter is not read.
    /// </summary>
    void UpdateGoodsItem(GameObject item, int i, JFGoodsInfo data)
    {
        // SDKManager loads the image from its URL into the card's Image.
        SDKManager._instance.SetHeadImg(data.imageUrl, item.transform.Find("GoodImg").GetComponent<Image>());

        item.transform.Find("Name").GetComponent<Text>().text = data.skuName;
        Global.OnTextChange(item.transform.Find("Name").GetComponent<Text>());
        item.transform.Find("shopName").GetComponent<Text>().text = data.shopName;
        item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "京东";
        item.transform.Find("Count").GetComponent<Text>().text = "已售" + data.inOrderCount30Days;
        // Same commission formula as the detail view: couponCommission × CommissionSelf.
        item.transform.Find("Commission/Text").GetComponent<Text>().text = "赚：" + (data.couponCommission * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00");
        if (data.couponLink == "")
        {
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = data.lowestCouponPrice.ToString();
            item.transform.Find("Coupon").gameObject.SetActive(false);
        }
        else
        {
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = data.lowestCouponPrice.ToString() + "  券后";
            item.transform.Find("Coupon/Text").GetComponent<Text>().text = "券：" + data.discount.ToString();

        }
        item.transform.Find("Price").GetComponent<Text>().text = "¥" + data.price.ToString();
        // Card bars use 16 units per character of the printed price, while the detail view uses
        // 22.
        item.transform.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(16 * data.price.ToString().Length, 2);

        // The lambda captures this item's data, so each card opens its own product.
        item.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnGoodsToBuyClick(data);
        });
    }

    /// <summary>
    /// Stores the chosen item as the current jingdong detail, then closes and reopens this panel
    /// type so that Start rebuilds the view from that item.
    /// </summary>
    void OnGoodsToBuyClick(JFGoodsInfo data)
    {
        PlayerData.Instance.JFgoodDetailInfo = new JFGoodsInfo();
        PlayerData.Instance.JFgoodDetailInfo = data;
        Close();
        PanelMgr.instance.OpenPanel<JDGoodDetailManager>();
    }




    /// <summary>
    /// Pinduoduo version of the card rebuild; it follows the same clear-then-fill steps as the
    /// jingdong overload.
    /// </summary>
    public void AddRecommendGoodsItem(List<PDDGoodsInfo> data)
    {
        int allCount = RecommendParent.childCount;
        if (allCount > 0)
        {
            for (int i = 0; i < allCount; i++)
            {
                Object.Destroy(RecommendParent.GetChild(i).gameObject);
            }
        }

        if (data.Count > 0)
        {
            RecommendParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
            RecommendParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
            AddRecommendSingleItem(data);
        }
    }

    /// <summary>
    /// Same sizing rules as the jingdong overload: 1650 + 390 per card for the content, offset by
    /// the 1820-unit header.
    /// </summary>
    public void AddRecommendSingleItem(List<PDDGoodsInfo> data)
    {
        parentTran.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1650 + 390 * data.Count);
        RecommendTran.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 390 * data.Count);

        RecommendTran.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(390 * data.Count / 2 + 1820));

        RecommendParent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 390 * data.Count);

        if (data.Count < 1) { return; }
        for (int i = 0; i < data.Count; i++)
        {
            GameObject theItem = Instantiate(GoodItem, RecommendParent);
            theItem.name = GoodItem.name + i.ToString();
            UpdateGoodsItem(theItem, i, data[i]);
        }

        isRecommendGoods = true;
    }
    /// <summary>
    /// Fills one pinduoduo card using the same cents-to-currency scaling and commission formula as
    /// SetPDDGoodsInfos.
    /// </summary>
    void UpdateGoodsItem(GameObject item, int i, PDDGoodsInfo data)
    {
        SDKManager._instance.SetHeadImg(data.goods_image_url, item.transform.Find("GoodImg").GetComponent<Image>());

        item.transform.Find("Name").GetComponent<Text>().text = data.goods_name;
        Global.OnTextChange(item.transform.Find("Name").GetComponent<Text>());
        item.transform.Find("shopName").GetComponent<Text>().text = data.mall_name;
        item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "拼多多";
        item.transform.Find("Count").GetComponent<Text>().text = "已售" + data.sales_tip;
        item.transform.Find("Commission/Text").GetComponent<Text>().text = "赚：" + ((data.min_group_price - data.coupon_discount) / 100f * (data.promotion_rate / 1000f * 100f / 100f) * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00");

        if (data.coupon_discount == 0)
        {
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = (data.min_group_price / 100f).ToString();
            item.transform.Find("Coupon").gameObject.SetActive(false);
        }
        else
        {
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = ((data.min_group_price - data.coupon_discount) / 100f).ToString() + "  券后";
            item.transform.Find("Coupon/Text").GetComponent<Text>().text = "券：" + (data.coupon_discount / 100f).ToString();

        }
        item.transform.Find("Price").GetComponent<Text>().text = "¥" + (data.min_group_price / 100f).ToString();
        // Bar width is 16 units per character of the scaled group price, e.g. "29.9" gives 64.
        item.transform.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(16 * (data.min_group_price / 100f).ToString().Length, 2);

        item.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnGoodsToBuyClick(data);
        });
    }

    /// <summary>
    /// Unlike the other platforms, this neither closes nor reopens the panel. It stores the summary
    /// and starts a detail request for it.
    /// </summary>
    void OnGoodsToBuyClick(PDDGoodsInfo data)
    {
        SDKManager._instance.pddgoodInfo = data;
        SDKManager._instance.PinDuoDuoGoodsDetail(data.goods_id, data.search_id);
    }





    /// <summary>
    /// Taobao version of the card rebuild.
    /// </summary>
    public void AddRecommendGoodsItem(List<TBGoodsDetail> data)
    {
        int allCount = RecommendParent.childCount;
        if (allCount > 0)
        {
            for (int i = 0; i < allCount; i++)
            {
                Object.Destroy(RecommendParent.GetChild(i).gameObject);
            }
        }

        if (data.Count > 0)
        {
            RecommendParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
            RecommendParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
            AddRecommendSingleItem(data);
        }
    }

    /// <summary>
    /// Same sizing rules as the other overloads.
    /// </summary>
    public void AddRecommendSingleItem(List<TBGoodsDetail> data)
    {
        parentTran.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1650 + 390 * data.Count);
        RecommendTran.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 390 * data.Count);

        RecommendTran.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(390 * data.Count / 2 + 1820));

        RecommendParent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 390 * data.Count);

        if (data.Count < 1) { return; }
        for (int i = 0; i < data.Count; i++)
        {
            GameObject theItem = Instantiate(GoodItem, RecommendParent);
            theItem.name = GoodItem.name + i.ToString();
            UpdateGoodsItem(theItem, i, data[i]);
        }

        isRecommendGoods = true;
    }
    /// <summary>
    /// Fills one taobao card; prices are used as they are, without scaling by 100.
    /// </summary>
    void UpdateGoodsItem(GameObject item, int i, TBGoodsDetail data)
    {
        SDKManager._instance.SetHeadImg(data.mainPic, item.transform.Find("GoodImg").GetComponent<Image>());

        item.transform.Find("Name").GetComponent<Text>().text = data.title;
        Global.OnTextChange(item.transform.Find("Name").GetComponent<Text>());
        item.transform.Find("shopName").GetComponent<Text>().text = data.shopName;
        if (data.shopType == 0)
        {
            item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "淘宝";
        }
        else
        {
            item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "天猫";
        }
        // Sales above 100000 are divided by 10000 and given a unit suffix; e.g. 150000 shows as 15
        // with the suffix.
        if (data.monthSales > 100000)
        {
            item.transform.Find("Count").GetComponent<Text>().text = "已售" + (data.monthSales / 10000) + "万";
        }
        else
        {
            item.transform.Find("Count").GetComponent<Text>().text = "已售" + data.monthSales;
        }

        // Same commission formula as SetTBGoodsInfos.
        item.transform.Find("Commission/Text").GetComponent<Text>().text = "赚：" + ((data.actualPrice * (data.commissionRate / 100d)) * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00");
        if (data.couponPrice == 0)
        {
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = data.actualPrice.ToString();
            item.transform.Find("Coupon").gameObject.SetActive(false);
        }
        else
        {
            // With a coupon, the card shows originalPrice minus couponPrice as its post-coupon
            // price.
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = (data.originalPrice - data.couponPrice).ToString() + "  券后";
            item.transform.Find("Coupon/Text").GetComponent<Text>().text = "券：" + data.couponPrice.ToString();
        }
        item.transform.Find("Price").GetComponent<Text>().text = "¥" + data.originalPrice.ToString();

        item.transform.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(16 * data.originalPrice.ToString().Length, 2);

        item.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnGoodsToBuyClick(data);
        });
    }


    /// <summary>
    /// Makes the card the current taobao detail, then reopens this panel type so that Start renders
    /// it.
    /// </summary>
    void OnGoodsToBuyClick(TBGoodsDetail data)
    {
        SDKManager._instance.tBGoodsDetail = data;
        Close();
        PanelMgr.instance.OpenPanel<JDGoodDetailManager>();
    }

    /// <summary>
    /// Opens the share panel, except for taobao users whose RelationID is still 0; for them a
    /// relation login starts instead.
    /// </summary>
    void OnGoodShareClick()
    {
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                PanelMgr.instance.OpenPanel<JDGoodShareManager>();
                break;
            case Guideplatform.pinduoduo:
                PanelMgr.instance.OpenPanel<JDGoodShareManager>();
                break;
            case Guideplatform.taobao:
                if (PlayerData.Instance.RelationID == 0)
                {
                    SDKManager._instance.TaoBaoReletionLogin(PlayerData.Instance.UID);
                }
                else
                {
                    PanelMgr.instance.OpenPanel<JDGoodShareManager>();
                }
                break;
        }
        // Sends the analytics event whatever the platform or outcome.
        Umeng.Analytics.Event("shhw_detail_share");
    }

    /// <summary>
    /// Every branch sets jdzhuanlianType to buy before requesting a link, except the taobao login
    /// path, which sets it before the login as well.
    /// </summary>
    void OnBuyBtnClick()
    {
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                // The jingdong adzone ID is chosen first by local-server mode, then by whether the
                // app runs on iPhone.
                long AdzoneIDJinD = 0;
                if (WSManager.instance.isLocalServer)
                {
                    AdzoneIDJinD = 3002767053L;
                }
                else
                {
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        AdzoneIDJinD = 3002673170L;
                    }
                    else
                    {
                        AdzoneIDJinD = 3002678147L;
                    }
                }
                // Sends the item's material URL and coupon link, together with the user ID, to
                // obtain a promotion link.
                SDKManager._instance.JDPromotionCodeReq(PlayerData.Instance.JFgoodDetailInfo.materialUrl, PlayerData.Instance.JFgoodDetailInfo.couponLink, PlayerData.Instance.UID, AdzoneIDJinD, "");
                break;
            case Guideplatform.pinduoduo:
                // When isFirstOPenPDD returns true, Android requests the link at once and other
                // platforms first show the confirm dialog, whose OK handler sends the same
                // request.
                if (SDKManager._instance.isFirstOPenPDD(PlayerData.Instance.UID))
                {
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                        string AdzoneIDPDD = "0";
                        if (WSManager.instance.isLocalServer)
                        {
                            AdzoneIDPDD = "YOUR_PDD_PID_TEST";
                        }
                        else
                        {
                            AdzoneIDPDD = "YOUR_PDD_PID";
                        }
                        SDKManager._instance.PinDuoDuoPromotionUrl(SDKManager._instance.pDDGoodsDetail.goods_id, PlayerData.Instance.UID, SDKManager._instance.pDDGoodsDetail.search_id, AdzoneIDPDD);
                    }
                    else
                    {
                        pddAppTran.gameObject.SetActive(true);
                    }
                }
                else
                {
                    SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                    string AdzoneIDPDD = "0";
                    if (WSManager.instance.isLocalServer)
                    {
                        AdzoneIDPDD = "YOUR_PDD_PID_TEST";
                    }
                    else
                    {
                        AdzoneIDPDD = "YOUR_PDD_PID";
                    }
                    SDKManager._instance.PinDuoDuoPromotionUrl(SDKManager._instance.pDDGoodsDetail.goods_id, PlayerData.Instance.UID, SDKManager._instance.pDDGoodsDetail.search_id, AdzoneIDPDD);
                }
                break;
            case Guideplatform.taobao:
                SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                // RelationID 0 means no relation is bound yet, so a login is started instead of a
                // privilege link.
                if (PlayerData.Instance.RelationID == 0)
                {
                    SDKManager._instance.TaoBaoReletionLogin(PlayerData.Instance.UID);
                }
                else
                {
                    string AdzoneIDTB = "YOUR_TAOBAO_PID";
                    if (WSManager.instance.isLocalServer)
                    {
                        AdzoneIDTB = "YOUR_TAOBAO_PID_TEST";
                    }
                    else
                    {
                        AdzoneIDTB = "YOUR_TAOBAO_PID";
                    }
                    // RelationID is sent as a string.
                    SDKManager._instance.DTKPrivilegeLink(SDKManager._instance.tBGoodsDetail.goodsId, AdzoneIDTB, PlayerData.Instance.RelationID + "");
                }
                break;
        }
        Umeng.Analytics.Event("shhw_detail_buy");
    }

    /// <summary>
    /// Loads the first image of the current platform's list into mainImg; the list must hold at
    /// least one entry or the [0] index throws.
    /// </summary>
    void SetGoodsImageInfo()
    {

        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                // Loads image 0, then UpdateRotatyShowInfo loads currentIndex again and, for lists
                // longer than 2, the next image into otherImg.
                SDKManager._instance.SetHeadImg(PlayerData.Instance.JFgoodDetailInfo.imageUrls[0].imageUrl, mainImg);
                UpdateRotatyShowInfo(currentIndex);

                // The indicator dots and the auto-scroll coroutine start only when there is more
                // than one image; each call starts one more coroutine.
                if (PlayerData.Instance.JFgoodDetailInfo.imageUrls.Count > 1)
                {
                    RotaryTipsTran.gameObject.SetActive(true);
                    UpdateRotaryTops(currentIndex);
                    StartCoroutine(RotatyTimer());
                }
                else
                {
                    RotaryTipsTran.gameObject.SetActive(false);
                }
                break;
            case Guideplatform.pinduoduo:
                SDKManager._instance.SetHeadImg(SDKManager._instance.pDDGoodsDetail.goods_gallery_urls[0], mainImg);
                UpdateRotatyShowInfo(currentIndex);

                if (SDKManager._instance.pDDGoodsDetail.goods_gallery_urls.Count > 1)
                {
                    RotaryTipsTran.gameObject.SetActive(true);
                    UpdateRotaryTops(currentIndex);
                    StartCoroutine(RotatyTimer());
                }
                else
                {
                    RotaryTipsTran.gameObject.SetActive(false);
                }
                break;
            case Guideplatform.taobao:
                SDKManager._instance.SetHeadImg(SDKManager._instance.tBGoodsDetail.imageUrls[0], mainImg);
                UpdateRotatyShowInfo(currentIndex);

                if (SDKManager._instance.tBGoodsDetail.imageUrls.Count > 1)
                {
                    RotaryTipsTran.gameObject.SetActive(true);
                    UpdateRotaryTops(currentIndex);
                    StartCoroutine(RotatyTimer());
                }
                else
                {
                    RotaryTipsTran.gameObject.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Loads the image at currentIndex into mainImg. For lists of more than 2 images it also
    /// preloads otherImg with the following image, wrapping to image 0 when currentID is the last
    /// index; currentID only picks between those cases.
    /// </summary>
    void UpdateRotatyShowInfo(int currentID)
    {
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                SDKManager._instance.SetHeadImg(PlayerData.Instance.JFgoodDetailInfo.imageUrls[currentIndex].imageUrl, mainImg);
                // For lists of 2 images or fewer, otherImg is not set here.
                if (PlayerData.Instance.JFgoodDetailInfo.imageUrls.Count > 2)
                {
                    if (currentID < PlayerData.Instance.JFgoodDetailInfo.imageUrls.Count - 1)
                    {
                        SDKManager._instance.SetHeadImg(PlayerData.Instance.JFgoodDetailInfo.imageUrls[currentIndex + 1].imageUrl, otherImg);
                    }
                    else if (currentID == PlayerData.Instance.JFgoodDetailInfo.imageUrls.Count - 1)
                    {
                        SDKManager._instance.SetHeadImg(PlayerData.Instance.JFgoodDetailInfo.imageUrls[0].imageUrl, otherImg);
                    }
                }
                break;
            case Guideplatform.pinduoduo:
                SDKManager._instance.SetHeadImg(SDKManager._instance.pDDGoodsDetail.goods_gallery_urls[currentIndex], mainImg);
                if (SDKManager._instance.pDDGoodsDetail.goods_gallery_urls.Count > 2)
                {
                    if (currentID < SDKManager._instance.pDDGoodsDetail.goods_gallery_urls.Count - 1)
                    {
                        SDKManager._instance.SetHeadImg(SDKManager._instance.pDDGoodsDetail.goods_gallery_urls[currentIndex + 1], otherImg);
                    }
                    else if (currentID == SDKManager._instance.pDDGoodsDetail.goods_gallery_urls.Count - 1)
                    {
                        SDKManager._instance.SetHeadImg(SDKManager._instance.pDDGoodsDetail.goods_gallery_urls[0], otherImg);
                    }
                }
                break;
            case Guideplatform.taobao:
                SDKManager._instance.SetHeadImg(SDKManager._instance.tBGoodsDetail.imageUrls[currentIndex], mainImg);
                if (SDKManager._instance.tBGoodsDetail.imageUrls.Count > 2)
                {
                    if (currentID < SDKManager._instance.tBGoodsDetail.imageUrls.Count - 1)
                    {
                        SDKManager._instance.SetHeadImg(SDKManager._instance.tBGoodsDetail.imageUrls[currentIndex + 1], otherImg);
                    }
                    else if (currentID == SDKManager._instance.tBGoodsDetail.imageUrls.Count - 1)
                    {
                        SDKManager._instance.SetHeadImg(SDKManager._instance.tBGoodsDetail.imageUrls[0], otherImg);
                    }
                }
                break;
        }

    }


    /// <summary>
    /// Auto-advances the carousel, first after 3 seconds and then every 2 seconds, because the
    /// counter is reset to 2 before the loop condition can fail.
    /// </summary>
    IEnumerator RotatyTimer()
    {
        int rotatyTime = 3;
        while (rotatyTime > 0)
        {
            yield return new WaitForSeconds(1);
            // The pre-decrement means that a counter of 3 produces three 1-second waits before the
            // first scroll.
            if (--rotatyTime <= 0)
            {
                rotatyTime = 2;
                ScrollRotary(1);
            }
        }
    }

    /// <summary>
    /// Moves the carousel one step in direction dir (1 or −1), animates the two image slots and
    /// swaps them.
    /// </summary>
    void ScrollRotary(int dir)
    {
        // Image count of the current platform; it stays 0 for an unlisted platform.
        int count = 0;
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                count = PlayerData.Instance.JFgoodDetailInfo.imageUrls.Count;
                break;
            case Guideplatform.pinduoduo:
                count = SDKManager._instance.pDDGoodsDetail.goods_gallery_urls.Count;
                break;
            case Guideplatform.taobao:
                count = SDKManager._instance.tBGoodsDetail.imageUrls.Count;
                break;
        }
        // With 3 images and dir 1, currentIndex goes 0 → 1 (inner case) → 2 (equals count − 1) → 0
        // (falls to the reset case), so the carousel cycles.
        if (currentIndex + dir > 0 && currentIndex + dir < count - 1)
        {
            currentIndex += dir;
        }
        else if (currentIndex + dir == 0)
        {
            currentIndex += dir;
        }
        else if (currentIndex + dir == count - 1)
        {
            currentIndex += dir;
        }
        else
        {
            // Any step past either end lands on image 0; stepping back from index 0 also lands
            // there.
            currentIndex = 0;
        }

        // dir 1 slides the visible image 1074 units left; any other value slides it right.
        int dirValue = dir == 1 ? -1074 : 1074;

        // Places the incoming slot on the side opposite the outgoing image so that it slides into
        // position 0.
        otherImg.transform.localPosition = new Vector3(-dirValue, otherImg.transform.localPosition.y, 0);
        mainImg.transform.DOLocalMoveX(dirValue, 0.2f);
        // After the 0.2-second tween, the panel reloads currentIndex into the slot that has just
        // become mainImg and preloads the next image into otherImg.
        otherImg.transform.DOLocalMoveX(0, 0.2f).OnComplete(() =>
        {
            UpdateRotatyShowInfo(currentIndex);
        });
        UpdateRotaryTops(currentIndex);
        // The swap happens at once, before the tween finishes, so the completion callback above
        // sees the swapped slots.
        tempImg = mainImg;
        mainImg = otherImg;
        otherImg = tempImg;
    }

    /// <summary>
    /// Resets the shared fetch mode to hall before closing, so a later pinduoduo entry fetches its
    /// detail again.
    /// </summary>
    public void BackBtnClick()
    {
        SDKManager._instance.jdgetType = JDGetType.hall;
        Close();
    }

    public override void OnClosed()
    {
        base.OnClosed();

    }

    #region 滚动图片操作
    /// <summary>
    /// Highlights the indicator dot whose object name equals the index as text ("0", "1", ...),
    /// enlarging it to 1.2 and darkening it, and resets the others. RotaryTipsTran must have at
    /// least as many children as there are images, or GetChild throws.
    /// </summary>
    void UpdateRotaryTops(int curentID)
    {
        int count = 0;
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                count = PlayerData.Instance.JFgoodDetailInfo.imageUrls.Count;
                break;
            case Guideplatform.pinduoduo:
                count = SDKManager._instance.pDDGoodsDetail.goods_gallery_urls.Count;
                break;
            case Guideplatform.taobao:
                count = SDKManager._instance.tBGoodsDetail.imageUrls.Count;
                break;
        }
        // Dots beyond the image count are not touched, so they keep whatever state the prefab or
        // an earlier item gave them.
        for (int i = 0; i < count; i++)
        {
            if (curentID.ToString() == RotaryTipsTran.GetChild(i).transform.name)
            {
                RotaryTipsTran.GetChild(i).transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                RotaryTipsTran.GetChild(i).gameObject.SetActive(true);
                RotaryTipsTran.GetChild(i).transform.GetComponent<Image>().color = new Color(0, 0, 0, 0.6f);
            }
            else
            {
                RotaryTipsTran.GetChild(i).gameObject.SetActive(true);
                RotaryTipsTran.GetChild(i).transform.localScale = new Vector3(1f, 1f, 1f);
                RotaryTipsTran.GetChild(i).transform.GetComponent<Image>().color = new Color(1, 1, 1, 0.6f);

            }
        }
    }
    #endregion

    /// <summary>
    /// The rules panel is a child of the skin and is only shown or hidden, never rebuilt.
    /// </summary>
    void OnRulesBtnClick()
    {
        RulesTran.gameObject.SetActive(true);
    }

    void OnCloseRulesBtnClick()
    {
        RulesTran.gameObject.SetActive(false);
    }

    void OnGoodsNameBtnClick()
    {
        // Copies the displayed title text to the system clipboard, then opens a ShowTips panel
        // with a confirmation message.
        GUIUtility.systemCopyBuffer = GoodInfosTran.Find("Name").GetComponent<Text>().text;
        PanelMgr.instance.OpenPanel<ShowTips>("", "复制标题成功");
    }
}
