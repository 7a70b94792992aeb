/*
 * Shows the player's mail, a page at a time, over the shared WebSocket. Start subscribes to socket
 * messages and asks for the first page with GetMails at offset 0. OnServerMessage handles the
 * replies: a page at offset 0 replaces the list, later pages are appended, and mailOffset moves
 * forward by each page's count. Dragging past the bottom asks for the next page, at most once per
 * page received. Clicking a mail opens the detail view and sends ReadMail; closing it shows the
 * reply's Description as a tip and reloads from offset 0. The handler is removed in OnClosed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP.WebSocket;
using System.Text.RegularExpressions;
using LitJson;

public class Message : PanelBase
{
    public static Message instance;

    public Button backBtn;
    Transform scrollViewObjTrans;
    Transform mailTrans;
    List<MailData> mailList;
    /// <summary>
    /// mailOffset counts the mails received so far, and the next page request uses it as its
    /// offset.
    /// </summary>
    int mailOffset;
    private Transform scrollViewTrans;
    private ScrollRect scrollViewRect;
    /// <summary>
    /// getMail is raised only after a non-empty page is added and cleared when a scroll request
    /// goes out, so overscrolling sends one request at a time and an empty page stops paging.
    /// </summary>
    private bool getMail;
    private GameObject messageItem;
    private Text senderText;
    private Text contentText;
    private Text sendtimetext;
    private Transform showMailTrans;
    /// <summary>
    /// getRewardStr holds the ReadMail reply's description until the detail view closes; OnShowed
    /// and the closing tip reset it.
    /// </summary>
    private string getRewardStr;
    private Button mailCloseBtn;

    public override void Init(params object[] args)
    {
        base.Init(args);

        skinPath = "Prefabs/MessagePanel";

        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();
        Transform trans = skin.transform;
        scrollViewObjTrans = trans.Find("Messege");
        backBtn = trans.Find("TOPImage/Back").GetComponent<Button>();
        backBtn.onClick.AddListener(OnBackOnClick);

        getMail = false;
        scrollViewTrans = scrollViewObjTrans.Find("Scroll View/Viewport/Content");
        scrollViewRect = scrollViewObjTrans.Find("Scroll View").GetComponent<ScrollRect>();
        scrollViewRect.onValueChanged.AddListener(CheckScrollPos);
        messageItem = Resources.Load<GameObject>("Prefabs/Item/MailItem");

        showMailTrans = trans.Find("ShowMailObj").transform;
        senderText = showMailTrans.Find("SenderText").GetComponent<Text>();
        contentText = showMailTrans.Find("ContentText").GetComponent<Text>();
        sendtimetext = showMailTrans.Find("SendTimeText").GetComponent<Text>();
        mailCloseBtn = showMailTrans.Find("TOPImage/Back").GetComponent<Button>();
        mailCloseBtn.onClick.AddListener(OnMailCloseBtnClick);
    }

    public override void OnShowed()
    {
        base.OnShowed();
        getRewardStr = "";
    }

    // Use this for initialization
    void Start()
    {
        // The handler added in Start is removed in OnClosed, so the panel stops reacting to socket
        // messages once closed.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        SDKManager._instance.SetCancesScrosHeight(scrollViewRect.transform, 190f, 0f);
        InitMessagePanel();
    }

    // Update is called once per frame
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackOnClick();
            }
        }
    }

    private void InitMessagePanel()
    {
        OnMailBtnClick();
    }

    private void OnMailBtnClick()
    {
        // No reload happens while the list is hidden behind the detail view; OnMailCloseBtnClick
        // shows the list again before calling this, so its reload goes ahead.
        if(!scrollViewObjTrans.gameObject.activeSelf)
        {
            return;
        }
        mailOffset = 0;
        GetMailInfo(mailOffset);
    }

    /// <summary>
    /// 获取邮件列表
    /// </summary>
    /// <param name="start"></param>
    private void GetMailInfo(int start)
    {
        //获取邮件列表
        GetMailsData data = new GetMailsData();
        data.Offset = start;

        WSManager.instance.Send(JsonMapper.ToJson(data));
        Invoke("InvokeCloseWaittingPanel", 5);
    }
        
    public void OnBackOnClick()
    {
        // Unity's null check on the manager skips the icon update when no SHLiveMainManager
        // exists.
        Close();
        if (SHLiveMainManager.instance)
        {
            SHLiveMainManager.instance.UpdateNewMailIcon();
        }
    }

    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    #region 邮件逻辑
    private void AddMessageItem(List<MailData> data)
    {

        GridLayoutGroup grid = scrollViewTrans.GetComponent<GridLayoutGroup>();
        // The upper-left start corner and top pivot make the items flow down from the top of the
        // content.
        grid.startCorner = GridLayoutGroup.Corner.UpperLeft;
        scrollViewTrans.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);

        // Destroy is deferred to the end of the frame, so GetChild(i) keeps stable indices through
        // the loop and the new items are added after the old ones.
        int itemCount = scrollViewTrans.childCount;
        if (itemCount > 0)
        {
            for (int i = 0; i < itemCount; i++)
            {
                Destroy(scrollViewTrans.GetChild(i).gameObject);
            }
        }

        AddMessageItemSingle(data);

        // AddMessageItemSingle scrolls to the bottom (0), and this then resets a freshly loaded
        // list to the top (1).
        scrollViewRect.verticalNormalizedPosition = 1f;
    }

    private void AddMessageItemSingle(List<MailData> data)
    {
        // Returning early on an empty page leaves getMail false, so CheckScrollPos sends no
        // further requests.
        if (data.Count < 1)
        {
            return;
        }
        scrollViewRect.verticalNormalizedPosition = 0f;
        for (int i = 0; i < data.Count; i++)
        {
            GameObject item = Instantiate(messageItem, scrollViewTrans);
            // The index restarts at 0 for each page, so item names repeat across pages.
            item.name = messageItem.name + i;

            UpdateMsgItem(item, data[i]);
        }
        getMail = true;
    }

    private void UpdateMsgItem(GameObject item, MailData data)
    {
        GameObject readObj = item.transform.Find("ReadText").gameObject;
        readObj.SetActive(true);
        if (data.Unread)
        {
            readObj.transform.GetComponent<Text>().text = "未读";
            readObj.transform.GetComponent<Text>().color = new Color32(207, 65, 29, 255);
        }
        else
        {
            readObj.transform.GetComponent<Text>().text = "已读";
            readObj.transform.GetComponent<Text>().color = new Color32(28, 207, 57, 255);
        }
        
        // An FUID of 0 marks a system mail; any other value is labelled as a friend's.
        item.transform.Find("PlayerNameText").GetComponent<Text>().text = data.FUID == 0? "系统" : "好友";
        // The preview strips newline characters, while the detail view shows the full message.
        item.transform.Find("PlayerMessageText").GetComponent<Text>().text = Regex.Replace(data.Message, @"[\n]", "");

        // Each listener captures its own MailData; the listeners go away with their items when the
        // list is rebuilt.
        item.transform.GetComponent<Button>().onClick.AddListener(()=> {
            OnMessageItemClick(data);
        });
    }

    private void OnMessageItemClick(MailData data)
    {
        string  whom = data.FUID == 0? "系统" : "好友";
        senderText.text = whom + "消息";
        contentText.text = data.Message;
        sendtimetext.text = data.Time;
        // Hiding the list makes OnMailBtnClick skip reloads, and the active detail view blocks the
        // new-mail push reload.
        scrollViewObjTrans.gameObject.SetActive(false);
        showMailTrans.gameObject.SetActive(true);

        ReadMail readMail = new ReadMail();
        readMail.ID = data.ID;
        string spData = JsonMapper.ToJson(readMail);
        WSManager.instance.Send(spData);
    }

    public void OnMailCloseBtnClick()
    {
        showMailTrans.gameObject.SetActive(false);
        scrollViewObjTrans.gameObject.SetActive(true);

        // Only a description that is not blank after trimming is shown.
        if (getRewardStr.Trim() != "")
        {
            PanelMgr.instance.OpenPanel<Tips>("", getRewardStr);
            getRewardStr = "";
        }
        // The flag is cleared and then the list reloads, and the GetMails handler sets it again if
        // any mail on the new first page is unread.
        SHLiveMainManager.instance.HaveNewMail = false;
        senderText.text = "";
        contentText.text = "";
        sendtimetext.text = "";
        OnMailBtnClick();
    }

    private void CheckScrollPos(Vector2 pos)
    {
        // A negative normalised y means the view was dragged past its bottom edge; for example, y
        // = -0.05 with getMail set requests the page at the current mailOffset.
        if (pos.y < -0.01 && getMail)
        {
            getMail = false;
            GetMailInfo(mailOffset);
        }
    }
    #endregion

    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData jsdata = JsonMapper.ToObject(msg);
        // Replies without a true Result are ignored, and Whom selects the branch.
        if (jsdata != null && (bool)jsdata["Result"])
        {
            if (jsdata["Whom"].ToString() == "GetMails")
            {//获取邮件
                JsonData mail = jsdata["Mails"];
                if (mail.IsArray)
                {
                    mailList = new List<MailData>();
                    for (int i = 0; i < mail.Count; i++)
                    {
                        MailData singleMail = ResolveMsgTools.Instance.ResolveMailCfg(mail[i]);
                        if (singleMail.Unread)
                        {
                            SHLiveMainManager.instance.HaveNewMail = true;
                        }
                        mailList.Add(singleMail);
                    }
                    // For example, a first page of 10 replaces the list and sets the offset to 10;
                    // scrolling then requests offset 10, and a page of 5 is appended, making it
                    // 15.
                    if (mailOffset == 0)
                    {
                        AddMessageItem(mailList);
                    }
                    else
                    {
                        AddMessageItemSingle(mailList);
                    }
                    mailOffset += mail.Count;
                }
            }
            else if (jsdata["Whom"].ToString() == "ServerPushMessage")
            {//新邮件提醒
                if (jsdata["Type"].ToString() == "NewMail" && !showMailTrans.gameObject.activeSelf)
                {
                    SHLiveMainManager.instance.HaveNewMail = true;
                    OnMailBtnClick();
                }
            }
            else if (jsdata["Whom"].ToString() == "ReadMail")
            {

                // The description is kept for the closing tip, and the player info is requested
                // again from the server.
                getRewardStr = jsdata["Description"].ToString();
                WSManager.instance.GetPlayerInfoMsg();
            }
        }
    }
}
