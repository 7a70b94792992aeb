/*
 * Runs a shopping-guide panel in which a recommended-goods list and a rotating banner carousel are
 * fed by server replies. OnShowing looks up the child UI objects and wires the buttons, and Start
 * then subscribes to the websocket and sends a grade-rights request. The grade reply stores the
 * user's grade in PlayerData and starts two more requests: a goods query through SDKManager and a
 * carousel query. The carousel reply fills PlayerData.Instance.ShopWheelUIlist and starts a timer
 * that swaps two RawImages. Goods come back through AddRecommendGoodsItem or
 * AddRecommendSingleItem, and scrolling near the bottom asks for more, gated by isRecommendGoods.
 */
using HotFixFramework;
using BestHTTP.WebSocket;
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static SDKManager;
/// <summary>
/// Panel opened by type through PanelMgr; it takes its skin prefab and layer from Init.
/// </summary>
public class GoodGruideManager : PanelBase
{
    /// <summary>
    /// Assigned in Start, so it points at the panel whose Start ran most recently.
    /// </summary>
    public static GoodGruideManager instance;
    /// <summary>
    /// Start value passed to GetRecommendGoods; Start and both search entry points set it back to
    /// 1, and no code in this class increases it.
    /// </summary>
    public int Recommendoffset;
    private Transform parent;
    private Transform RecommendParent;
    private RectTransform RecommendRect;
    private ScrollRect GuideViewRect;
    private GameObject GoodsItem;
    /// <summary>
    /// Set to true once a non-empty batch of items is added, and cleared when CheckScrollPos sends
    /// a request, so each loaded batch can trigger at most one further query.
    /// </summary>
    public bool isRecommendGoods = false;
    /// <summary>
    /// Used by OnTextChange in place of ordinary spaces.
    /// </summary>
    private static readonly string no_breaking_space = "\u00A0";

    /// <summary>
    /// Chosen by platform in OnWheelMainImgClick and passed to JDPromotionCodeReq.
    /// </summary>
    private const long IosUnionId = 0L;
    private const long AndroidUnionId = 0L;

    public string materrialID;
    public string couponUrl;
    public int uid;

    //===========================Top==============
    private Button SearchBtn;
    //===========================menu=============
    private Transform MenuParent;
    private Button HomeBtn;
    private Button BackHomeBtn;
    private Button GoodsBtn;
    private Button GoodsOrdersBtn;
    //===========================
    private Transform RotaryTran;
    /// <summary>
    /// mainImg is the banner image at the visible centre and otherImg is the one waiting off
    /// screen; ScrollRotary swaps these roles after each move, using tempImg only during the swap.
    /// </summary>
    private GameObject rotaryItem;
    private RawImage Rotary_1;
    private RawImage Rotary_2;
    private RawImage mainImg;
    private RawImage otherImg;
    private RawImage tempImg;
    private Transform RotaryTipsTran;
    /// <summary>
    /// Index into PlayerData.Instance.ShopWheelUIlist for the banner now shown.
    /// </summary>
    private int currentIndex = 0;

    /// <summary>
    /// Running total of goods items received, used to size the scroll content; only Start sets it
    /// back to zero.
    /// </summary>
    public int goodstjCount;
    public enum JDModuleType
    {
        jiukuaijiu,
        pingou,
        miaosha
    }

    public JDModuleType jdmodule;

    private Button JiuKuaiBtn;
    private Button PingouBtn;

    private Transform SearchTipsTran;
    private Text SearchTipsText;
    private Button CloseSearchTipBtn;
    private Button OKSearchTipBtn;

    public SeachType seachtype;
    public string searchtipInfo;
    /// <summary>
    /// Sets the prefab path and layer that the panel system uses to build the skin.
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/goodgruide/GoodGuideTJPanel";
        layer = PanelLayer.Panel;

    }

    /// <summary>
    /// Every Find path here must match the prefab hierarchy: a missing child makes Find return
    /// null, and the GetComponent call that follows then throws.
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skinTrans = skin.transform;
        //==============================Top==========================//
        SearchBtn = skinTrans.Find("Top/Search").GetComponent<Button>();
        SearchBtn.onClick.AddListener(OnSearchBtnClick);
        BackHomeBtn = skinTrans.Find("Top/BackButton").GetComponent<Button>();
        BackHomeBtn.onClick.AddListener(OnBackToHomeClick);

        parent = skinTrans.Find("Scroll ViewMain/Viewport/Content");
        RecommendParent = parent.Find("Scroll View/Viewport/Content");
        GuideViewRect = skinTrans.Find("Scroll ViewMain/").GetComponent<ScrollRect>();
        // Every scroll movement of the main view reaches CheckScrollPos, which handles paging.
        GuideViewRect.onValueChanged.AddListener(CheckScrollPos);
        RecommendRect = parent.Find("Scroll View").GetComponent<RectTransform>();
        // Loaded once and cloned for each recommended good in AddRecommendSingleItem.
        GoodsItem = Resources.Load("Prefabs/goodgruide/GoodItem", typeof(GameObject)) as GameObject;
        //===============================menu============================//
        MenuParent = skinTrans.Find("MenuControlObject/MenuBottomObject");
        HomeBtn = MenuParent.Find("HomeButton").GetComponent<Button>();
        GoodsBtn = MenuParent.Find("SHButton").GetComponent<Button>();
        GoodsBtn.onClick.AddListener(OnGoodsMainClick);
        GoodsOrdersBtn = MenuParent.Find("MYButton").GetComponent<Button>();
        GoodsOrdersBtn.onClick.AddListener(OnGoodsOrdersClick);
        //轮播表
        RotaryTran = parent.Find("Rotary/Scroll View/Viewport/Content");
        Rotary_1 = RotaryTran.Find("R_1").GetComponent<RawImage>();
        Rotary_2 = RotaryTran.Find("R_2").GetComponent<RawImage>();
        RotaryTipsTran = parent.Find("Rotary/Tips");


        JiuKuaiBtn = parent.Find("SeUI/jiukuaijiu").GetComponent<Button>();
        JiuKuaiBtn.onClick.AddListener(OnjiukuaiBtnClick);
        PingouBtn = parent.Find("SeUI/pingou").GetComponent<Button>();
        PingouBtn.onClick.AddListener(OnPingouClick);

        SearchTipsTran=skinTrans.Find("SearchTipPanel");
        SearchTipsText = SearchTipsTran.Find("Image/SeachInfos").GetComponent<Text>();
        CloseSearchTipBtn = SearchTipsTran.Find("Image/CloseButton").GetComponent<Button>();
        CloseSearchTipBtn.onClick.AddListener(OnCloseSearchTipClick);
        OKSearchTipBtn = SearchTipsTran.Find("Image/OKButton").GetComponent<Button>();
        OKSearchTipBtn.onClick.AddListener(OnOKSearchTipClick);
    }

    // Start is called before the first frame update
    private void Start()
    {
        instance = this;
        // Matched by the removal in OnClosed; until then, every websocket message passes through
        // OnServerMessage.
        WSManager.instance.webSocket.OnMessage+= OnServerMessage;
        goodstjCount = 0;
        Global.goodmenutype= GoodMenuType.home;
        jdmodule= JDModuleType.jiukuaijiu;
        SDKManager._instance.SetCancesScrosHeight(GuideViewRect.transform, 200, 0);
        UpdateBottomMenuStatic();
       
        // Only the grade request is sent here, because the goods and carousel requests are sent
        // from its reply; item commission text needs userGradeInfo.CommissionSelf to be set first.
        GetGradeInfo();
        Recommendoffset = 1;
        isRecommendGoods = false;
        currentIndex = 0;

 
       // R_1 starts as the centred image and R_2 as the off-screen one.
       mainImg = Rotary_1;
       otherImg = Rotary_2;
        Umeng.Analytics.Event("shhw_enter");
        SetSeachTipsInfo();
    }
    /// <summary>
    /// 设置搜索字符
    /// </summary>
    private void SetSeachTipsInfo()
    {
        // Fills the prompt from the clipboard; an empty clipboard leaves the prompt hidden.
        SearchTipsText.text = GUIUtility.systemCopyBuffer;
        Global.OnTextChange(SearchTipsText);
        if (SearchTipsText.text == "")
        {
            return;
        }
        List<string> arr = new List<string>();
        // Split always returns at least one element, so arr[0] exists, and it holds the text
        // before the first newline.
        arr = SearchTipsText.text.Split('\n').ToList<string>();
        // The tip is stored on SHLiveMainManager.instance, not on this panel's own searchtipInfo
        // field.
        SHLiveMainManager.instance.searchtipInfo = arr[0];
        SearchTipsTran.gameObject.SetActive(true);

    }

    /// <summary>
    /// Clearing the clipboard keeps the same text from bringing the prompt back the next time Start
    /// runs.
    /// </summary>
    private void OnCloseSearchTipClick()
    {
        SearchTipsTran.gameObject.SetActive(false);
        GUIUtility.systemCopyBuffer = "";
    }

    /// <summary>
    /// Marks the search as coming from the clipboard prompt, drops any cached goods and their item
    /// objects, and resets paging before the search panel opens.
    /// </summary>
    private void OnOKSearchTipClick()
    {
        SHLiveMainManager.instance.seachtype = SeachType.tips;
       
        GUIUtility.systemCopyBuffer = "";
        SearchTipsTran.gameObject.SetActive(false);
        if (SDKManager._instance.jFGoodsInfos.Count > 0)
        {
            SDKManager._instance.jFGoodsInfos.Clear();
            int count = RecommendParent.childCount;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {

                    // Destroy is deferred to the end of the frame, so childCount and GetChild(i)
                    // stay stable while this loop runs.
                    Destroy(RecommendParent.GetChild(i).gameObject);
                }
            }
        }
        Recommendoffset = 1;
        PanelMgr.instance.OpenPanel<GoodSearchManager>("");
    }
    private void GetGradeInfo()
    {
        GetGradeRightsInfo getGradeInfo = new GetGradeRightsInfo();
        WSManager.instance.Send(JsonMapper.ToJson(getGradeInfo));
    }

    /// <summary>
    /// Global.jfgettype is set before OpenPanel so the value is already in place when
    /// JDModuleManager opens.
    /// </summary>
    private void OnjiukuaiBtnClick()
    {
        Global.jfgettype = JFGetType.nine;
        PanelMgr.instance.OpenPanel<JDModuleManager>("");

        Umeng.Analytics.Event("shhw_jiukuaijiu");
    }

    private void OnPingouClick()
    {
        Global.jfgettype = JFGetType.pingou;
        PanelMgr.instance.OpenPanel<JDModuleManager>("");

        Umeng.Analytics.Event("shhw_pingou");
    }
    /// <summary>
    /// Handles replies by their "Whom" value; a reply whose Result is false, or whose Whom matches
    /// neither case, is ignored.
    /// </summary>
    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData jsonData = JsonMapper.ToObject(msg);
        if (jsonData!=null && (bool)jsonData["Result"])
        {
            if (jsonData["Whom"].ToString()== "GetGradeRightsInfo")
            {
                UserGradeInfo userGradeInfo = new UserGradeInfo();
                userGradeInfo.Grade =(int)jsonData["Grade"];
                userGradeInfo.Title = jsonData["Title"].ToString();
                userGradeInfo.Integral = (int)jsonData["Integral"];
                userGradeInfo.NextTitle = jsonData["NextTitle"].ToString();
                userGradeInfo.NextIntegral = (int)jsonData["NextIntegral"];
                userGradeInfo.CommissionSelf = float.Parse(jsonData["CommissionSelf"].ToString());
                userGradeInfo.NextCommissionSelf = float.Parse(jsonData["NextCommissionSelf"].ToString());
                PlayerData.Instance.userGradeInfo = userGradeInfo;
                // The grade reply starts both follow-up requests, so they run only after a
                // successful grade reply.
                GetRecommendGoods(Recommendoffset);
                GetShopWheelInfos();
            }else if (jsonData["Whom"].ToString() == "GetShoppingWindowInfoToClient")
            {
                JsonData data = jsonData["Infos"];
                // The list is replaced before the reply is checked; an empty Infos array returns
                // here with an empty list and leaves the carousel as it was.
                PlayerData.Instance.ShopWheelUIlist = new List<UIInfoToClient>();
                if (data.IsArray)
                {
                    if (data.Count < 1)
                    {
                        return;
                    }
                    for (int i = 0; i < data.Count; i++)
                    {
                        UIInfoToClient ConfigInfoAllItemData = ResolveMsgTools.Instance.ResovleUIInfoConfig(data[i]);

                        PlayerData.Instance.ShopWheelUIlist.Add(ConfigInfoAllItemData);
                    }
                }
                currentIndex = 0;
                // Shows the first picture straight away, then UpdateRotatyShowInfo loads the
                // cached copies for index 0 and the next slide.
                SDKManager._instance.SetHeadImg(PlayerData.Instance.ShopWheelUIlist[0].PictureUrl, mainImg);
                UpdateRotatyShowInfo(currentIndex);
                // The dots and the timer are used only when there are at least two slides; with
                // one slide the dots stay hidden and the banner never moves.
                if (PlayerData.Instance.ShopWheelUIlist.Count>1)
                {
                    RotaryTipsTran.gameObject.SetActive(true);
                    UpdateRotaryTops(currentIndex);
                    StartCoroutine(RotatyTimer());
                }
                else
                {
                    RotaryTipsTran.gameObject.SetActive(false);
                }

            }
        }
    }

    private void GetShopWheelInfos()
    {
        GetShoppingWindowInfoToClient getShopWheel = new GetShoppingWindowInfoToClient();
        WSManager.instance.Send(JsonMapper.ToJson(getShopWheel));
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void OnBackToHomeClick()
    {
        Close();
    }

    /// <summary>
    /// Removes the websocket handler so a closed panel stops reacting to server messages.
    /// </summary>
    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    /// <summary>
    /// 搜索按钮点击
    /// </summary>
    private void OnSearchBtnClick()
    {
        if (SDKManager._instance.jFGoodsInfos.Count > 0)
        {
            SDKManager._instance.jFGoodsInfos.Clear();
            int count = RecommendParent.childCount;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {

                    Destroy(RecommendParent.GetChild(i).gameObject);
                }
            }
        }
        Recommendoffset = 1;
        SHLiveMainManager.instance.seachtype = SeachType.search;
        PanelMgr.instance.OpenPanel<GoodSearchManager>("");
    }

    /// <summary>
    /// Forwards start as the second argument of JFGoodsQuery; the results come back through
    /// AddRecommendGoodsItem or AddRecommendSingleItem.
    /// </summary>
    public void GetRecommendGoods(int start)
    {
        SDKManager._instance.JFGoodsQuery(22, start,"","");
    }

    bool isCanClick = true;
    /// <summary>
    /// pos.y is the normalized vertical position, with 1 at the top and 0 at the bottom. For
    /// example, 0.15 is inside the last fifth of the scroll range and sends a query if a batch has
    /// just been loaded.
    /// </summary>
    private void CheckScrollPos(Vector2 pos)
    {
        if (pos.y < 0.2 && isRecommendGoods)
        {
            GetRecommendGoods(Recommendoffset);
            isRecommendGoods = false;
        }
    }

    /// <summary>
    /// Replaces the list rather than adding to it. The upper-left start corner and the (0,1) pivot
    /// make rows grow downward from the top edge, old items are removed, and the view then jumps
    /// back to the top.
    /// </summary>
    public void AddRecommendGoodsItem(List<JFGoodsInfo> data)
    {
        RecommendParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        RecommendParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        int count = RecommendParent.childCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {

                Destroy(RecommendParent.GetChild(i).gameObject);
            }
        }

        AddRecommendSingleItem(data);

        //每次添加时都刷新
        GuideViewRect.verticalNormalizedPosition = 1;
    }

    public void AddRecommendSingleItem(List<JFGoodsInfo> data)
    {
        // Worked sizes, with goodstjCount at 10: content height 1000+390*11=5290, list height
        // 3900, list y -(1950+865)=-2815. Because 390*n is always even, the division by 2 never
        // rounds.
        goodstjCount += data.Count;
        parent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1000 + 390 * (goodstjCount+1));
        RecommendRect.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 390 * goodstjCount);
        RecommendRect.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(390*goodstjCount/2+865));
        RecommendParent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 390 * goodstjCount);
        // Even an empty batch changes the sizes first, but it returns without setting
        // isRecommendGoods, so scrolling sends no further query.
        if (data.Count<1)
        {
            return;
        }
        for (int i = 0; i < data.Count; i++)
        {
            GameObject ga = GameObject.Instantiate(GoodsItem, RecommendParent);
            // Names use the index within this batch, so the same names come up again in later
            // batches.
            ga.name = GoodsItem.name + i;
            UpdateGoodsItem(ga, i, data[i]);
        }
        isRecommendGoods = true;

    }

    /// <summary>
    /// Fills one cloned item from a JFGoodsInfo. It reads PlayerData.Instance.userGradeInfo, which
    /// the grade reply sets.
    /// </summary>
    private void UpdateGoodsItem(GameObject item, int i, JFGoodsInfo data)
    {
        SDKManager._instance.SetHeadImg(data.imageUrl, item.transform.Find("GoodImg").GetComponent<Image>());
        item.transform.Find("Name").GetComponent<Text>().text = data.skuName;
        Global.OnTextChange(item.transform.Find("Name").GetComponent<Text>());
        item.transform.Find("shopName").GetComponent<Text>().text = data.shopName;
        item.transform.Find("Count").GetComponent<Text>().text ="已售"+data.inOrderCount30Days.ToString();
        // Commission shown is couponCommission times the user's CommissionSelf, with two decimals:
        // 5 * 0.5 shows as 2.50 after the prefix.
        item.transform.Find("Commission/Text").GetComponent<Text>().text = "赚："+(data.couponCommission * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00");
        // An empty couponLink hides the coupon badge and shows the bare price; otherwise the price
        // gets a suffix and the badge shows the discount.
        if (data.couponLink=="")
        {
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = data.lowestCouponPrice.ToString();
            item.transform.Find("Coupon").gameObject.SetActive(false);
        }
        else
        {
            item.transform.Find("PostCouponPrice").GetComponent<Text>().text = data.lowestCouponPrice.ToString()+ "  券后";
            item.transform.Find("Coupon/Text").GetComponent<Text>().text = "券：" + data.discount.ToString();
        }
        
        item.transform.Find("Price").GetComponent<Text>().text = "¥"+data.price.ToString();
        // The line under the price is 16 units wide per character of the price text: a price of
        // 19.9 gives "19.9", which is 4 characters and 64 units wide, and 2 units high.
        item.transform.Find("Price/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(16 * data.price.ToString().Length, 2);
        // The lambda captures this item's own data, so each item opens its own good.
        item.transform.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnGoodsToBuyClick(data);
        });
    }
    /// <summary>
    /// Non-breaking spaces keep the Text from wrapping the line at those spaces.
    /// </summary>
    public void OnTextChange(Text text)
    {
        if (text.text.Contains(" "))
        {
            text.text = text.text.Replace(" ", no_breaking_space);
        }
    }
    /// <summary>
    /// Stores the chosen good in PlayerData, then opens the detail panel.
    /// </summary>
    private void OnGoodsToBuyClick(JFGoodsInfo data)
    {
        PlayerData.Instance.JFgoodDetailInfo=new JFGoodsInfo();
        PlayerData.Instance.JFgoodDetailInfo = data;
        PanelMgr.instance.OpenPanel<JDGoodDetailManager>("");
    }

    /// <summary>
    /// The guard keeps repeated taps from opening the orders panel again while the menu state is
    /// already persen.
    /// </summary>
    private void OnGoodsOrdersClick()
    {
        if (Global.goodmenutype== GoodMenuType.persen)
        {
            return;
        }
        Global.goodmenutype = GoodMenuType.persen;
        PanelMgr.instance.OpenPanel<GoodGruideOrderManager>("");
        Umeng.Analytics.Event("shhw_tuijian_click");
    }


    /// <summary>
    /// Only switches the menu state and icons; it opens no panel.
    /// </summary>
    private void OnGoodsMainClick()
    {
        if (Global.goodmenutype == GoodMenuType.home)
        {
            return;
        }
        Global.goodmenutype = GoodMenuType.home;
        UpdateBottomMenuStatic();
    }

    /// <summary>
    /// Sets each of the three bottom icons for the current menu state, loading the sprites from
    /// Resources on every call; a menu state not covered by a case leaves the icons unchanged.
    /// </summary>
    public void UpdateBottomMenuStatic()
    {
        switch (Global.goodmenutype)
        {
            case GoodMenuType.home:

                HomeBtn.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/hall/hall-2", typeof(Sprite)) as Sprite;
                GoodsBtn.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/guide_tuijian_0", typeof(Sprite)) as Sprite;
                GoodsOrdersBtn.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/guide_order_0", typeof(Sprite)) as Sprite;
                break;
            case GoodMenuType.shsj:
                HomeBtn.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/hall/hall-1", typeof(Sprite)) as Sprite;
                GoodsBtn.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/guide_tuijian_1", typeof(Sprite)) as Sprite;
                GoodsOrdersBtn.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/guide_order_0", typeof(Sprite)) as Sprite;
                break;
            case GoodMenuType.persen:
                HomeBtn.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/hall/hall-1", typeof(Sprite)) as Sprite;
                GoodsBtn.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/guide_tuijian_0", typeof(Sprite)) as Sprite;
                GoodsOrdersBtn.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/goodguide/guide_order_1", typeof(Sprite)) as Sprite;
                break;
        }
    }


    /// <summary>
    /// Counts three one-second waits, then scrolls one step forward and starts the count again; the
    /// loop has no exit, so it runs until Unity stops the coroutine.
    /// </summary>
    private IEnumerator RotatyTimer()
    {
        int rotatyTime = 3;
        while (rotatyTime > 0)
        {
            yield return new WaitForSeconds(1f);
            rotatyTime--;

            if (rotatyTime <= 0)
            {
                rotatyTime = 3;
                ScrollRotary(1);
            }
        }
    }

    /// <summary>
    /// Moves the index with wrap-around. With 3 slides and dir 1: 0 goes to 1 by the first branch,
    /// 1 goes to 2 by the third, and 2 would be 3, so the else branch sets it to 0. With dir -1 at
    /// 0, the index also stays at 0.
    /// </summary>
    private void ScrollRotary(int dir)
    {
        int ImgCount = PlayerData.Instance.ShopWheelUIlist.Count;
        if (currentIndex + dir > 0 && currentIndex + dir < ImgCount - 1)
        {
            currentIndex += dir;
        }
        else if (currentIndex + dir == 0)
        {
            currentIndex += dir;
        }
        else if (currentIndex + dir == ImgCount - 1)
        {
            currentIndex += dir;
        }
        else
        {
            currentIndex = 0;
        }

        // For dir 1, the off-screen image is placed at +1074 and slides to the centre while the
        // centred one slides to -1074; both moves use DOTween and take 0.2 seconds.
        int Xdir = dir == 1 ? -1074 : 1074;
        otherImg.transform.localPosition = new Vector3(-Xdir, otherImg.transform.localPosition.y, 0);
        mainImg.transform.DOLocalMoveX(Xdir, 0.2f);
        // The onComplete runs 0.2 seconds later, after the swap below, so UpdateRotatyShowInfo
        // then treats the newly centred image as mainImg.
        otherImg.transform.DOLocalMoveX(0, 0.2f).onComplete =
        () =>
        {
            UpdateRotatyShowInfo(currentIndex);
        };
        // The dots change at once, while the pictures reload only when the tween completes.
        UpdateRotaryTops(currentIndex);
        tempImg = mainImg;
        mainImg = otherImg;
        otherImg = tempImg;
    }

    /// <summary>
    /// Loads the current slide into mainImg. When there are more than two slides, it also loads the
    /// next one into otherImg, going back to slide 0 after the last. Each file is cached under
    /// persistentDataPath/ConfigPicture using the last URL segment as its name: ".../x/banner.png"
    /// is stored as banner.png.
    /// </summary>
    private void UpdateRotatyShowInfo(int currentID)
    {
        List<string> SpStrlist = new List<string>();
        SpStrlist = PlayerData.Instance.ShopWheelUIlist[currentIndex].PictureUrl.Split('/').ToList<string>();
        string fileName = SpStrlist[SpStrlist.Count - 1];
        string PicturePath = Application.persistentDataPath + "/ConfigPicture";

        SDKManager._instance.DownloadManagerImg(PlayerData.Instance.ShopWheelUIlist[currentIndex].PictureUrl, PicturePath, fileName, mainImg);

        if (PlayerData.Instance.ShopWheelUIlist.Count>2)
        {
            if (currentID < PlayerData.Instance.ShopWheelUIlist.Count - 1)
            {

                List<string> SpStrlist2 = new List<string>();
                SpStrlist2 = PlayerData.Instance.ShopWheelUIlist[currentIndex + 1].PictureUrl.Split('/').ToList<string>();
                string fileName2 = SpStrlist2[SpStrlist2.Count - 1];
                string PicturePath2 = Application.persistentDataPath + "/ConfigPicture";

                SDKManager._instance.DownloadManagerImg(PlayerData.Instance.ShopWheelUIlist[currentIndex + 1].PictureUrl, PicturePath2, fileName2, otherImg);

            }
            else if (currentID == PlayerData.Instance.ShopWheelUIlist.Count - 1)
            {
                List<string> SpStrlist3 = new List<string>();
                SpStrlist3 = PlayerData.Instance.ShopWheelUIlist[0].PictureUrl.Split('/').ToList<string>();
                string fileName3 = SpStrlist3[SpStrlist3.Count - 1];
                string PicturePath3 = Application.persistentDataPath + "/ConfigPicture";

                SDKManager._instance.DownloadManagerImg(PlayerData.Instance.ShopWheelUIlist[0].PictureUrl, PicturePath3, fileName3, otherImg);
            }
        }
        
        // Removing the listener before adding it keeps exactly one click handler on the image,
        // however many times this runs.
        mainImg.transform.GetComponent<Button>().onClick.RemoveListener(OnWheelMainImgClick);
        mainImg.transform.GetComponent<Button>().onClick.AddListener(OnWheelMainImgClick);
    }

    /// <summary>
    /// UIType 1 opens an in-app panel chosen by the exact OpenTarget text, and any other text falls
    /// back to SHTribeManager. UIType 2 treats OpenTarget as an external target. Any other UIType
    /// does nothing.
    /// </summary>
    private void OnWheelMainImgClick()
    {
        string openTarget = PlayerData.Instance.ShopWheelUIlist[currentIndex].OpenTarget;
        string Title= PlayerData.Instance.ShopWheelUIlist[currentIndex].Title;
        if (PlayerData.Instance.ShopWheelUIlist[currentIndex].UIType == 1)
        {
            switch (openTarget)
            {
                case "劳动者的祝福":
                    PanelMgr.instance.OpenPanel<WorkerBlessManager>("");
                    break;
                case "山海部落":
                    PanelMgr.instance.OpenPanel<SHTribeManager>("");
                    break;
                case "公告":
                    PanelMgr.instance.OpenPanel<Notice>("");
                    break;
                case "攻略":
                    PanelMgr.instance.OpenPanel<TalveTroHelper>("");
                    break;
                case "消息":
                    PanelMgr.instance.OpenPanel<Message>("");
                    break;
                case "客服":
                    PanelMgr.instance.OpenPanel<FeedBack>("");
                    break;
                case "钱包":
                    PanelMgr.instance.OpenPanel<Wallet>("");
                    break;
                case "邀请绑定":
                    PanelMgr.instance.OpenPanel<BindingRefCode>("");
                    break;
                case "分享":
                    PanelMgr.instance.OpenPanel<Invite>("");
                    break;
                case "关于山海":
                    PanelMgr.instance.OpenPanel<NewGuideManager>("");
                    break;
                case "签到":
                    PanelMgr.instance.OpenPanel<SignInManager>("");
                    break;
                case "山海生态":
                    PanelMgr.instance.OpenPanel<SHEcosystemManager>("");
                    break;
                case "山海森林":
                    PanelMgr.instance.OpenPanel<SHForstManager>("");
                    break;
                case "会员权益":
                    PanelMgr.instance.OpenPanel<SHJyhManger>("");
                    break;
                case "山海好物":
                    PanelMgr.instance.OpenPanel<GoodGruideManager>("");
                    break;
                case "导购订单":
                    PanelMgr.instance.OpenPanel<MyGoodsOrderManager>("");
                    break;
                case "助力免单":
                    PanelMgr.instance.OpenPanel<FreeGoodsActivity>("");
                    break;
                case "拉新奖励":
                    PanelMgr.instance.OpenPanel<NewPlayerActivitiesManager>("");
                    break;
                case "新人0元购":
                    PanelMgr.instance.OpenPanel<NewFreeActivitiesManager>("");
                    break;
                case "今日必推":
                    // The module type is set before the panel opens, as in the button handlers
                    // above.
                    Global.jfgettype = JFGetType.todaybt;
                    PanelMgr.instance.OpenPanel<JDModuleManager>("");
                    break;
                default:
                    PanelMgr.instance.OpenPanel<SHTribeManager>("");
                    break;
            }
        }
        else if (PlayerData.Instance.ShopWheelUIlist[currentIndex].UIType == 2)
        {
            // Titles with this keyword go through the SDK promotion-code request with the
            // platform's union ID; all other titles open OpenTarget as a URL.
            if (Title.Contains("京东"))
            {
                SDKManager._instance.jdzhuanlianType = JDZhuanLianType.buy;
                long unionID = 0;
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    unionID = IosUnionId;
                }
                else
                {
                    unionID = AndroidUnionId;
                }
              
                SDKManager._instance.JDPromotionCodeReq(openTarget, "", PlayerData.Instance.UID, unionID,"");
            }
            else if (Title.Contains("淘宝"))
            {
                Application.OpenURL(openTarget);
            }
            else if (Title.Contains("拼多多"))
            {
                Application.OpenURL(openTarget);
            }
            else
            {
                Application.OpenURL(openTarget);
            }
        }
    }

    /// <summary>
    /// Requires the Tips object to have at least as many children as there are slides, named "0",
    /// "1" and so on. The child whose name equals the index is scaled to 1.2 and tinted dark, and
    /// every other child is shown at scale 1 in translucent white.
    /// </summary>
    private void UpdateRotaryTops(int curentID)
    {
        for (int i = 0; i < PlayerData.Instance.ShopWheelUIlist.Count; i++)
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
                RotaryTipsTran.GetChild(i).transform.localScale = new Vector3(1, 1, 1);
                RotaryTipsTran.GetChild(i).transform.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.6f);
            }
        }
    }


}
