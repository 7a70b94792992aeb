/*
 * Activity panel listing reward entries from the server. Start subscribes to WebSocket messages,
 * requests the activity list and a share URL, and on Android loads a banner. OnServerMessage
 * rebuilds the rows from a GetActivityInfo reply, opens a reward popup with a countdown on a
 * GetActivityReward reply and refetches the list, and stores a GetWechatBindingUrl reply in
 * Global.shareUrl. Claim buttons send GetActivityReward, and OnClosed unsubscribes from the
 * socket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP.WebSocket;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class WorkerBlessManager : PanelBase
{
    #region Variables

    private Button BackBtn;

    private Transform parentTran;

    private GameObject workItem;

    /// <summary>
    /// Replaced with a new list on each activity reply; each row's claim delegate keeps the list it
    /// was built from.
    /// </summary>
    private List<ActivityInfo> BlessList;

    private Button ShareBtn;

    private Transform GetRewardTran;

    private Text RewardText;

    private Button OkRewardBtn;

    #endregion

    #region Private Methods

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/WorkerBless/WorkersBlessPanel";
        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();
        Transform tran = skin.transform;
        
        BackBtn = tran.Find("TOPImage/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackOnClick);

        ShareBtn = tran.Find("TOPImage/Share").GetComponent<Button>();
        ShareBtn.onClick.AddListener(OnShareBtnClick);

        parentTran = tran.Find("Scroll View/Viewport/Content").transform;
        workItem = Resources.Load("Prefabs/WorkerBless/blessItem", typeof(GameObject)) as GameObject;

        GetRewardTran = tran.Find("GetRewardPanel").transform;
        RewardText = GetRewardTran.Find("Image/rewardTxt").GetComponent<Text>();
        OkRewardBtn = GetRewardTran.Find("Image/Button").GetComponent<Button>();
        OkRewardBtn.onClick.AddListener(OnGetRewardBtnClick);
    }

    void Start()
    {
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        GetWorkerBlessInfo();

        // Only Android loads a banner at start; on iPhone a banner loads only with a reward reply.
        if (Application.platform == RuntimePlatform.Android)
        {
            SDKManager._instance.LoadBannerAd();
        }
        GetShareUrl();
    }

    private void GetWorkerBlessInfo()
    {
        GetActivityInfo msg = new GetActivityInfo();
        string jsonMsg = JsonMapper.ToJson(msg);

        WSManager.instance.Send(jsonMsg);
    }

    public void GetShareUrl()
    {
        GetWechatBindingUrl msg = new GetWechatBindingUrl();
        string jsonMsg = JsonMapper.ToJson(msg);
        WSManager.instance.Send(jsonMsg);
    }

    public void OnBackOnClick()
    {
        // Removes the banner before closing; Close asks PanelMgr to close this panel by class
        // name.
        SDKManager._instance.RemoveBannerAd();
        Close();
    }

    void OnShareBtnClick()
    {
        PanelMgr.instance.OpenPanel<Invite>("");
    }
    #endregion


    #region Public Method
    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }
    public void OnGetRewardBtnClick()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the SDKManager banner is removed and reloaded, matching the one Start
            // loads; other platforms only remove it.
            SDKManager._instance.RemoveBannerAd();
            SDKManager._instance.LoadBannerAd();
        }
        else
        {
            SDKManager._instance.RemoveBannerAd();
        }
        //退出后再显示广告
        GetRewardTran.gameObject.SetActive(false);
    }
    #endregion


    #region server

    void OnServerMessage(WebSocket ws, string msg)
    {
        // Replies are told apart by Whom, those with a false Result are ignored, and a reply
        // matches at most one branch.
        JsonData jsonData = JsonMapper.ToObject(msg);

        if (jsonData == null)
            return;
        if ((bool)jsonData["Result"])
        {
            if (jsonData["Whom"].ToString() == "GetActivityInfo")
            {
                JsonData InfoData = jsonData["Infos"];
                // An empty Infos array still rebuilds, leaving zero rows.
                BlessList = new List<ActivityInfo>();
                for (int i = 0; i < InfoData.Count; i++)
                {
                    ActivityInfo taskInfo = ResolveMsgTools.Instance.ResoveWorkerBlessConfig(InfoData[i]);
                    BlessList.Add(taskInfo);
                }
                CreateBlessItem(parentTran, BlessList);
            }

            if (jsonData["Whom"].ToString() == "GetActivityReward")
            {
                RewardText.text = jsonData["Description"].ToString() + "\n已放入余额，请查收";
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    SDKManager._instance.LoadBannerAd();
                }
                else
                {
                    Example._instance.ShowExpressBannerAd();
                }
                // Shows the reward popup, locks its button for three seconds and refetches the
                // list and player info so the claimed row updates.
                GetRewardTran.gameObject.SetActive(true);
                StartCoroutine(CountDown());
                GetWorkerBlessInfo();
                WSManager.instance.GetPlayerInfoMsg();
            }

            if (jsonData["Whom"].ToString() == "GetWechatBindingUrl")
            {
                Global.shareUrl = jsonData["URL"].ToString();
                Debug.Log(Global.shareUrl);
            }
        }
    }


    IEnumerator CountDown()
    {
        // Counts 3, 2, 1 on the OK button's label at one-second steps while the button stays
        // disabled.
        OkRewardBtn.interactable = false;
        for (int count = 3; count > 0; count--)
        {
            OkRewardBtn.transform.Find("Text").GetComponent<Text>().text = count.ToString();
            yield return new WaitForSeconds(1.0f);
        }
        OkRewardBtn.interactable = true;
        OkRewardBtn.transform.Find("Text").GetComponent<Text>().text = "领取奖励";
    }

    #endregion

    void CreateBlessItem(Transform parent, List<ActivityInfo> data)
    {
        //按照工作列表创建相应数量的工作item，并传递参数
        if (parent.childCount > 0)
        {
            // childCount is reread each pass, but Destroy is deferred to the frame end, so it
            // stays the same and every old row is marked. Example: 3 old rows and 5 entries leave
            // 5 new rows.
            for (int i = 0; i < parent.childCount; i++)
            {
                Destroy(parent.GetChild(i).gameObject);
            }
        }
        for (int i = 0; i < data.Count; i++)
        {
            GameObject item = Instantiate(workItem, parent);
            UpdateItemInfo(item, i, data);
        }
    }

    public void UpdateItemInfo(GameObject item, int i, List<ActivityInfo> data)
    {
        item.name = data[i].ID.ToString();
        item.transform.Find("Name").GetComponent<Text>().text = data[i].Description;
        // Entries whose description contains 收益 show HasDone with two decimals, e.g. 12.5 gives
        // 12.50/100; others round it to a whole number, e.g. 2.6 gives 3/5.
        if (data[i].Description.Contains("收益"))
        {
            item.transform.Find("progress").GetComponent<Text>().text = data[i].HasDone.ToString("0.00") + "/" + data[i].ConfigDone;
        }
        else
        {
            item.transform.Find("progress").GetComponent<Text>().text = int.Parse(data[i].HasDone.ToString("0")) + "/" + data[i].ConfigDone;
        }
        

        // Shown as GotCount/LimitCount, e.g. 40/100.
        item.transform.Find("GiveOut").GetComponent<Text>().text = data[i].GotCount + "/" + data[i].LimitCount;

        // ConfigDone goes through its string form to float so it can be compared with HasDone.
        // Unfinished shows the prize amount, finished and claimed shows the finished label,
        // finished and unclaimed shows OKButton; unfinished yet claimed matches none and keeps the
        // prefab's defaults.
        if (data[i].HasDone < float.Parse(data[i].ConfigDone.ToString()) && data[i].GotReward == false)
        {
            item.transform.Find("Reward").gameObject.SetActive(true);
            item.transform.Find("OKButton").gameObject.SetActive(false);
            item.transform.Find("Reward").GetComponent<Text>().text = "红包" + data[i].PrizeCount + "元";
        }

        else if (data[i].HasDone >= float.Parse(data[i].ConfigDone.ToString()) && data[i].GotReward == true)
        {
            item.transform.Find("Reward").gameObject.SetActive(true);
            item.transform.Find("OKButton").gameObject.SetActive(false);
            item.transform.Find("Reward").GetComponent<Text>().text = "已完成";
        }
        else if (data[i].HasDone >= float.Parse(data[i].ConfigDone.ToString()) && data[i].GotReward == false)
        {
            item.transform.Find("Reward").gameObject.SetActive(false);
            item.transform.Find("OKButton").gameObject.SetActive(true);
            // The delegate captures this call's data and i, so each row claims its own entry;
            // fresh rows carry only this listener.
            item.transform.Find("OKButton").GetComponent<Button>().onClick.AddListener(
                delegate ()
                {
                    OnGetReward(data, i);
                }
            );
            
        }
    }

    void OnGetReward(List<ActivityInfo> data, int i)
    {
        GetActivityReward ctr = new GetActivityReward();
        // Sends only the entry ID; the result comes back through OnServerMessage as a
        // GetActivityReward reply.
        ctr.ID = data[i].ID;
        string senMsg = JsonMapper.ToJson(ctr);

        WSManager.instance.Send(senMsg);
    }
}
