/*
 * Runs a two-tab panel where the player buys goods from a store or recycles owned goods for the
 * currency shown at the top, talking to the server over the shared WebSocket. Switching tabs
 * clears the list, swaps the tab sprites and sends a config request. OnServerMessage reads the
 * matching reply, refills the PlayerData list and spawns one row per entry from a shared prefab.
 * Tapping a row opens a quantity popup whose plus, minus, close and confirm handlers are shared by
 * both popups and branch on jyhType. OnShowing must bind the UI fields before Start calls
 * UpdatePlayerInfo, and the message handler stays subscribed from Start until OnClosed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using BestHTTP.WebSocket;
using UnityEngine.SceneManagement;

public class SHJyhManger : PanelBase
{

    public enum JYHType
    {
        sc, //商城
        hsz, //回收站
    }
    /// <summary>
    /// Set in Start rather than in Init or OnShowing, so it stays null until Start has run.
    /// </summary>
    public static SHJyhManger instance;

    private Button CloseBtn;
    //按钮
    private Button ShangChengBtn;
    private Button HuiShouZhanBtn;

    /// <summary>
    /// Current tab. It picks which list is requested and which popup the shared close, plus, minus
    /// and confirm handlers act on. It also decides which server config replies are accepted.
    /// </summary>
    private JYHType jyhType;

    private Transform ListParent;

    private Text SHJNumText; //神豪所持有的神幻晶

    /// <summary>
    /// Row prefab loaded in OnShowing and reused for both store and recycle rows; the recycle row
    /// setup relabels its button.
    /// </summary>
    GameObject storeItem;



    #region 商城购买界面
    public Transform BuyPanelTrans;
    /// <summary>
    /// Index into PlayerData.Instance.JyhScList, not the goods ID. OnBuyBtnClick sets it, and the
    /// plus, minus and confirm handlers read it.
    /// </summary>
    private int BuyStoreID;//当前购买物品
    private Button StoreCloseBtn;

    private Button StoreAddBtn;
    private Button StoreSubBtn;
    private InputField StoreInput;
    private Button StoreBuyBtn;

    #endregion

    #region 回收站界面
    public Transform RecycelePanelTrans;
    /// <summary>
    /// Index into PlayerData.Instance.JYHRecycleList, set by OnRecycleBtnClick and read by the
    /// shared plus, minus and confirm handlers.
    /// </summary>
    private int RecyceleID;//当前回收物品
    private Button RecyceleCloseBtn;

    private Button RecyceleAddBtn;
    private Button RecyceleSubBtn;
    private InputField RecyceleInput;
    Button RecyceleBtn;
    #endregion
    /// <summary>
    /// Only records where the skin prefab lives and which layer it opens on; every UI lookup waits
    /// for OnShowing.
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/TalveTro/SHJYHPanel";
        layer = PanelLayer.Panel;
    }
    //游戏面板初始化
    public override void OnShowing()
    {
        base.OnShowing();

        // Every path below is relative to the skin prefab. If a child is renamed, Find returns
        // null and the chained GetComponent call throws.
        Transform skinTrans = skin.transform;
        CloseBtn = skinTrans.Find("TOPImage/Back").GetComponent<Button>();
        CloseBtn.onClick.AddListener(OnCloseBtnClick);

        SHJNumText = skinTrans.Find("TOPImage/SHJNum").GetComponent<Text>();
        //按钮设置
        ShangChengBtn = skinTrans.Find("SelectList/ShangCheng").GetComponent<Button>();
        ShangChengBtn.onClick.AddListener(OnJYHSCBtnClick);

        HuiShouZhanBtn = skinTrans.Find("SelectList/HuiShouZhan").GetComponent<Button>();
        HuiShouZhanBtn.onClick.AddListener(OnJYHHSZBtnClick);

        ListParent = skinTrans.Find("Scroll View/Viewport/Content");

        storeItem = Resources.Load("Prefabs/TalveTro/JYHItem", typeof(GameObject)) as GameObject;

        #region 商城购买
        BuyPanelTrans = skinTrans.Find("BuyPanel");
        StoreCloseBtn = BuyPanelTrans.Find("Image/CloseButton").GetComponent<Button>();
        StoreCloseBtn.onClick.AddListener(OnCloseStoreClick);
        StoreAddBtn = BuyPanelTrans.Find("Image/JiaButton").GetComponent<Button>();
        StoreAddBtn.onClick.AddListener(AddNumBtn);
        StoreSubBtn = BuyPanelTrans.Find("Image/JianButton").GetComponent<Button>();
        StoreSubBtn.onClick.AddListener(SubNumBtn);
        StoreInput = BuyPanelTrans.Find("Image/InputField").GetComponent<InputField>();
        StoreBuyBtn = BuyPanelTrans.Find("Image/BuyButton").GetComponent<Button>();
        // This confirm button sends a purchase despite the handler's name, because
        // OKRecyceGoodsClick takes its store branch while jyhType is sc.
        StoreBuyBtn.onClick.AddListener(OKRecyceGoodsClick);
        #endregion


        #region 回收站界面
        RecycelePanelTrans = skinTrans.Find("HSPanel");
        RecyceleCloseBtn = RecycelePanelTrans.Find("Image/CloseButton").GetComponent<Button>();
        // The recycle popup reuses the buy popup's close, plus, minus and confirm handlers; each
        // one checks jyhType to choose the popup, input field and list.
        RecyceleCloseBtn.onClick.AddListener(OnCloseStoreClick);
        RecyceleAddBtn = RecycelePanelTrans.Find("Image/JiaButton").GetComponent<Button>();
        RecyceleAddBtn.onClick.AddListener(AddNumBtn);
        RecyceleSubBtn = RecycelePanelTrans.Find("Image/JianButton").GetComponent<Button>();
        RecyceleSubBtn.onClick.AddListener(SubNumBtn);
        RecyceleInput = RecycelePanelTrans.Find("Image/InputField").GetComponent<InputField>();
        RecyceleBtn = RecycelePanelTrans.Find("Image/BuyButton").GetComponent<Button>();
        RecyceleBtn.onClick.AddListener(OKRecyceGoodsClick);
        #endregion
    }

    //核心流程
    void Start()
    {
        instance = this;
        // Subscribing here routes every socket reply to this panel; OnClosed removes the handler
        // again.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        Scene scene = SceneManager.GetActiveScene();
        // Only QuanSheScene marks this panel as current in TalveTroManager; OnCloseBtnClick
        // switches that back to AR when the panel closes.
        switch (scene.name)
        {
            case "QuanSheScene":
                TalveTroManager.instance.currentPanel = TalveTroManager.CurentPanel.JYH;
                break;
            case "HomeScene":
                break;
        }
        // The panel always opens on the store tab, and UpdatePlayerInfo then sends the first
        // config request.
        jyhType = JYHType.sc;
        UpdatePlayerInfo();
    }

    private void Update()
    {
        // Escape is the Android back key, so pressing back closes the panel the same way as the
        // Back button.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnCloseBtnClick();
            }
        }
    }

    #region 商城
    private void GetStoreInfos()
    {
        // The reply arrives later as a message whose Whom is GetStoreConfig and is handled in
        // OnServerMessage.
        GetStoreConfig info = new GetStoreConfig();
        string json = JsonMapper.ToJson(info);
        WSManager.instance.Send(json);
    }
    #endregion

    #region 回收站
    private void GetRecycleInfos()
    {
        // The reply arrives later as a message whose Whom is GetRecycleConfig and is handled in
        // OnServerMessage.
        GetRecycleConfig info = new GetRecycleConfig();
        string json = JsonMapper.ToJson(info);
        WSManager.instance.Send(json);
    }
    #endregion

    #region 刷新界面
    /// <summary>
    /// Refreshes the currency text and reloads the current tab. Old rows are destroyed, the
    /// selected tab gets its _02 sprite and the other tab its _01 sprite, then that tab's config is
    /// requested. New rows appear only once the reply arrives.
    /// </summary>
    public void UpdatePlayerInfo()
    {
        SHJNumText.text = PlayerData.Instance.Shjing.ToString();

        switch (jyhType)
        {
            case JYHType.sc:
                ClearItem();
                ShangChengBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/TalveTro/jyh_sc_02", typeof(Sprite)) as Sprite;
                HuiShouZhanBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/TalveTro/jyh_hsz_01", typeof(Sprite)) as Sprite;
                GetStoreInfos();
                break;
            case JYHType.hsz:
                ClearItem();
                ShangChengBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/TalveTro/jyh_sc_01", typeof(Sprite)) as Sprite;
                HuiShouZhanBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/TalveTro/jyh_hsz_02", typeof(Sprite)) as Sprite;
                GetRecycleInfos();
                break;
            default:
                break;
        }
    }
    #endregion

    #region 点击界面
    /// <summary>
    /// 商城按钮点击
    /// </summary>
    private void OnJYHSCBtnClick()
    {
        // Tapping the tab that is already active does nothing, so the list is not cleared and
        // fetched again.
        if (jyhType == JYHType.sc)
        {
            return;
        }
        jyhType = JYHType.sc;
        UpdatePlayerInfo();
    }
    /// <summary>
    /// 回收站按钮点击
    /// </summary>
    private void OnJYHHSZBtnClick()
    {
        if (jyhType == JYHType.hsz)
        {
            return;
        }

        jyhType = JYHType.hsz;
        UpdatePlayerInfo();
    }

    private void ClearItem()
    {
        // childCount is read once. GetChild(i) still works as the loop advances because Destroy is
        // deferred to the end of the frame, so the children keep their indices during the loop.
        int childCount = ListParent.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                GameObject.Destroy(ListParent.GetChild(i).gameObject);
            }
        }
    }
    /// <summary>
    /// 关闭按钮点击
    /// </summary>
    void OnCloseBtnClick()
    {
        // Hands control back according to the scene. In QuanSheScene the TalveTro manager returns
        // to AR and refreshes, and in HomeScene the live main manager returns to Hall. In every
        // scene the panel then closes.
        Scene scene = SceneManager.GetActiveScene();
        switch (scene.name)
        {
            case "QuanSheScene":
                TalveTroManager.instance.currentPanel = TalveTroManager.CurentPanel.AR;
                TalveTroRoot.instance.UpdateOutAnim();
                TalveTroManager.instance.UpdateInfo();
                break;
            case "HomeScene":
                SHLiveMainManager.instance.currentPanel = SHLiveMainManager.CurentPanel.Hall;
                break;
            default:
                break;
        }
        Close();
    }
    /// <summary>
    /// 商城界面关闭
    /// </summary>
    void OnCloseStoreClick()
    {
        // Both close buttons land here, so jyhType decides which popup is hidden.
        if (jyhType == JYHType.sc)
        {
            BuyPanelTrans.gameObject.SetActive(false);
        }
        else
        {
            RecycelePanelTrans.gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// 加数量
    /// </summary>
    void AddNumBtn()
    {
        if (jyhType == JYHType.sc)
        {
            // A store quantity rises only while it is below the remaining stock. For example, with
            // RemainCount 3 and an input of 3, the stock tip appears and the quantity stays at 3.
            if (int.Parse(StoreInput.text) >= PlayerData.Instance.JyhScList[BuyStoreID].RemainCount)
            {
                PanelMgr.instance.OpenPanel<ShowTips>("", new object[] { "超出了剩余库存哦！" });
                return;
            }

            int k = int.Parse(StoreInput.text);
            k++;
            StoreInput.text = k.ToString();
            // The total shown is the quantity times the discounted price; for example, 3 × 50
            // shows 150.
            BuyPanelTrans.Find("Image/SHYNum").GetComponent<Text>().text = (k * PlayerData.Instance.JyhScList[BuyStoreID].DiscountPrice).ToString();
        }
        else
        {
            // The cap is the smaller of today's remaining recycle count and the owned count, and
            // the tip names whichever limit applies. With Count 5 and RemainCount 2 it stops at 2
            // with the daily tip; with Count 2 and RemainCount 5 it stops at 2 with the owned tip.
            // Equal values take the owned branch.
            if (PlayerData.Instance.JYHRecycleList[RecyceleID].RemainCount < PlayerData.Instance.JYHRecycleList[RecyceleID].Count)
            {
                if (int.Parse(RecyceleInput.text) >= PlayerData.Instance.JYHRecycleList[RecyceleID].RemainCount)
                {
                    PanelMgr.instance.OpenPanel<ShowTips>("", new object[] { "超出了今日剩余回收数量！" });
                    return;
                }

                int j = int.Parse(RecyceleInput.text);
                j++;
                RecyceleInput.text = j.ToString();
                RecycelePanelTrans.Find("Image/SHYNum").GetComponent<Text>().text = (j * PlayerData.Instance.JYHRecycleList[RecyceleID].Price).ToString();
            }
            else
            {
                if (int.Parse(RecyceleInput.text) >= PlayerData.Instance.JYHRecycleList[RecyceleID].Count)
                {
                    PanelMgr.instance.OpenPanel<ShowTips>("", new object[] { "超出了拥有数量！" });
                    return;
                }
                int i = int.Parse(RecyceleInput.text);
                i++;
                RecyceleInput.text = i.ToString();
                RecycelePanelTrans.Find("Image/SHYNum").GetComponent<Text>().text = (i * PlayerData.Instance.JYHRecycleList[RecyceleID].Price).ToString();
            }
        }

    }
    /// <summary>
    /// 减数量
    /// </summary>
    void SubNumBtn()
    {
        if (jyhType == JYHType.sc)
        {
            // This button never takes the quantity below 1; at 1 it shows a tip and leaves the
            // value unchanged.
            if (int.Parse(StoreInput.text) <= 1)
            {
                PanelMgr.instance.OpenPanel<ShowTips>("", new object[] { "最小购买1个！" });
                return;
            }
            int k = int.Parse(StoreInput.text);
            k--;
            StoreInput.text = k.ToString();
            BuyPanelTrans.Find("Image/SHYNum").GetComponent<Text>().text = (k * PlayerData.Instance.JyhScList[BuyStoreID].DiscountPrice).ToString();
        }
        else
        {
            if (int.Parse(RecyceleInput.text) <= 1)
            {
                PanelMgr.instance.OpenPanel<ShowTips>("", new object[] { "最小可回收1个！" });
                return;
            }
            int i = int.Parse(RecyceleInput.text);
            i--;
            RecyceleInput.text = i.ToString();
            // The recycle total uses the plain Price, since recycle entries have no discounted
            // price here.
            RecycelePanelTrans.Find("Image/SHYNum").GetComponent<Text>().text = (i * PlayerData.Instance.JYHRecycleList[RecyceleID].Price).ToString();
        }
    }

    void OKRecyceGoodsClick()
    {
        if (jyhType == JYHType.sc)
        {
            // The checks run in order: empty text is rejected before int.Parse runs, then negative
            // numbers. A quantity of 0 passes both checks and is sent.
            if (StoreInput.text == "")
            {
                PanelMgr.instance.OpenPanel<ShowTips>("", new object[] { "数量不能为空" });
                return;
            }
            else if (int.Parse(StoreInput.text) < 0)
            {
                PanelMgr.instance.OpenPanel<ShowTips>("", new object[] { "数量不能小于0" });
                return;
            }
            BuyStoreGoods info = new BuyStoreGoods();
            // The server receives the goods ID taken from the entry at the stored row index, not
            // the index itself.
            info.ID = PlayerData.Instance.JyhScList[BuyStoreID].ID;
            info.Count = int.Parse(StoreInput.text);
            WSManager.instance.Send(JsonMapper.ToJson(info));
   
        }
        else
        {
            if (RecyceleInput.text == "")
            {
                PanelMgr.instance.OpenPanel<ShowTips>("", new object[] { "数量不能为空" });
                return;
            }
            else if (int.Parse(RecyceleInput.text) < 0)
            {
                PanelMgr.instance.OpenPanel<ShowTips>("", new object[] { "数量不能小于0" });
                return;
            }
            RecycleGoods info = new RecycleGoods();
            info.ID = PlayerData.Instance.JYHRecycleList[RecyceleID].ID;
            info.Count = int.Parse(RecyceleInput.text);
            // Recycle requests carry the entry's DogID along with its ID and quantity.
            info.DogID = PlayerData.Instance.JYHRecycleList[RecyceleID].DogID;
            WSManager.instance.Send(JsonMapper.ToJson(info));
        }

    }
    #endregion
    //资源释放
    public override void OnClosed()
    {
        base.OnClosed();
        // Unsubscribing stops the shared socket from calling into this panel after it closes.
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }
    private void OnServerMessage(WebSocket ws,string msg)
    {
        // Only replies whose Result is true are handled; others are ignored without a tip. A
        // config reply is used only if its tab is still selected, so a reply that arrives after a
        // tab switch does not fill the wrong list.
        JsonData data = JsonMapper.ToObject(msg);
        if (data != null && (bool)data["Result"])
        {
            if(data["Whom"].ToString() == "GetStoreConfig" && jyhType == JYHType.sc)
            {
                JsonData temp = data["Configs"];
                // An empty config shows a tip and leaves the PlayerData list unchanged.
                // UpdatePlayerInfo has already destroyed the rows, so the list shows nothing.
                if(temp.Count < 1)
                {
                    PanelMgr.instance.OpenPanel<ShowTips>("", new object[] { "没要在售商品" });
                }
                else
                {
                    // The list is replaced rather than appended to, so the indices stored in
                    // BuyStoreID match the rows that AddStoreItem builds next.
                    PlayerData.Instance.JyhScList = new List<StoreConfig>();
                    for (int i = 0; i < temp.Count; i++)
                    {
                        var tempInfo = ResolveMsgTools.Instance.ResovleJyhStoreConfig(temp[i]);
                        PlayerData.Instance.JyhScList.Add(tempInfo);
                    }
                    AddStoreItem(ListParent, PlayerData.Instance.JyhScList);
                }

            }
            else if (data["Whom"].ToString() == "GetRecycleConfig" && jyhType == JYHType.hsz)
            {
                JsonData temp = data["Configs"];
                if (temp.Count < 1)
                {
                    PanelMgr.instance.OpenPanel<ShowTips>("", new object[] { "没要可回购的商品" });
                }
                else
                {
                    // The list is replaced rather than appended to, so the indices stored in
                    // RecyceleID match the rows that AddRecycleItem builds.
                    PlayerData.Instance.JYHRecycleList = new List<RecycleConfig>();
                    for (int i = 0; i < temp.Count; i++)
                    {
                        var tempInfo = ResolveMsgTools.Instance.ResoleJyhRecycleConfig(temp[i]);
                        PlayerData.Instance.JYHRecycleList.Add(tempInfo);
                    }
                    AddRecycleItem(ListParent, PlayerData.Instance.JYHRecycleList);
                }

            }
            else if (data["Whom"].ToString() == "RecycleGoods")
            {
                PanelMgr.instance.OpenPanel<ShowTips>("", new object[] { "回收物品成功" });
                // After a successful recycle, player info is requested again. This handler neither
                // closes the popup nor reloads the list.
                WSManager.instance.GetPlayerInfoMsg();
            }
            else if (data["Whom"].ToString() == "BuyStoreGoods")
            {
                PanelMgr.instance.OpenPanel<ShowTips>("", new object[] { "购买成功！" });
                WSManager.instance.GetPlayerInfoMsg();
            }
        }
    }

    #region 商城列表

    void AddStoreItem(Transform parent, List<StoreConfig> data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            GameObject item = GameObject.Instantiate(storeItem, parent);
            // Passing i as an argument gives each row's click delegates their own copy of the
            // index. Capturing the for-loop variable directly would leave every row holding the
            // final value of i.
            UpdateStoreInfo(item, i, data);
        
        }
    }
    void UpdateStoreInfo(GameObject item, int i, List<StoreConfig> data)
    {
        item.name = data[i].ID.ToString();
        //图片
        if (data[i].StoreType == 2)
        {
            // Type 2 goods build the icon name from StoreID divided by 10 with integer division,
            // so StoreID 1234 loads TextureUI/icon/123. Other types use the ID unchanged.
            item.transform.Find("Icon/Icon").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + data[i].StoreID / 10, typeof(Sprite)) as Sprite;
        }
        else
        {
            item.transform.Find("Icon/Icon").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + data[i].StoreID, typeof(Sprite)) as Sprite;
        }

        item.transform.Find("Name").GetComponent<Text>().text = data[i].StoreName;         //名字
        item.transform.Find("Content").GetComponent<Text>().text = data[i].Description;        //描述
        if (data[i].RemainCount > 0)
        {
            item.transform.Find("num").GetComponent<Text>().text = "今日剩余:" + data[i].RemainCount + "个";
        }
        else
        {
            item.transform.Find("num").GetComponent<Text>().text = "已被抢购一空!!!";
        }

        // The label shows the member price whenever the discounted price differs from the list
        // price, and today's price when the two are equal.
        if (data[i].DiscountPrice == data[i].Price)
        {
            item.transform.Find("price").GetComponent<Text>().text = "今日价格:" + data[i].DiscountPrice;       //普通购买
        }
        else
        {
            item.transform.Find("price").GetComponent<Text>().text = "会员价格:" + data[i].DiscountPrice;       //会员折扣
        }

        // Both the button and the whole row open the buy popup for this row's index.
        item.transform.Find("GetButton").GetComponent<Button>().onClick.AddListener(
            delegate
            {
                OnBuyBtnClick(data, i);
            });

        item.transform.GetComponent<Button>().onClick.AddListener(delegate
        {
            OnBuyBtnClick(data, i);
        });
    }

    void OnBuyBtnClick(List<StoreConfig> data, int i)
    {
        // Resets the buy popup to quantity 1 and the price of one unit, then records the row index
        // that the quantity and confirm handlers use.
        BuyPanelTrans.gameObject.SetActive(true);
        BuyPanelTrans.Find("Image/Goods").GetComponent<Text>().text = data[i].StoreName;
        BuyPanelTrans.Find("Image/InputField").GetComponent<InputField>().text = "1";
        BuyPanelTrans.Find("Image/SHYNum").GetComponent<Text>().text = data[i].DiscountPrice.ToString();
        BuyStoreID = i;
    }


    #endregion

    #region 回收站列表

    void AddRecycleItem(Transform parent, List<RecycleConfig> data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            GameObject item = GameObject.Instantiate(storeItem, parent);
            // The call resolves to the RecycleConfig overload of UpdateStoreInfo, and i is passed
            // by value so each row's delegates keep their own index.
            UpdateStoreInfo(item, i, data);
        }
    }
    void UpdateStoreInfo(GameObject item, int i, List<RecycleConfig> data)
    {
        item.name = data[i].ID.ToString();
        item.transform.Find("Icon/Icon").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + data[i].RecycleID, typeof(Sprite)) as Sprite;
        item.transform.Find("Name").GetComponent<Text>().text = data[i].RecycleName;         //名字
        item.transform.Find("Content").GetComponent<Text>().text = data[i].Description;        //描述
        // Type 3 entries use the counter 只 and take the icon from RecycleID divided by 10, so 4567
        // loads icon 456. Type 1 and every other type share the same text and icon, and each
        // branch overwrites the icon set above.
        if (data[i].RecycleType == 1)
        {
            item.transform.Find("num").GetComponent<Text>().text = "拥有:" + data[i].Count + "个" + "(今日还可回收" + data[i].RemainCount + "个)";
            item.transform.Find("Icon/Icon").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + data[i].RecycleID, typeof(Sprite)) as Sprite;
        }
        else if(data[i].RecycleType == 3)
        {
            item.transform.Find("num").GetComponent<Text>().text = "拥有:" + data[i].Count + "只" + "(今日还可回收" + data[i].RemainCount + "只)";
            item.transform.Find("Icon/Icon").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + data[i].RecycleID/10, typeof(Sprite)) as Sprite;
        }
        else
        {
            item.transform.Find("num").GetComponent<Text>().text = "拥有:" + data[i].Count + "个" + "(今日还可回收" + data[i].RemainCount + "个)";
            item.transform.Find("Icon/Icon").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + data[i].RecycleID, typeof(Sprite)) as Sprite;
        }
         
        item.transform.Find("price").GetComponent<Text>().text = "今日回收价格:" + data[i].Price;
        // The row prefab is shared with the store list, so its button text is replaced with the
        // recycle label.
        item.transform.Find("GetButton/Text").GetComponent<Text>().text = "回收";

        item.transform.Find("GetButton").GetComponent<Button>().onClick.AddListener(
            delegate
            {
                OnRecycleBtnClick(data, i);
            });

        // Both the button and the whole row open the recycle popup for this row.
        item.transform.GetComponent<Button>().onClick.AddListener(delegate
        {
            OnRecycleBtnClick(data, i);
        });

    }

    void OnBuyBtnClick(List<RecycleConfig> data, int i)
    {
        BuyPanelTrans.gameObject.SetActive(true);
        BuyPanelTrans.Find("Image/Goods").GetComponent<Text>().text = data[i].RecycleName;
        BuyPanelTrans.Find("Image/InputField").GetComponent<InputField>().text = "1";
        BuyPanelTrans.Find("Image/SHYNum").GetComponent<Text>().text = data[i].Price.ToString();
        BuyStoreID = i;
    }
    void OnRecycleBtnClick(List<RecycleConfig> data, int i)
    {
        // Opens the recycle popup at quantity 1 with the price of one unit, and stores the row
        // index that AddNumBtn, SubNumBtn and OKRecyceGoodsClick look up in JYHRecycleList.
        RecycelePanelTrans.gameObject.SetActive(true);
        RecycelePanelTrans.Find("Image/Goods").GetComponent<Text>().text = data[i].RecycleName;
        RecycelePanelTrans.Find("Image/InputField").GetComponent<InputField>().text = "1";
        RecycelePanelTrans.Find("Image/SHYNum").GetComponent<Text>().text = data[i].Price.ToString();
        RecyceleID = i;
    }
    #endregion

}
