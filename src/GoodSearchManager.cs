/*
 * Runs a goods-search panel: it takes a keyword, shows typed suggestions and past searches, and
 * queries one of three shopping platforms chosen by SDKManager._instance.guidePlatform. Typing
 * sends suggestion requests through SDKManager. Picking a suggestion or a record, or pressing
 * search, stores the keyword in SHLiveMainManager.instance.searchtipInfo and opens
 * GoodSearchReturnManager. Sort buttons and filter toggles write shared fields (sort, sortName,
 * PDDsort, tbsort and the coupon flags), reset searchOffsetPage to 1 and call GetSearchGoods,
 * which routes the query to the active platform. The AddRecommendGoodsItem overloads, one per
 * platform data type, rebuild a grid of GoodItem prefabs, and search history persists in
 * PlayerPrefs as a '#'-joined string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using LitJson;
public class GoodSearchManager : PanelBase
{
    /// <summary>
    /// Set in Start, so it is only usable after this panel's Start has run; other code reaches the
    /// panel through it.
    /// </summary>
    public static GoodSearchManager instance;

    private Button BackBtn;
    private InputField SearchInput;
    private Button SearchBtn;


    /// <summary>
    /// Page number passed as the start argument of GetSearchGoods; every filter, sort and record
    /// action resets it to 1.
    /// </summary>
    public int searchOffsetPage;
    private Transform searchRecordTran;
    private ScrollRect RecordViewRect;
    private Transform searchRecordParent;
    private GameObject recordItem;
    private Button ClearRecordBtn;
    public Transform SearchReturnParent;
    private Transform RecommendParent;
    private ScrollRect RecommendViewRect;
    private GameObject GoodsItem;
    /// <summary>
    /// Becomes true once a result batch has been added to the grid, and CheckScrollPos clears it
    /// after requesting more. This lets one overscroll trigger only one request per filled list.
    /// </summary>
    private bool isRecommendGoods;
    /// <summary>
    /// In-memory copy of the stored history, oldest first, matching the '#'-joined order in
    /// searchStrs.
    /// </summary>
    private List<string> SearchRecordList = new List<string>();
    private List<string> SearchInfos = new List<string>();
    private string searchStr;
    public string materrialID;
    public string couponUrl;

    public int uid = 0;


    private Button SearchReturnBackBtn;
    private Button SearchReturnSearchBtn;
    private InputField SearchReturnInput;
    private Button SearchReturnplatformJDBtn;
    private Button SearchReturnplatformPDDBtn;
    private Button SearchReturnplatformTBBtn;
    /// <summary>
    /// The history as it is written to PlayerPrefs under "jdsearchrecord"; for example, entries a,
    /// b, c are stored as "a#b#c".
    /// </summary>
    private string searchStrs;


    /// <summary>
    /// Current sort mode. Each sort button toggles it between an ascending ("s") and a descending
    /// ("x") value, and UpdateArrayStatus turns it into platform query parameters.
    /// </summary>
    public JDCommodityArrangement arrayType = JDCommodityArrangement.compres;
    private Transform arrayTran;
    private Button ComprehBtn;
    private Button CommissionBtn;
    private Button PriceBtn;
    private Button SalesBtn;
    /// <summary>
    /// Together with sort, these are the field name and direction sent to JDGoodsQuery;
    /// UpdateArrayStatus writes them.
    /// </summary>
    public  string sortName;
    public string sort;
    /// <summary>
    /// Filter flags for the jingdong query; isCoupon also drives ispddcoupen for pinduoduo. 0 means
    /// off and 1 means on.
    /// </summary>
    public int isCoupon = 0;
    public int isPG = 0;
    /// <summary>
    /// Toggles between "" and "g". Its default is null, so the first toggle takes the else branch
    /// and sets it to "".
    /// </summary>
    public string isJD;

    /// <summary>
    /// Sort code from 0 to 6 for PinDuoDuoGoodsQuery, assigned in UpdateArrayStatus.
    /// </summary>
    public int PDDsort = 0;
    public bool ispddcoupen = false;
    private Button isCounponBtn;
    private Button isPGBtn;
    private Button isJDBtn;
    private Button isTbTmallBtn;
    private Button isTbJuhuasuanBtn;
    private Button isTbTaoqianggouBtn;
    private int isjuhuasuan = 0;
    private int istaoiqianggou = 0;


    /// <summary>
    /// Sort string for TaoBaoOptimusMaterial, such as "price_asc"; an empty string is used for both
    /// comprehensive states.
    /// </summary>
    public string tbsort;
    public bool istbcounpon = false;
    public bool istmall = false;

    private Button platformJDBtn;
    private Button platformPDDBtn;
    private Button platformTBBtn;
    private Transform SearchLXCTran;
    private Transform SeachLXCParent;
    private GameObject SeachLXCItem;
    private bool isCanSeachLXC;


    /// <summary>
    /// Sets the prefab path and layer after base.Init; the PanelBase machinery is expected to load
    /// the skin from skinPath.
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/goodgruide/JDGoodSearchPanel";
        layer = PanelLayer.Panel;
    }

    /// <summary>
    /// Wires every control by hierarchy path inside the skin. Transform.Find returns null for a
    /// path that is not there, so any renamed node in JDGoodSearchPanel throws on the chained
    /// GetComponent. Start reads SearchInput and the record containers wired here, so these lookups
    /// must have run first.
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skinTf = skin.transform;
        BackBtn = skinTf.Find("Top/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);


        SearchInput = skinTf.Find("Top/InputField").GetComponent<InputField>();
        // Fires on every keystroke and also whenever code assigns SearchInput.text, so
        // programmatic fills also request suggestions.
        SearchInput.onValueChange.AddListener(SeachInputChange);
        SearchBtn = skinTf.Find("Top/SearchBtn").GetComponent<Button>();
        SearchBtn.onClick.AddListener(OnSearchBtnClick);


        // The GoodItem prefab is loaded once and cloned for every result card in the three
        // AddRecommendSingleItem overloads.
        GoodsItem = Resources.Load("Prefabs/goodgruide/GoodItem", typeof(GameObject)) as GameObject;


        searchRecordTran = skinTf.Find("RecordPanel");
        searchRecordParent = searchRecordTran.Find("Scroll View/Viewport/Content");
        // The record template is a hidden child of the scroll view; clones are activated in
        // UpdateRecordItem.
        recordItem = searchRecordTran.Find("Scroll View/RecordItem").gameObject;
        ClearRecordBtn = searchRecordTran.Find("Delete").GetComponent<Button>();
        ClearRecordBtn.onClick.AddListener(ClearRecord);


        platformJDBtn = skinTf.Find("Top/Platform/JD").GetComponent<Button>();
        platformJDBtn.onClick.AddListener(OnPlatformJDBtnClick);
        platformPDDBtn = skinTf.Find("Top/Platform/PDD").GetComponent<Button>();
        platformPDDBtn.onClick.AddListener(OnPlatformPDDBtnClick);
        platformTBBtn = skinTf.Find("Top/Platform/TB").GetComponent<Button>();
        platformTBBtn.onClick.AddListener(OnPlatformTBBtnClick);

        SearchLXCTran = skinTf.Find("LXCScroll View");
        SeachLXCParent = SearchLXCTran.Find("Viewport/Content");
        SeachLXCItem = Resources.Load("Prefabs/goodgruide/SeachInputLXCItem", typeof(GameObject)) as GameObject;
    }


    /// <summary>
    /// Resets the shared SDK state to the jingdong platform in search mode and page 1 on each panel
    /// start. When the main manager is in tips mode, it fills the input and searches at once;
    /// otherwise it shows the stored history.
    /// </summary>
    private void Start()
    {
        instance = this;
        SDKManager._instance.guidePlatform = Guideplatform.jingdong;
        searchOffsetPage = 1;
        isRecommendGoods = false;
        isCanSeachLXC = true;
        SDKManager._instance.jdgetType = JDGetType.search;
        if(SHLiveMainManager.instance.seachtype == SeachType.tips)
        {

            // Assigning the text raises onValueChange, so SeachInputChange runs before the search
            // opens.
            SearchInput.text = SHLiveMainManager.instance.searchtipInfo;
            OnSearchBtnClick();
        }
        else
        {
            GetSearchRecord();
        }
       
        Umeng.Analytics.Event("shhw_opensearchpanel");
    }
    /// <summary>
    /// With no stored key, the list stays empty and no record items are built. Otherwise the string
    /// is split on '#' back into the list and rendered.
    /// </summary>
    private void GetSearchRecord()
    {
        if (!PlayerPrefs.HasKey("jdsearchrecord"))
        {
            searchStrs = "";
            return;
        }
        searchStrs = PlayerPrefs.GetString("jdsearchrecord");
        SearchRecordList = new List<string>(searchStrs.Split('#'));
        AddSearchRecordItem(SearchRecordList);

    }

    /// <summary>
    /// The key is stored on SDKManager on every change. An empty or null string hides the
    /// suggestion list and skips the request. Any other string asks SDKManager for suggestions, and
    /// AddSeachLXCItem is the public entry that fills the list.
    /// </summary>
    private void SeachInputChange(string str)
    {
        SDKManager._instance.SeachLXCKey = str;
        if (str == "" || str == null)
        {
            SearchLXCTran.gameObject.SetActive(false);
            return;
        }
        SDKManager._instance.GoodSeachLXCLink(str);
    }


    /// <summary>
    /// The height is set only when the list is hidden, so it is set once per appearance rather than
    /// on every refresh. Old rows are destroyed before one new row is built per entry.
    /// </summary>
    public void AddSeachLXCItem(List<GoodsSeachLXCInfo> data)
    {
        if (!SearchLXCTran.gameObject.activeSelf)
        {
            SDKManager._instance.SetCancesScrosHeight(SearchLXCTran, 200, 0);
            SearchLXCTran.gameObject.SetActive(true);
        }

        var childCount = SeachLXCParent.childCount;
        if (childCount > 0)
        {
            // Destroy takes effect at the end of the frame, so children keep their indexes during
            // this loop and GetChild(i) visits each original child once.
            for (int i = 0; i < childCount; i++)
            {
                Destroy(SeachLXCParent.GetChild(i).gameObject);
            }
        }

        for (int index = 0; index < data.Count; index++)
        {
            GameObject item = Instantiate(SeachLXCItem, SeachLXCParent);
            item.name = SeachLXCItem.name + index;
            UpdateLXCItem(item, index, data);
        }

    }

    /// <summary>
    /// The lambda captures the parameter i, so each button keeps its own index into data, not a
    /// shared loop variable.
    /// </summary>
    public void UpdateLXCItem(GameObject item, int i, List<GoodsSeachLXCInfo> data)
    {
        item.transform.Find("Text").GetComponent<Text>().text = data[i].kword;
        item.transform.GetComponent<Button>().onClick.AddListener(() => { OnGoodsSeachLXCClick(data[i]); });
    }

    /// <summary>
    /// Clears and hides the suggestion list, then runs a normal search with the chosen keyword.
    /// Because setting the text raises onValueChange, a new suggestion request for that keyword is
    /// also sent.
    /// </summary>
    public void OnGoodsSeachLXCClick(GoodsSeachLXCInfo data)
    {
        var childCount = SeachLXCParent.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                Destroy(SeachLXCParent.GetChild(i).gameObject);
            }
        }
        SearchLXCTran.gameObject.SetActive(false);
        SearchInput.text = data.kword;
        OnSearchBtnClick();
    }


    #region 平台类型

    /// <summary>
    /// Highlights the active platform's label in red (233,46,0) and greys the other two (50,50,50).
    /// A platform outside the three cases leaves the colors unchanged.
    /// </summary>
    private void UpdatePlatformInfos()
    {
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                platformJDBtn.transform.GetComponent<Text>().color = new Color(233 / 255f, 46 / 255f, 0 / 255f, 1);
                platformPDDBtn.transform.GetComponent<Text>().color = new Color(50 / 255f, 50 / 255f, 50 / 255f, 1);
                platformTBBtn.transform.GetComponent<Text>().color = new Color(50 / 255f, 50 / 255f, 50 / 255f, 1);
                break;
            case Guideplatform.pinduoduo:
                platformJDBtn.transform.GetComponent<Text>().color = new Color(50 / 255f, 50 / 255f, 50 / 255f, 1);
                platformPDDBtn.transform.GetComponent<Text>().color = new Color(233 / 255f, 46 / 255f, 0 / 255f, 1);
                platformTBBtn.transform.GetComponent<Text>().color = new Color(50 / 255f, 50 / 255f, 50 / 255f, 1);
                break;
            case Guideplatform.taobao:
                platformJDBtn.transform.GetComponent<Text>().color = new Color(50 / 255f, 50 / 255f, 50 / 255f, 1);
                platformPDDBtn.transform.GetComponent<Text>().color = new Color(50 / 255f, 50 / 255f, 50 / 255f, 1);
                platformTBBtn.transform.GetComponent<Text>().color = new Color(233 / 255f, 46 / 255f, 0 / 255f, 1);
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Clicking the platform that is already active returns early, so no recolor happens.
    /// </summary>
    private void OnPlatformJDBtnClick()
    {
        if (SDKManager._instance.guidePlatform == Guideplatform.jingdong)
        {
            return;
        }
        SDKManager._instance.guidePlatform = Guideplatform.jingdong;
        UpdatePlatformInfos();
    }
    private void OnPlatformPDDBtnClick()
    {
        if (SDKManager._instance.guidePlatform == Guideplatform.pinduoduo)
        {
            return;
        }
        SDKManager._instance.guidePlatform = Guideplatform.pinduoduo;
        // Switching to pinduoduo turns the coupon filter off, because GetSearchGoods derives
        // ispddcoupen from isCoupon.
        isCoupon = 0;
        UpdatePlatformInfos();
    }
    private void OnPlatformTBBtnClick()
    {
        if (SDKManager._instance.guidePlatform == Guideplatform.taobao)
        {
            return;
        }
        SDKManager._instance.guidePlatform = Guideplatform.taobao;
        UpdatePlatformInfos();
    }

    #endregion

    /// <summary>
    /// Removes the stored key and all record rows, then resets both the string and the list so the
    /// next record click starts a new history.
    /// </summary>
    private void ClearRecord()
    {
        PlayerPrefs.DeleteKey("jdsearchrecord");
        var childCount = searchRecordParent.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                Destroy(searchRecordParent.GetChild(i).gameObject);
            }
        }
        searchStrs = "";
        SearchRecordList = new List<string>();
    }

    /// <summary>
    /// Each filter toggle flips its flag, tints its button (orange when on, white when off),
    /// returns to page 1 and queries again. This handler covers isCoupon.
    /// </summary>
    private void OnisCounponBtnClick()
    {
        if (isCoupon == 0)
        {
            isCoupon = 1;
            isCounponBtn.GetComponent<Image>().color = new Color(240 / 255f, 140 / 255f, 115 / 255f, 1);
        }
        else
        {
            isCoupon = 0;
            isCounponBtn.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1);
        }
        searchOffsetPage = 1;
        GetSearchGoods(searchOffsetPage);
    }
    private void OnisPGBtnClick()
    {
        if (isPG == 0)
        {
            isPG = 1;
            isPGBtn.GetComponent<Image>().color = new Color(240 / 255f, 140 / 255f, 115 / 255f, 1);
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
    /// Uses string states rather than 0/1: "" means off and "g" means on, and the value is passed
    /// as the last JDGoodsQuery argument.
    /// </summary>
    private void OnisJDBtnClick()
    {
        if (isJD == "")
        {

            isJD = "g";
            isJDBtn.GetComponent<Image>().color = new Color(240 / 255f, 140 / 255f, 115 / 255f, 1);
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
    /// Flips istmall, which is passed to the taobao query.
    /// </summary>
    private void OnisTmallBtnClick()
    {
        if (!istmall)
        {
            istmall = true;
            isTbTmallBtn.GetComponent<Image>().color = new Color(240 / 255f, 140 / 255f, 115 / 255f, 1);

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
    /// Flips isjuhuasuan, returns to page 1 and queries again.
    /// </summary>
    private void OnisJuhuasuanBtnClick()
    {
        if (isjuhuasuan == 0)
        {
            isjuhuasuan = 1;
            isTbJuhuasuanBtn.GetComponent<Image>().color = new Color(240 / 255f, 140 / 255f, 115 / 255f, 1);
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
    /// Flips istbcounpon, which is the coupon argument of the taobao query, and tints the button
    /// used for it.
    /// </summary>
    private void OnisTaoqianggouBtnClick()
    {
        if (!istbcounpon)
        {
            istbcounpon = true;
            isTbTaoqianggouBtn.GetComponent<Image>().color = new Color(240 / 255f, 140 / 255f, 115 / 255f, 1);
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
    /// Builds rows from the end of the list backwards, so the most recent entry appears first. For
    /// example, stored "a#b#c" shows c, b, a. The grid is anchored at its upper left so new rows
    /// fill from the top.
    /// </summary>
    private void AddSearchRecordItem(List<string> data)
    {
        searchRecordParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        searchRecordParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        var childCount = searchRecordParent.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                Destroy(searchRecordParent.GetChild(i).gameObject);
            }
        }

        for (int index = data.Count - 1; index > -1; index--)
        {
            GameObject item = Instantiate(recordItem, searchRecordParent);
            item.name = recordItem.name + index;
            UpdateRecordItem(item, index, data);
        }
    }

    /// <summary>
    /// Each button searches with its own entry; the captured i indexes into the list passed at
    /// build time.
    /// </summary>
    private void UpdateRecordItem(GameObject item, int i, List<string> data)
    {
        item.transform.Find("Text").GetComponent<Text>().text = data[i].ToString();
        item.transform.GetComponent<Button>().onClick.AddListener(() => { OnSearchRecordClick(data[i]); });
        item.SetActive(true);
    }

    /// <summary>
    /// Moves the chosen term to the end of the history and rewrites PlayerPrefs. For example, with
    /// [a,b,c] and a click on "a", the list becomes [b,c] and the stored string becomes "b#c#a". If
    /// the term was the only entry, the stored string is just that term. An empty term shows a tip
    /// panel and stores nothing.
    /// </summary>
    public void OnSearchRecordClick(string data)
    {
        if (data == "")
        {
            PanelMgr.instance.OpenPanel<ShowTips>("", new object[] { "搜索商品不能为空！" });
            return;
        }
        searchOffsetPage = 1;
        searchStr = data;
        // Setting the text raises onValueChange, which also sends a suggestion request for the
        // term.
        SearchInput.text = data;
        SearchRecordList.Remove(searchStr);
        if (SearchRecordList.Count < 1)
        {
            searchStrs = searchStr;
        }
        else
        {
            // Joins the remaining entries with '#', then appends the clicked term last.
            searchStrs = SearchRecordList[0];
            for (int i = 1; i < SearchRecordList.Count; i++)
            {
                searchStrs = searchStrs + '#' + SearchRecordList[i];
            }
            searchStrs = searchStrs + '#' + searchStr;
        }

        PlayerPrefs.SetString("jdsearchrecord", searchStrs);


        SHLiveMainManager.instance.searchtipInfo = searchStr;

       PanelMgr.instance.OpenPanel<GoodSearchReturnManager>("");

    }

    /// <summary>
    /// Before closing, clears the shared goods list and restores the main panel's state: platform
    /// jingdong, top tab 0, recommend offset 1 and count 0, followed by a fresh recommend request
    /// for page 1.
    /// </summary>
    private void OnBackBtnClick()
    {
       

        if (SDKManager._instance.jDGoodsInfos.Count > 0)
        {
            SDKManager._instance.jDGoodsInfos.Clear();
        }
        searchOffsetPage = 1;
        SDKManager._instance.guidePlatform = Guideplatform.jingdong;
        SHLiveMainManager.instance.topIndex = 0;
        SHLiveMainManager.instance.Recommendoffset = 1;
        SHLiveMainManager.instance.goodstjCount = 0;
        SHLiveMainManager.instance.UpdateRecommedTitle(0);
        SHLiveMainManager.instance.GetRecommendGoods(1);
        Close();
    }
    public override void OnClosed()
    {
        base.OnClosed();
    }

    /// <summary>
    /// Scroll callback: a y position below -0.01 means the view was pulled past its bottom edge.
    /// The load runs only while isRecommendGoods is true, and clearing the flag stops repeats until
    /// the next batch arrives. The page number is read as is, not advanced here.
    /// </summary>
    private void CheckScrollPos(Vector2 pos)
    {
        if (pos.y < -0.01 && isRecommendGoods)
        {
            GetSearchGoods(searchOffsetPage);
            isRecommendGoods = false;
        }
    }
    /// <summary>
    /// Does not query directly. It stores the input as searchtipInfo and opens
    /// GoodSearchReturnManager, and an empty input shows a tip instead.
    /// </summary>
    public void OnSearchBtnClick()
    {
        if (SearchInput.text == "")
        {
            PanelMgr.instance.OpenPanel<ShowTips>("", new object[] { "搜索商品不能为空！" });
            return;
        }
        Debug.Log("我要开始搜索啦");
        //设置搜索结果的title

        SHLiveMainManager.instance.searchtipInfo = SearchInput.text;
        PanelMgr.instance.OpenPanel<GoodSearchReturnManager>("");
        Umeng.Analytics.Event("shhw_search_search");
    }


    /// <summary>
    /// Dispatches the query to the active platform's API with a page size of 15. The JD and PDD
    /// branches take the start page, and so does the Taobao branch.
    /// </summary>
    public void GetSearchGoods(int start)
    {
        // Marks the SDK request type as search before dispatch, whichever platform is active.
        SDKManager._instance.jdgetType = JDGetType.search;
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                // The jingdong query takes the sort pair from UpdateArrayStatus and the three
                // filter fields as they stand.
                SDKManager._instance.JDGoodsQuery(searchStr, start, 15, sort, sortName, isCoupon, isPG, isJD);
                break;
            case Guideplatform.pinduoduo:
      
               
                    // The pinduoduo query takes a bool, so isCoupon 1 maps to true and any other
                    // value maps to false.
                    if (isCoupon == 1)
                    {
                        ispddcoupen = true;
                    }
                    else
                    {
                        ispddcoupen = false;
                    }
                string id = "PDD_PID_PLACEHOLDER";
                // The id string passed to the pinduoduo query depends on whether WSManager reports
                // a local server; the user's UID is passed with it.
                if (WSManager.instance.isLocalServer)
                {
                    id = "PDD_LOCAL_PID_PLACEHOLDER";
                }
                else
                {
                    id = "PDD_PID_PLACEHOLDER";
                }
                    SDKManager._instance.PinDuoDuoGoodsQuery(searchStr, start, 15, PDDsort, ispddcoupen, PlayerData.Instance.UID, id);
              
                break;
            case Guideplatform.taobao:
                // The taobao query passes tbsort, the istbcounpon flag, a fixed numeric argument,
                // the page, a size of 15 and istmall.
                SDKManager._instance.TaoBaoOptimusMaterial(searchStr, tbsort , istbcounpon, 110868800012L, start, 15, istmall);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Taobao result overload. It clears the grid, and only for a non-empty batch adds cards and
    /// scrolls back to the top (a normalized position of 1 is the top). An empty batch leaves the
    /// grid empty and isRecommendGoods unchanged.
    /// </summary>
    public void AddRecommendGoodsItem(List<TBGoodsDetail> data)
    {
        RecommendParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        RecommendParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        var childCount = RecommendParent.childCount;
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
    /// Builds one card per entry and then sets isRecommendGoods, which enables the next overscroll
    /// load in CheckScrollPos.
    /// </summary>
    public void AddRecommendSingleItem(List<TBGoodsDetail> data)
    {
        if (data.Count < 1)
        {
            return;
        }
        for (int index = 0; index < data.Count; index++)
        {
            GameObject item = Instantiate(GoodsItem, RecommendParent);
            item.name = GoodsItem.name + index;
            UpdateGoodsItem(item, index, data[index]);
        }
        isRecommendGoods = true;
    }

    /// <summary>
    /// Fills a card from a taobao item. shopType 0 selects one shop label and any other value
    /// selects the other. Sales above 100000 are shown divided by 10000 with the 万 suffix, so
    /// 250000 shows 25万, while 100000 itself is shown in full.
    /// </summary>
    private void UpdateGoodsItem(GameObject item, int i, TBGoodsDetail data)
    {
        SDKManager._instance.SetHeadImg(data.mainPic, item.transform.Find("GoodImg").GetComponent<Image>());
        item.transform.Find("Name").GetComponent<Text>().text = data.title;
        Global.OnTextChange(item.transform.Find("Name").GetComponent<Text>());
        item.transform.Find("shopName").GetComponent<Text>().text = data.shopName;
        if(data.shopType == 0)
        {
            item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "淘宝";
        }
        else
        {
            item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "天猫";

        }
        if(data.monthSales > 100000)
        {
            item.transform.Find("Count").GetComponent<Text>().text = "已售" + (data.monthSales / 10000).ToString() + "万";

        }
        else
        {
            item.transform.Find("Count").GetComponent<Text>().text = "已售" + data.monthSales;

        }
       //新增佣金计算公式
        item.transform.Find("Commission/Text").GetComponent<Text>().text = "赚：" +(( data.originalPrice-data.couponPrice)*((double)data.commissionRate / 100) * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00");
        // A couponPrice of 0 hides the coupon badge and drops the "after coupon" suffix from the
        // price.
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
        // The strike line under the original price is 16 units per character of the price text and
        // 2 high. For example, price 29.9 gives "29.9", which is 4 characters and a width of 64.
        item.transform.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(16 * data.originalPrice.ToString().Length, 2);
        item.transform.GetComponent<Button>().onClick.AddListener(() => { OnGoodsToBuyClick(data); });
    }
    /// <summary>
    /// Switches the shared platform to taobao and stores the item on SDKManager before opening the
    /// detail panel, which reads from there.
    /// </summary>
    private void OnGoodsToBuyClick(TBGoodsDetail data)
    {

        SDKManager._instance.guidePlatform = Guideplatform.taobao;
        SDKManager._instance.tBGoodsDetail=data;
        PanelMgr.instance.OpenPanel<JDGoodDetailManager>("");
        Umeng.Analytics.Event("shhw_search_clickgood");
    }





    //--------------京东
    public void AddRecommendGoodsItem(List<JFGoodsInfo> data)
    {
        RecommendParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        RecommendParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        var childCount = RecommendParent.childCount;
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

    public void AddRecommendSingleItem(List<JFGoodsInfo> data)
    {
        if (data.Count < 1)
        {
            return;
        }
        for (int index = 0; index < data.Count; index++)
        {
            GameObject item = Instantiate(GoodsItem, RecommendParent);
            item.name = GoodsItem.name + index;
            UpdateGoodsItem(item, index, data[index]);
        }
        isRecommendGoods = true;
    }

    /// <summary>
    /// Fills a card from a jingdong item. The commission is couponCommission × CommissionSelf. An
    /// empty couponLink marks the item as having no coupon, so the badge is hidden.
    /// </summary>
    private void UpdateGoodsItem(GameObject item, int i, JFGoodsInfo data)
    {
        SDKManager._instance.SetHeadImg(data.imageUrl, item.transform.Find("GoodImg").GetComponent<Image>());
        item.transform.Find("Name").GetComponent<Text>().text = data.skuName;
        Global.OnTextChange(item.transform.Find("Name").GetComponent<Text>());
        item.transform.Find("shopName").GetComponent<Text>().text = data.shopName;
        item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "京东";
        item.transform.Find("Count").GetComponent<Text>().text = "已售" + data.inOrderCount30Days;
        item.transform.Find("Commission/Text").GetComponent<Text>().text = "赚：" + (data.couponCommission * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00");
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
        item.transform.Find("Price").GetComponent<Text>().text = "¥" + data.price;
        // Uses the same strike-line width rule as the taobao card: 16 units per character of the
        // price text.
        item.transform.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(16 * data.price.ToString().Length, 2);
        item.transform.GetComponent<Button>().onClick.AddListener(() => { OnGoodsToBuyClick(data); });
    }
    /// <summary>
    /// The detail panel reads the item from PlayerData.Instance.JFgoodDetailInfo; the last
    /// assignment stores the tapped item itself.
    /// </summary>
    private void OnGoodsToBuyClick(JFGoodsInfo data)
    {

        PlayerData.Instance.JFgoodDetailInfo = new JFGoodsInfo();
        PlayerData.Instance.JFgoodDetailInfo = data;
        PanelMgr.instance.OpenPanel<JDGoodDetailManager>(""); 
        Umeng.Analytics.Event("shhw_search_clickgood");
    }

    //-------------拼多多
    public void AddRecommendGoodsItem(List<PDDGoodsInfo> data)
    {
        RecommendParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        RecommendParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        var childCount = RecommendParent.childCount;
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

    public void AddRecommendSingleItem(List<PDDGoodsInfo> data)
    {
        if (data.Count < 1)
        {
            return;
        }
        for (int index = 0; index < data.Count; index++)
        {
            GameObject item = Instantiate(GoodsItem, RecommendParent);
            item.name = GoodsItem.name + index;
            UpdateGoodsItem(item, index, data[index]);
        }
        isRecommendGoods = true;
    }

    /// <summary>
    /// Pinduoduo amounts are integers divided by 100 for display. For example, min_group_price 2990
    /// and coupon_discount 500 show ¥29.9, "24.9 券后" and a 5 coupon.
    /// </summary>
    private void UpdateGoodsItem(GameObject item, int i, PDDGoodsInfo data)
    {
        SDKManager._instance.SetHeadImg(data.goods_image_url, item.transform.Find("GoodImg").GetComponent<Image>());
        item.transform.Find("Name").GetComponent<Text>().text = data.goods_name;
        Global.OnTextChange(item.transform.Find("Name").GetComponent<Text>());
        item.transform.Find("shopName").GetComponent<Text>().text = data.mall_name;
        item.transform.Find("shopIcon/Text").GetComponent<Text>().text = "拼多多";
        item.transform.Find("Count").GetComponent<Text>().text = "已售" + data.sales_tip;
        // Commission is (price - coupon)/100 × promotion_rate/1000 × CommissionSelf, since the
        // ×100/100 cancels. For example, 24.9 × 200/1000 × 0.5 = 2.49.
        item.transform.Find("Commission/Text").GetComponent<Text>().text = "赚：" + ((data.min_group_price - data.coupon_discount) / 100f * (data.promotion_rate / 1000f * 100f / 100f) * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00");
        if(data.coupon_discount == 0)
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
        item.transform.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(16 * (data.min_group_price / 100f).ToString().Length, 2);
        item.transform.GetComponent<Button>().onClick.AddListener(() => { OnGoodsToDetailsClick(data); });
    }
    /// <summary>
    /// Stores the item on SDKManager for the detail panel; the platform field is left as it is.
    /// </summary>
    private void OnGoodsToDetailsClick(PDDGoodsInfo data)
    {
        SDKManager._instance.pddgoodInfo = data;
        PanelMgr.instance.OpenPanel<JDGoodDetailManager>("");
    }

   

    #region NewOption

    /// <summary>
    /// Already compres stays compres; any other mode becomes comprex. Both map to the same
    /// comprehensive sort in UpdateArrayStatus.
    /// </summary>
    private void OnComprehBtnClick()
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
    /// The first click on a new column selects descending ("x"), and repeated clicks alternate
    /// between the two directions. The other columns follow the same pattern.
    /// </summary>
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

        searchOffsetPage = 1;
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
        searchOffsetPage = 1;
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
        searchOffsetPage = 1;
        UpdateArrayStatus();
    }

    /// <summary>
    /// Translates arrayType into the active platform's sort parameters, updates the column
    /// highlight, then queries from searchOffsetPage, which the callers set to 1. For example,
    /// price descending gives sortName "price" and sort "desc" for jingdong, PDDsort 4 for
    /// pinduoduo, and "price_des" for taobao. Both comprehensive states show the down arrow.
    /// </summary>
    private void UpdateArrayStatus()
    {
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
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
                    default:
                        break;
                }
                break;
            case Guideplatform.pinduoduo:
                // Pinduoduo uses numeric codes: 0 for comprehensive, then commission, price and
                // sales, each as an ascending/descending pair from 1 to 6.
                switch (arrayType)
                {
                    case JDCommodityArrangement.compres:
                        SetSelectColor("Comprehensive", "x");
                        PDDsort = 0;
                        break;
                    case JDCommodityArrangement.comprex:
                        SetSelectColor("Comprehensive", "x");
                        PDDsort = 0;
                        break;
                    case JDCommodityArrangement.commiss:
                        //佣金比例升序
                        SetSelectColor("Commission", "s");
                        PDDsort = 1;
                        break;
                    case JDCommodityArrangement.commisx:
                        //佣金比例降序
                        SetSelectColor("Commission", "x");
                        PDDsort = 2;
                        break;
                    case JDCommodityArrangement.prices:
                        SetSelectColor("Price", "s");
                        PDDsort = 3;
                        break;
                    case JDCommodityArrangement.pricex:
                        SetSelectColor("Price", "x");
                        PDDsort = 4;
                        break;
                    case JDCommodityArrangement.saless:
                        SetSelectColor("Sales", "s");
                        PDDsort = 5;
                        break;
                    case JDCommodityArrangement.salesx:
                        SetSelectColor("Sales", "x");
                        PDDsort = 6;
                        break;
                    default:
                        break;
                }
                break;
            case Guideplatform.taobao:
                // Taobao also writes sortName, but only tbsort is passed to its query in
                // GetSearchGoods.
                switch (arrayType)
                {
                    case JDCommodityArrangement.compres:
                        SetSelectColor("Comprehensive", "x");
                        sortName = "";
                        tbsort = "";
                        break;
                    case JDCommodityArrangement.comprex:
                        SetSelectColor("Comprehensive", "x");
                        sortName = "";
                        tbsort = "";
                        break;
                    case JDCommodityArrangement.commiss:
                        SetSelectColor("Commission", "s");
                        sortName = "commissionShare";
                        tbsort = "tk_rate_asc";
                        break;
                    case JDCommodityArrangement.commisx:
                        SetSelectColor("Commission", "x");
                        sortName = "commissionShare";
                        tbsort = "tk_rate_des";
                        break;
                    case JDCommodityArrangement.prices:
                        SetSelectColor("Price", "s");
                        sortName = "price";
                        tbsort = "price_asc";
                        break;
                    case JDCommodityArrangement.pricex:
                        SetSelectColor("Price", "x");
                        sortName = "price";
                        tbsort = "price_des";
                        break;
                    case JDCommodityArrangement.saless:
                        SetSelectColor("Sales", "s");
                        sortName = "inOrderCount30Days";
                        tbsort = "total_sales_asc";
                        break;
                    case JDCommodityArrangement.salesx:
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

        GetSearchGoods(searchOffsetPage);
    }

    /// <summary>
    /// Every child of arrayTran must have a Text and "xia" and "shang" image children, or the
    /// lookups throw. The child named title turns red; fx "x" reddens the down arrow and any other
    /// value reddens the up arrow. Every other child is reset to grey text and grey arrows, so only
    /// one column is highlighted.
    /// </summary>
    private void SetSelectColor(string title, string fx)
    {
        for (int i = 0; i < arrayTran.childCount; i++)
        {
            if (arrayTran.GetChild(i).name == title)
            {
                arrayTran.GetChild(i).GetComponent<Text>().color = new Color(233 / 255f, 48 / 255f, 0, 1);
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
                arrayTran.GetChild(i).GetComponent<Text>().color = new Color(50 / 255f, 50 / 255f, 50 / 255f, 1);
                arrayTran.GetChild(i).Find("xia").GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/ssxiajiantougery", typeof(Sprite)) as Sprite;
                arrayTran.GetChild(i).Find("shang").GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/ssshangjiantougery", typeof(Sprite)) as Sprite;
            }
        }
    }

    #endregion
}
