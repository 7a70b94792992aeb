/*
 * Shows the new-player invite activity: the reward amounts, the newest invitee's task progress, a
 * rules popup and a share popup. Start subscribes to server messages and asks for the activity
 * summary. Its reply fills the amounts and then chains a second request for one invitee record.
 * Pressing share first fetches the invite URL from the server, and only that reply opens the share
 * popup. The share buttons later reuse that URL. Global.currentPanel marks this panel as the one
 * that reacts to the Escape key.
 */
using BestHTTP.WebSocket;
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class NewPlayerActivitiesManager : PanelBase
{
    private Button BackBtn;
    private Transform scrollTran;
    private Transform scrollParent;
    private Transform AcivitiesInfoTran;
    private Button ShareButton;

    private Transform ShareTran;
    private Button wechatBtn;
    private Button wechatMomentBtn;
    private Button ShareTranBtn;

    /// <summary>
    /// Empty until a GetActivityUrlOfInvite reply arrives, then holds the unescaped invite link
    /// passed to Share.
    /// </summary>
    private string shareUrl;

    private Button tipRulesBtn1;
    private Button tipRulesBtn2;
    private Transform RulesTran;
    private Button CloseRulesBtn;

    private Button CheckTaskBtn;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/laxin/NewPlayerActivitiesPanel";
        layer = PanelLayer.Panel;
    }
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skinTrans = skin.transform;
        BackBtn = skinTrans.Find("TOPImage/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);

        scrollTran = skinTrans.Find("Scroll View");
        scrollParent = scrollTran.Find("Viewport/Content");
        AcivitiesInfoTran = scrollParent.Find("ActivitiesInfo");
        ShareButton = scrollParent.Find("ShareButton").GetComponent<Button>();
        ShareButton.onClick.AddListener(OnShareBtnClick);

        ShareTran = skinTrans.Find("SelectSharePanel");
        ShareTranBtn = ShareTran.GetComponent<Button>();
        ShareTranBtn.onClick.AddListener(OnCloseSharePanelClick);
        wechatBtn = ShareTran.Find("WechatButton").GetComponent<Button>();
        wechatBtn.onClick.AddListener(OnWechatBtnClick);
        wechatMomentBtn = ShareTran.Find("WechatmomentButton").GetComponent<Button>();
        wechatMomentBtn.onClick.AddListener(OnWechatMomentBtnClick);


        tipRulesBtn1 = AcivitiesInfoTran.Find("NoReward/rules").GetComponent<Button>();
        tipRulesBtn1.onClick.AddListener(OnTipRulesBtnClick);
        tipRulesBtn2 = AcivitiesInfoTran.Find("Rewarded/rules").GetComponent<Button>();
        tipRulesBtn2.onClick.AddListener(OnTipRulesBtnClick);
        RulesTran = skinTrans.Find("RulesPanel");
        CloseRulesBtn = RulesTran.Find("Image/CloseButton").GetComponent<Button>();
        CloseRulesBtn.onClick.AddListener(OnCloseRulesBtnClick);

        CheckTaskBtn = AcivitiesInfoTran.Find("CheckButton").GetComponent<Button>();
        CheckTaskBtn.onClick.AddListener(OnCheckTaskBtnClick);

    }

    void Start()
    {
        // Subscribed here and removed in OnClosed, so replies only reach this panel while it is
        // open.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        // Update compares against this name, so Escape acts here only while no other panel has
        // claimed Global.currentPanel.
        Global.currentPanel = "NewPlayerActivitiesPanel";
        SDKManager._instance.SetCancesScrosHeight(scrollTran, 185f, 0);
        shareUrl = "";
        GetNewPlayerInfos();
        Umeng.Analytics.Event("newplayerinvite_enter");
    }

    /// <summary>
    /// Polls Escape every frame as a back key; the panel-name check stops it firing while another
    /// panel is on top.
    /// </summary>
    private void Update()
    {
        if (Global.currentPanel == "NewPlayerActivitiesPanel")
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackBtnClick();
            }
        }
    }
    void GetNewPlayerInfos()
    {
        GetInviteActivityInfo con = new GetInviteActivityInfo();
        WSManager.instance.Send(JsonMapper.ToJson(con));
    }

    /// <summary>
    /// Asks for a single record (Count 1, Offset 0) with status 3; only that first record is ever
    /// displayed.
    /// </summary>
    void GetNewTaskInfo()
    {
        GetPlayerInviteActivityInfo con = new GetPlayerInviteActivityInfo();
        con.Status = 3;
        con.Offset = 0;
        con.Count = 1;
        WSManager.instance.Send(JsonMapper.ToJson(con));
    }
    /// <summary>
    /// Doesn't open the share popup directly; it only requests the URL, and the reply handler opens
    /// the popup.
    /// </summary>
    void OnShareBtnClick()
    {
        GetActivityUrlOfInvite con = new GetActivityUrlOfInvite();
        WSManager.instance.Send(JsonMapper.ToJson(con));
    }
    void OnCheckTaskBtnClick()
    {
        // Opens the NewPlayerActTaskInfos panel with the full invitee task list.
        PanelMgr.instance.OpenPanel<NewPlayerActTaskInfos>("");
    }

    void OnTipRulesBtnClick()
    {
        RulesTran.gameObject.SetActive(true);
    }
    void OnCloseRulesBtnClick()
    {
        RulesTran.gameObject.SetActive(false);
    }
    void OnCloseSharePanelClick()
    {
        ShareTran.gameObject.SetActive(false);
    }
    private void OnWechatBtnClick()
    {
        string picUrl = "https://cdn.example/app/Hall/tanchuang/jd_miandan_share_icon.png";
        // string.Format with no arguments returns the text unchanged.
        string title = string.Format("星辰乐园百万新人补贴，每人都可领取0元商品！");
        // Share is called with channel 1, the link from the server, title, description and icon
        // URL; the popup closes afterwards.
        SDKManager._instance.Share(1, shareUrl, title, "我已经领到了，新人免费领0元商品！", picUrl);
        ShareTran.gameObject.SetActive(false);
        Umeng.Analytics.Event("newplayerinvite_start_share_wx");
    }

    private void OnWechatMomentBtnClick()
    {
        string picUrl = "https://cdn.example/app/Hall/tanchuang/jd_miandan_share_icon.png";
        string title = string.Format("星辰乐园百万新人补贴，每人都可领取0元商品！");
        // Same share as OnWechatBtnClick but with channel 2 and a different analytics event.
        SDKManager._instance.Share(2, shareUrl, title, "我已经领到了，新人免费领0元商品！", picUrl);
        ShareTran.gameObject.SetActive(false);
        Umeng.Analytics.Event("newplayerinvite_start_share_wxq");
    }
    void OnBackBtnClick()
    {
        // Clears the panel name so no panel keeps handling Escape on behalf of this one after it
        // closes.
        Global.currentPanel = "";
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
        if (json != null)
        {
            // Replies with Result false are ignored; the Whom field decides which of the three
            // requests a reply answers.
            if ((bool)json["Result"])
            {
                if (json["Whom"].ToString()== "GetInviteActivityInfo")
                {
                    AcivitiesInfoTran.Find("NoReward/money").GetComponent<Text>().text = json["WillGetMoney"].ToString();
                    AcivitiesInfoTran.Find("Rewarded/money").GetComponent<Text>().text = json["HasGotMoney"].ToString();
                    // Fetches the invitee record only after the summary arrives, so the two
                    // requests run in sequence.
                    GetNewTaskInfo();
                }
                else if (json["Whom"].ToString() == "GetPlayerInviteActivityInfo")
                {
                    JsonData data = json["Infos"];
                    // With no invitee, the task row and check button are hidden and a placeholder
                    // tip is shown instead.
                    if (data.Count  <1)
                    {
                        AcivitiesInfoTran.Find("NewTaskItem").gameObject.SetActive(false);
                        AcivitiesInfoTran.Find("CheckButton").gameObject.SetActive(false);
                        AcivitiesInfoTran.Find("NoTips").gameObject.SetActive(true);
                        return;
                    }
                    else
                    {
                        AcivitiesInfoTran.Find("NewTaskItem").gameObject.SetActive(true);
                        AcivitiesInfoTran.Find("CheckButton").gameObject.SetActive(true);
                        AcivitiesInfoTran.Find("NoTips").gameObject.SetActive(false);
                    }
                    PlayerInviteActivityInfo info = ResolveMsgTools.Instance.ResovleNewPlayerInfoConfig(data[0]);
                    SetNewPlayerTaskInfo(info);
                }
                else if (json["Whom"].ToString()== "GetActivityUrlOfInvite")
                {
                    // The URL arrives escaped and is decoded before it is stored for sharing.
                    shareUrl = WWW.UnEscapeURL(json["URL"].ToString());
                    ShareTran.gameObject.SetActive(true);
                    Umeng.Analytics.Event("newplayerinvite_start_share");
                }
            }
        }
    }

    /// <summary>
    /// Maps the record's numeric status fields to label texts. A value outside the listed cases
    /// leaves that label as it was.
    /// </summary>
    void SetNewPlayerTaskInfo(PlayerInviteActivityInfo data)
    {
        SDKManager._instance.SetHeadImg(data.HeadImg, AcivitiesInfoTran.Find("NewTaskItem/HeadImage/Image").GetComponent<Image>());
        AcivitiesInfoTran.Find("NewTaskItem/NickName").GetComponent<Text>().text = data.NickName;
        AcivitiesInfoTran.Find("NewTaskItem/Time").GetComponent<Text>().text = data.AddTime;
        // Task 1 has only two outcomes: 1 gives the invited label, and any other value gives the
        // failed label.
        if (data.TaskStatus1==1)
        {
            AcivitiesInfoTran.Find("NewTaskItem/Task1/Press").GetComponent<Text>().text = "已邀请";
        }
        else
        {
            AcivitiesInfoTran.Find("NewTaskItem/Task1/Press").GetComponent<Text>().text = "已失败";
        }
        if (data.TaskStatus2==0)
        {
            AcivitiesInfoTran.Find("NewTaskItem/Task2/Press").GetComponent<Text>().text = "72小时内下有效订单";
        }
        else if (data.TaskStatus2==1)
        {
            AcivitiesInfoTran.Find("NewTaskItem/Task2/Press").GetComponent<Text>().text = "已下单付款";
        }
        else if (data.TaskStatus2==2)
        {
            AcivitiesInfoTran.Find("NewTaskItem/Task2/Press").GetComponent<Text>().text = "订单已完成";
        }
        if (data.TaskStatus3==0)
        {
            // Status 0 on task 3 shows the login day count, e.g. 2 gives "已登录2天".
            AcivitiesInfoTran.Find("NewTaskItem/Task3/Press").GetComponent<Text>().text = "已登录"+data.LoginTimes+"天";
        }
        else if (data.TaskStatus3==1)
        {
            AcivitiesInfoTran.Find("NewTaskItem/Task3/Press").GetComponent<Text>().text ="已完成";
        }
        else if (data.TaskStatus3==2)
        {
            AcivitiesInfoTran.Find("NewTaskItem/Task3/Press").GetComponent<Text>().text = "已失败";
        }
        // The overall status is applied last on purpose: status 2 overwrites the task 2 text that
        // was set above.
        if (data.Status==0)
        {
            // Pending status shows the amount still to collect, e.g. 10 gives "待领取10元".
            AcivitiesInfoTran.Find("NewTaskItem/State").GetComponent<Text>().text = "待领取"+data.WillGetMoney+"元";
        }
        else if(data.Status==1)
        {
            AcivitiesInfoTran.Find("NewTaskItem/State").GetComponent<Text>().text ="已完成";
        }
        else if(data.Status==2)
        {
            AcivitiesInfoTran.Find("NewTaskItem/State").GetComponent<Text>().text ="已失败";
            AcivitiesInfoTran.Find("NewTaskItem/Task2/Press").GetComponent<Text>().text ="首单无效失败";
        }
    }
}
