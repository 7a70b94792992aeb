/*
 * Shows the player's points log as a list that loads more as the player scrolls. Start shows the
 * current points and asks the server for 20 entries from offset 0. Each GetIntegralLog reply
 * replaces PlayerData.Instance.GradeIntegralLogs with that batch. The first batch rebuilds the
 * list and later batches are appended, and then offset grows by the batch size. Pulling past the
 * bottom requests the next page, and isinteInfo lets only one request go out until its entries
 * arrive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP.WebSocket;
using LitJson;
using System;

/// <summary>
/// 积分记录界面
/// </summary>
public class IntegralRecordManger : PanelBase
{
    private Text MyIntel;
    private Button BackBtn;

    /// <summary>
    /// Set after entries are added and cleared when a page is requested. An empty reply never sets
    /// it again, so no further pages are requested after that.
    /// </summary>
    private bool isinteInfo;
    /// <summary>
    /// The count of entries loaded so far, used as the start of the next request.
    /// </summary>
    private int offset;
    private Transform logParent;
    private ScrollRect ViewRect;
    private GameObject logItem;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/Hall/IntegralRecordPanel";
        layer = PanelLayer.Panel;


    }
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skinTrans = skin.transform;
        MyIntel = skinTrans.Find("Integral").GetComponent<Text>();
        BackBtn = skinTrans.Find("BackButton").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBacKBtnClick);
        logParent = skinTrans.Find("Scroll View/Viewport/Content");
        ViewRect = skinTrans.Find("Scroll View/").GetComponent<ScrollRect>();
        ViewRect.onValueChanged.AddListener(CheckScrollPos);
        logItem = Resources.Load("Prefabs/Hall/IntegralItem", typeof(GameObject)) as GameObject;

    }

    // Start is called before the first frame update
    void Start()
    {
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        offset = 0;
        isinteInfo = false;
        MyIntel.text = PlayerData.Instance.userGradeInfo.Integral.ToString();
        GetIntegralLogs(offset);
        Umeng.Analytics.Event("grade_record");


    }

    private void OnBacKBtnClick()
    {
        Close();
    }
    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    private void CheckScrollPos(Vector2 pos)
    {
        // The y value is the vertical normalized position, 1 at the top and 0 at the bottom; below
        // -0.03 means the list was pulled slightly past the bottom.
        if (pos.y < -0.03 && isinteInfo)
        {
            GetIntegralLogs(offset);
            isinteInfo = false;
        }
    }

    //获取积分日志记录
    private void GetIntegralLogs(int start)
    {
        GetIntegralLog sendMsg = new GetIntegralLog();
        sendMsg.Offset = start;
        // Page size: each request asks for up to 20 entries.
        sendMsg.Count = 20;
        WSManager.instance.Send(JsonMapper.ToJson(sendMsg));
    }

    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData Jd = JsonMapper.ToObject(msg);
        if (Jd != null)
        {
            if ((bool)Jd["Result"])
            {
                if (Jd["Whom"].ToString() == "GetIntegralLog")
                {
                    JsonData Logs = Jd["Logs"];
                    // The list is rebuilt for each reply, so it holds only the newest batch, which
                    // is exactly what gets added to the view.
                    PlayerData.Instance.GradeIntegralLogs = new List<IntegralLog>();
                    // An empty batch shows a tip and returns before offset or isinteInfo change.
                    if (Logs.Count < 1)
                    {
                        PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多记录了");
                        return;
                    }


                    for (int i = 0; i < Logs.Count; i++)
                    {
                        IntegralLog config = ResolveMsgTools.Instance.ResovleIntegralLogConfig(Logs[i]);
                        PlayerData.Instance.GradeIntegralLogs.Add(config);
                    }

                    // offset is still 0 for the first reply because it is only increased further
                    // down.
                    if (offset == 0)
                    {
                        AddLogsItem(PlayerData.Instance.GradeIntegralLogs);
                    }
                    else
                    {
                        AddSingleItem(PlayerData.Instance.GradeIntegralLogs);
                    }


                    // For example, batches of 20 and then 7 move offset to 20 and then 27.
                    offset += (int)Logs.Count;


                    
                }
            }
        }
    }
    //生成积分日志
    private void AddLogsItem(List<IntegralLog> data)
    {
        // With a top-left corner and pivot, new rows are laid out downward from the top of the
        // content.
        logParent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        logParent.GetComponent<RectTransform>().pivot = new Vector2(0, 1);

        int aa = logParent.childCount;
        if (aa > 0)
        {
            for (int i = 0; i < aa; i++)
            {
                // Destroy takes effect at the end of the frame, so indexing up to the child count
                // read earlier still reaches every old row.
                Destroy(logParent.GetChild(i).gameObject);
            }
        }

        AddSingleItem(data);

        // After a full rebuild the view jumps back to the top.
        ViewRect.verticalNormalizedPosition = 1;
    }
    //继续生成积分日志
    private void AddSingleItem(List<IntegralLog> data)
    {
        if (data.Count < 1)
        {
            return;
        }
        for (int i = 0; i < data.Count; i++)
        {
            GameObject tempReco = Instantiate(logItem, logParent) as GameObject;
            // The name uses the index within the batch, so each appended page starts again at
            // logItem's name followed by 0.
            tempReco.name = logItem.name + (i);
            UpdateInfoItem(tempReco, data[i]);
        }
        isinteInfo = true;
    }

    private void UpdateInfoItem(GameObject item, IntegralLog data)
    {
        item.transform.Find("Shuoming").GetComponent<Text>().text = data.Description;
        DateTime dateTime = DateTime.Now;
        // CreateTime is read as seconds counted from 1970-01-01 08:00, a fixed 8-hour offset, so
        // "0" is shown as 1970-01-01 08:00:00 in the local format.
        DateTime lastdate = new DateTime(1970, 1, 1, 8, 0, 0).AddSeconds(double.Parse(data.CreateTime));
        item.transform.Find("Time").GetComponent<Text>().text = lastdate.ToString();
        // Gains get a leading plus: 5 shows "+5", 0 shows "+0", and -3 keeps its own sign as "-3".
        if (data.Integral >= 0)
        {
            item.transform.Find("Num").GetComponent<Text>().text = "+" + data.Integral;
        }
        else
        {
            item.transform.Find("Num").GetComponent<Text>().text = data.Integral.ToString();

        }

    }
}
