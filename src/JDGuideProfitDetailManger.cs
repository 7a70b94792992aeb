/*
 * Shows the user's earnings breakdown for two platforms, chosen by two tabs, and for five periods,
 * chosen by five title buttons. OnShowing looks up the skin's children and wires every button.
 * Start subscribes to the shared WebSocket's OnMessage, selects the first platform and today,
 * refreshes the tabs and sends the first request. Each tab or period change ends in
 * UpdateSelectStatus, which recolors the titles and sends one request for the current platform and
 * period. Replies arrive later in OnServerMessage, which routes them by their Whom field to the
 * matching section; OnClosed removes the handler again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using LitJson;
using BestHTTP.WebSocket;

public class JDGuideProfitDetailManger : PanelBase
{
    private Button BackBtn;
    private Button TodayBtn;
    private Button YestodayBtn;
    private Button ThisMonthBtn;
    private Button LastMonthBtn;
    private Button AllBtn;

    private Transform GruideTran;
    private Transform SHSJTran;
    private Transform DetailInfosTran;
    private Transform DetailTitleTran;
    private Button ClearedBtn;

    /// <summary>
    /// Start resets this to today, and so does every platform switch, so the initializer matters
    /// only before Start runs.
    /// </summary>
    private JDDetailProfitStatus jdprofitstatus = JDDetailProfitStatus.today;
    /// <summary>
    /// Read by both GetGuideDetailInfos, which picks the request type, and UpdatePlatformInfos,
    /// which picks the visible section, so it must be set before either is called.
    /// </summary>
    private ProfitPlatform profitplat;

    private Text ProfitSumText;
    private Button gruideBtn;
    private Button SHSJBtn;
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/goodgruide/JDGuideProfitDetailPanel";
        this.layer = PanelLayer.Panel;
    }
    public override void OnShowing()
    {
        base.OnShowing();

        Transform skinTran = skin.transform;

        // Every path looked up here must exist in the skin prefab: Find returns null for a missing
        // child and the following GetComponent call then throws, so renaming prefab children
        // breaks this method.
        BackBtn = skinTran.Find("TOPImage/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);

        GruideTran = skinTran.Find("DetailInfos");
        SHSJTran = skinTran.Find("SHDetailInfos");

        // The Title children named Today, Yestoday, ThisMonth, LastMonth and All are both buttons
        // and the labels SetTitleColors recolors, so their names must match the strings passed in
        // UpdateSelectStatus.
        DetailTitleTran = skinTran.Find("Title");
        TodayBtn = DetailTitleTran.Find("Today").GetComponent<Button>();
        TodayBtn.onClick.AddListener(OnTodayBtnClick);
        YestodayBtn = DetailTitleTran.Find("Yestoday").GetComponent<Button>();
        YestodayBtn.onClick.AddListener(OnYestodayBtnClick);
        ThisMonthBtn = DetailTitleTran.Find("ThisMonth").GetComponent<Button>();
        ThisMonthBtn.onClick.AddListener(OnThisMonthyBtnClick);
        LastMonthBtn = DetailTitleTran.Find("LastMonth").GetComponent<Button>();
        LastMonthBtn.onClick.AddListener(OnLastMonthyBtnClick);
        AllBtn = DetailTitleTran.Find("All").GetComponent<Button>();
        AllBtn.onClick.AddListener(OnAllBtnClick);

        DetailInfosTran = GruideTran.Find("Infos");

        ClearedBtn = GruideTran.Find("ClearedLog").GetComponent<Button>();
        ClearedBtn.onClick.AddListener(OnCleareBtnClick);

        gruideBtn = skinTran.Find("Platform/Gruide").GetComponent<Button>();
        gruideBtn.onClick.AddListener(OnGruideBtnClick);

        SHSJBtn = skinTran.Find("Platform/SHSJ").GetComponent<Button>();
        SHSJBtn.onClick.AddListener(OnSHSJBtnClick);
    }

    private void Start()
    {
        // The subscription is made before the first request below is sent, so the reply to it is
        // delivered to OnServerMessage; OnClosed removes this same delegate.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        profitplat = ProfitPlatform.gruide;
        jdprofitstatus = JDDetailProfitStatus.today;

        // The platform goes first, so the right section is active before UpdateSelectStatus sends
        // the request for today.
        UpdatePlatformInfos();
        UpdateSelectStatus();
    }

    private void OnBackBtnClick()
    {
        Close();
    }
    public override void OnClosed()
    {
        base.OnClosed();
        // Undoes the subscription made in Start, so later socket messages no longer reach
        // OnServerMessage.
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }
    /// <summary>
    /// Sends one request through WSManager for the current platform, with status as the period code
    /// chosen in UpdateSelectStatus (All sends 0, Today 1). Nothing comes back here; the reply is
    /// picked up in OnServerMessage by its Whom value.
    /// </summary>
    private void GetGuideDetailInfos(int status)
    {
        switch(profitplat)
        {
            case ProfitPlatform.gruide:
                GetRewardDetailInfo data = new GetRewardDetailInfo();
                data.DateType = status;
                WSManager.instance.Send(JsonMapper.ToJson(data));
                break;
            case ProfitPlatform.shsj:
                GetPlatformEarningsDetailInfo dataSHSJ = new GetPlatformEarningsDetailInfo();
                dataSHSJ.DateType = status;
                WSManager.instance.Send(JsonMapper.ToJson(dataSHSJ));
                break;
        }
    }

    /// <summary>
    /// Clicking the tab that is already active returns early and sends no duplicate request; a real
    /// switch shows the other section and restarts the period at today.
    /// </summary>
    private void OnGruideBtnClick()
    {
        if (profitplat == ProfitPlatform.gruide)
        {
            return;
        }
        profitplat = ProfitPlatform.gruide;
        UpdatePlatformInfos();

        jdprofitstatus = JDDetailProfitStatus.today;
        UpdateSelectStatus();
    }
    private void OnSHSJBtnClick()
    {
        if (profitplat == ProfitPlatform.shsj)
        {
            return;
        }
        profitplat = ProfitPlatform.shsj;
        UpdatePlatformInfos();

        jdprofitstatus = JDDetailProfitStatus.today;
        UpdateSelectStatus();
    }
    /// <summary>
    /// Each period button returns early when its period is already selected, so repeated clicks
    /// send nothing; otherwise it stores the period and lets UpdateSelectStatus recolor and
    /// request.
    /// </summary>
    private void OnTodayBtnClick()
    {
        if (jdprofitstatus == JDDetailProfitStatus.today)
        {
            return;
        }
        jdprofitstatus = JDDetailProfitStatus.today;
        UpdateSelectStatus();
    }
    private void OnYestodayBtnClick()
    {
        if (jdprofitstatus == JDDetailProfitStatus.yestoday)
        {
            return;
        }
        jdprofitstatus = JDDetailProfitStatus.yestoday;
        UpdateSelectStatus();
    }
    private void OnThisMonthyBtnClick()
    {
        if (jdprofitstatus == JDDetailProfitStatus.thismonth)
        {
            return;
        }
        jdprofitstatus = JDDetailProfitStatus.thismonth;
        UpdateSelectStatus();
    }
    private void OnLastMonthyBtnClick()
    {
        if (jdprofitstatus == JDDetailProfitStatus.lastmonth)
        {
            return;
        }
        jdprofitstatus = JDDetailProfitStatus.lastmonth;
        UpdateSelectStatus();
    }
    private void OnAllBtnClick()
    {
        if (jdprofitstatus == JDDetailProfitStatus.all)
        {
            return;
        }
        jdprofitstatus = JDDetailProfitStatus.all;
        UpdateSelectStatus();
    }
    /// <summary>
    /// Maps the period to its title child name and server code: today 1, yesterday 2, this month 3,
    /// last month 4, all 0. The request uses the current profitplat, so callers set the platform
    /// first.
    /// </summary>
    private void UpdateSelectStatus()
    {
        switch (jdprofitstatus)
        {
            case JDDetailProfitStatus.today:
                SetTitleColors("Today");
                GetGuideDetailInfos(1);
                break;
            case JDDetailProfitStatus.yestoday:
                SetTitleColors("Yestoday");
                GetGuideDetailInfos(2);
                break;
            case JDDetailProfitStatus.thismonth:
                SetTitleColors("ThisMonth");
                GetGuideDetailInfos(3);
                break;
            case JDDetailProfitStatus.lastmonth:
                SetTitleColors("LastMonth");
                GetGuideDetailInfos(4);
                break;
            case JDDetailProfitStatus.all:
                SetTitleColors("All");
                GetGuideDetailInfos(0);
                break;
        }
    }
    /// <summary>
    /// Highlights only the child whose name equals name and paints every other child grey (50/255
    /// per channel). Each child of Title must carry a Text, since GetComponent&lt;Text&gt; is used
    /// without a check.
    /// </summary>
    private void SetTitleColors(string name)
    {
        int Lenth = DetailTitleTran.childCount;

        for (int i = 0; i < Lenth; i++)
        {
            if (DetailTitleTran.GetChild(i).name == name)
            {
                DetailTitleTran.GetChild(i).GetComponent<Text>().color = new Color(0.913f, 0.189f, 0f, 1);
            }
            else
            {
                DetailTitleTran.GetChild(i).GetComponent<Text>().color = new Color(50 / 255.0f, 50 / 255.0f, 50 / 255.0f, 1);
            }
        }
    }

    /// <summary>
    /// The Text being colored sits on each platform button's own GameObject; each case leaves
    /// exactly one of the two section transforms active.
    /// </summary>
    private void UpdatePlatformInfos()
    {
        switch (profitplat)
        {
            case ProfitPlatform.gruide:
                gruideBtn.transform.GetComponent<Text>().color = new Color(0.91f, 0.18f, 0f, 1);
                SHSJBtn.transform.GetComponent<Text>().color = new Color(50 / 255.0f, 50 / 255.0f, 50 / 255.0f, 1);
                GruideTran.gameObject.SetActive(true);
                SHSJTran.gameObject.SetActive(false);
                break;
            case ProfitPlatform.shsj:
                gruideBtn.transform.GetComponent<Text>().color = new Color(50 / 255.0f, 50 / 255.0f, 50 / 255.0f, 1);
                SHSJBtn.transform.GetComponent<Text>().color = new Color(0.91f, 0.18f, 0f, 1);
                GruideTran.gameObject.SetActive(false);
                SHSJTran.gameObject.SetActive(true);
                break;
        }
    }

    private void OnCleareBtnClick()
    {
        PanelMgr.instance.OpenPanel<JDClearedRecordManager>("");
    }
    /// <summary>
    /// Every message on the shared socket passes through here, not only replies to this panel;
    /// anything without a true Result, or with another Whom value, is ignored.
    /// </summary>
    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData jd = JsonMapper.ToObject(msg);
        if(jd != null && (bool)jd["Result"])
        {
            if (jd["Whom"].ToString() == "GetRewardDetailInfo")
            {
                UpadteDetailInfos(jd);
            }
            else if (jd["Whom"].ToString() == "GetPlatformEarningsDetailInfo")
            {
                UpdateSHSJInfos(jd);
            }
        }

    }
    /// <summary>
    /// Copies the reply fields into the Infos labels as raw strings with no formatting. The three
    /// totals below come from PlayerData's cached profit info, not from this reply, and are shown
    /// with two decimals, e.g. 12.5 becomes 12.50.
    /// </summary>
    private void UpadteDetailInfos(JsonData data)
    {
        DetailInfosTran.Find("EstimatedRevenue").GetComponent<Text>().text = data["EstimateRewardMoney"].ToString();

        DetailInfosTran.Find("OrderNums").GetComponent<Text>().text = data["OrderNum"].ToString();
        DetailInfosTran.Find("MyEstimatedRevenue").GetComponent<Text>().text = data["MyEstimateRewardMoney"].ToString();
        DetailInfosTran.Find("MyOrderNums").GetComponent<Text>().text = data["MyOrderNum"].ToString();
        DetailInfosTran.Find("ZLEstimatedRevenue").GetComponent<Text>().text = data["MySonEstimateRewardMoney"].ToString();
        DetailInfosTran.Find("ZLOrderNums").GetComponent<Text>().text = data["MySonOrderNum"].ToString();
        DetailInfosTran.Find("ZYEstimatedRevenue").GetComponent<Text>().text = data["MyGrandsonEstimateRewardMoney"].ToString();
        DetailInfosTran.Find("ZYOrderNums").GetComponent<Text>().text = data["MyGrandsonOrderNum"].ToString();
        DetailInfosTran.Find("ActiveEstimatedRevenue").GetComponent<Text>().text = data["InviteRewardMoney"].ToString();
        DetailInfosTran.Find("ActiveNums").GetComponent<Text>().text = data["InviteNum"].ToString();

        GruideTran.Find("ProfitSum/Text").GetComponent<Text>().text = PlayerData.Instance.PersonCentProfitinfo.ShoppingGuideTotalWillGetMoney.ToString("0.00");
        GruideTran.Find("ProfitCleared/Text").GetComponent<Text>().text = PlayerData.Instance.PersonCentProfitinfo.ClearedRewardMoney.ToString("0.00");
        GruideTran.Find("ProfitUnCleared/Text").GetComponent<Text>().text = PlayerData.Instance.PersonCentProfitinfo.UnClearedRewardMoney.ToString("0.00");
    }
    /// <summary>
    /// The five breakdown labels show reply fields as raw text, while the sum again comes from
    /// PlayerData, formatted to two decimals.
    /// </summary>
    private void UpdateSHSJInfos(JsonData data)
    {
        SHSJTran.Find("Infos/EstimatedRevenue").GetComponent<Text>().text = data["TotalMoney"].ToString();
        SHSJTran.Find("Infos/WorkcenterRevenue").GetComponent<Text>().text = data["TaskRewardMoney"].ToString();
        SHSJTran.Find("Infos/AnimReward").GetComponent<Text>().text = data["DividendMoney"].ToString();
        SHSJTran.Find("Infos/JYHReward").GetComponent<Text>().text = data["StoreChangeMoney"].ToString();
        SHSJTran.Find("Infos/Other").GetComponent<Text>().text = data["OtherMoney"].ToString();

        SHSJTran.Find("ProfitSum/Text").GetComponent<Text>().text = PlayerData.Instance.PersonCentProfitinfo.TotalPlatformMoney.ToString("0.00");
    }
}
