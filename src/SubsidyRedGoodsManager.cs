/*
 * Shows the user's subsidy balance and a paged grid of goods for one of five categories, with
 * per-item subsidy and final price. OnShowing finds the UI by fixed child paths and wires the
 * buttons. Start then subscribes to socket messages and asks the server for subsidy info. The
 * reply sets the rate and balance and, after a 0.1 s delay, requests a goods page through
 * SDKManager. The results come back into AddSubsidyGoodsItem, which replaces the grid, or
 * AddSubsidyGoodSingleItem, which appends to it. Scrolling near the bottom requests page
 * OffsetPage again, and the share button asks the server for a URL before opening the share panel.
 */
using System.Collections;
using System.Collections.Generic;
using BestHTTP.WebSocket;
using LitJson;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Declaration order matters: OnSelectTypeBtnClick maps button indices 0–4 onto these values in
/// order, and GetSubsidyGoods turns each value into the numeric category code sent with the goods
/// request.
/// </summary>
public enum SubsideRedType
{
    zonghe,
    meishi,
    jujia,
    fushi,
    meizhuang
}
public class SubsidyRedGoodsManager : PanelBase
{
    /// <summary>
    /// Assigned in Start, so it refers to the most recently started panel.
    /// </summary>
    public static SubsidyRedGoodsManager instance;
    public SubsideRedType subsideType;
    Button CloseBtn;
    Text MySubsidyTex;
    /// <summary>
    /// Passed as the start page of each goods request. Category changes reset it to 1, and a value
    /// of 1 also makes GetSubsidyGoods show the loading overlay.
    /// </summary>
    public int OffsetPage;
    private Transform vparentTran;
    private Transform vParent;

    private Transform goodsParent;
    private ScrollRect goodsViewRect;
    private int goodstjCount;
    private GameObject GoodsItem;
    /// <summary>
    /// Gates infinite scroll so that each appended batch allows only one bottom-of-list request. It
    /// is set true after items are added and false as soon as a request fires.
    /// </summary>
    private bool isScrollGoods;
    /// <summary>
    /// Percentage of each item's commission shown as subsidy. Start sets it to 70 until the server
    /// reply overwrites it.
    /// </summary>
    public int subsidyRate;
    public float subsidyMoney;
    public float totalSubsidyMoney;

    private Transform MenuTrans;
    Button ZongHeBtn;
    Button MeiShiBtn;
    Button JuJiaBtn;
    Button FuShiBtn;
    Button MeiZhuangBtn;

    Button RulesBtn;
    Transform RulesTran;
    Button RulesBackBtn;
    public Transform LoadingTran;

    Transform ShareTran;
    Button ShareBtn;
    private string shareUrl;
    Button wechatBtn;
    Button wechatMomentBtn;
    private Button ShareTranBtn;


    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/goodgruide/SubsidyRedGoodsPanel";
        layer = PanelLayer.Panel;
        
    }

    /// <summary>
    /// Every path below must exist in the skin prefab. Find returns null for a missing child, and
    /// the chained GetComponent then throws. Start later uses vparentTran, so it depends on this
    /// method having run first.
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();
        var tran = skin.transform;
        CloseBtn = tran.Find("TOPImage/Back").GetComponent<Button>();
        CloseBtn.onClick.AddListener(OnCloseBtnClick);
        
        MySubsidyTex = tran.Find("TOPImage/Subsidy/Money").GetComponent<Text>();

        vparentTran=tran.Find("Scroll View");
        
        goodsParent=tran.Find("Scroll View/Viewport/Content");
        goodsViewRect = tran.Find("Scroll View").GetComponent<ScrollRect>();
        goodsViewRect.onValueChanged.AddListener(CheckScrollPos);
        // Loaded once here and cloned for every product row.
        GoodsItem=Resources.Load("Prefabs/goodgruide/SubrideRedItem",typeof(GameObject)) as GameObject;

        RulesBtn=tran.Find("TOPImage/Rules").GetComponent<Button>();
        RulesBtn.onClick.AddListener(OnRulesBtnClick);
        RulesTran=tran.Find("RulesPanel");
        RulesBackBtn=RulesTran.Find("TOPImage/Back").GetComponent<Button>();
        RulesBackBtn.onClick.AddListener(OnBackRulesBtnClick);
        
        MenuTrans=tran.Find("GoodsType");
        ZongHeBtn=MenuTrans.Find("Comprehensive").GetComponent<Button>();
        ZongHeBtn.onClick.AddListener(()=>OnSelectTypeBtnClick(0));
        MeiShiBtn=MenuTrans.Find("DeliciousFood").GetComponent<Button>();
        MeiShiBtn.onClick.AddListener(()=>OnSelectTypeBtnClick(1));
        JuJiaBtn=MenuTrans.Find("HomeDaily").GetComponent<Button>();
        JuJiaBtn.onClick.AddListener(()=>OnSelectTypeBtnClick(2));
        FuShiBtn=MenuTrans.Find("Clothes").GetComponent<Button>();
        FuShiBtn.onClick.AddListener(()=>OnSelectTypeBtnClick(3));
        MeiZhuangBtn=MenuTrans.Find("MakeUp").GetComponent<Button>();
        MeiZhuangBtn.onClick.AddListener(()=>OnSelectTypeBtnClick(4));
        LoadingTran=tran.Find("LoadingPanel");

        ShareTran=tran.Find("SelectSharePanel");
        ShareBtn=tran.Find("Bottom/ShareButton").GetComponent<Button>();
        ShareBtn.onClick.AddListener(OnShareBtnClick);
        ShareTranBtn=ShareTran.GetComponent<Button>();
        ShareTranBtn.onClick.AddListener(OnCloseSharePanelClick);
        wechatBtn=ShareTran.Find("WechatButton").GetComponent<Button>();
        wechatBtn.onClick.AddListener(OnWechatBtnClick);
        wechatMomentBtn=ShareTran.Find("WechatmomentButton").GetComponent<Button>();
        wechatMomentBtn.onClick.AddListener(OnWechatMomentBtnClick);
        
    }

    private void Start()
    {
        instance = this;
        // Matched by the unsubscribe in OnClosed, so messages stop reaching this panel once it
        // closes.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        SDKManager._instance.SetCancesScrosHeight(vparentTran,540,0);
        isOPen = true;
        SHLiveMainManager.instance.currentPanel = SHLiveMainManager.CurentPanel.SubsideRed;
        SDKManager._instance.jdgetType = JDGetType.subsidered;
        subsideType = SubsideRedType.zonghe;
        
        OffsetPage = 1;
        isScrollGoods = false;
        subsidyRate = 70;
        // Starts the load chain. The goods list is requested only when the subsidy reply arrives,
        // so item prices use the server's rate rather than the default.
        GetSubsidyInfo();
    }

    /// <summary>
    /// Escape closes the panel only while isOPen is true. Opening the detail panel clears it, so
    /// Escape there does not also close this panel.
    /// </summary>
    private void Update()
    {
        if (isOPen == true)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnCloseBtnClick();
            }
        }
    }

    private void OnCloseBtnClick()
    {
        SHLiveMainManager.instance.currentPanel = SHLiveMainManager.CurentPanel.Hall;
        isOPen = false;
        Close();
    }
    public bool isOPen;
    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    /// <summary>
    /// The share panel is not opened here. It appears in OnServerMessage once the URL reply
    /// arrives, so shareUrl is set before either share button can be pressed.
    /// </summary>
    void OnShareBtnClick()
    {
        GetSubsidyShareUrl json=new GetSubsidyShareUrl();
        WSManager.instance.Send(JsonMapper.ToJson(json));
    }

    void OnCloseSharePanelClick()
    {
        ShareTran.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shares with mode 1, while the second share button uses mode 2. Both use the shareUrl from
    /// the latest reply and hide the share panel afterward. string.Format with no arguments returns
    /// the text unchanged.
    /// </summary>
    void OnWechatBtnClick()
    {
        string shareImgUrl = "https://assets.example/app/Hall/share/subsidy_share_icon.png";
        string shareContent = string.Format("每天登录都能领取购物补贴，太省钱啦！");
        SDKManager._instance.Share(1, shareUrl, shareContent, "新人领88元购物补贴！", shareImgUrl);
        ShareTran.gameObject.SetActive(false);
    }

    void OnWechatMomentBtnClick()
    {
        string shareImgUrl = "https://assets.example/app/Hall/share/subsidy_share_icon.png";
        string shareContent = string.Format("每天登录都能领取购物补贴，太省钱啦！");
        SDKManager._instance.Share(2, shareUrl, shareContent, "新人领88元购物补贴！", shareImgUrl);
        ShareTran.gameObject.SetActive(false);
    }
    void OnRulesBtnClick()
    {
        RulesTran.gameObject.SetActive(true);
    }

    void OnBackRulesBtnClick()
    {
        RulesTran.gameObject.SetActive(false);
    }
    
    

    public void GetSubsidyInfo()
    {
        GetSubsidyGiftMoneyInfo json=new GetSubsidyGiftMoneyInfo();
        WSManager.instance.Send(JsonMapper.ToJson(json));
    }
    
    /// <summary>
    /// Clicking the category that is already selected returns early, so no duplicate request is
    /// sent. Otherwise the page resets to 1, the menu highlight moves, and a delayed request for
    /// the first page starts.
    /// </summary>
    private void OnSelectTypeBtnClick(int index)
    {
        switch (index)
        {
            case 0:
                if (subsideType==SubsideRedType.zonghe)
                {
                    return;
                }
                subsideType = SubsideRedType.zonghe;
                OffsetPage = 1;
                UpdateSelectTypeStatus("Comprehensive");
                StartCoroutine(GetSubsidyGoodsInfo(OffsetPage));
                break;
            case 1:
                if (subsideType==SubsideRedType.meishi)
                {
                    return;
                }
                subsideType = SubsideRedType.meishi;
                OffsetPage = 1;
                UpdateSelectTypeStatus("DeliciousFood");
                StartCoroutine(GetSubsidyGoodsInfo(OffsetPage));
                break;
            case 2:
                if (subsideType==SubsideRedType.jujia)
                {
                    return;
                }
                subsideType = SubsideRedType.jujia;
                OffsetPage = 1;
                UpdateSelectTypeStatus("HomeDaily");
                StartCoroutine(GetSubsidyGoodsInfo(OffsetPage));
                break;
            case 3:
                if (subsideType==SubsideRedType.fushi)
                {
                    return;
                }
                subsideType = SubsideRedType.fushi;
                OffsetPage = 1;
                UpdateSelectTypeStatus("Clothes");
                StartCoroutine(GetSubsidyGoodsInfo(OffsetPage));
                break;
            case 4:
                if (subsideType==SubsideRedType.meizhuang)
                {
                    return;
                }
                subsideType = SubsideRedType.meizhuang;
                OffsetPage = 1;
                UpdateSelectTypeStatus("MakeUp");
                StartCoroutine(GetSubsidyGoodsInfo(OffsetPage));
                break;
        }
    }
    
    /// <summary>
    /// The child named itemname is tinted dark grey (69,68,68) and every other child white. Each
    /// child of MenuTrans must carry a Text component or GetComponent returns null and setting
    /// color throws.
    /// </summary>
    private void UpdateSelectTypeStatus(string itemname)
    {
        for (int i = 0; i < MenuTrans.childCount; i++)
        {
            if (MenuTrans.GetChild(i).name==itemname)
            {
                MenuTrans.GetChild(i).GetComponent<Text>().color=new Color(69/255.0f,68/255.0f,68/255.0f,255/255.0f);
            }
            else
            {
                MenuTrans.GetChild(i).GetComponent<Text>().color=new Color(255/255.0f,255/255.0f,255/255.0f,255/255.0f);
            }
        }
        
    }

    /// <summary>
    /// Waits 0.1 s before sending the request. Every goods request in this class goes through this
    /// coroutine.
    /// </summary>
    private IEnumerator GetSubsidyGoodsInfo(int start)
    {
        yield return new WaitForSeconds(.1f);
        GetSubsidyGoods(start);
    }
    /// <summary>
    /// Converts the selected category to the code the goods list call expects. For example, jujia
    /// becomes 4, and zonghe, like any unmatched value, stays 0.
    /// </summary>
    public void GetSubsidyGoods(int start)
    {
        int type = 0;
        switch (subsideType)
        {
            case SubsideRedType.zonghe:
                type = 0;
                break;
            case SubsideRedType.meishi:
                type = 6;
                break;
            case SubsideRedType.jujia:
                type = 4;
                break;
            case SubsideRedType.fushi:
                type = 10;
                break;
            case SubsideRedType.meizhuang:
                type = 3;
                break;
        }

        if (start == 1)
        {
            LoadingTran.gameObject.SetActive(true);
        }
        // Passes the code as a string, the start page, and fixed numeric arguments.
        SDKManager._instance.DTKGetGoodsList(type.ToString(),start,10,20,100,3);
    }
    /// <summary>
    /// pos.y is the vertical normalized position, where 1 is the top and 0 the bottom. A value such
    /// as 0.02 means the view is within 3% of the end, so the next page is requested once and the
    /// gate closes until new items arrive.
    /// </summary>
    private void CheckScrollPos(Vector2 pos)
    {
        if (pos.y < 0.03 && isScrollGoods == true)
        {
            StartCoroutine(GetSubsidyGoodsInfo(OffsetPage));
            isScrollGoods = false;
        }
    }
    /// <summary>
    /// Removing before adding keeps the handler registered once, even if this runs several times.
    /// Removing a delegate that is not subscribed has no effect.
    /// </summary>
    public void ReconnectAddListener()
    {
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
    }
    /// <summary>
    /// Only replies whose Result is true are handled, and Whom selects the branch. Any other Whom
    /// value is ignored.
    /// </summary>
    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData json = JsonMapper.ToObject(msg);
        if (json != null)
        {
            if ((bool) json["Result"])
            {
                if (json["Whom"].ToString()=="GetSubsidyGiftMoneyInfo")
                {
                    subsidyRate = (int) json["SubsidyRate"];
                    // The money fields are parsed through their string form, so both integer and
                    // decimal JSON values are accepted.
                    subsidyMoney = float.Parse(json["GiftMoney"].ToString());
                    totalSubsidyMoney = float.Parse(json["TotalGiftMoney"].ToString());
                    MySubsidyTex.text = subsidyMoney.ToString("0.00") + "元";
                    StartCoroutine(GetSubsidyGoodsInfo(OffsetPage));
                }
                else if (json["Whom"].ToString() == "GetSubsidyShareUrl")
                {
                    // The URL arrives escaped and is unescaped before being stored for the share
                    // calls.
                    shareUrl = WWW.UnEscapeURL(json["URL"].ToString());
                    ShareTran.gameObject.SetActive(true);
                }

            }

        }
    }

    /// <summary>
    /// Replaces the whole grid. It destroys the current children using the count taken beforehand,
    /// adds the new rows, and scrolls back to the top (1). Destroy takes effect at the end of the
    /// frame.
    /// </summary>
    public void AddSubsidyGoodsItem(List<TBGoodsDetail> data)
    {
        goodstjCount = 0;
        // An upper-left start corner and a top pivot make the content grow downward from the top
        // as rows are appended.
        goodsParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        goodsParent.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);
        int childCount=goodsParent.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                Destroy(goodsParent.GetChild(i).gameObject);
            }
        }
        
        AddSubsidyGoodSingleItem(data);
        goodsViewRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// Appends rows without clearing. The index suffix restarts at 0 for each batch, so object
    /// names can repeat across pages.
    /// </summary>
    public void AddSubsidyGoodSingleItem(List<TBGoodsDetail> data)
    {

        for (int i = 0; i < data.Count; i++)
        {

            GameObject item = Instantiate(GoodsItem, goodsParent);
            item.name = GoodsItem.name + i;
            UpdateGoodsItem(item, i, data[i]);
        }
        isScrollGoods = true;
    }
    private void UpdateGoodsItem(GameObject item, int i, TBGoodsDetail data)
    {
        
        SDKManager._instance.SetHeadImg(data.mainPic, item.transform.Find("Image").GetComponent<Image>());
        
        item.transform.Find("GoodsName").GetComponent<Text>().text ="淘宝"+ data.dtitle;
        Global.OnTextChange(item.transform.Find("GoodsName").GetComponent<Text>());
        if (data.shopType == 0)
        {
            item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "淘宝";
        }
        else
        {
            item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "天猫";
        }
        // Subsidy is actualPrice × commissionRate/100 × subsidyRate/100, rounded to two places
        // through a string and floored at 1. For example, 50 × 0.20 × 0.70 = 7.00, while 5 × 0.10
        // × 0.70 = 0.35 is raised to 1.
        float commission =float.Parse((data.actualPrice*(data.commissionRate/100d)*(subsidyRate/100f)).ToString("0.00"));
        if (commission<1)
        {
            commission = 1;
        }
        item.transform.Find("Commission/Text").GetComponent<Text>().text = "补贴:" + commission.ToString("0.00");
        // With no coupon, the shown price is originalPrice minus the subsidy and the coupon badge
        // is hidden. Otherwise it is actualPrice minus the subsidy, for example 50 − 7 = 43.00.
        if (data.couponPrice==0)
        {
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text =(data.originalPrice-data.couponPrice-commission).ToString("0.00");
            item.transform.Find("Coupon").gameObject.SetActive(false);
        }
        else
        { 
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = (data.actualPrice-commission).ToString("0.00");
            item.transform.Find("Coupon/Text").GetComponent<Text>().text = "券："+data.couponPrice.ToString();
        }
        item.transform.Find("Price").GetComponent<Text>().text = "¥" + data.originalPrice.ToString();
        // The strike line is 14 px per character of the price text, so "129.9" gives a width of
        // 70.
        item.transform.Find("Price/Image").GetComponent<RectTransform>().sizeDelta=new Vector2(14*data.originalPrice.ToString().Length,2);
        
        // The lambda captures this row's data, so each button opens its own product.
        item.GetComponent<Button>().onClick.AddListener(() => OnGoodsToDetailsClick(data));
        
    }
    /// <summary>
    /// Stores the chosen goods and platform on SDKManager before the detail panel opens, and clears
    /// isOPen so Escape no longer closes this panel.
    /// </summary>
    void OnGoodsToDetailsClick(TBGoodsDetail data)
    {
        SDKManager._instance.tBGoodsDetail = data;
        SDKManager._instance.guidePlatform = Guideplatform.taobao;
        isOPen = false;
        PanelMgr.instance.OpenPanel<SubsidyRedGoodDetailManager>("");
        
    }

}
