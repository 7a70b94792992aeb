/*
 * Shows a scrollable list of settlement records that it requests in pages of 20 over the shared
 * websocket. Start subscribes to socket messages and asks for the first page. Replies tagged
 * GetClearedLogs are parsed into PlayerData's list and built into rows. The first page replaces
 * all rows, while later pages are appended when the user drags past the bottom. offset and
 * isCleare carry the paging state between the request, the scroll handler and the reply handler.
 */
using BestHTTP.WebSocket;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class JDClearedRecordManager : PanelBase
{
    Button BackBtn;
    /// <summary>
    /// Index of the next record to request; it advances by the number of records in each non-empty
    /// reply.
    /// </summary>
    int offset = 0;
    Transform cleareParent;
    GameObject CleareItem;
    ScrollRect scrollViewRect;
    /// <summary>
    /// Set true once a page's rows are built and set false when a request is sent, so scroll events
    /// resend nothing while a page is awaited; it stays false after an empty reply.
    /// </summary>
    bool isCleare = false;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/goodgruide/JDCleareRecordPanel";
        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();
        Transform loginItem = skin.transform;
        BackBtn = loginItem.Find("TOPImage/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);

        cleareParent = loginItem.Find("Record/Scroll View/Viewport/Content");
        scrollViewRect = loginItem.Find("Record/Scroll View").GetComponent<ScrollRect>();
        scrollViewRect.onValueChanged.AddListener(CheckScrollPos);

        CleareItem = Resources.Load("Prefabs/goodgruide/CleareRecordItem", typeof(GameObject)) as GameObject;
    }

    void Start()
    {
        // Removed again in OnClosed.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;

        offset = 0;
        GetClearedLogs(offset);
        // Cleared after the first request, so scrolling cannot request again before the first page
        // arrives.
        isCleare = false;
    }

    void OnBackBtnClick()
    {
        Close();
    }


    void GetClearedLogs(int start)
    {
        GetClearedLogs getOrders = new GetClearedLogs();
        getOrders.Offset = start;
        // After two full replies, offset is 40, so the third request starts at record 40.
        getOrders.Count = 20;

        WSManager.instance.Send(JsonMapper.ToJson(getOrders));
    }

    void CheckScrollPos(Vector2 pos)
    {
        // ScrollRect's vertical normalized position is 0 at the bottom, so a value below -0.03
        // means the content has been dragged past its end.
        if (pos.y < -0.03f && isCleare)
        {
            GetClearedLogs(offset);
            isCleare = false;
        }
    }

    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }



    void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData jsonData = JsonMapper.ToObject(msg);
        // Failed replies and replies for other requests arriving on the same socket are ignored
        // here.
        if (jsonData != null && (bool)jsonData["Result"] && jsonData["Whom"].ToString() == "GetClearedLogs")
        {
            JsonData cleareJsons = jsonData["Logs"];
            // Replaced on every reply, so it holds only the latest page, which is exactly what
            // gets built below.
            PlayerData.Instance.JDGuideCleareList = new List<ClearedLog>();


            // An empty reply leaves offset unchanged; the tip differs depending on whether any
            // page was loaded before.
            if (cleareJsons.Count < 1)
            {
                //没有数据了
                if (offset == 0)
                {
                    PanelMgr.instance.OpenPanel<ShowTips>("", "还没有结算数据哦！");
                }
                else
                {
                    PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多的结算数据了！");
                }
            }
            else
            {
                for (int i = 0; i < cleareJsons.Count; i++)
                {
                    ClearedLog order = ResolveMsgTools.Instance.ResovleJDCleareLogConfig(cleareJsons[i]);
                    PlayerData.Instance.JDGuideCleareList.Add(order);
                }

                if (offset == 0)
                {
                    AddCleareItem(PlayerData.Instance.JDGuideCleareList);
                }
                else
                {
                    AddCleareSingle(PlayerData.Instance.JDGuideCleareList);
                }

                offset += cleareJsons.Count;
            }
        }
    }

    public void AddCleareItem(List<ClearedLog> data)
    {
        // An upper-left start corner and a top pivot make the grid grow downward from the top.
        cleareParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        cleareParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);

        ClearItem();

        AddCleareSingle(data);

        scrollViewRect.verticalNormalizedPosition = 1;
    }

    public void AddCleareSingle(List<ClearedLog> data)
    {
        if (data.Count < 1)
        {
            return;
        }

        for (int i = 0; i < data.Count; i++)
        {
            GameObject item = GameObject.Instantiate(CleareItem, cleareParent);
            // The suffix is the index within the page, so names repeat across pages.
            item.name = CleareItem.name + i;
            UpdateOrderItem(item, data[i]);
        }

        isCleare = true;
    }



    void UpdateOrderItem(GameObject item, ClearedLog data)
    {
        item.transform.Find("Title").GetComponent<Text>().text = data.ClearedMonthDate.ToString() + "月推广收益结算";
        item.transform.Find("Time").GetComponent<Text>().text = "结算时间：" + data.ClearedTime;

        // A negative amount gets its sign written explicitly with the absolute value, so -12.5
        // shows as "-12.5元".
        if (data.ClearedMoney >= 0)
        {
            item.transform.Find("Money").GetComponent<Text>().text = "+" + data.ClearedMoney + "元";
        }
        else
        {
            item.transform.Find("Money").GetComponent<Text>().text = "-" + Mathf.Abs(data.ClearedMoney) + "元";
        }

        item.transform.Find("JDMoney").GetComponent<Text>().text = "京    东：+" + data.ClearedJDMoney + "元";
        item.transform.Find("PDDMoney").GetComponent<Text>().text = "拼多多：+" + data.ClearedPDDMoney + "元";
        item.transform.Find("TBMoney").GetComponent<Text>().text = "淘    宝：+" + data.ClearedTBMoney + "元";
    }


    void ClearItem()
    {
        // The count is read once; Destroy is deferred until the end of the frame, so GetChild(i)
        // still finds every child during the loop.
        int Children = cleareParent.childCount;

        if (Children > 0)
        {
            for (int i = 0; i < Children; i++)
            {
                Destroy(cleareParent.GetChild(i).gameObject);
            }
        }
    }
}
