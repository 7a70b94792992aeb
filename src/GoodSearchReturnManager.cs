/*
 * Runs a goods search across three guide platforms (Guideplatform.jingdong, pinduoduo and taobao)
 * and shows the results as a grid of item prefabs in a scroll view. Start resets every filter and
 * sort field and runs a first search with SHLiveMainManager.instance.searchtipInfo.
 * OnSearchBtnClick then saves the term into a '#'-joined history in PlayerPrefs, and
 * GetSearchGoods dispatches to the SDKManager query for the platform currently held in
 * SDKManager._instance.guidePlatform. Result lists are drawn through the public
 * AddRecommendGoodsItem overloads, one per result type, and AddRecommendSingleItem sets the
 * isRecommendGoods flag that CheckScrollPos uses to ask for more results. Filter, sort and
 * platform buttons change shared fields, reset searchOffsetPage to 1 and query again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Networking;
using System;
using System.Text;
using System.Linq;
using DG.Tweening;

/// <summary>
/// A PanelBase panel. Init only names the skin and layer, OnShowing finds the UI and wires
/// listeners, and Start fills in the search state, so Start depends on OnShowing having run first.
/// </summary>
public class GoodSearchReturnManager : PanelBase
{
    /// <summary>
    /// Assigned in Start rather than in Init or OnShowing, so it stays null until the panel's first
    /// Start has run.
    /// </summary>
    public static GoodSearchReturnManager instance;
    Transform RecommendParent;
    ScrollRect RecommendViewRect;
    GameObject GoodsItem;
    /// <summary>
    /// Gate for loading more results. AddRecommendSingleItem sets it after appending items, and
    /// CheckScrollPos clears it when it fires, so each batch of items allows only one further
    /// request.
    /// </summary>
    bool isRecommendGoods = false;
    Button BackBtn;
    InputField SearchInput;
    Button SearchInputBtn;
    Button SearchBtn;
    /// <summary>
    /// Parsed history entries, filled by GetSearchRecord from the stored string split on '#'.
    /// searchStrs holds the joined form that is written back.
    /// </summary>
    List<string> SearchRecordList = new List<string>();
    /// <summary>
    /// Lines of a multi-line input. Only element 0 is ever searched.
    /// </summary>
    List<string> SearchInfos = new List<string>();
    /// <summary>
    /// Page number passed as the start argument to every query. It is public; inside this class it
    /// is only ever set to 1.
    /// </summary>
    public int searchOffsetPage;
    string searchStr;
    string searchStrs;
    /// <summary>
    /// Last chosen sort state. UpdateArrayStatus turns it into sortName/sort, PDDsort or tbsort,
    /// depending on the platform.
    /// </summary>
    public JDCommodityArrangement arrayType;   //排序方式
    Transform arrayTran;
    Button ComprehBtn;
    Button CommissionBtn;
    Button PriceBtn;
    Button SalesBtn;
    public string sortName;    //排序方式
    /// <summary>
    /// Either "asc" or "desc". Only JDGoodsQuery receives it.
    /// </summary>
    public string sort;
    /// <summary>
    /// 0 or 1. It also decides ispddcoupen for pinduoduo queries.
    /// </summary>
    public int isCoupon;    //是否优惠券
    public int isPG;    //是否拼购
    /// <summary>
    /// Either "" or "g", toggled by isJDBtn and passed unchanged to JDGoodsQuery.
    /// </summary>
    public string isJD;    //是否京东物流
    /// <summary>
    /// 0 to 6, set by UpdateArrayStatus. The two comprehensive states both map to 0.
    /// </summary>
    public int PDDsort; //拼多多排序方式
    public bool ispddcoupen;
    Button isCounponBtn;
    Button isPGBtn;
    Button isJDBtn;

    Button isTbTmallBtn;
    Button isTbJuhuasuanBtn;
    Button isTbTaoqianggouBtn;
    int isjuhuasuan;
    int istaoiqianggou;
    public string tbsort;
    /// <summary>
    /// Toggled by isTbTaoqianggouBtn and passed as the third argument to TaoBaoOptimusMaterial.
    /// </summary>
    public bool istbcounpon;
    /// <summary>
    /// Toggled by isTbTmallBtn and passed as the last argument to TaoBaoOptimusMaterial.
    /// </summary>
    public bool istmall;


    Button platformJDBtn;
    Button platformPDDBtn;
    Button platformTBBtn;
    /// <summary>
    /// Only records the skin prefab path and the layer. No UI references exist yet, so nothing here
    /// may touch child objects.
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/goodgruide/SearchReturnPanel";
        layer = PanelLayer.Panel;
    }

    /// <summary>
    /// Every lookup uses a hierarchy path. Transform.Find returns null for a renamed or moved
    /// child, and the following GetComponent call then throws a NullReferenceException.
    /// SearchInputBtn is wired to OnBackBtnClick, so tapping the input bar closes this panel.
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skintra = skin.transform;
        BackBtn = skintra.Find("Top/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);
        SearchInputBtn = skintra.Find("Top/SearchInputBtn").GetComponent<Button>();
        SearchInputBtn.onClick.AddListener(OnBackBtnClick);
        RecommendParent = skintra.Find("Scroll View/Viewport/Content");
        RecommendViewRect = skintra.Find("Scroll View/").GetComponent<ScrollRect>();
        // The scroll listener drives loading more results through CheckScrollPos.
        RecommendViewRect.onValueChanged.AddListener(CheckScrollPos);
        // Loaded once here and instantiated once per result by the AddRecommendSingleItem
        // overloads.
        GoodsItem = Resources.Load("Prefabs/goodgruide/GoodItem", typeof(GameObject)) as GameObject;
        SearchInput = skintra.Find("Top/InputField").GetComponent<InputField>();
        SearchBtn = skintra.Find("Top/SearchBtn").GetComponent<Button>();
        SearchBtn.onClick.AddListener(OnSearchBtnClick);
        arrayTran = skintra.Find("Title");

        ComprehBtn = arrayTran.Find("Comprehensive").GetComponent<Button>();
        ComprehBtn.onClick.AddListener(OnComprehBtnClick);
        CommissionBtn = arrayTran.Find("Commission").GetComponent<Button>();
        CommissionBtn.onClick.AddListener(OnCommissionBtnClick);
        PriceBtn = arrayTran.Find("Price").GetComponent<Button>();
        PriceBtn.onClick.AddListener(OnPriceBtnClick);
        SalesBtn = arrayTran.Find("Sales").GetComponent<Button>();
        SalesBtn.onClick.AddListener(OnSalesBtnClick);

        isCounponBtn = skintra.Find("CounpenButton").GetComponent<Button>();
        isCounponBtn.onClick.AddListener(OnisCounponBtnClick);
        isPGBtn = skintra.Find("JDpgButton").GetComponent<Button>();
        isPGBtn.onClick.AddListener(OnisPGBtnClick);
        isJDBtn = skintra.Find("JDButton").GetComponent<Button>();
        isJDBtn.onClick.AddListener(OnisJDBtnClick);

        isTbTmallBtn = skintra.Find("TBTmallButton").GetComponent<Button>();
        isTbTmallBtn.onClick.AddListener(OnisTmallBtnClick);
        isTbJuhuasuanBtn = skintra.Find("TBjuhuasuanButton").GetComponent<Button>();
        isTbTaoqianggouBtn = skintra.Find("TBtaoqianggouButton").GetComponent<Button>();
        isTbTaoqianggouBtn.onClick.AddListener(OnisTaoqianggouBtnClick);

        platformJDBtn = skintra.Find("Top/Platform/JD").GetComponent<Button>();
        platformJDBtn.onClick.AddListener(OnPlatformJDBtnClick);
        platformPDDBtn = skintra.Find("Top/Platform/PDD").GetComponent<Button>();
        platformPDDBtn.onClick.AddListener(OnPlatformPDDBtnClick);
        platformTBBtn = skintra.Find("Top/Platform/TB").GetComponent<Button>();
        platformTBBtn.onClick.AddListener(OnPlatformTBBtnClick);
    }

    /// <summary>
    /// Resets all filters and sorts to their defaults: no coupon, PG, JD or tmall filter,
    /// comprehensive descending order, and page 1. It then highlights the current platform and
    /// searches. It reads RecommendViewRect and SearchInput, which OnShowing assigns.
    /// </summary>
    void Start()
    {
        
        instance = this;
        SDKManager._instance.SetCancesScrosHeight(RecommendViewRect.transform, 500, 0);
        searchOffsetPage = 1;
        searchStr = "";
        sortName = "";    //排序方式
        sort = "desc";
        PDDsort = 0;
        ispddcoupen = false;
        isCoupon = 0;    //是否优惠券
        isPG = 0;    //是否拼购
        isJD = "";    //是否京东物流
        istmall = false;
        istbcounpon = false;
        isjuhuasuan = 0;
        istaoiqianggou = 0;
        tbsort = "";
        // Seeds the first query. If searchtipInfo is empty, the OnSearchBtnClick call below only
        // shows the empty-search tip and sends no request.
        SearchInput.text = SHLiveMainManager.instance.searchtipInfo;
        // The platform highlight and filter buttons are set before the first query so they match
        // the platform being searched.
        UpdatePlatformInfos();
        OnSearchBtnClick();
    }

    void OnBackBtnClick()
    {
        Close();
    }

    public override void OnClosed()
    {
        base.OnClosed();
    }

    /// <summary>
    /// pos.y is the vertical normalized position, where 0 is the bottom, so a value below -0.01
    /// means the list was pulled past its end. For example, pos.y of -0.02 with the flag set sends
    /// one request for searchOffsetPage and clears the flag. Further scroll events do nothing until
    /// new items are appended.
    /// </summary>
    void CheckScrollPos(Vector2 pos)
    {
        if (pos.y < -0.01 && isRecommendGoods)
        {
            GetSearchGoods(searchOffsetPage);
            isRecommendGoods = false;
        }
    }

    /// <summary>
    /// Validates the input, queries page 1, then moves the term to the end of the stored history.
    /// Every platform's history is saved under the same "jdsearchrecord" key.
    /// </summary>
    public void OnSearchBtnClick()
    {
        // Only the exact empty string is rejected. Input made only of spaces is searched as it is.
        if (SearchInput.text == "")
        {
            PanelMgr.instance.OpenPanel<ShowTips>("", new object[] { "搜索商品不能为空！" });
            return;
        }
        searchOffsetPage = 1;
        searchStr = SearchInput.text;
        
        // Only the first line of a multi-line input is searched. For example, "shoes\nred"
        // searches "shoes".
        if (searchStr.Contains("\n"))
        {
            SearchInfos = new List<string>();
            SearchInfos = searchStr.Split('\n').ToList();
            searchStr = SearchInfos[0];
            Debug.Log("搜索信息+++++" + searchStr);
        }

        // The query goes out before the history is updated, so the history logic does not delay or
        // block the request.
        GetSearchGoods(searchOffsetPage);
        // Leaves searchStrs as "" when no history key exists, which selects the first-search
        // branch below.
        GetSearchRecord();
        // First search ever: the history becomes just this term.
        if (searchStrs == "")
        {        
            searchStrs = searchStr;
        }
        else
        {
            GetSearchRecord();
            bool isbool = false;
            // Any stored entry equal to the term is removed, so the term can be appended once at
            // the end.
            for (int i = 0; i < SearchRecordList.Count; i++)
            {
                if (SearchRecordList[i] == searchStr)
                {
                    isbool = true;
                    SearchRecordList.Remove(searchStr);
                }
            }
            // Example: stored "a#b#c" and searching "b" leaves a,c in the list, giving "a#c#b".
            // Searching "d" instead gives "a#b#c#d". If "b" was the only entry, the result is "b".
            if (isbool)
            {
                if (SearchRecordList.Count < 1)
                {
                    searchStrs = searchStr;
                }
                else
                {
                    searchStrs = SearchRecordList[0];
                    for (int i = 1; i < SearchRecordList.Count; i++)
                    {
                        searchStrs += "#" + SearchRecordList[i];
                    }
                    searchStrs += "#" + searchStr;
                }
            }
            else
            {
                searchStrs += "#" + searchStr;
            }
            isbool = false;
        }
        // Stored as one '#'-joined string, so a term that itself contains '#' comes back as
        // separate entries when GetSearchRecord splits it.
        PlayerPrefs.SetString("jdsearchrecord", searchStrs);
        Umeng.Analytics.Event("shhw_search_search");   //搜索
    }

    /// <summary>
    /// Loads the stored history into searchStrs and SearchRecordList. When the key is absent it
    /// sets searchStrs to "" and leaves SearchRecordList unchanged.
    /// </summary>
    void GetSearchRecord()
    {
        if (!PlayerPrefs.HasKey("jdsearchrecord"))
        {
            searchStrs = "";
            return;
        }
        searchStrs = PlayerPrefs.GetString("jdsearchrecord");
        SearchRecordList = searchStrs.Split('#').ToList();
    }

    /// <summary>
    /// 获取搜索商品
    /// </summary>
    public void GetSearchGoods(int start)
    {
        // Marks the next SDK result as a search result before dispatching. Every platform asks for
        // 12 items per page, starting at the given page. Any other platform value sends nothing.
        SDKManager._instance.jdgetType = JDGetType.search;
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                SDKManager._instance.JDGoodsQuery(searchStr, start, 12, sort, sortName, isCoupon, isPG, isJD);
                break;
            case Guideplatform.pinduoduo:
                // pinduoduo has no separate coupon field here, so the shared isCoupon toggle is
                // turned into a bool on every query.
                if (isCoupon == 1)
                {
                    ispddcoupen = true;
                }
                else
                {
                    ispddcoupen = false;
                }
                string pid = "PDD_PID_PLACEHOLDER";
                // The pid string is chosen by WSManager.instance.isLocalServer.
                if (WSManager.instance.isLocalServer)
                {
                    pid = "PDD_LOCAL_PID_PLACEHOLDER";
                }
                else
                {
                    pid = "PDD_PID_PLACEHOLDER";
                }
                // The player's UID is sent along with the pinduoduo query.
                SDKManager._instance.PinDuoDuoGoodsQuery(searchStr, start, 12, PDDsort, ispddcoupen, PlayerData.Instance.UID, pid);
                break;
            case Guideplatform.taobao:
                // The Taobao query uses tbsort for ordering, and istbcounpon and istmall as
                // filters.
                SDKManager._instance.TaoBaoOptimusMaterial(searchStr, tbsort, istbcounpon, 110868800012, start, 12, istmall);    //获取搜索商品
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Does nothing if jingdong is already selected. Otherwise it switches platform, restyles the
    /// buttons, searches again and clears the grid. If the input is empty, the search is skipped
    /// but the platform still changes and the grid is still cleared.
    /// </summary>
    void OnPlatformJDBtnClick()
    {
        if (SDKManager._instance.guidePlatform == Guideplatform.jingdong)
        {
            return;
        }
        SDKManager._instance.guidePlatform = Guideplatform.jingdong;
        UpdatePlatformInfos();
        OnSearchBtnClick();
        // The count is taken once before the loop. Destroy only takes effect at the end of the
        // frame, so GetChild(i) still finds every original child while the loop runs.
        int childCount = RecommendParent.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                Destroy(RecommendParent.GetChild(i).gameObject);
            }
        }
    }

    void OnPlatformPDDBtnClick()
    {
        if (SDKManager._instance.guidePlatform == Guideplatform.pinduoduo)
        {
            return;
        }
        SDKManager._instance.guidePlatform = Guideplatform.pinduoduo;
        // The coupon filter is cleared when switching to pinduoduo, so the next PDD query is sent
        // with ispddcoupen false.
        isCoupon = 0;
        isCounponBtn.GetComponent<Image>().color = new Color(0.94f, 0.55f, 0.45f, 1);

        UpdatePlatformInfos();
        OnSearchBtnClick();
        int childCount = RecommendParent.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                Destroy(RecommendParent.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Same steps as the jingdong switch, for Guideplatform.taobao.
    /// </summary>
    void OnPlatformTBBtnClick()
    {
        if (SDKManager._instance.guidePlatform == Guideplatform.taobao)
        {
            return;
        }
        SDKManager._instance.guidePlatform = Guideplatform.taobao;
        UpdatePlatformInfos();
        OnSearchBtnClick();

        int childCount = RecommendParent.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                Destroy(RecommendParent.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// 更改平台信息
    /// </summary>
    void UpdatePlatformInfos()
    {
        // Colours the selected platform label red and the other two grey. It then shows only the
        // filters that apply: jingdong shows the PG, JD and coupon buttons, pinduoduo shows only
        // coupon, and taobao shows tmall and taoqianggou. The juhuasuan button stays hidden for
        // all three.
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                platformJDBtn.transform.GetComponent<Text>().color = new Color(0.91f, 0.18f, 0f, 1f);
                platformPDDBtn.transform.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, 1f);
                platformTBBtn.transform.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, 1f);

                isPGBtn.gameObject.SetActive(true);
                isJDBtn.gameObject.SetActive(true);
                isCounponBtn.gameObject.SetActive(true);
                isTbTmallBtn.gameObject.SetActive(false);
                isTbJuhuasuanBtn.gameObject.SetActive(false);
                isTbTaoqianggouBtn.gameObject.SetActive(false);
                break;
            case Guideplatform.pinduoduo:
                platformJDBtn.transform.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, 1f);
                platformPDDBtn.transform.GetComponent<Text>().color = new Color(0.91f, 0.18f, 0f, 1f);
                platformTBBtn.transform.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, 1f);

                isPGBtn.gameObject.SetActive(false);
                isJDBtn.gameObject.SetActive(false);
                isCounponBtn.gameObject.SetActive(true);
                isTbTmallBtn.gameObject.SetActive(false);
                isTbJuhuasuanBtn.gameObject.SetActive(false);
                isTbTaoqianggouBtn.gameObject.SetActive(false);
                break;
            case Guideplatform.taobao:
                platformJDBtn.transform.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, 1f);
                platformPDDBtn.transform.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, 1f);
                platformTBBtn.transform.GetComponent<Text>().color = new Color(0.91f, 0.18f, 0f, 1f);

                isPGBtn.gameObject.SetActive(false);
                isJDBtn.gameObject.SetActive(false);
                isCounponBtn.gameObject.SetActive(false);
                isTbTmallBtn.gameObject.SetActive(true);
                isTbJuhuasuanBtn.gameObject.SetActive(false);
                isTbTaoqianggouBtn.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }



    /// <summary>
    /// Flips isCoupon between 0 and 1 and tints the button to match. It then queries page 1 again.
    /// Clearing the old items is left to AddRecommendGoodsItem.
    /// </summary>
    void OnisCounponBtnClick()
    {
        if (isCoupon == 0)
        {
            isCoupon = 1;
            isCounponBtn.GetComponent<Image>().color = new Color(0.94f, 0.55f, 0.45f, 1);
        }
        else
        {
            isCoupon = 0;
            isCounponBtn.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1);
        }
        searchOffsetPage = 1;
        GetSearchGoods(searchOffsetPage);
    }

    void OnisPGBtnClick()
    {
        if (isPG == 0)
        {
            isPG = 1;
            isPGBtn.GetComponent<Image>().color = new Color(0.94f, 0.55f, 0.45f, 1);
        }
        else
        {
            isPG = 0;
            isPGBtn.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1);
        }
        searchOffsetPage = 1;
        GetSearchGoods(searchOffsetPage);
    }

    /// <summary>
    /// Switches isJD between "" and "g".
    /// </summary>
    void OnisJDBtnClick()
    {
        if (isJD == "")
        {
            isJD = "g";
            isJDBtn.GetComponent<Image>().color = new Color(0.94f, 0.55f, 0.45f, 1);
        }
        else
        {
            isJD = "";
            isJDBtn.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1);
        }
        searchOffsetPage = 1;
        GetSearchGoods(searchOffsetPage);
    }

    /// <summary>
    /// 淘宝天猫筛选
    /// </summary>
    void OnisTmallBtnClick()
    {
        // Flips istmall and queries page 1 again.
        if (!istmall)
        {
            istmall = true;
            isTbTmallBtn.GetComponent<Image>().color = new Color(0.94f, 0.55f, 0.45f, 1);
        }
        else
        {
            istmall = false;
            isTbTmallBtn.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1);
        }
        searchOffsetPage = 1;
        GetSearchGoods(searchOffsetPage);
    }

    /// <summary>
    /// 淘宝聚划算筛选
    /// </summary>
    void OnisJuhuasuanBtnClick()
    {
        if (isjuhuasuan == 0)
        {
            isjuhuasuan = 1;
            isTbJuhuasuanBtn.GetComponent<Image>().color = new Color(0.94f, 0.55f, 0.45f, 1);
        }
        else
        {
            isjuhuasuan = 0;
            isTbJuhuasuanBtn.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1);
        }
        searchOffsetPage = 1;
        GetSearchGoods(searchOffsetPage);
    }

    /// <summary>
    /// 淘宝淘抢购
    /// </summary>
    void OnisTaoqianggouBtnClick()
    {
        if (!istbcounpon)
        {
            istbcounpon = true;
            isTbTaoqianggouBtn.GetComponent<Image>().color = new Color(0.94f, 0.55f, 0.45f, 1);
        }
        else
        {
            istbcounpon = false;
            isTbTaoqianggouBtn.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1);
        }
        searchOffsetPage = 1;
        GetSearchGoods(searchOffsetPage);
    }

    /// <summary>
    /// 综合按钮点击事件
    /// </summary>
    void OnComprehBtnClick()
    {
        if (arrayType == JDCommodityArrangement.compres)
        {
            arrayType = JDCommodityArrangement.compres;
        }
        else
        {
            arrayType = JDCommodityArrangement.comprex;
        }
        searchOffsetPage = 1;
        UpdateArrayStatus();
    }

    /// <summary>
    /// 佣金按钮点击事件
    /// </summary>
    void OnCommissionBtnClick()
    {
        // Alternates between the two commission states. The first press from any other sort gives
        // commisx, the next press gives commiss, and the one after gives commisx again. The price
        // and sales handlers follow the same pattern.
        if (arrayType == JDCommodityArrangement.commisx)
        {
            arrayType = JDCommodityArrangement.commiss;
        }
        else
        {
            arrayType = JDCommodityArrangement.commisx;
        }
        searchOffsetPage = 1;
        UpdateArrayStatus();
    }    

    /// <summary>
    /// 价格按钮点击事件
    /// </summary>
    void OnPriceBtnClick()
    {
        if (arrayType == JDCommodityArrangement.pricex)
        {
            arrayType = JDCommodityArrangement.prices;
        }
        else
        {
            arrayType = JDCommodityArrangement.pricex;
        }
        searchOffsetPage = 1;
        UpdateArrayStatus();
    }

    /// <summary>
    /// 销量按钮点击事件
    /// </summary>
    void OnSalesBtnClick()
    {
        if (arrayType == JDCommodityArrangement.salesx)
        {
            arrayType = JDCommodityArrangement.saless;
        }
        else
        {
            arrayType = JDCommodityArrangement.salesx;
        }
        searchOffsetPage = 1;
        UpdateArrayStatus();
    }

    /// <summary>
    /// 更改选择状态
    /// </summary>
    void UpdateArrayStatus()
    {
        // Turns arrayType into the parameters the current platform's query reads, and highlights
        // the matching header. jingdong uses sortName and sort, pinduoduo uses PDDsort numbers,
        // and taobao uses tbsort strings. sortName is also set for taobao, but only the jingdong
        // query passes it. The comprehensive header always shows the "x" arrow.
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                switch (arrayType)
                {
                    case JDCommodityArrangement.compres:    //综合升序
                        SetSelectColor("Comprehensive","x");
                        sortName = "";
                        sort = "asc";
                        break;
                    case JDCommodityArrangement.comprex:    //综合降序
                        SetSelectColor("Comprehensive", "x");
                        sortName = "";
                        sort = "desc";
                        break;
                    case JDCommodityArrangement.commiss:    //佣金升序
                        SetSelectColor("Commission", "s");
                        sortName = "commissionShare";
                        sort = "asc";
                        break;
                    case JDCommodityArrangement.commisx:    //佣金降序
                        SetSelectColor("Commission", "x");
                        sortName = "commissionShare";
                        sort = "desc";
                        break;
                    case JDCommodityArrangement.prices:    //价格升序
                        SetSelectColor("Price", "s");
                        sortName = "price";
                        sort = "asc";
                        break;
                    case JDCommodityArrangement.pricex:    //价格降序
                        SetSelectColor("Price", "x");
                        sortName = "price";
                        sort = "desc";
                        break;
                    case JDCommodityArrangement.saless:    //销量升序
                        SetSelectColor("Sales", "s");
                        sortName = "inOrderCount30Days";
                        sort = "asc";
                        break;                                   
                    case JDCommodityArrangement.salesx:    //销量降序
                        SetSelectColor("Sales", "x");
                        sortName = "inOrderCount30Days";
                        sort = "desc";
                        break;
                    default:
                        break;
                }
                break;
            case Guideplatform.pinduoduo:
                switch (arrayType)
                {
                    case JDCommodityArrangement.compres:    //综合升序
                        SetSelectColor("Comprehensive", "x");
                        PDDsort = 0;
                        break;
                    case JDCommodityArrangement.comprex:    //综合降序
                        SetSelectColor("Comprehensive", "x");
                        PDDsort = 0;
                        break;
                    case JDCommodityArrangement.commiss:    //佣金升序
                        SetSelectColor("Commission", "s");
                        PDDsort = 1;
                        break;
                    case JDCommodityArrangement.commisx:    //佣金降序
                        SetSelectColor("Commission", "x");
                        PDDsort = 2;
                        break;
                    case JDCommodityArrangement.prices:    //价格升序
                        SetSelectColor("Price", "s");
                        PDDsort = 3;
                        break;
                    case JDCommodityArrangement.pricex:    //价格降序
                        SetSelectColor("Price", "x");
                        PDDsort = 4;
                        break;
                    case JDCommodityArrangement.saless:    //销量升序
                        SetSelectColor("Sales", "s");
                        PDDsort = 5;
                        break;
                    case JDCommodityArrangement.salesx:    //销量降序
                        SetSelectColor("Sales", "x");
                        PDDsort = 6;
                        break;
                    default:
                        break;
                }
                break;
            case Guideplatform.taobao:
                switch (arrayType)
                {
                    case JDCommodityArrangement.compres:    //综合升序
                        SetSelectColor("Comprehensive", "x");
                        sortName = "";
                        tbsort = "";
                        break;
                    case JDCommodityArrangement.comprex:    //综合降序
                        SetSelectColor("Comprehensive", "x");
                        sortName = "";
                        tbsort = "";
                        break;
                    case JDCommodityArrangement.commiss:    //佣金升序
                        SetSelectColor("Commission", "s");
                        sortName = "commissionShare";
                        tbsort = "tk_rate_asc";
                        break;
                    case JDCommodityArrangement.commisx:    //佣金降序
                        SetSelectColor("Commission", "x");
                        sortName = "commissionShare";
                        tbsort = "tk_rate_des";
                        break;
                    case JDCommodityArrangement.prices:    //价格升序
                        SetSelectColor("Price", "s");
                        sortName = "price";
                        tbsort = "price_asc";
                        break;
                    case JDCommodityArrangement.pricex:    //价格降序
                        SetSelectColor("Price", "x");
                        sortName = "price";
                        tbsort = "price_des";
                        break;
                    case JDCommodityArrangement.saless:    //销量升序
                        SetSelectColor("Sales", "s");
                        sortName = "inOrderCount30Days";
                        tbsort = "total_sales_asc";
                        break;
                    case JDCommodityArrangement.salesx:    //销量降序
                        SetSelectColor("Sales", "x");
                        sortName = "inOrderCount30Days";
                        tbsort = "total_sales_des";
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
        // Re-queries with the new order. All callers have just reset searchOffsetPage to 1.
        GetSearchGoods(searchOffsetPage);
    }    

    /// <summary>
    /// Walks every child of the Title row. The child named title gets red text: fx "x" turns its
    /// "xia" arrow red, and any other fx turns its "shang" arrow red. All other children get grey
    /// text and two grey arrows. Each child must have a Text component and both arrow children.
    /// </summary>
    void SetSelectColor(string title,string fx)
    {
        for (int i = 0; i < arrayTran.childCount; i++)
        {
            if (arrayTran.GetChild(i).name == title)
            {
                arrayTran.GetChild(i).GetComponent<Text>().color = new Color(0.913f, 0.189f, 0f, 1f);
                if (fx == "x")
                {
                    arrayTran.GetChild(i).Find("xia").GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/ssxiajiantoured", typeof(Sprite)) as Sprite;
                    arrayTran.GetChild(i).Find("shang").GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/ssshangjiantougery", typeof(Sprite)) as Sprite;
                }
                else
                {
                    arrayTran.GetChild(i).Find("xia").GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/ssxiajiantougery", typeof(Sprite)) as Sprite;
                    arrayTran.GetChild(i).Find("shang").GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/ssshangjiantoured", typeof(Sprite)) as Sprite;
                }
            }
            else
            {
                arrayTran.GetChild(i).GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, 1f);
                arrayTran.GetChild(i).Find("xia").GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/ssxiajiantougery", typeof(Sprite)) as Sprite;
                arrayTran.GetChild(i).Find("shang").GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/ssshangjiantougery", typeof(Sprite)) as Sprite;
            }
        }
    }

    /// <summary>
    /// 添加推荐商品item
    /// </summary>
    /// <param name="data"></param>
    public void AddRecommendGoodsItem(List<TBGoodsDetail> data)
    {
        // Upper-left start corner and a top pivot make the grid fill downward from the top of the
        // content.
        RecommendParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        RecommendParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        // Replaces the grid: old items are destroyed first. With an empty list, the grid just ends
        // up empty, the scroll position is not reset, and isRecommendGoods keeps its value.
        int childCount = RecommendParent.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                Destroy(RecommendParent.GetChild(i).gameObject);
            }
        }
        if (data.Count > 0)
        {
            AddRecommendSingleItem(data);
            // Scrolls back to the top after a fresh result set.
            RecommendViewRect.verticalNormalizedPosition = 1;
        }
    }

    /// <summary>
    /// 单个添加推荐商品展示
    /// </summary>
    /// <param name="data"></param>
    public void AddRecommendSingleItem(List<TBGoodsDetail> data)
    {
        // Appends without clearing, so more pages can be added under existing items. Item names
        // use the index within this batch only, so names repeat across batches.
        if (data.Count < 1)
        {
            return;
        }
        for (int i = 0; i < data.Count; i++)
        {
            GameObject rItem = Instantiate(GoodsItem, RecommendParent);
            rItem.name = GoodsItem.name + i;
            UpdateGoodsItem(rItem, i, data[i]);
        }
        isRecommendGoods = true;
    }

    /// <summary>
    /// 刷新item
    /// </summary>
    /// <param name="item"></param>
    /// <param name="data"></param>
    void UpdateGoodsItem(GameObject item, int i, TBGoodsDetail data)
    {
        // Fills one item from a TBGoodsDetail. Each node is found by a fixed path inside the
        // GoodItem prefab.
        SDKManager._instance.SetHeadImg(data.mainPic, item.transform.Find("GoodImg").GetComponent<Image>());//商品图片
        item.transform.Find("Name").GetComponent<Text>().text = data.title;//商品描述
        Global.OnTextChange(item.transform.Find("Name").GetComponent<Text>());

        item.transform.Find("shopName").GetComponent<Text>().text = data.shopName;//店铺名称
        if (data.shopType == 0)//店铺类型，1-天猫，0-淘宝
        {
            item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "淘宝";
        }
        else
        {
            item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "天猫";
        }

        // Sales above 100000 are divided by 10000 and shown with the 万 suffix. Smaller counts are
        // shown as they are.
        if (data.monthSales > 100000)
        {
            item.transform.Find("Count").GetComponent<Text>().text = "已售" + data.monthSales / 10000 + "万";
        }
        else
        {
            item.transform.Find("Count").GetComponent<Text>().text = "已售" + data.monthSales;
        }

        // Commission is (originalPrice − couponPrice) × commissionRate/100 × the user's
        // CommissionSelf, shown with two decimals. For example, 100, 20, 10 and 0.5 give 80 × 0.1
        // × 0.5 = "4.00".
        item.transform.Find("Commission/Text").GetComponent<Text>().text = "返：" + ((data.originalPrice - data.couponPrice) * (data.commissionRate / 100d) * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00");//佣金

        // A zero coupon hides the Coupon node. Every item is a fresh instance of the prefab, so a
        // hidden node never carries over to another item.
        if (data.couponPrice == 0)
        {
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = data.actualPrice.ToString();
            item.transform.Find("Coupon").gameObject.SetActive(false);
        }
        else
        {
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = data.actualPrice.ToString() + "  券后";
            item.transform.Find("Coupon/Text").GetComponent<Text>().text = "券：" + data.couponPrice.ToString();
        }

        item.transform.Find("Price").GetComponent<Text>().text = "¥" + data.originalPrice.ToString();
        // The line over the original price is 16 units wide per character of the price string. For
        // example, "129.9" has 5 characters, giving 80 × 2.
        item.transform.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(16 * data.originalPrice.ToString().Length, 2);

        
        // The lambda captures this item's data. Since each item is newly instantiated, each one
        // has exactly one listener added here.
        item.transform.GetComponent<Button>().onClick.AddListener(() => { OnGoodsToBuyClick(data); });
    }

    /// <summary>
    /// 商品点击到详情
    /// </summary>
    /// <param name="data"></param>
    void OnGoodsToBuyClick(TBGoodsDetail data)
    {
        // Forces the platform to taobao before opening the shared detail panel, which reads
        // tBGoodsDetail.
        SDKManager._instance.guidePlatform = Guideplatform.taobao;
        SDKManager._instance.tBGoodsDetail = data;
        PanelMgr.instance.OpenPanel<JDGoodDetailManager>("");
        Umeng.Analytics.Event("shhw_search_clickgood");   //搜索商品点击
    }

    /// <summary>
    /// 添加推荐商品item
    /// </summary>
    /// <param name="data"></param>
    public void AddRecommendGoodsItem(List<JFGoodsInfo> data)
    {
        // Same replace, fill and scroll-to-top steps as the TBGoodsDetail overload, for
        // JFGoodsInfo results.
        RecommendParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        RecommendParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        int childCount = RecommendParent.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                Destroy(RecommendParent.GetChild(i).gameObject);
            }
        }
        if (data.Count > 0)
        {
            AddRecommendSingleItem(data);
            RecommendViewRect.verticalNormalizedPosition = 1;
        }
    }

    /// <summary>
    /// 单个添加推荐商品展示
    /// </summary>
    /// <param name="data"></param>
    public void AddRecommendSingleItem(List<JFGoodsInfo> data)
    {
        // Appends JFGoodsInfo items and re-arms isRecommendGoods for loading more.
        if (data.Count < 1)
        {
            return;
        }
        for (int i = 0; i < data.Count; i++)
        {
            GameObject rItem = Instantiate(GoodsItem, RecommendParent);
            rItem.name = GoodsItem.name + i;
            UpdateGoodsItem(rItem, i, data[i]);
        }
        isRecommendGoods = true;
    }

    /// <summary>
    /// 刷新item
    /// </summary>
    /// <param name="item"></param>
    /// <param name="data"></param>
    void UpdateGoodsItem(GameObject item, int i, JFGoodsInfo data)
    {
        // JFGoodsInfo items are always labelled "京东". The sales count comes from
        // inOrderCount30Days without scaling.
        SDKManager._instance.SetHeadImg(data.imageUrl, item.transform.Find("GoodImg").GetComponent<Image>());//商品图片
        item.transform.Find("Name").GetComponent<Text>().text = data.skuName;//商品描述
        Global.OnTextChange(item.transform.Find("Name").GetComponent<Text>());

        item.transform.Find("shopName").GetComponent<Text>().text = data.shopName;//店铺名称
        item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "京东";

        item.transform.Find("Count").GetComponent<Text>().text = "已售" + data.inOrderCount30Days;
        // Commission is couponCommission × CommissionSelf, shown with two decimals.
        item.transform.Find("Commission/Text").GetComponent<Text>().text = "返：" + (data.couponCommission * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00");//佣金

        // Only an empty couponLink hides the Coupon node. A null link is not equal to "", so it
        // takes the coupon branch.
        if (data.couponLink == "")
        {
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = data.lowestCouponPrice.ToString();
            item.transform.Find("Coupon").gameObject.SetActive(false);
        }
        else
        {
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = data.lowestCouponPrice.ToString() + "  券后";
            item.transform.Find("Coupon/Text").GetComponent<Text>().text = "券：" + data.discount;
        }        

        item.transform.Find("Price").GetComponent<Text>().text = "¥" + data.price.ToString();
        // Strike-line width uses the same 16-per-character rule as the other item builders.
        item.transform.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(16 * data.price.ToString().Length, 2);


        item.transform.GetComponent<Button>().onClick.AddListener(()=> { OnGoodsToBuyClick(data); });
    }

    /// <summary>
    /// 商品点击到详情
    /// </summary>
    /// <param name="data"></param>
    void OnGoodsToBuyClick(JFGoodsInfo data)
    {
        // Hands the item to the detail panel through PlayerData.Instance.JFgoodDetailInfo.
        // guidePlatform is not changed here.
        PlayerData.Instance.JFgoodDetailInfo = new JFGoodsInfo();
        PlayerData.Instance.JFgoodDetailInfo = data;
        PanelMgr.instance.OpenPanel<JDGoodDetailManager>("");
        Umeng.Analytics.Event("shhw_search_clickgood");   //搜索商品点击
    }

    /// <summary>
    /// 添加拼多多推荐商品item
    /// </summary>
    /// <param name="data"></param>
    public void AddRecommendGoodsItem(List<PDDGoodsInfo> data)
    {
        // Unlike the other two overloads, this one resets the scroll to the top even when the list
        // is empty. AddRecommendSingleItem then returns without adding anything.
        RecommendParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        RecommendParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        int childCount = RecommendParent.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                Destroy(RecommendParent.GetChild(i).gameObject);
            }
        }
           
        AddRecommendSingleItem(data);
        RecommendViewRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// 单个添加拼多多推荐商品展示
    /// </summary>
    /// <param name="data"></param>
    public void AddRecommendSingleItem(List<PDDGoodsInfo> data)
    {
        // Appends pinduoduo items. An empty list adds nothing and leaves isRecommendGoods
        // unchanged.
        if (data.Count < 1)
        {
            return;
        }
        for (int i = 0; i < data.Count; i++)
        {
            GameObject rItem = Instantiate(GoodsItem, RecommendParent);
            rItem.name = GoodsItem.name + i;
            UpdateGoodsItem(rItem, i, data[i]);
        }
        isRecommendGoods = true;
    }

    /// <summary>
    /// 刷新拼多多预设item
    /// </summary>
    /// <param name="item"></param>
    /// <param name="data"></param>
    void UpdateGoodsItem(GameObject item, int i, PDDGoodsInfo data)
    {
        // Prices and discounts in PDDGoodsInfo are divided by 100 for display. For example,
        // min_group_price 1990 is shown as "19.9".
        SDKManager._instance.SetHeadImg(data.goods_image_url, item.transform.Find("GoodImg").GetComponent<Image>());  //商品图片
        item.transform.Find("Name").GetComponent<Text>().text = data.goods_name;   //商品描述
        Global.OnTextChange(item.transform.Find("Name").GetComponent<Text>());
        item.transform.Find("shopName").GetComponent<Text>().text = data.mall_name;    //店铺名称
        item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "拼多多";

        item.transform.Find("Count").GetComponent<Text>().text = "已售" + data.sales_tip;    //销量
        // Commission is ((min_group_price − coupon_discount)/100) × (promotion_rate/1000) ×
        // CommissionSelf. For example, 1990, 500, 200 and 1 give 14.9 × 0.2 = "2.98".
        item.transform.Find("Commission/Text").GetComponent<Text>().text = "返：" + (((data.min_group_price - data.coupon_discount) / 100f * (data.promotion_rate / 1000f * 100 / 100)) * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00");  //佣金

        if (data.coupon_discount == 0)
        {
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = (data.min_group_price / 100f).ToString();
            item.transform.Find("Coupon").gameObject.SetActive(false);
        }
        else
        {
            // With a coupon, the after-coupon price is min_group_price minus coupon_discount. For
            // example, 1990 − 500 gives "14.9  券后".
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = ((data.min_group_price - data.coupon_discount) / 100f).ToString() + "  券后";
            item.transform.Find("Coupon/Text").GetComponent<Text>().text = "券：" + (data.coupon_discount / 100f);
        }        

        item.transform.Find("Price").GetComponent<Text>().text = "¥" + (data.min_group_price / 100f).ToString();
        item.transform.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(16 * (data.min_group_price / 100f).ToString().Length, 2);

        // pinduoduo items open details through OnGoodsToDetailsClick, which sends no analytics
        // event.
        item.transform.GetComponent<Button>().onClick.AddListener(()=> { OnGoodsToDetailsClick(data); });
    }

    /// <summary>
    /// 商品点击到详情
    /// </summary>
    /// <param name="data"></param>
    void OnGoodsToDetailsClick(PDDGoodsInfo data)
    {
        // The detail panel reads pddgoodInfo. guidePlatform is left as it is, so it still names
        // the platform that produced this list.
        SDKManager._instance.pddgoodInfo = data;
        PanelMgr.instance.OpenPanel<JDGoodDetailManager>("");
    }
}
