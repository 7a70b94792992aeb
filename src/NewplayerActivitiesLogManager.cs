/*
 * Shows a paged log of invite rewards, 20 entries per request. Start subscribes to server
 * messages, claims Escape handling and loads offset 0. Each non-empty reply adds rows and advances
 * offset. Overscrolling past the bottom requests the next page while isGetLog is set. An empty
 * reply shows a tip and leaves isGetLog false, which ends paging.
 */
using BestHTTP.WebSocket;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewplayerActivitiesLogManager : PanelBase
{
    private Button BackBtn;
    /// <summary>
    /// Count of log entries received so far, used as the start of the next request; there is no
    /// upper cap.
    /// </summary>
    private int offset;
    /// <summary>
    /// Set after rows are added and cleared when a request goes out, so one page request is
    /// outstanding at a time.
    /// </summary>
    private bool isGetLog;
    private Transform parentTran;
    private ScrollRect ViewRect;
    private GameObject logitem;
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/laxin/NewPlayerRewardLogPanel";
        layer = PanelLayer.Panel;
    }
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skinTrans = skin.transform;
        BackBtn = skinTrans.Find("BackButton").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);

        parentTran = skinTrans.Find("Scroll View/Viewport/Content");
        ViewRect = skinTrans.Find("Scroll View").GetComponent<ScrollRect>();
        ViewRect.onValueChanged.AddListener(CheckScrollPos);
        logitem = Resources.Load("Prefabs/laxin/rewordLogItem", typeof(GameObject)) as GameObject;
    }

    void Start()
    {
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        Global.currentPanel = "NewPlayerRewardLogPanel";
        SDKManager._instance.SetCancesScrosHeight(ViewRect.transform, 220f, 0);
        offset = 0;
        isGetLog = false;
        GetNewPlayerLogs(offset);
    }
    private void Update()
    {
        if (Global.currentPanel == "NewPlayerRewardLogPanel")
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackBtnClick();
            }
        }
    }
    void GetNewPlayerLogs(int start)
    {
        GetPlayerInviteActivityLog con = new GetPlayerInviteActivityLog();
        con.Offset = start;
        con.Count = 20;
        WSManager.instance.Send(JsonMapper.ToJson(con));
    }
    void CheckScrollPos(Vector2 pos)
    {
        // Fires when the content is dragged more than 0.01 past its bottom edge.
        if (pos.y<-0.01&& isGetLog)
        {
            GetNewPlayerLogs(offset);
            isGetLog = false;
        }
    }

    void OnBackBtnClick()
    {
        // Gives Escape handling back to the task list panel, whose name this sets, rather than
        // clearing it.
        Global.currentPanel = "NewPlayerTaskListPanel";
        Close();
    }
    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData json = JsonMapper.ToObject(msg);
        if (json != null && (bool)json["Result"])
        {
            if (json["Whom"].ToString()== "GetPlayerInviteActivityLog")
            {
                JsonData data = json["Logs"];
                // The list is reset before the empty check, so an empty reply also empties
                // PlayerData's copy.
                PlayerData.Instance.NewPlayerRewardList = new List<PlayerInviteActivityLog>();
                if (data.Count < 1)
                {
                    // The tip differs: no data at all on the first page, no more data on later
                    // pages.
                    if (offset == 0)
                    {
                        PanelMgr.instance.OpenPanel<ShowTips>("", "还没有数据信息");
                    }
                    else
                    {
                        PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多数据了");
                    }
                    return;
                }
                for (int i =0; i<data.Count;i++)
                {
                    PlayerInviteActivityLog config = ResolveMsgTools.Instance.ResovleNewPlayerLogsConfig(data[i]);
                    PlayerData.Instance.NewPlayerRewardList.Add(config);
                }
                if (offset==0)
                {
                    AddTaskItem(PlayerData.Instance.NewPlayerRewardList);
                }
                else
                {
                    AddTaskSigleItem(PlayerData.Instance.NewPlayerRewardList);
                }
                // Offset grows by the actual count returned, so a short page still lines up the
                // next request.
                offset += data.Count;
            }
        }
    }

    /// <summary>
    /// Sets the layout to fill from the top and scrolls to the top; unlike a rebuild, existing rows
    /// are not removed.
    /// </summary>
    void AddTaskItem(List<PlayerInviteActivityLog> data)
    {
        parentTran.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        parentTran.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);

        AddTaskSigleItem(data);
        ViewRect.verticalNormalizedPosition = 1f;
    }
    void AddTaskSigleItem(List<PlayerInviteActivityLog> data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            GameObject item = GameObject.Instantiate(logitem, parentTran);
            // The suffix is the index within the page, so names repeat across pages.
            item.name = logitem.name + i;
            UpdateTaskInfo(item, data[i]);

        }
        isGetLog = true;
    }
    void UpdateTaskInfo(GameObject item, PlayerInviteActivityLog data)
    {
        SDKManager._instance.SetHeadImg(data.HeadImg, item.transform.Find("HeadImage/Image").GetComponent<Image>());
        item.transform.Find("NickName").GetComponent<Text>().text = data.NickName;
        item.transform.Find("Time").GetComponent<Text>().text = data.CreateOn;
        item.transform.Find("Shuoming").GetComponent<Text>().text = data.Description;
        // Zero and gains get a "+" prefix (5 gives "+5元"). Losses keep their own minus sign (-3
        // gives "-3元") and are tinted red.
        if (data.RewardMoney >=0)
        {
            item.transform.Find("Num").GetComponent<Text>().text = "+" + data.RewardMoney + "元";
        }
        else
        {
            item.transform.Find("Num").GetComponent<Text>().text = data.RewardMoney + "元";
            item.transform.Find("Num").GetComponent<Text>().color = new Color(0.96f, 0.27f, 0.15f, 1f);
        }
    }
}
