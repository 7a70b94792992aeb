/*
 * Runs a single-choice quiz panel whose flow is driven by server messages on WSManager's socket.
 * Start subscribes OnServerMessage and requests progress; each progress reply refreshes the energy
 * and progress text and, while ansType is Ready, requests a question, whose reply fills the four
 * choices. Submitting sends the selected answer; the reply sets ansType to Fail or Correct, stores
 * the statistics and asks for progress again, and that second reply redraws the result through
 * UpdateAnserResult. The shared ansType decides what the submit button does, including a reward-ad
 * mode once energy runs out. OnClosed removes the socket subscription.
 */
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class KnowledgeManager : PanelBase
{
    public static KnowledgeManager instance;
    private Button BackBtn;

    private Text EnergyValue;
    private Text PropressValue;
    /// <summary>
    /// Holds the energy from the latest progress reply, shown out of 5; a value below 1 puts the
    /// panel into Ads mode and is checked again whenever a question arrives.
    /// </summary>
    private int cuttentStrength;
    private Transform knowTrans;
    private Text SubjectText;
    private Transform ChoiceTran;
    private Button SubmitBtn;
    private int ChoiceID;//提交答题返回ID

    /// <summary>
    /// Holds the daily reward-ad allowance from the progress reply; OnSubmitAdsBtnClick refuses to
    /// show an ad when it is below 1, and the energy panel displays it.
    /// </summary>
    private int RemainAdsTimes = 0;

    //提交答案
    private int PlayerNum;
    /// <summary>
    /// Answer statistics come from the SubmitAnswer reply and are shown for both wrong and right
    /// results; the ratio is displayed as received, followed by a percent sign.
    /// </summary>
    private string CorrextRatio;
    private string Description;

    /// <summary>
    /// These are filled only on a correct answer and read only in the Correct branch of
    /// UpdateAnserResult.
    /// </summary>
    private int PrizeID;
    private int PrizeCount;
    private int myRannk;

    private Transform TipsTran;

    private Transform AddStrengthTran;
    private Button SubmitAdsBtn;
    private Button CloseAdsBtn;

    private Button RulesBtn;
    private Transform RulesTrans;
    private Button RulesCloseBtn;

    /// <summary>
    /// Tracks the current step of the quiz; server replies change it, and the submit button and
    /// UpdateAnserResult read it.
    /// </summary>
    private AnswerType ansType;
    /// <summary>
    /// Ready waits for an answer, Fail allows another try on the same question, Correct turns the
    /// button into a next-question request, and Ads makes the button open the energy panel.
    /// </summary>
    public enum AnswerType
    {
        Ready,
        Correct,
        Fail,
        Ads
    }
    /// <summary>
    /// Rebuilt from scratch on each scan of the choice toggles.
    /// </summary>
    private List<Toggle> checkList = new List<Toggle>();

    /// <summary>
    /// Rolled at Start and again before each next question; it decides whether banner ads are
    /// loaded and shown for that round.
    /// </summary>
    private bool isShowAds = false;
    private Transform KnowShTran;
    private Button KnowRankBtn;
    private List<string> currentRankList;
    private Transform rankTran;

    /// <summary>
    /// Set to false in Start and to true when the rank panel opens; while it is true, the Android
    /// back key does not close this panel.
    /// </summary>
    public bool isOpenRank;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/knowledge/SHKnowledgePanel";
        layer = PanelLayer.Panel;
    }

    /// <summary>
    /// Needs the instantiated skin; every Find path depends on the prefab's hierarchy, and a
    /// missing child makes the chained GetComponent call throw.
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skinTran = skin.transform;
        BackBtn = skinTran.Find("TOPImage/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);
        EnergyValue = skinTran.Find("Infos/Energy/Value").GetComponent<Text>();
        PropressValue = skinTran.Find("Infos/Press/Value").GetComponent<Text>();
        knowTrans = skinTran.Find("Knowledge");
        SubjectText = knowTrans.Find("Subject").GetComponent<Text>();
        ChoiceTran = knowTrans.Find("Choice");
        SubmitBtn = skinTran.Find("NextButton").GetComponent<Button>();
        SubmitBtn.onClick.AddListener(OnSubmitAnswerBtnClick);
        TipsTran = skinTran.Find("Tips");
        AddStrengthTran = skinTran.Find("GetEnergyPanel");
        SubmitAdsBtn = AddStrengthTran.Find("Image/GetButton").GetComponent<Button>();
        SubmitAdsBtn.onClick.AddListener(OnSubmitAdsBtnClick);
        CloseAdsBtn = AddStrengthTran.Find("Image/CloseButton").GetComponent<Button>();
        CloseAdsBtn.onClick.AddListener(OnCloseAdsBtnClick);

        RulesBtn = skinTran.Find("TOPImage/Rules").GetComponent<Button>();
        RulesBtn.onClick.AddListener(OnRulesBtnClick);
        RulesTrans = skinTran.Find("RulesPanel");
        RulesCloseBtn = RulesTrans.Find("TOPImage/Back").GetComponent<Button>();
        RulesCloseBtn.onClick.AddListener(OnRulesCloseClick);
        KnowShTran = skinTran.Find("KnowSM");
        rankTran = KnowShTran.Find("Rank/Plays");
		KnowRankBtn = KnowShTran.Find("Rank").GetComponent<Button>();
		KnowRankBtn.onClick.AddListener(OnOpenRankClick);
    }
    /// <summary>
    /// The handler is subscribed and ansType set to Ready before the progress request goes out, so
    /// the reply is received and triggers the first question fetch.
    /// </summary>
    private void Start()
    {
        instance = this;
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        ansType = AnswerType.Ready;
        cuttentStrength = 0;
        isOpenRank = false;
        GetKnowlegePressInfo();
        // This is a 50% roll; only Android preloads the banner at this point.
        isShowAds = isShowBannerAds();
        if (Application.platform == RuntimePlatform.Android && isShowAds)
        {
            SDKManager._instance.LoadBannerAd();
        }
    }

    private void Update()
    {
        // The Android back key acts like the back button unless the rank panel has been opened
        // from here.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape) && !isOpenRank)
        {
            OnBackBtnClick();
        }
    }

    private void OnOpenRankClick()
    {
		isOpenRank = true;
		// The banner is removed before the rank panel opens, and isOpenRank keeps the back key
		// from closing this panel underneath it.
		SDKManager._instance.RemoveBannerAd();
        PanelMgr.instance.OpenPanel<KnowledgeRankManager>("");
    }

    /// <summary>
    /// Sends a progress request; the answer arrives asynchronously as a GetFinishedProgress message
    /// handled in OnServerMessage.
    /// </summary>
    public void GetKnowlegePressInfo()
    {
        GetFinishedProgress getPress = new GetFinishedProgress();
        string JsonMsg = JsonMapper.ToJson(getPress);
        WSManager.instance.Send(JsonMsg);
    }

    private void UpdatePressInfos(JsonData data)
    {
        // For example, Strength 3 shows 3/5, and HasFinishedTimes 12 with SumTimes 10 is capped to
        // show 10/10.
        cuttentStrength = (int)data["Strength"];
        EnergyValue.text = cuttentStrength + "/5";
        if ((int)data["HasFinishedTimes"] <= (int)data["SumTimes"])
        {
            PropressValue.text = (data["HasFinishedTimes"]).ToString() + "/" + (data["SumTimes"]).ToString();
        }
        else
        {
            PropressValue.text = (data["SumTimes"]).ToString() + "/" + (data["SumTimes"]).ToString();
        }
        RemainAdsTimes = (int)data["RemainAdsTimes"];
        // Redraws the result area from the ansType set by the preceding SubmitAnswer reply, so
        // Fail and Correct details appear only once fresh progress has arrived.
        UpdateAnserResult();
        
        // With no energy left, when Global.appchannel is AppChannel.HuaWei and Global.BunldID is
        // above SbunldCode, the button is only disabled. Every other case switches to Ads mode,
        // relabels the button and preloads a reward ad.
        if (cuttentStrength < 1)
        {
            if(Global.appchannel == AppChannel.HuaWei){
                if (Global.BunldID > PlayerData.Instance.SbunldCode)
                {
                    SubmitBtn.interactable = false;
                }else{
                    ansType = AnswerType.Ads;
                    SubmitBtn.transform.Find("Play").gameObject.SetActive(true);
                    SubmitBtn.transform.Find("Text").GetComponent<Text>().text = "获取精力值";
                    LoadRewardADS();
                }
            }else{
                ansType = AnswerType.Ads;
                SubmitBtn.transform.Find("Play").gameObject.SetActive(true);
                SubmitBtn.transform.Find("Text").GetComponent<Text>().text = "获取精力值";
                LoadRewardADS();
            }
        }else{
            // Only the play icon is hidden here; the label was already set by UpdateAnserResult
            // above for Ready, Fail and Correct.
            SubmitBtn.transform.Find("Play").gameObject.SetActive(false);
        }
    }

    private void OnRulesBtnClick()
    {
        RulesTrans.gameObject.SetActive(true);
    }

    private void OnRulesCloseClick(){
        RulesTrans.gameObject.SetActive(false);
    }

    /// <summary>
    /// The ad slot depends on isLocalServer and the platform, and nothing is loaded on other
    /// platforms. The user ID and a label are passed along, and Global.isTurntableLoadAds is
    /// cleared after every call.
    /// </summary>
    public void LoadRewardADS()
    {
        if(WSManager.instance.isLocalServer){
            if(Application.platform == RuntimePlatform.Android){
                SDKManager._instance.LoadRewardAd("YOUR_ANDROID_TEST_AD_SLOT_ID", PlayerData.Instance.UID.ToString(),"t山海知识","android");
            }else if (Application.platform == RuntimePlatform.IPhonePlayer){
                SDKManager._instance.LoadRewardAd("YOUR_IOS_AD_SLOT_ID", PlayerData.Instance.UID.ToString(),"t山海知识","ios");
            }
        }else{
            if(Application.platform == RuntimePlatform.Android){
                SDKManager._instance.LoadRewardAd("YOUR_ANDROID_AD_SLOT_ID",PlayerData.Instance.UID.ToString(),"山海知识","android");
            }else if(Application.platform == RuntimePlatform.IPhonePlayer){
                SDKManager._instance.LoadRewardAd("YOUR_IOS_AD_SLOT_ID",PlayerData.Instance.UID.ToString(),"山海知识","ios");
            }
            
        }
        Global.isTurntableLoadAds = false;
    }

    /// <summary>
    /// Refuses when the daily allowance is used up; otherwise it only shows the ad, and energy
    /// comes back through the ServerPushWatchTheAds branch of OnServerMessage, not here.
    /// </summary>
    private void OnSubmitAdsBtnClick()
    {
        if(RemainAdsTimes < 1)
        {
            PanelMgr.instance.OpenPanel<ShowTips>("","今日视频次数已用完，明天再来吧");
            return;
        }

        SDKManager._instance.ShowRewardAd();

    }
    private void OnCloseAdsBtnClick()
    {
        AddStrengthTran.gameObject.SetActive(false);
    }

    private void GetKnowlegeInfo()
    {
        GetKnowledge getKnow = new GetKnowledge();
        string JsonMsg = JsonMapper.ToJson(getKnow);
        WSManager.instance.Send(JsonMsg);
    }

    /// <summary>
    /// Selections are cleared first so a choice made on the previous question is not submitted with
    /// the new ID; the four labels assume Choice has at least four children, ordered A to D.
    /// </summary>
    private void UpdateKnowledgeInfos(KnowledgeInfo data)
    {
        ClearChoiceStatus();
        SubjectText.text = "单选题:" + data.Question;
        Global.OnTextChange(SubjectText);
        ChoiceTran.GetChild(0).Find("Label").GetComponent<Text>().text = data.AnswerA;
        ChoiceTran.GetChild(1).Find("Label").GetComponent<Text>().text = data.AnswerB;
        ChoiceTran.GetChild(2).Find("Label").GetComponent<Text>().text = data.AnswerC;
        ChoiceTran.GetChild(3).Find("Label").GetComponent<Text>().text = data.AnswerD;
        Description = data.Description;
        ChoiceID = data.ID;
        UpdateAnserResult();
    }
    /// <summary>
    /// Ready and Fail do the same thing, so a wrong answer can be resubmitted under the same
    /// question ID; Correct and Ads never send an answer.
    /// </summary>
    private void OnSubmitAnswerBtnClick()
    {
        Debug.Log(ansType.ToString());
        switch (ansType)
        {
            case AnswerType.Ready:
                {
                    // Zero means no toggle is on; otherwise the server receives the selected
                    // child's numeric name.
                    int ans = UpdateCheckStatus();
                    if (ans == 0)
                    {
                        PanelMgr.instance.OpenPanel<ShowTips>("", "答案不能为空！");
                        return;
                    }
                    SubmitAnswer sa = new SubmitAnswer();
                    sa.ID = ChoiceID;
                    sa.Answer = ans;
                    WSManager.instance.Send(JsonMapper.ToJson(sa));
                    break;
                }
            case AnswerType.Fail:
                {
                    int ans = UpdateCheckStatus();
                    if (ans == 0)
                    {
                        PanelMgr.instance.OpenPanel<ShowTips>("", "答案不能为空！");
                        return;
                    }
                    SubmitAnswer sa = new SubmitAnswer();
                    sa.ID = ChoiceID;
                    sa.Answer = ans;
                    WSManager.instance.Send(JsonMapper.ToJson(sa));
                    break;
                }
            // Requests the next question, whose reply resets ansType; the banner is removed and
            // rerolled, and only Android reloads it immediately.
            case AnswerType.Correct:
                GetKnowlegeInfo();

                if (Application.platform == RuntimePlatform.Android)
                {
                    SDKManager._instance.RemoveBannerAd();
                    isShowAds = isShowBannerAds();
                    if (isShowAds)
                    {
                        SDKManager._instance.LoadBannerAd();
                    }
                }
                else
                {
                    SDKManager._instance.RemoveBannerAd();
                    isShowAds = isShowBannerAds();
                }
                break;

            case AnswerType.Ads:
                AddStrengthTran.gameObject.SetActive(true);
                // Shows the remaining ad count from the latest progress reply.
                AddStrengthTran.Find("Image/Tip").GetComponent<Text>().text = "每天晚上20:00重置视频次数(剩余 "+ RemainAdsTimes +" 次)";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns the number in the name of the last toggle that is on; for example, children named 1
    /// to 4 with the third on gives 3. int.Parse throws if a checked child's name is not an
    /// integer.
    /// </summary>
    private int UpdateCheckStatus()
    {
        int ans = 0;
        checkList.Clear();
        for (int i = 0; i < ChoiceTran.childCount; i++)
        {
            checkList.Add(ChoiceTran.GetChild(i).GetComponent<Toggle>());
            if (ChoiceTran.GetChild(i).GetComponent<Toggle>().isOn)
            {
                ans = int.Parse(ChoiceTran.GetChild(i).transform.name);
            }
        }
        return ans;
    }

    /// <summary>
    /// Turns every choice toggle off; the list is refilled as a side effect.
    /// </summary>
    private void ClearChoiceStatus()
    {
        checkList.Clear();
        for (int i = 0; i < ChoiceTran.childCount; i++)
        {
            checkList.Add(ChoiceTran.GetChild(i).GetComponent<Toggle>());
            if (ChoiceTran.GetChild(i).GetComponent<Toggle>().isOn)
            {
                ChoiceTran.GetChild(i).GetComponent<Toggle>().isOn = false;
            }
        }
    }

    /// <summary>
    /// Returns to the screen behind this panel. The HomeScene owner follows the same iPhone bundle
    /// rule as HomeRoot, the three AR scenes go back to their AR panel, and any other scene changes
    /// nothing before the player-info request and Close.
    /// </summary>
    private void OnBackBtnClick()
    {
        SDKManager._instance.RemoveBannerAd();

        var _scene = SceneManager.GetActiveScene();
        switch (_scene.name)
        {
            case "HomeScene":
                if(Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    if (Global.BunldID > PlayerData.Instance.SbunldCode)
                    {
                        Home.instance.currentPanel = Home.CurentPanel.Hall;
                    }else{
                        SHLiveMainManager.instance.currentPanel = SHLiveMainManager.CurentPanel.Hall;
                    }
                }else{
                    SHLiveMainManager.instance.currentPanel = SHLiveMainManager.CurentPanel.Hall;
                }

                break;
            case "TalveTroScene":
            case "TalveTroScene2":
            case "QuanSheScene":
                TalveTroManager.instance.currentPanel = TalveTroManager.CurentPanel.AR;
                break;
        }
        // Player info is requested on every exit, whatever the scene.
        WSManager.instance.GetPlayerInfoMsg();
        Close();

    }

    /// <summary>
    /// Without removing the handler, later socket messages would keep calling into this closed
    /// panel's UI.
    /// </summary>
    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    /// <summary>
    /// Ads has no case, so in that mode the result area keeps its previous state. Fail opens a tip
    /// and shows the statistics; Correct also shows the reward, the explanation and the avatars.
    /// </summary>
    private void UpdateAnserResult()
    {
        switch (ansType)
        {
            case AnswerType.Ready:
                SubmitBtn.transform.Find("Text").GetComponent<Text>().text = "提交答案";
                TipsTran.gameObject.SetActive(false);
                KnowShTran.gameObject.SetActive(false);
                break;
            case AnswerType.Fail:
                PanelMgr.instance.OpenPanel<ShowTips>("", "回答错误！再仔细想想？");
                SubmitBtn.transform.Find("Text").GetComponent<Text>().text = "提交答案";
                TipsTran.gameObject.SetActive(true);
                TipsTran.Find("PlayerNum").GetComponent<Text>().text = "作答人数：" + PlayerNum + "人";
                TipsTran.Find("CorrectRatio").GetComponent<Text>().text = "正确率：" + CorrextRatio + "%";
                TipsTran.Find("Reward").gameObject.SetActive(false);
                KnowShTran.gameObject.SetActive(false);
                // Both result branches show the express banner only when this round's roll allowed
                // ads and the device is not an iPhone.
                if(isShowAds && Application.platform != RuntimePlatform.IPhonePlayer)
                { 
                    Example._instance.ShowExpressBannerAd();
                }
                break;
            case AnswerType.Correct:
                SubmitBtn.transform.Find("Text").GetComponent<Text>().text = "下一题";
                TipsTran.gameObject.SetActive(true);
                TipsTran.Find("PlayerNum").GetComponent<Text>().text = "作答人数：" + PlayerNum + "人";
                TipsTran.Find("CorrectRatio").GetComponent<Text>().text = "正确率：" + CorrextRatio + "%";
                // A prize icon is loaded by ID from Resources; for example, PrizeID 12 loads
                // TextureUI/icon/12. With no prize, the Reward1 element is shown instead.
                if (PrizeCount > 0)
                {
                    TipsTran.Find("Reward").gameObject.SetActive(true);
                    TipsTran.Find("Reward1").gameObject.SetActive(false);
                    TipsTran.Find("Reward/Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + PrizeID, typeof(Sprite)) as Sprite;
                    TipsTran.Find("Reward/Num").GetComponent<Text>().text ="+" + PrizeCount;
                }
                else
                {
                    TipsTran.Find("Reward1").gameObject.SetActive(true);
                    TipsTran.Find("Reward").gameObject.SetActive(false);
                }
                KnowShTran.gameObject.SetActive(true);
                KnowShTran.Find("ShuoMing").GetComponent<Text>().text = Description;
                // Shown as MyRank minus one; for example, a reply of 5 displays 4.
                KnowShTran.Find("Rank/PlayerNum").GetComponent<Text>().text = (myRannk - 1).ToString();
                // With fewer than 3 avatars, slots beyond the list are hidden; for example, 2
                // avatars show only slots 0 and 1. Otherwise every slot is shown and filled by
                // index.
                if(currentRankList.Count < 3){
                    for (int i = 0; i < rankTran.childCount; i++)
                    {
                        if (i < currentRankList.Count)
                        {
                            rankTran.GetChild(i).gameObject.SetActive(true);
                            SDKManager._instance.SetHeadImg(currentRankList[i].ToString(), rankTran.GetChild(i).Find("Image").GetComponent<Image>());
                        }else{
                            rankTran.GetChild(i).gameObject.SetActive(false);
                        }
                    }
                }else{
                    for (int i = 0; i < rankTran.childCount; i++)
                    {
                        rankTran.GetChild(i).gameObject.SetActive(true);
                        SDKManager._instance.SetHeadImg(currentRankList[i].ToString(), rankTran.GetChild(i).Find("Image").GetComponent<Image>());
                    }
                }
                if (isShowAds && Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    Example._instance.ShowExpressBannerAd();
                }
                break;
        }
    }

    /// <summary>
    /// Removing and then adding leaves exactly one subscription on the current webSocket even if
    /// this is called repeatedly, since removing an absent handler does nothing.
    /// </summary>
    public void ReconnectAddListener()
    {
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
    }
    /// <summary>
    /// Ignores any message whose Result is false and dispatches the rest by the Whom field; replies
    /// can arrive in any state, so each branch checks or sets ansType.
    /// </summary>
    private void OnServerMessage(BestHTTP.WebSocket.WebSocket ws, string msg)
    {
        JsonData get_msg = JsonMapper.ToObject(msg);
        if (get_msg != null && (bool)get_msg["Result"])
        {
            if (get_msg["Whom"].ToString() == "GetFinishedProgress")
            {
                // A new question is fetched only in Ready; after Fail or Correct, the progress
                // reply must not replace the question whose result is on screen.
                if (ansType == AnswerType.Ready)
                {
                    GetKnowlegeInfo();
                }
                UpdatePressInfos(get_msg);
            }
            else if (get_msg["Whom"].ToString() == "GetKnowledge")
            {
                // Uses the energy from the latest progress reply; with none left, the new question
                // is shown but the button stays in Ads mode.
                if (cuttentStrength < 1)
                {
                    ansType = AnswerType.Ads;
                }else{
                    ansType = AnswerType.Ready;
                }
                TipsTran.gameObject.SetActive(false);
                JsonData infodata = get_msg["Info"];
                KnowledgeInfo info = new KnowledgeInfo()
                {
                    ID = (int)infodata["ID"],
                    Question = infodata["Question"].ToString(),
                    AnswerA = infodata["AnswerA"].ToString(),
                    AnswerB = infodata["AnswerB"].ToString(),
                    AnswerC = infodata["AnswerC"].ToString(),
                    AnswerD = infodata["AnswerD"].ToString(),
                    QuestionType = infodata["QuestionType"].ToString(),
                    Description = infodata["Description"].ToString()
                };
                UpdateKnowledgeInfos(info);
            }
            else if (get_msg["Whom"].ToString() == "SubmitAnswer")
            {
                // Correct 0 means a wrong answer; any other value counts as right and brings
                // prize, rank and avatar data.
                int isRight = (int)get_msg["Correct"];
                PlayerNum = (int)get_msg["ShowTimes"];
                CorrextRatio = get_msg["CorrectRatio"].ToString();
                if (isRight == 0)
                {
                    ansType = AnswerType.Fail;
                }
                else
                {
                    ansType = AnswerType.Correct;
                    PrizeID = (int)get_msg["PrizeID"];
                    PrizeCount = (int)get_msg["PrizeCount"];
                    myRannk = (int)get_msg["MyRank"];
                    currentRankList = new List<string>();
                    JsonData avatar_json = get_msg["Avatars"];
                    if (avatar_json.Count > 0)
                    {
                        for (int i = 0; i < avatar_json.Count; i++)
                        {
                            string url = avatar_json[i].ToString();
                            currentRankList.Add(url);
                        }
                    }
                }
                // Progress is requested after every answer, and its reply calls UpdateAnserResult
                // to show the outcome just stored.
                GetKnowlegePressInfo();
                Umeng.Analytics.Event("knowledge_dati");
            }else if(get_msg["Whom"].ToString() == "ServerPushWatchTheAds")
            {
                // Only IntParm 4 closes the energy panel, returns to Ready and refreshes progress,
                // and because the state is then Ready, that progress reply also fetches a new
                // question; other values are ignored.
                int isSuccessful = (int)get_msg["IntParm"];
                if(isSuccessful == 4){
                    AddStrengthTran.gameObject.SetActive(false);
                    ansType = AnswerType.Ready;
                    GetKnowlegePressInfo();
                    Umeng.Analytics.Event("knowledge_ads");
                }
            }
        }
    }

    private bool isShowBannerAds()
    {
        // Random.Range with integers excludes the upper bound, so tx runs from 0 to 9999. Half the
        // values, 5000 and above, return true, which gives a 50% chance.
        var tx = Random.Range(0, 10000);
        bool ishow;
        if (tx < 5000)
        {
            ishow = false;
        }
        else
        {
            ishow = true;
        }
        return ishow;
    }
}
