/*
 * Lists announcements received over the shared WebSocket. Start subscribes OnServerMessage and
 * then requests notices. A GetNotices reply replaces PlayerData's notice list, and unless its
 * first entry is the default placeholder, CreatNoticeList rebuilds one row per notice from the
 * NoticeItem prefab. Clicking a row opens the content panel with the full text, and OnClosed
 * unsubscribes the handler.
 */
using BestHTTP.WebSocket;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Notice : PanelBase {
    //返回按钮
    Button BackBtn;
    //父对象
    Transform parentTran;
    //公告预制体
    GameObject NoticeItem;
    //公告内容
    Transform NoticeContentPanel;
    Text contentText;
    //公告数量
    int noticeCount;
    //未读公告数量
    int count_New;

    public override void Init(params object[] args) {
        base.Init(args);
        skinPath = "Prefabs/NoticePanel";
        layer = PanelLayer.Panel;
    }

    public override void OnShowing() {
        base.OnShowing();
        Transform skinTransform = skin.transform;
        BackBtn = skinTransform.Find("TOPImage/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);
        parentTran = skinTransform.Find("Scroll View/Viewport/Content").transform;
        // The prefab is loaded once per showing and cloned for every row in CreatNoticeList.
        NoticeItem = Resources.Load("Prefabs/Item/NoticeItem", typeof(GameObject)) as GameObject;
        NoticeContentPanel = skinTransform.Find("ContentPanel").transform;
        contentText = skinTransform.Find("BGImage/NoticeText").GetComponent<Text>();
        noticeCount = PlayerData.Instance.NoticeDataList.Count;
        count_New = 0;
    }

    public override void OnShowed() {
        base.OnShowed();
    }

    // Use this for initialization
    void Start() {
        // The handler is attached before the request is sent so that the reply can be handled.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        WSManager.instance.GetNoticeMsg();
    }

    void OnBackBtnClick() {
        Close();
    }

    public override void OnClosed() {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    void CreatNoticeList(List<NoticeInfo> data) {
        //清除Content下之前所有物体
        int childCount = parentTran.childCount;
        if (childCount > 0) {
            for (int i = 0; i < childCount; i++) {
                Destroy(parentTran.GetChild(i).gameObject);
            }
        }
        // An empty list leaves the content cleared with no rows.
        if (data.Count < 1) {
            return;
        }
        for (int i = 0; i < data.Count; i++) {
            var item = Instantiate(NoticeItem, parentTran);
            item.name = NoticeItem.name + i.ToString();
            UpdateNoticeItem(item, i, data[i]);
        }
    }


    //根据数据更新公告信息
    void UpdateNoticeItem(GameObject item, int i, NoticeInfo data) {
        item.transform.Find("Title").GetComponent<Text>().text = data.Title;
        // Previews are capped at 16 characters: a 20-character content shows its first 16 followed
        // by "......", while content of 16 or fewer characters is shown whole.
        item.transform.Find("Content").GetComponent<Text>().text = data.Content.Length > 16 ? data.Content.Substring(0, 16) + "......" : data.Content;
        item.transform.Find("Time").GetComponent<Text>().text = data.StartTime;
        // The lambda captures this row's data, so each row opens its own notice.
        item.transform.GetComponent<Button>().onClick.AddListener(() => OnCheckNotice(data));
    }
    //查看公告内容
    void OnCheckNotice(NoticeInfo data) {
        NoticeContentPanel.gameObject.SetActive(true);
        NoticeContentPanel.Find("Image/Title").GetComponent<Text>().text = data.Title;
        NoticeContentPanel.Find("Image/Content").GetComponent<Text>().text = data.Content;
        NoticeContentPanel.Find("Image/Time").GetComponent<Text>().text = data.StartTime;
        NoticeContentPanel.Find("Image/CloseButton").GetComponent<Button>().onClick.AddListener(OnCloseContentPanelClick);
    }
    void OnCloseContentPanelClick() {
        NoticeContentPanel.gameObject.SetActive(false);
    }

    //处理服务端发来的消息
    private void OnServerMessage(WebSocket ws, string msg) {
        JsonData jsonObject = JsonMapper.ToObject(msg);
        string whomSay = jsonObject["Whom"].ToString();
        // Replies to other requests arrive on the same socket and are ignored here.
        if (whomSay=="GetNotices") {
            JsonData NoticeDatas = jsonObject["Notices"];           
            if (NoticeDatas.IsArray) {
                // An empty array returns before the stored list is touched, so the previous
                // notices in PlayerData remain.
                if (NoticeDatas.Count < 1) {
                    return;
                }
                PlayerData.Instance.NoticeDataList = new List<NoticeInfo>();
                for (int i = 0; i < NoticeDatas.Count; i++) {
                    NoticeInfo noticeData = ResolveMsgTools.Instance.ResolveNoticeCfg(NoticeDatas[i]);
                    PlayerData.Instance.NoticeDataList.Add(noticeData);
                }
                // If the first notice's title carries the default-notice marker, a tip is shown
                // and no rows are built.
                if (PlayerData.Instance.NoticeDataList[0].Title.Contains("默认公告")) {                   
                    PanelMgr.instance.OpenPanel<ShowTips>("","暂无公告");
                    return;
                }
                CreatNoticeList(PlayerData.Instance.NoticeDataList);
            }
        }
    }

}
