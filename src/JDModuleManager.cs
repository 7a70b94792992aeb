/*
 * Lists goods for one of three listing types chosen by Global.jfgettype, with sorting and reload
 * on overscroll. Start resets paging and sort, then UpdatePanelInfo shows the matching section and
 * title and asks SDKManager.JFGoodsQuery for a page. Results come in through the public
 * AddRecommendGoodsItem, which clears the grid and clones one item per entry. The four sort
 * buttons toggle column and direction, reset the page to 1 and request again. Dragging past the
 * bottom triggers one more request, gated by isRecommendGoods; Back resets Global.jfgettype before
 * closing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JDModuleManager : PanelBase
{
    /// <summary>
    /// Assigned to the panel being shown in Start, giving other code a static handle to it.
    /// </summary>
    public static JDModuleManager instance;

    private Button BackBtn;

    private Transform pingouTran;
    private Transform jiukuaiTran;

    private Transform todaybtTran;

    /// <summary>
    /// Current sort column and direction; in UpdateArrayStatus the values ending in x pair with
    /// sort desc and those ending in s with asc.
    /// </summary>
    public JDCommodityArrangement arrayType;
    private Transform arrayTran;

    private Button ComprehBtn;
    private Button CommissionBtn;
    private Button PriceBtn;
    private Button SalesBtn;

    /// <summary>
    /// Both are sent with every JFGoodsQuery call; an empty sortName is used for the comprehensive
    /// order.
    /// </summary>
    public string sortName;
    public string sort;

    /// <summary>
    /// Page number passed to JFGoodsQuery; Start and every sort change reset it to 1.
    /// </summary>
    public int OffsetPage;


    private Transform RecommendParent;
    private ScrollRect RecommendViewRect;

    private GameObject GoodsItem;
    /// <summary>
    /// Gates scroll-triggered loading: set true once items are added and cleared after one scroll
    /// request, so a drag past the bottom fires once per filled list.
    /// </summary>
    private bool isRecommendGoods;

    private Text title;


    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/goodgruide/JDGoodSEPanel";
        layer = PanelLayer.Panel;
    }
    
    public override void OnShowing()
    {
        base.OnShowing();

        Transform skinTran = skin.transform;

        BackBtn = skinTran.Find("Top/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);

        pingouTran = skinTran.Find("pingou");
        jiukuaiTran = skinTran.Find("jiukuaijiu");

        todaybtTran = skinTran.Find("todaybt");

        arrayTran = skinTran.Find("Title");
        ComprehBtn = arrayTran.Find("Comprehensive").GetComponent<Button>();
        ComprehBtn.onClick.AddListener(OnComprehBtnClick);
        CommissionBtn = arrayTran.Find("Commission").GetComponent<Button>();
        CommissionBtn.onClick.AddListener(OnCommissionBtnClick);
        PriceBtn = arrayTran.Find("Price").GetComponent<Button>();
        PriceBtn.onClick.AddListener(OnPriceBtnClick);
        SalesBtn = arrayTran.Find("Sales").GetComponent<Button>();
        SalesBtn.onClick.AddListener(OnSalesBtnClick);

        RecommendParent = skinTran.Find("Scroll View/Viewport/Content");
        RecommendViewRect = skinTran.Find("Scroll View").GetComponent<ScrollRect>();
        RecommendViewRect.onValueChanged.AddListener(CheckScrollPos);

        // The item prefab is loaded once here and cloned for each goods entry in
        // AddRecommendSingleItem.
        GoodsItem = Resources.Load("Prefabs/goodgruide/GoodItem", typeof(GameObject)) as GameObject;

        title = skinTran.Find("Top/Title").GetComponent<Text>();
    }

    /// <summary>
    /// Paging and sort state are set before UpdatePanelInfo, because GetJDgoodsInfo reads
    /// OffsetPage, sortName and sort.
    /// </summary>
    private void Start()
    {
        instance = this;
        OffsetPage = 1;
        sortName = "";
        sort = "desc";
        isRecommendGoods = false;

        SDKManager._instance.guidePlatform = Guideplatform.jingdong;

        arrayType = JDCommodityArrangement.comprex;

        SDKManager._instance.SetCancesScrosHeight(RecommendViewRect.transform, 680, 0);
        UpdatePanelInfo();
    }

    /// <summary>
    /// Global.jfgettype picks the visible section and the title text; a value outside these three
    /// cases changes nothing here and still calls GetJDgoodsInfo, which sends nothing for it.
    /// </summary>
    public void UpdatePanelInfo()
    {
        switch (Global.jfgettype)
        {
            case JFGetType.nine:
                pingouTran.gameObject.SetActive(false);
                todaybtTran.gameObject.SetActive(false);
                jiukuaiTran.gameObject.SetActive(true);
                title.text = "九块九包邮";
                if (SDKManager._instance.signtaskInfo.ID == 4)
                {
                }
                break;
            case JFGetType.pingou:
                pingouTran.gameObject.SetActive(true);
                todaybtTran.gameObject.SetActive(false);
                jiukuaiTran.gameObject.SetActive(false);
                title.text = "京东拼购";
                break;
            case JFGetType.todaybt:
                pingouTran.gameObject.SetActive(false);
                todaybtTran.gameObject.SetActive(true);
                jiukuaiTran.gameObject.SetActive(false);
                title.text = "今日必推";
                break;
        }

        GetJDgoodsInfo(OffsetPage);
    }

    private void GetCutentTime()
    {
    }

    /// <summary>
    /// Each listing type passes its own fixed numeric id to JFGoodsQuery, together with the page
    /// and the current sort; nothing is returned here.
    /// </summary>
    public void GetJDgoodsInfo(int start)
    {
        switch(Global.jfgettype)
        {
            case JFGetType.nine:
                SDKManager._instance.JFGoodsQuery(10, start, sortName, sort);
                break;
            case JFGetType.pingou:
                SDKManager._instance.JFGoodsQuery(34, start, sortName, sort);
                break;
            case JFGetType.todaybt:
                SDKManager._instance.JFGoodsQuery(31, start, sortName, sort);
                break;
        }
        
    }

    /// <summary>
    /// A vertical normalized position below zero means the content is pulled past its bottom edge.
    /// With the flag set, this requests OffsetPage for two of the types, and the flag is cleared
    /// for every type, including todaybt, which sends nothing.
    /// </summary>
    private void CheckScrollPos(Vector2 pos)
    {
        if (pos.y < -0.01f && isRecommendGoods == true)
        {
            switch (Global.jfgettype)
            {
                case JFGetType.nine:
                    GetJDgoodsInfo(OffsetPage);
                    break;
                case JFGetType.pingou:
                    GetJDgoodsInfo(OffsetPage);
                    break;
                case JFGetType.todaybt:
                    break;
            }
            
            isRecommendGoods = false;
        }
    }

    private void OnBackBtnClick()
    {
        // Resets the global listing type to Recommend before closing, so code reading
        // Global.jfgettype afterwards no longer sees this panel's type.
        Global.jfgettype = JFGetType.Recommend;
        Close();
    }


    public override void OnClosed()
    {
        base.OnClosed();
    }

    /// <summary>
    /// Destroy takes effect only at the end of the frame, so childCount stays fixed during the loop
    /// and GetChild(i) reaches every old item. With an empty list the old items are still removed,
    /// but nothing is added and the scroll position and isRecommendGoods stay unchanged.
    /// </summary>
    public void AddRecommendGoodsItem(List<JFGoodsInfo> data)
    {
        int Length = RecommendParent.childCount;
        if (Length > 0)
        {
            for (int i = 0; i < Length; i++)
            {
                Destroy(RecommendParent.GetChild(i).gameObject);
            }
        }

        if (data.Count > 0)
        {
            // Anchors the grid at its top-left and pivots the content at its top so rows grow
            // downward; then the view jumps back to the top.
            RecommendParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
            RecommendParent.GetComponent<RectTransform>().pivot = new Vector2(0,1);
            AddRecommendSingleItem(data);
            RecommendViewRect.verticalNormalizedPosition = 1;
        }
    }

    /// <summary>
    /// Clones one item per entry, named after the prefab plus its index, and only after all are
    /// built re-arms scroll loading via isRecommendGoods.
    /// </summary>
    public void AddRecommendSingleItem(List<JFGoodsInfo> data)
    {
        if(data.Count < 1)
        {
            return;
        }
        for (int i = 0; i < data.Count; i++)
        {
            GameObject Ab = Instantiate<GameObject>(GoodsItem, RecommendParent);
            Ab.name = GoodsItem.name + i.ToString();
            UpdateGoodsItem(Ab, i, data[i]);
        }
        isRecommendGoods = true;
    }

    /// <summary>
    /// Fills one cloned item from data; the click listener's lambda captures this entry, so each
    /// item opens its own goods.
    /// </summary>
    private void UpdateGoodsItem(GameObject item, int i, JFGoodsInfo data)
    {
        SDKManager._instance.SetHeadImg(data.imageUrl, item.transform.Find("GoodImg").GetComponent<Image>());

        item.transform.Find("Name").GetComponent<Text>().text = data.skuName;
        Global.OnTextChange(item.transform.Find("Name").GetComponent<Text>());
        item.transform.Find("shopName").GetComponent<Text>().text = data.shopName;
        item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "京东";

        item.transform.Find("Count").GetComponent<Text>().text = "已售" + data.inOrderCount30Days.ToString();
        // The shown rebate is couponCommission scaled by the user's CommissionSelf with two
        // decimals, e.g. 12.5 × 0.4 gives 5.00.
        item.transform.Find("Commission/Text").GetComponent<Text>().text = "返：" + (data.couponCommission * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00");
        // An empty couponLink means no coupon: the price is shown without the post-coupon label
        // and the coupon badge is hidden; otherwise the badge shows the discount.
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
        // The line under the price is sized from the price text at 16 units per character and 2
        // high, e.g. 59.9 has 4 characters and gives a width of 64.
        item.transform.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(16 * (data.price.ToString().Length), 2);

        item.transform.GetComponent<Button>().onClick.AddListener(() => { OnGoodsToBuyClick(data); });
    }
    /// <summary>
    /// The chosen entry is stored in PlayerData.JFgoodDetailInfo before the detail panel is opened.
    /// </summary>
    private void OnGoodsToBuyClick(JFGoodsInfo data)
    {
        PlayerData.Instance.JFgoodDetailInfo = new JFGoodsInfo();
        PlayerData.Instance.JFgoodDetailInfo = data;
        PanelMgr.instance.OpenPanel<JDGoodDetailManager>("");
    }

    /// <summary>
    /// Clicking a new column selects its descending x variant; clicking the active one flips the
    /// direction. Comprehensive starts as comprex, so its first click gives compres; from pricex a
    /// Price click gives prices and a Sales click gives salesx. Each change restarts at page 1.
    /// </summary>
    private void OnComprehBtnClick()
    {
        if (arrayType == JDCommodityArrangement.comprex)
        {
            arrayType = JDCommodityArrangement.compres;
        }
        else
        {
            arrayType = JDCommodityArrangement.comprex;
        }

        OffsetPage = 1;
        UpdateArrayStatus();
    }
    private void OnCommissionBtnClick()
    {
        if (arrayType == JDCommodityArrangement.commisx)
        {
            arrayType = JDCommodityArrangement.commiss;
        }
        else
        {
            arrayType = JDCommodityArrangement.commisx;
        }

        OffsetPage = 1;

        UpdateArrayStatus();
    }
    private void OnPriceBtnClick()
    {
        if (arrayType == JDCommodityArrangement.pricex)
        {
            arrayType = JDCommodityArrangement.prices;
        }
        else
        {
            arrayType = JDCommodityArrangement.pricex;
        }

        OffsetPage = 1;

        UpdateArrayStatus();
    }
    private void OnSalesBtnClick()
    {
        if (arrayType == JDCommodityArrangement.salesx)
        {
            arrayType = JDCommodityArrangement.saless;
        }
        else
        {
            arrayType = JDCommodityArrangement.salesx;
        }
        OffsetPage = 1;

        UpdateArrayStatus();
    }

    /// <summary>
    /// Turns arrayType into the title highlight, sortName and sort, then requests OffsetPage in the
    /// new order right away.
    /// </summary>
    private void UpdateArrayStatus()
    {
        switch (arrayType)
        {
            case JDCommodityArrangement.compres:
                SetSelectColor("Comprehensive", "x");
                sortName = "";
                sort = "asc";
                break;
            case JDCommodityArrangement.comprex:
                SetSelectColor("Comprehensive", "x");
                sortName = "";
                sort = "desc";
                break;
            case JDCommodityArrangement.commiss:
                SetSelectColor("Commission", "s");
                sortName = "commissionShare";
                sort = "asc";
                break;
            case JDCommodityArrangement.commisx:
                SetSelectColor("Commission", "x");
                sortName = "commissionShare";
                sort = "desc";
                break;
            case JDCommodityArrangement.prices:
                SetSelectColor("Price", "s");
                sortName = "price";
                sort = "asc";
                break;
            case JDCommodityArrangement.pricex:
                SetSelectColor("Price", "x");
                sortName = "price";
                sort = "desc";
                break;
            case JDCommodityArrangement.saless:
                SetSelectColor("Sales", "s");
                sortName = "inOrderCount30Days";
                sort = "asc";
                break;
            case JDCommodityArrangement.salesx:
                SetSelectColor("Sales", "x");
                sortName = "inOrderCount30Days";
                sort = "desc";
                break;
        }

        GetJDgoodsInfo(OffsetPage);
    }

    /// <summary>
    /// Each Title child needs a Text plus xia and shang Image children. The chosen column gets the
    /// highlight color; fx "x" gives its xia arrow the red sprite and shang the grey one, any other
    /// value the reverse. Other columns turn grey with both arrows grey. Sprites are loaded from
    /// Resources on every call.
    /// </summary>
    private void SetSelectColor(string title,string fx)
    {
        for (int i = 0; i < arrayTran.childCount; i++)
        {
            if (arrayTran.GetChild(i).name == title)
            {
                arrayTran.GetChild(i).GetComponent<Text>().color = new Color(0.913f, 0.189f, 0f, 1);
                if (fx == "x")
                {
                    (arrayTran.GetChild(i).Find("xia")).GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/ssxiajiantoured", typeof(Sprite)) as Sprite;
                    (arrayTran.GetChild(i).Find("shang")).GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/ssshangjiantougery", typeof(Sprite)) as Sprite;
                }
                else
                {
                    (arrayTran.GetChild(i).Find("xia")).GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/ssxiajiantougery", typeof(Sprite)) as Sprite;
                    (arrayTran.GetChild(i).Find("shang")).GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/ssshangjiantoured", typeof(Sprite)) as Sprite;
                }
            }
            else
            {
                arrayTran.GetChild(i).GetComponent<Text>().color = new Color(50 / 255.0f, 50 / 255.0f, 50 / 255.0f, 1);
                (arrayTran.GetChild(i).Find("xia")).GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/ssxiajiantougery", typeof(Sprite)) as Sprite;
                (arrayTran.GetChild(i).Find("shang")).GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/ssshangjiantougery", typeof(Sprite)) as Sprite;
            }
        }
    }
}
