/*
 * A paged panel listing invite-activity records, filtered by one of three tabs. Init names the
 * prefab and layer, OnShowing finds and wires the controls, and Start subscribes to the shared web
 * socket and requests the first page of the doing tab. Requests go out as
 * GetPlayerInviteActivityInfo JSON carrying a status, offset and count. OnServerMessage picks out
 * replies by their Whom field and either rebuilds or extends the list. The fields offset,
 * isgetInfo and status form the paging state shared by the tab handlers, the scroll listener and
 * the reply handler.
 */
using System.Collections.Generic;
using BestHTTP.WebSocket;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class NewPlayerActTaskInfos : PanelBase
{
    Button BackBtn;
    NewPlayerTaskStatus taskStatus;
    Button StatusDoingBtn;
    Button StatusCompletedBtn;
    Button StatusFailedBtn;
    /// <summary>
    /// The number of records already loaded for the current tab. It is sent as the next request's
    /// Offset and reset to 0 on each tab switch.
    /// </summary>
    int offset;
    /// <summary>
    /// Set once a page has been added and cleared by the scroll listener when it sends. This keeps
    /// only one follow-up request out at a time.
    /// </summary>
    bool isgetInfo;
    Transform parentTran;
    ScrollRect TaskViewRect;
    /// <summary>
    /// The tab number, 0, 1 or 2, written by UpdateTaskSelectStatus and sent by scroll requests.
    /// Tab clicks and Start send (int)taskStatus instead.
    /// </summary>
    int status;
    GameObject taskitem;
    Button CheckRewardLogBtn;
    /// <summary>
    /// Only names the prefab and layer. The controls are looked up later in OnShowing, once skin
    /// exists.
    /// </summary>
    public override void Init(params object[] _params)
    {
        base.Init(_params);

        skinPath = "Prefabs/laxin/NewPlayerTaskListPanel";
        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();

        Transform skinTrans = skin.transform;

        BackBtn = skinTrans.Find("TOPImage/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);

        StatusDoingBtn = skinTrans.Find("SelectList/Doing").GetComponent<Button>();
        StatusDoingBtn.onClick.AddListener(OnDoingBtnClick);

        StatusCompletedBtn = skinTrans.Find("SelectList/Complete").GetComponent<Button>();
        StatusCompletedBtn.onClick.AddListener(OnCompleteBtnClick);

        StatusFailedBtn = skinTrans.Find("SelectList/Failed").GetComponent<Button>();
        StatusFailedBtn.onClick.AddListener(OnFailedBtnClick);

        parentTran = skinTrans.Find("Scroll View/Viewport/Content");
        TaskViewRect = skinTrans.Find("Scroll View").GetComponent<ScrollRect>();
        // Every scroll change runs CheckScrollPos, which decides whether to fetch the next page.
        TaskViewRect.onValueChanged.AddListener(CheckScrollPos);

        taskitem = Resources.Load("Prefabs/laxin/NewTaskItem", typeof(GameObject)) as GameObject;

        CheckRewardLogBtn = skinTrans.Find("TOPImage/RewordLog").GetComponent<Button>();
        CheckRewardLogBtn.onClick.AddListener(OnCheckRewardBtnClick);

    }


    // Start is called before the first frame update
    void Start()
    {
        // Subscribed here and removed in OnClosed. While the panel is open, every socket message
        // reaches OnServerMessage, and the Whom check filters out the rest.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        // Update tests this string to decide whether Escape belongs to this panel; OnBackBtnClick
        // hands it back to the activities panel.
        Global.currentPanel = "NewPlayerTaskListPanel";
        SDKManager._instance.SetCancesScrosHeight(TaskViewRect.transform, 320.0f, 0f);
        offset = 0;
        isgetInfo = false;
        taskStatus = NewPlayerTaskStatus.doing;
        UpdateTaskSelectStatus();
        GetTaskInfoList(offset, (int)taskStatus);
    }


    // Update is called once per frame
    void Update()
    {
        // Other panels set Global.currentPanel as well, so Escape closes this one only while it is
        // current.
        if (Global.currentPanel == "NewPlayerTaskListPanel")
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackBtnClick();
            }
        }
    }
    void OnBackBtnClick()
    {
        Global.currentPanel = "NewPlayerActivitiesPanel";
        Close();
        // After closing, sends a one-record request with Status 3 and offset 0.
        GetPlayerInviteActivityInfo sendmessage = new GetPlayerInviteActivityInfo();
        sendmessage.Status = 3;
        sendmessage.Offset = 0;
        sendmessage.Count = 1;
        WSManager.instance.Send(JsonMapper.ToJson(sendmessage));
    }

    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    void GetTaskInfoList(int start, int state)
    {
        GetPlayerInviteActivityInfo sendmessage = new GetPlayerInviteActivityInfo();
        sendmessage.Status = state;
        sendmessage.Offset = start;
        sendmessage.Count = 20;
        WSManager.instance.Send(JsonMapper.ToJson(sendmessage));
    }


    /// <summary>
    /// Clicking the active tab does nothing. Otherwise the tab images change, offset resets, and
    /// page one is requested, whose reply rebuilds the list.
    /// </summary>
    void OnDoingBtnClick()
    {
        if (taskStatus == NewPlayerTaskStatus.doing)
            return;

        taskStatus = NewPlayerTaskStatus.doing;
        UpdateTaskSelectStatus();
        offset = 0;
        GetTaskInfoList(offset, (int)taskStatus);
    }
    void OnCompleteBtnClick()
    {
        if (taskStatus == NewPlayerTaskStatus.complete)
            return;

        taskStatus = NewPlayerTaskStatus.complete;
        UpdateTaskSelectStatus();
        offset = 0;
        GetTaskInfoList(offset, (int)taskStatus);
    }
    void OnFailedBtnClick()
    {
        if (taskStatus == NewPlayerTaskStatus.failed)
            return;

        taskStatus = NewPlayerTaskStatus.failed;
        UpdateTaskSelectStatus();
        offset = 0;
        GetTaskInfoList(offset, (int)taskStatus);
    }
    void CheckScrollPos(Vector2 pos)
    {
        // A normalized y below -0.01 means the content has been dragged slightly past its bottom.
        // Only then, and only if the last page has arrived, is the next page requested.
        if (pos.y < -0.01f && isgetInfo)
        {
            GetTaskInfoList(offset, status);
            isgetInfo = false;
        }
    }

    void OnCheckRewardBtnClick()
    {
        PanelMgr.instance.OpenPanel<NewplayerActivitiesLogManager>("");
    }
    /// <summary>
    /// Swaps each tab's sprite so only the selected tab shows its _02 image, and records the tab
    /// number in status.
    /// </summary>
    void UpdateTaskSelectStatus()
    {
        switch (taskStatus)
        {
            case NewPlayerTaskStatus.doing:
                StatusDoingBtn.transform.GetComponent<Image>().sprite = Resources.Load("TextureUI/laxin/new_doying_02", typeof(Sprite)) as Sprite;
                StatusCompletedBtn.transform.GetComponent<Image>().sprite = Resources.Load("TextureUI/laxin/new_wancheng_01", typeof(Sprite)) as Sprite;
                StatusFailedBtn.transform.GetComponent<Image>().sprite = Resources.Load("TextureUI/laxin/new_failed_01", typeof(Sprite)) as Sprite;
                status = 0;
                break;
            case NewPlayerTaskStatus.complete:
                StatusDoingBtn.transform.GetComponent<Image>().sprite = Resources.Load("TextureUI/laxin/new_doying_01", typeof(Sprite)) as Sprite;
                StatusCompletedBtn.transform.GetComponent<Image>().sprite = Resources.Load("TextureUI/laxin/new_wancheng_02", typeof(Sprite)) as Sprite;
                StatusFailedBtn.transform.GetComponent<Image>().sprite = Resources.Load("TextureUI/laxin/new_failed_01", typeof(Sprite)) as Sprite;
                status = 1;
                break;
            case NewPlayerTaskStatus.failed:
                StatusDoingBtn.transform.GetComponent<Image>().sprite = Resources.Load("TextureUI/laxin/new_doying_01", typeof(Sprite)) as Sprite;
                StatusCompletedBtn.transform.GetComponent<Image>().sprite = Resources.Load("TextureUI/laxin/new_wancheng_01", typeof(Sprite)) as Sprite;
                StatusFailedBtn.transform.GetComponent<Image>().sprite = Resources.Load("TextureUI/laxin/new_failed_02", typeof(Sprite)) as Sprite;
                status = 2;
                break;
        }
    }



    void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData getdata = JsonMapper.ToObject(msg);
        if (getdata != null)
        {
            // Replies whose Result is false, or whose Whom names another request, are ignored.
            if ((bool)getdata["Result"])
            {
                if (getdata["Whom"].ToString() == nameof(GetPlayerInviteActivityInfo))
                {
                    JsonData listdata = getdata["Infos"];
                    // The list is replaced on each reply, so it holds only the latest page, not
                    // every item on screen.
                    PlayerData.Instance.NewPlayerInfosList = new List<PlayerInviteActivityInfo>();
                    // With offset 0, an empty reply means the tab has no records, so old items are
                    // cleared and a tip is shown. A later empty page only reports that there is
                    // nothing more. isgetInfo stays false after an empty reply, so scrolling sends
                    // nothing further until a page is added.
                    if (listdata.Count < 1)
                    {
                        if (offset == 0)
                        {
                            ClearItem(parentTran);
                            PanelMgr.instance.OpenPanel<ShowTips>("", "还没有数据信息");
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多数据了");
                        }
                    }
                    else
                    {
                        for (int i = 0; i < listdata.Count; i++)
                        {
                            var item = ResolveMsgTools.Instance.ResovleNewPlayerInfoConfig(listdata[i]);
                            PlayerData.Instance.NewPlayerInfosList.Add(item);
                        }
                        // Example: a first reply of 20 rebuilds the list and sets offset to 20.
                        // The scroll request then asks from 20, and a reply of 7 is appended,
                        // making offset 27.
                        if (offset == 0)
                            AddTaskItem(PlayerData.Instance.NewPlayerInfosList);
                        else
                            AddTaskSigleItem(PlayerData.Instance.NewPlayerInfosList);
                        offset += listdata.Count;
                    }
                }
            }
        }
    }
    void ClearItem(Transform parent)
    {
        // childCount is read once, and Destroy takes effect only at the end of the frame, so
        // GetChild(i) stays valid through the loop.
        int childcount = parent.childCount;
        if (childcount > 0)
        {
            for (int i = 0; i < childcount; i++)
            {
                GameObject.Destroy(parent.GetChild(i).gameObject);
            }
        }
    }

    void AddTaskItem(List<PlayerInviteActivityInfo> data)
    {
        // Makes the grid fill from the top-left and pins the content at its top, so a rebuilt list
        // starts at the top. A verticalNormalizedPosition of 1 then scrolls there.
        parentTran.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        parentTran.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        ClearItem(parentTran);
        AddTaskSigleItem(data);
        TaskViewRect.verticalNormalizedPosition = 1;
    }

    void AddTaskSigleItem(List<PlayerInviteActivityInfo> data)
    {
        //为活动信息生成Item条目
        for (int i = 0; i < data.Count; i++)
        {
            var item = Instantiate(taskitem, parentTran);
            // The suffix restarts at 0 on each page, so appended items repeat names used by
            // earlier pages.
            item.name = taskitem.name + i.ToString();
            UpdateTaskInfo(item, data[i]);
        }
        // Re-arms the scroll listener. It is set even when data is empty.
        isgetInfo = true;
    }

    //更新任务信息
    void UpdateTaskInfo(GameObject item, PlayerInviteActivityInfo data)
    {
        SDKManager._instance.SetHeadImg(data.HeadImg, item.transform.Find("HeadImage/Image").GetComponent<Image>());
        item.transform.Find("NickName").GetComponent<Text>().text = data.NickName;
        item.transform.Find("Time").GetComponent<Text>().text = data.AddTime;
        // Any TaskStatus1 other than 1 gets the failure label.
        if (data.TaskStatus1 == 1)
        {
            item.transform.Find("Task1/Press").GetComponent<Text>().text = "已邀请";
        }
        else
        {
            item.transform.Find("Task1/Press").GetComponent<Text>().text = "已失败";
        }

        // For TaskStatus2, TaskStatus3 and Status, codes outside 0 to 2 leave the prefab's default
        // text in place.
        if (data.TaskStatus2 == 0)
        {
            item.transform.Find("Task2/Press").GetComponent<Text>().text = "72小时内下有效订单";
        }
        else if (data.TaskStatus2 == 1)
        {
            item.transform.Find("Task2/Press").GetComponent<Text>().text = "已下单付款";
        }
        else if (data.TaskStatus2 == 2)
        {
            item.transform.Find("Task2/Press").GetComponent<Text>().text = "订单已完成";
        }

        if (data.TaskStatus3 == 0)
        {
            item.transform.Find("Task3/Press").GetComponent<Text>().text = "已登录" + data.LoginTimes + "天";
        }
        else if (data.TaskStatus3 == 1)
        {
            item.transform.Find("Task3/Press").GetComponent<Text>().text = "已完成";
        }
        else if (data.TaskStatus3 == 2)
        {
            item.transform.Find("Task3/Press").GetComponent<Text>().text = "已失败";
        }

        // Status 2 also overwrites the Task2 text written above, so this block must stay after the
        // TaskStatus2 block.
        if (data.Status == 0)
        {
            item.transform.Find("State").GetComponent<Text>().text = "待领取" + data.WillGetMoney + "元";
        }
        else if (data.Status == 1)
        {
            item.transform.Find("State").GetComponent<Text>().text = "已完成";
        }
        else if (data.Status == 2)
        {
            item.transform.Find("State").GetComponent<Text>().text = "已失败";
            item.transform.Find("Task2/Press").GetComponent<Text>().text = "首单无效失败";
        }


    }

}
