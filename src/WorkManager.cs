/*
 * Task panel with daily and growth tabs backed by server data. Init sets the prefab path and
 * layer, OnShowing finds the UI parts and wires their buttons, and Start subscribes to WebSocket
 * messages and requests the task configuration. OnServerMessage splits the returned tasks by type
 * into PlayerData lists and rebuilds the visible tab, while tab buttons rebuild from those cached
 * lists without a request. Claiming sends a request whose reply opens a reward popup with a
 * countdown and asks for fresh configuration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP.WebSocket;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class WorkManager : PanelBase
{
    #region Variables

    private Button backBtn;

    private Transform workDailyParent;

    private ScrollRect workDailyRect;

    private Transform workGrowthParent;

    private Transform workTrans;

    /// <summary>
    /// Prefab loaded from Resources in OnShowing; every task row is an instance of it.
    /// </summary>
    private GameObject workItem;

    private Transform GetRewardTran;

    private Text RewardText;

    private Button OKRewardBtn;

    private Text countDownText;

    private Button DailyWorkBtn;

    private Button GrowhWorkBtn;

    public workType worktype;

    private Button RulesBtn;

    private Transform RulesTrans;

    private Button RulesCloseBtn;

    /// <summary>
    /// Set by UpdateItemInfo when a row has a claimable reward, and consumed by UpdateWorkInfo to
    /// load a banner on Android.
    /// </summary>
    private bool isCanLookBanner;
    #endregion

    #region Private Methods

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/WorkPanel";
        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();
        // Every later method uses the references gathered here, and Start calls UpadateWorkType on
        // the tab buttons, so this must run before Start.
        Transform tran = skin.transform;
        workTrans = tran.Find("Scroll View/Viewport/Content");

        backBtn = tran.Find("TOPImage/Back").GetComponent<Button>();
        backBtn.onClick.AddListener(OnBackOnClick);

        //工作
        workItem = Resources.Load("Prefabs/Item/WorkItem", typeof(GameObject)) as GameObject;

        GetRewardTran = tran.Find("GetRewardPanel");
        RewardText = GetRewardTran.Find("Image/rewardTxt").GetComponent<Text>();
        OKRewardBtn = GetRewardTran.Find("Image/Button").GetComponent<Button>();
        OKRewardBtn.onClick.AddListener(OnGetRewardBtnClick);
        countDownText = GetRewardTran.Find("Image/Button/Text").GetComponent<Text>();

        DailyWorkBtn = tran.Find("TOPImage/DailyWorkTitle").GetComponent<Button>();
        DailyWorkBtn.onClick.AddListener(OnDailyWorkBtnClick);
        GrowhWorkBtn = tran.Find("TOPImage/GrowthWorkTitle").GetComponent<Button>();
        GrowhWorkBtn.onClick.AddListener(OnGrowthworkBtnClick);

        RulesBtn = tran.Find("TOPImage/Rules").GetComponent<Button>();
        RulesBtn.onClick.AddListener(OnRulesBtnClick);
        RulesTrans = tran.Find("RulesPanel");
        RulesCloseBtn = RulesTrans.Find("TOPImage/Back").GetComponent<Button>();
        RulesCloseBtn.onClick.AddListener(OnRulesCloseClick);
    }

    public override void OnShowed()
    {
        base.OnShowed();
    }
    void Start()
    {
        // Subscribed here and removed in OnClosed; the reply arrives later through
        // OnServerMessage, which fills the list.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        Global.currentPanel = "WorkPanel";

        GetTaskConfig ctr = new GetTaskConfig();
        string senMsg1 = JsonMapper.ToJson(ctr);
        WSManager.instance.Send(senMsg1);
        isCanLookBanner = false;
        worktype = workType.daily;
        UpadateWorkType();
    }

    private void Update()
    {
        // The currentPanel check keeps Escape from closing this panel while another panel has
        // marked itself current.
        if (Global.currentPanel == "WorkPanel" && Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackOnClick();
        }
    }

    #endregion

    #region Public Methods
    void OnDailyWorkBtnClick()
    {
        if (worktype == workType.daily)
        {
            return;
        }
        worktype = workType.daily;
        // Rebuilds from the lists cached in PlayerData by the last configuration reply; nothing is
        // sent to the server.
        UpdateWorkInfo(workTrans, PlayerData.Instance.PlayerTaskDaily);
        UpadateWorkType();
    }

    void OnGrowthworkBtnClick()
    {
        if (worktype == workType.growth)
        {
            return;
        }
        worktype = workType.growth;
        UpdateWorkInfo(workTrans, PlayerData.Instance.PlayerTaskGrowth);
        UpadateWorkType();
    }

    void UpadateWorkType()
    {
        // Gives the active tab's label the highlight colour and greys the other; the two cases
        // mirror each other.
        switch (worktype)
        {
            case workType.daily:
                DailyWorkBtn.transform.Find("Text").GetComponent<Text>().color = new Color(0.913f, 0.189f, 0f, 1.000f);
                GrowhWorkBtn.transform.Find("Text").GetComponent<Text>().color = new Color(0.518f, 0.506f, 0.506f, 1.000f);
                break;
            case workType.growth:
                DailyWorkBtn.transform.Find("Text").GetComponent<Text>().color = new Color(0.518f, 0.506f, 0.506f, 1.000f);
                GrowhWorkBtn.transform.Find("Text").GetComponent<Text>().color = new Color(0.913f, 0.189f, 0f, 1.000f);
                break;
        }
    }

    void OnRulesBtnClick()
    {
        RulesTrans.gameObject.SetActive(true);
    }

    void OnRulesCloseClick()
    {
        RulesTrans.gameObject.SetActive(false);
    }

    IEnumerator CountDown()
    {
        // The OK button stays disabled while its label counts 3, 2, 1 at one-second steps, so the
        // popup cannot be dismissed for about three seconds.
        OKRewardBtn.interactable = false;
        for (int count = 3; count > 0; count--)
        {
            countDownText.text = count.ToString();
            yield return new WaitForSeconds(1.0f);
        }
        OKRewardBtn.interactable = true;
        countDownText.text = "领取奖励";
    }

    public void UpdateWorkInfo(Transform parent, List<Task> data)
    {
        // Destroy is deferred to the end of the frame, so the count and indices taken here still
        // refer to the old rows. Example: 4 old rows and 6 tasks leave 6 fresh rows after the
        // frame.
        int _childCount = parent.childCount;
        if (_childCount > 0)
        {
            for (int i = 0; i < _childCount; i++)
            {
                Destroy(parent.GetChild(i).gameObject);
            }
        }
        for (int i = 0; i < data.Count; i++)
        {
            var item = Instantiate(workItem, parent);
            UpdateItemInfo(item, i, data);
        }

        // Loads the banner only on Android, once per rebuild that found a claimable row; on other
        // platforms the flag stays set.
        if (isCanLookBanner)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                SDKManager._instance.LoadBannerAd();
                isCanLookBanner = false;
                return;
            }
        }
    }

    public void UpdateItemInfo(GameObject item, int i, List<Task> data)
    {
        //填充工作item

        item.name = data[i].ID.ToString();
        // Shows the description and progress as HasDone/ConfigDone, e.g. 2/5.
        item.transform.Find("WorkText").GetComponent<Text>().text = data[i].Description;
        item.transform.Find("progress").GetComponent<Text>().text = data[i].HasDone + "/" + data[i].ConfigDone;

        // Not done and unclaimed shows the unfinished label, done and claimed shows the finished
        // label, done and unclaimed swaps the label for the claim button. Not done yet claimed
        // matches none and keeps the prefab's default visibility.
        if (data[i].HasDone < data[i].ConfigDone && data[i].GotReward == false)
        {
            item.transform.Find("State").gameObject.SetActive(true);
            item.transform.Find("Button").gameObject.SetActive(false);
            item.transform.Find("State").GetComponent<Text>().text = "未完成";
        }

        else if (data[i].HasDone >= data[i].ConfigDone && data[i].GotReward == true)
        {
            item.transform.Find("State").gameObject.SetActive(true);
            item.transform.Find("Button").gameObject.SetActive(false);
            item.transform.Find("State").GetComponent<Text>().text = "已完成";
        }
        else if (data[i].HasDone >= data[i].ConfigDone && data[i].GotReward == false)
        {
            item.transform.Find("State").gameObject.SetActive(false);
            item.transform.Find("Button").gameObject.SetActive(true);
            isCanLookBanner = true;
            // The row is freshly instantiated, so it carries only this listener; the delegate
            // captures this call's data and i, so each button claims its own task even after the
            // PlayerData lists are replaced.
            item.transform.Find("Button").GetComponent<Button>().onClick.AddListener(
                delegate ()
                {
                    OnGetReward(data, i);
                }
            );
        }
        // On iPhone, rows whose description contains 广告 are hidden when Global.BunldID exceeds
        // PlayerData.Instance.SbunldCode.
        if (Application.platform == RuntimePlatform.IPhonePlayer && Global.BunldID > PlayerData.Instance.SbunldCode && (data[i].Description.Contains("广告")))
        {
            item.SetActive(false);
        }
    }

    public void OnGetReward(List<Task> data, int i)
    {
        // Only the task ID is sent; the row keeps its claim button until the reward reply triggers
        // a new configuration request and that reply rebuilds the list.
        GetTaskReward ctr = new GetTaskReward();
        ctr.ID = data[i].ID;
        string senMsg = JsonMapper.ToJson(ctr);

        WSManager.instance.Send(senMsg);

        Umeng.Analytics.Event("work_getrewward");
    }

    public void OnBackOnClick()
    {
        // Moving currentPanel away stops Update from reacting to Escape; Close then asks PanelMgr
        // to close this panel by class name.
        Global.currentPanel = "homePanel";
        SDKManager._instance.RemoveBannerAd();
        Close();
    }

    public void OnGetRewardBtnClick()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            SDKManager._instance.RemoveBannerAd();
        }
        else
        {
            SDKManager._instance.RemoveBannerAd();
        }

        GetRewardTran.gameObject.SetActive(false);
    }

    public override void OnClosed()
    {
        base.OnClosed();
        // Without this the WebSocket would keep calling this handler after the panel closes.
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }
    /// <summary>
    /// 服务器返回信息
    /// </summary>
    void OnServerMessage(WebSocket ws, string msg)
    {
        // Every reply on the shared socket reaches this handler; replies are told apart by their
        // Whom field, and those with a false Result are ignored.
        JsonData jsonData = JsonMapper.ToObject(msg);
        if (jsonData == null)
            return;
        if ((bool)jsonData["Result"])
        {
            if (jsonData["Whom"].ToString() == "GetTaskConfig")
            {
                JsonData taskData = jsonData["Tasks"];
                if (taskData.IsArray)
                {
                    // An empty task array leaves the cached lists and visible rows unchanged.
                    if (taskData.Count < 1)
                        return;
                    // Both lists are replaced, not cleared. TaskType 1 goes to daily and 2 to
                    // growth; other types are dropped. Example: types 1, 2, 1, 3 give two daily
                    // tasks and one growth task.
                    PlayerData.Instance.PlayerTaskDaily = new List<Task>();
                    PlayerData.Instance.PlayerTaskGrowth = new List<Task>();
                    for (int i = 0; i < taskData.Count; i++)
                    {
                        var task = ResolveMsgTools.Instance.ResolvePlayerTask(taskData[i]);
                        if (task.TaskType == 1)
                        {
                            PlayerData.Instance.PlayerTaskDaily.Add(task);
                        }
                        else if (task.TaskType == 2)
                        {
                            PlayerData.Instance.PlayerTaskGrowth.Add(task);
                        }
                    }
                    //变更当前工作切换
                    switch (worktype)
                    {
                        case workType.daily:
                            UpdateWorkInfo(workTrans, PlayerData.Instance.PlayerTaskDaily);
                            break;
                        case workType.growth:
                            UpdateWorkInfo(workTrans, PlayerData.Instance.PlayerTaskGrowth);
                            break;
                    }
                }
            }
            if (jsonData["Whom"].ToString() == "GetTaskReward")
            {
                // Shows the popup with a platform-specific banner, starts the countdown, and
                // requests fresh configuration and player info so the rows and player data update.
                RewardText.text = jsonData["Description"].ToString() + "\n已放入余额，请查收";
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    SDKManager._instance.LoadBannerAd();
                }
                else
                {
                    Example._instance.ShowExpressBannerAd();
                }
                GetRewardTran.gameObject.SetActive(true);
                StartCoroutine(CountDown());
                GetTaskConfig ctr = new GetTaskConfig();
                string senMsg1 = JsonMapper.ToJson(ctr);
                WSManager.instance.Send(senMsg1);
                WSManager.instance.GetPlayerInfoMsg();
                Umeng.Analytics.Event("work_getreward_ok");
            }
        }
    }
    #endregion

    #region CallBack
    public enum workType { daily, growth }
    #endregion
}
