/*
 * Lists the player's exchange records in pages of 20. Pages are fetched over the shared websocket
 * and added as the player pulls past the bottom of the scroll view. Start subscribes to socket
 * messages and asks for the first page at offset 0, and each GetChangeGiftMoneyLog reply is parsed
 * into PlayerData.Instance.SHJToGiftLogList. The first page replaces any existing rows, later
 * pages are appended, and offset advances by the rows received. The isscro flag lets
 * CheckScrollPos send at most one request per loaded page.
 */
using System.Collections.Generic;
using BestHTTP.WebSocket;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SHJToGiftLogsManager : PanelBase
{
    private Button BackBtn;
    /// <summary>
    /// Index of the next record to ask for; after each non-empty reply it equals the number of
    /// records shown.
    /// </summary>
    private int offset;
    private Transform scroTran;
    private Transform scroparent;

    private ScrollRect scrViewRect;
    /// <summary>
    /// True while another page may be requested; cleared when a request goes out and set again once
    /// a page's rows are built.
    /// </summary>
    private bool isscro;

    /// <summary>
    /// Row prefab loaded from Resources in OnShowing and cloned once per record.
    /// </summary>
    private GameObject logsItem;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/goodgruide/SHJToGiftLogPanel";
        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();
        Transform skintran = skin.transform;

        BackBtn = skintran.Find("BackButton").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);

        scroTran = skintran.Find("Scroll View");
        scroparent = scroTran.Find("Viewport/Content");
        scrViewRect = scroTran.GetComponent<ScrollRect>();
        // Scroll movement drives paging through CheckScrollPos.
        scrViewRect.onValueChanged.AddListener(CheckScrollPos);

        logsItem = Resources.Load("Prefabs/goodgruide/SHJToGiftLogItem", typeof(GameObject)) as GameObject;
    }

    // Use this for initialization
    private void Start()
    {
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        SDKManager._instance.SetCancesScrosHeight(scroTran, 190, 0f);
        offset = 0;
        isscro = false;
        GetSHJGiftLogs(offset);
    }

    /// <summary>
    /// 请求兑换记录
    /// </summary>
    /// <param name="start"></param>
    void GetSHJGiftLogs(int start)
    {
        GetChangeGiftMoneyLog req = new GetChangeGiftMoneyLog();
        req.Offset = start;
        // Every request asks for 20 records from the given start index.
        req.Count = 20;
        WSManager.instance.Send(JsonMapper.ToJson(req));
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

    /// <summary>
    /// 刷新数据
    /// </summary>
    /// <param name="pos"></param>
    private void CheckScrollPos(Vector2 pos)
    {
        // Elastic scrolling lets the normalized position drop below 0 when the list is pulled past
        // its bottom. A value under -0.03 with isscro set sends one request for the next page;
        // e.g. after 40 rows the request starts at 40.
        if (pos.y < -0.03 && isscro)
        {
            GetSHJGiftLogs(offset);
            isscro = false;
        }
    }

    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData data = JsonMapper.ToObject(msg);
        if (data != null)
        {
            if ((bool)data["Result"])
            {
                if (data["Whom"].ToString() == "GetChangeGiftMoneyLog")
                {
                    JsonData info = data["Logs"];
                    // The shared list is replaced on each reply, so it holds only the latest page,
                    // not every row on screen.
                    PlayerData.Instance.SHJToGiftLogList = new List<ChangeGiftMoneyLog>();
                    // An empty page shows a no-more-records tip and leaves offset and isscro
                    // untouched. Because isscro was cleared when the request went out, further
                    // pulls send nothing more.
                    if (info.Count < 1)
                    {
                        PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多兑换记录数据");
                        return;
                    }
                    else
                    {
                        for (int i = 0; i < info.Count; i++)
                        {
                            ChangeGiftMoneyLog temp = ResolveMsgTools.Instance.ResovleSHJTiGiftLogsConfig(info[i]);
                            PlayerData.Instance.SHJToGiftLogList.Add(temp);
                        }
                        //添加信息

                        if (offset == 0)
                        {
                            // Offset 0 means the first page, so existing rows are cleared and the
                            // view is reset to the top; later pages only append.
                            AddLogsItem(PlayerData.Instance.SHJToGiftLogList);
                        }
                        else
                        {
                            AddLogsSingle(PlayerData.Instance.SHJToGiftLogList);
                        }
                        // Advances only after the rows are built; e.g. 20, then 40 after two full
                        // pages.
                        offset += info.Count;
                    }
                }
            }
        }
    }

    //清除旧信息;添加全部新信息
    private void AddLogsItem(List<ChangeGiftMoneyLog> data)
    {
        // Anchors the grid and content at the upper left so rows fill downward from the top, then
        // clears, rebuilds and scrolls to the top (normalized 1).
        scroparent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        scroparent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);

        ClearItem();
        AddLogsSingle(data);
        scrViewRect.verticalNormalizedPosition = 1;
    }

    public void AddLogsSingle(List<ChangeGiftMoneyLog> data)
    {
        // Row names use the index within this page only, so they repeat from page to page.
        for (int i = 0; i < data.Count; i++)
        {
            GameObject item = GameObject.Instantiate(logsItem, scroparent);
            item.name = logsItem.name + i.ToString();
            UpdateLogsItem(item, data[i]);
        }
        // Re-enables paging once this page's rows exist.
        isscro = true;
    }

    /// <summary>
    /// Fills one row from a log record. HasUsed 0 shows the buy button wired to this record, 1 and
    /// 2 hide it, and any other value leaves status and button as the prefab has them.
    /// </summary>
    private void UpdateLogsItem(GameObject item, ChangeGiftMoneyLog data)
    {
        //设置商品的图片
        SDKManager._instance.SetHeadImg(data.GoodsImageUrl, item.transform.Find("GoodImg").GetComponent<Image>());
        item.transform.Find("Name").GetComponent<Text>().text = data.GoodsName;
        Global.OnTextChange(item.transform.Find("Name").GetComponent<Text>());
        item.transform.Find("CreateTime").GetComponent<Text>().text = "兑换时间：" + data.CreateTime;
        item.transform.Find("PostCouponPrice").GetComponent<Text>().text = "礼金：¥" + data.GiftMoney;
        item.transform.Find("SHJ").GetComponent<Text>().text = "山海晶：" + data.Shcrystal;
        switch (data.HasUsed) 
        {
            case 0:
                item.transform.Find("Status").GetComponent<Text>().text = "已领取";
                item.transform.Find("BuyButton").gameObject.SetActive(true);
                // The lambda captures this row's record, so each button acts on its own entry.
                item.transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => { BuyGiftGoods(data); });
                break;
            case 1:
                item.transform.Find("Status").GetComponent<Text>().text = "已下单";
                item.transform.Find("BuyButton").gameObject.SetActive(false);
                break;
            case 2:
                item.transform.Find("Status").GetComponent<Text>().text = "已失效";
                item.transform.Find("BuyButton").gameObject.SetActive(false);
                break;
        }
    }

    public void BuyGiftGoods(ChangeGiftMoneyLog data)
    {
        // Only platform 2 does anything: the SDK opens the record's coupon URL. Platforms 0 and 1
        // and other values do nothing.
        switch (data.ShopPlatform)
        {
            case 0:
                break;
            case 1:
                break;
            case 2:
                SDKManager._instance.OpenTaoBaoApp("", data.GiftCouponUrl);
                break;
        }
    }

    private void ClearItem()
    {
        // Counts children first; Destroy takes effect at the end of the frame, so child indexes
        // stay valid during the loop.
        int num = scroparent.childCount;
        if (num > 0)
        {
            for (int i = 0; i < num; i++)
            {
                GameObject.Destroy(scroparent.GetChild(i).gameObject);
            }
        }
    }
}
