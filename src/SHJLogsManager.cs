/*
 * Lists the player's crystal change log as pages loaded over the websocket. Start subscribes and
 * asks for the first page at offset 0. Each reply is parsed into PlayerData.SHJLogsList: the first
 * page rebuilds the list, later pages are appended, and offset moves forward by the number
 * received. Pulling past the bottom of the scroll view asks for the next page, and isScroll lets
 * through one request per received page.
 */
using BestHTTP.WebSocket;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SHJLogsManager : PanelBase
{
    Button BackBtn;
    private Transform ScrollParent;
    ScrollRect scrollRect;
    GameObject logItem;
    /// <summary>
    /// Number of log entries received so far, used as the next request's Offset.
    /// </summary>
    int offset;
    /// <summary>
    /// True once a page has been added; it gates CheckScrollPos so a further request waits until
    /// the previous one is answered.
    /// </summary>
    bool isScroll;
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/TalveTro/SHJLogsPanel";
        layer = PanelLayer.Panel;
    }
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skinTrans = skin.transform;
        BackBtn = skinTrans.Find("BackButton").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBacKBtnClick);
        ScrollParent = skinTrans.Find("Scroll View/Viewport/Content");
        scrollRect = skinTrans.Find("Scroll View/").GetComponent<ScrollRect>();
        scrollRect.onValueChanged.AddListener(CheckScrollPos);
        logItem = Resources.Load("Prefabs/TalveTro/SHJLogItem", typeof(GameObject)) as GameObject;

    }
    private void Start()
    {
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        SDKManager._instance.SetCancesScrosHeight(scrollRect.transform, 190, 0);
        offset = 0;
        isScroll = false;
        GetSHJLogs(offset);
    }
    void GetSHJLogs(int start)
    {
        GetShcrystalLog get = new GetShcrystalLog();
        get.Offset = start;
        // Pages hold 15 entries, so after two full pages offset is 30 and the next request starts
        // there.
        get.Count = 15;
        WSManager.instance.Send(JsonMapper.ToJson(get));
    }
    void CheckScrollPos(Vector2 pos)
    {
        // A normalized y below -0.03 means the content has been pulled past its bottom edge.
        if(pos.y < -0.03 && isScroll)
        {
            GetSHJLogs(offset);
            
            isScroll = false;
        }
    }
    void OnBacKBtnClick()
    {
        Close();
    }
    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;


    }
    void OnServerMessage(WebSocket ws, string msg)
     {
        JsonData jsonMessage = JsonMapper.ToObject(msg);
        if (jsonMessage != null && (bool)jsonMessage["Result"] && jsonMessage["Whom"].ToString() == "GetShcrystalLog")
        {
            JsonData sdata = jsonMessage["Logs"];
            PlayerData.Instance.SHJLogsList = new List<ShcrystalLog>();
            // An empty page shows a no-more-records tip and returns before isScroll is set again.
            // Further pulls then send no request, and offset stays unchanged.
            if (sdata.Count < 1)
            {
                PanelMgr.instance.OpenPanel<ShowTips>("","没有更多记录了");
                return;
            }
            for (int j = 0; j < sdata.Count; j++)
            {
                 ShcrystalLog shcrystalLog = ResolveMsgTools.Instance.ResovleSHJLogConfig(sdata[j]);
                PlayerData.Instance.SHJLogsList.Add(shcrystalLog);
                
            }
            // offset is still 0 only for the first page, which rebuilds the list; later pages are
            // appended under the existing items.
            if (offset == 0)
            {
                AddLogsItem(PlayerData.Instance.SHJLogsList);
            }
            else
            {
                AddSingleItem(PlayerData.Instance.SHJLogsList);
            }
            offset = offset + sdata.Count;


        }
    }
    void AddLogsItem(List<ShcrystalLog> data)
    {
        ScrollParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        ScrollParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        int Count = ScrollParent.childCount;
        // Old rows are destroyed before the new page is added; Destroy takes effect at the end of
        // the frame.
        if (Count > 0) for (int i = 0; i < Count; i++)
            {
                Destroy(ScrollParent.GetChild(i).gameObject);
            }
        AddSingleItem(data);
        // After a rebuild the view jumps back to the top.
        scrollRect.verticalNormalizedPosition = 1;
    }
    void AddSingleItem(List<ShcrystalLog> data)
    {
        for (int j = 0; j < data.Count; j++)
        {
            GameObject go = Instantiate(logItem, ScrollParent);
            go.name = logItem.name + j;
            UpdateInfoItem(go, data[j]);
        }
        isScroll = true;
    }
    void UpdateInfoItem(GameObject item, ShcrystalLog data)
    {
        item.transform.Find("Shuoming").GetComponent<Text>().text = data.Description;
        item.transform.Find("Time").GetComponent<Text>().text = data.CreateTime;
        // Non-negative changes get a leading plus, so 5 shows +5 and 0 shows +0, while -3 keeps
        // its own sign.
        if(data.ChangeVal >= 0)
        item.transform.Find("Num").GetComponent<Text>().text = "+"+data.ChangeVal;
        else
        item.transform.Find("Num").GetComponent<Text>().text = data.ChangeVal+"";
    }
}
