/*
 * Builds the tool panel. It lists bag items in categories 1001, 1004 and 1005, or debris items,
 * with two tab buttons whose interactable state marks the active tab. UseTool requires a following
 * animal that is below 95% of its maximum health (medicine, category 1004) or starvation
 * (everything else), then sends ConsumeGoods. On a successful reply it refreshes player info,
 * drops a bowl at toolPos for the animal to walk to, and closes. Start subscribes to the shared
 * socket and marks ToolKit as the current panel. OnClosed reverses both.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using BestHTTP.WebSocket;

public class ToolKit : PanelBase
{
    public static ToolKit instance;

    private Transform toolItem;
    private Transform toolDebrisItem;
    private Transform itemParent;
    private Button closeBtn;

    private GameObject foodPrefab;
    private Transform otherParent;
    public Vector3 toolPos;//放置食物的位置
    public Button foodBtn;
    public Button DesbriBtn;
    private Text ProbInfos;

    /// <summary>
    /// Loads the Shop atlas into AtlasData. ToolKitDebrisItem takes its sprites from this atlas, so
    /// the load must happen before debris rows are built.
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/ToolKitPanel";
        layer = PanelLayer.Panel;
        AtlasData.Instance.shopAtlas = Resources.Load<UnityEngine.U2D.SpriteAtlas>("SpriteAtlas/Shop");
    }
    public override void OnShowing()
    {
        base.OnShowing();
        instance = this;
        // Food objects spawned later are parented under the scene object named Other.
        otherParent = GameObject.Find("Other").transform;

        Transform skinTrans = skin.transform;
        // Templates to clone. Each clone is activated explicitly after it is filled in.
        toolItem = skinTrans.Find("bg/ToolItem");
        toolDebrisItem = skinTrans.Find("bg/ToolDebrisItem");
        itemParent = skinTrans.Find("bg/Scroll View/Viewport/Content");
        closeBtn = skinTrans.Find("bg/CloseBtn").GetComponent<Button>();
        closeBtn.onClick.AddListener(() =>
        {
            Close();
        });
        foodBtn = skinTrans.Find("bg/FoodBtn").GetComponent<Button>();
        foodBtn.onClick.AddListener(OnFoodBtnClick);
        DesbriBtn = skinTrans.Find("bg/DebrisBtn").GetComponent<Button>();
        DesbriBtn.onClick.AddListener(OnDebrisBtnClick);
        foodPrefab = Resources.Load<GameObject>("Foods/bowl");

        ProbInfos = skinTrans.Find("bg/Shuoming/Text").GetComponent<Text>();
        CreateToolKitItem();
    }
    public override void OnShowed()
    {
        base.OnShowed();
    }
    private void Start()
    {
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        TalveTroManager.instance.currentPanel = TalveTroManager.CurentPanel.ToolKit;
    }
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Close();
            }

        }
    }

    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
        TalveTroManager.instance.currentPanel = TalveTroManager.CurentPanel.AR;
    }
    public void CreatFoodAtPos()
    {
        GameObject foodObj = Instantiate(foodPrefab, toolPos, Quaternion.identity);
        foodObj.transform.parent = otherParent;
        TalveTroRoot.instance.myAnim.GetComponent<AnimalAI>().StartFeed(foodObj.transform);//让狗走过去吃东西

    }
    /// <summary>
    /// Order matters: player info is refreshed, the bowl is spawned, and Close then triggers
    /// OnClosed, which unsubscribes this handler.
    /// </summary>
    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData reslut = JsonMapper.ToObject(msg);
        if (reslut != null)
        {
            if ((bool)reslut["Result"])
            {
                if (reslut["Whom"].ToString() == "ConsumeGoods")
                {
                    WSManager.instance.GetPlayerInfoMsg();
                    CreatFoodAtPos();
                    Close();
                }
            }
        }

    }
    /// <summary>
    /// 道具明细
    /// </summary>
    /// <param name="probID"></param>
    /// <param name="isOn"></param>
    public void SetProbInfo(int probID, bool isOn)
    {
        // The description text is set even when the panel is being hidden, so probID must resolve
        // in both cases.
        if (isOn)
        {
            ProbInfos.transform.parent.gameObject.SetActive(true);
        }else
        {
            ProbInfos.transform.parent.gameObject.SetActive(false);
        }
        ProbInfos.text = PlayerData.Instance.GetGoodInfoFromID(probID).Description;
    }

    private void CreateToolKitItem()
    {
       // Destroy takes effect at the end of the frame, so childCount does not change inside the
       // loop and every old row is visited.
       for (int i = 0; i <itemParent.childCount; i++)
       {
            Destroy(itemParent.GetChild(i).gameObject);
       }
        // Only categories 1001, 1004 and 1005 with a positive Amount get a row. Row names use the
        // bag index, so they can skip numbers.
        for (int i = 0; i < PlayerData.Instance.BagDatas.Count; i++)
        {
            if(PlayerData.Instance.BagDatas[i].Category == 1001 || PlayerData.Instance.BagDatas[i].Category == 1005|| PlayerData.Instance.BagDatas[i].Category == 1004)
            {
                if (PlayerData.Instance.BagDatas[i].Amount > 0)
                {
                    GameObject itemGO = GameObject.Instantiate(toolItem.gameObject, itemParent);
                    ToolKitItem item = itemGO.GetComponent<ToolKitItem>();
                    itemGO.name = "toolItem_" + i;
                    item.UpdateToolKitItem(PlayerData.Instance.BagDatas[i]);
                    itemGO.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// 拾取排泄物的道具栏
    /// </summary>
    private void CreateToolKitDebrisItem()
    {
        Debug.Log("处理掉食物");
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Destroy(itemParent.GetChild(i).gameObject);
        }
        // Rows are built from DebrisData rather than BagDatas. Only entries with a positive Amount
        // get a row.
        for (int i = 0; i < PlayerData.Instance.DebrisData.Count; i++)
        {
            if (PlayerData.Instance.DebrisData[i].Amount > 0)
            {
                GameObject itemGO = GameObject.Instantiate(toolDebrisItem.gameObject, itemParent);
                ToolKitDebrisItem item = itemGO.GetComponent<ToolKitDebrisItem>();
                itemGO.name = "toolDebrisItem_" + i;
                item.UpdateToolKitItem(PlayerData.Instance.DebrisData[i]);
                itemGO.SetActive(true);
            }
        }
    }
    public  void UseTool(int propId)
    {
        // Stops with a tip if no animal is following, before any stats are read.
        if (PlayerData.Instance.GetCurrentAnimData() == null)
        {
            PanelMgr.instance.OpenPanel<ShowTips>("", "目前没有动物跟随！");
            return;
        }
        if (PlayerData.Instance.GetGoodInfoFromID(propId).Category == 1004)
        {
            // Example: with MaxHealth 100, medicine is refused once Healthy reaches 95. Starvation
            // is compared with MaxStarvation in the same way.
            if (PlayerData.Instance.GetCurrentAnimData().Healthy >= float.Parse(PlayerData.Instance.GetAnimTypeInfoFromID(PlayerData.Instance.GetCurrentAnimData().IDAnim).MaxHealth.ToString()) * 0.95f)
            {
                PanelMgr.instance.OpenPanel<ShowTips>("", "您的" + PlayerData.Instance.GetCurrentAnimData().Nickname + "还很健康呢，不需要吃药...");
                return;
            }
        }
        else
        {
            if (PlayerData.Instance.GetCurrentAnimData().Starvation >= float.Parse(PlayerData.Instance.GetAnimTypeInfoFromID(PlayerData.Instance.GetCurrentAnimData().IDAnim).MaxStarvation.ToString()) * 0.95f)
            {
                PanelMgr.instance.OpenPanel<ShowTips>("", "您的" + PlayerData.Instance.GetCurrentAnimData().Nickname + "还很饱呢，不需要喂养...");
                return;
            }
        }
        ConsumeGoods data = new ConsumeGoods();
        data.GoodsID = propId;
        // Sends the smaller of Amount and Buff, which is one use. Example: Amount 7 and Buff 3
        // send 3; Amount 2 and Buff 3 send 2.
        data.Amount = PlayerData.Instance.GetBagInfoFromID(propId).Amount > PlayerData.Instance.GetBagInfoFromID(propId).Buff ? PlayerData.Instance.GetBagInfoFromID(propId).Buff : PlayerData.Instance.GetBagInfoFromID(propId).Amount;
        data.DogID = PlayerData.Instance.GetCurrentAnimData().AnimID;
        WSManager.instance.Send(JsonMapper.ToJson(data));
    }
    public void OnFoodBtnClick()
    {
        // Non-interactable marks the tab already shown, so a repeat click does nothing. The same
        // check is used in OnDebrisBtnClick.
        if (!foodBtn.interactable) return;
        CreateToolKitItem();
        foodBtn.interactable = false;
        DesbriBtn.interactable = true;
    }
    public void OnDebrisBtnClick()
    {
        if (!DesbriBtn.interactable) return;
        CreateToolKitDebrisItem();
        foodBtn.interactable = true;
        DesbriBtn.interactable = false;
    }
}
