/*
 * Fills the player's grade (level) card with values from PlayerData and lets the player open the
 * points record, open and close a rules sub-panel, and close the panel. Init tells PanelBase which
 * prefab and layer to build; OnShowing looks up the child UI under the skin and wires the buttons;
 * OnShowed picks grade_1 as the card to fill. Start subscribes to socket messages and calls
 * ShowGradeInfo, which reads mainGrade and so needs OnShowed to have run first. OnServerMessage
 * turns a grade-rights reply into a GradeRightsConfig, and OnClosed removes the subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using BestHTTP.WebSocket;
using LitJson;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// 等级权益
/// </summary>
public class GradeInterestManager : PanelBase
{

    private Button BackBtn;
    private int cuttentGrade;

    private Transform MainTrans;
    private Transform Grade_1;
    private Transform Grade_2;

    /// <summary>
    /// mainGrade is the card that ShowGradeInfo writes into; otherGrade is only assigned, in
    /// OnShowed.
    /// </summary>
    private Transform mainGrade;
    private Transform otherGrade;
    private Transform tempGrade;

    private Image GradeQYImg;
    private Button GradeIntegralBtn;

    private Button RulesBtn;
    private Transform RulesTran;
    private Button RulesBackBtn;


    public override void Init(params object[] args)
    {
        // skinPath and layer must be set here, because OnShowing reads the skin built from them.
        base.Init(args);
        skinPath = "Prefabs/Hall/GradeInterestPanel";
        layer = PanelLayer.Panel;

    }
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skinTrans = skin.transform;
        // Find paths are relative to the skin root; if a child is missing, Find returns null and
        // the GetComponent call throws.
        BackBtn = skinTrans.Find("BackBtn").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);

        MainTrans = skinTrans.Find("Scroll View/Viewport/Content");
        // Grade_1 and Grade_2 are found under MainTrans, so their paths are relative to the
        // content.
        Grade_1 = MainTrans.Find("grade_1");
        Grade_2 = MainTrans.Find("grade_2");

        GradeQYImg = MainTrans.Find("GradeQY/Image").GetComponent<Image>();
      
        // The current-level title inside grade_1 is itself the button, so tapping it opens the
        // points record panel.
        GradeIntegralBtn = Grade_1.Find("CuttentLevel").GetComponent<Button>();
        GradeIntegralBtn.onClick.AddListener(OnOpenIntegralRecordClick);


        RulesBtn = skinTrans.Find("RulesBtn").GetComponent<Button>();
        RulesBtn.onClick.AddListener(OnRulesBtnClick);

        // The rules view sits inside this panel, and its own back button only hides it instead of
        // closing the panel.
        RulesTran = skinTrans.Find("CulturePanel");
        RulesBackBtn = RulesTran.Find("BackBtn").GetComponent<Button>();
        RulesBackBtn.onClick.AddListener(OnRulesBackBtnClick);



    }

    public override void OnShowed()
    {
        base.OnShowed();
        mainGrade = Grade_1;
   
        otherGrade = Grade_2;
    }

    // Start is called before the first frame update
    void Start()
    {
        // This handler gets every socket message while the panel is open; OnClosed removes it so
        // it stops after closing.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        Umeng.Analytics.Event("opengradepanel");
        cuttentGrade = 0;

        // The zero set just before is always replaced here by the stored grade.
        cuttentGrade = PlayerData.Instance.userGradeInfo.Grade;
        ShowGradeInfo();


    }

    //获取等级权益配置
    private void GetGradeConfig(int grade)
    {
        // The reply is matched in OnServerMessage by its Whom value "GetGradeRightsConfigByGrade".
        GetGradeRightsConfigByGrade sendMsg = new GetGradeRightsConfigByGrade();
        sendMsg.Grade = grade;
        WSManager.instance.Send(JsonMapper.ToJson(sendMsg));
    }


    private void ShowGradeInfo()
    {
        //checkHead主人翁自己的
        if (PlayerData.Instance.Avatar.Length > 6)
        {
            SDKManager._instance.SetHeadImg(PlayerData.Instance.Avatar, mainGrade.Find("HeadImg/Icon").GetComponent<Image>());
        }
        else
        {
            mainGrade.Find("HeadImg/Icon").GetComponent<Image>().sprite = Resources.Load("TextureUI/HeadIcon/sh_juese05", typeof(Sprite)) as Sprite;
        }

        mainGrade.Find("NickName").GetComponent<Text>().text = PlayerData.Instance.NickName;
        mainGrade.Find("CuttentLevel").GetComponent<Text>().text = PlayerData.Instance.userGradeInfo.Title;
        mainGrade.Find("NextLevel").GetComponent<Text>().text = PlayerData.Instance.userGradeInfo.NextTitle;

        // Shown as "Integral/NextIntegral", for example "350/500".
        mainGrade.Find("Integral").GetComponent<Text>().text = PlayerData.Instance.userGradeInfo.Integral + "/" + PlayerData.Instance.userGradeInfo.NextIntegral;
        // NextIntegral goes through float.Parse so the division is done in floats. 350/500 gives
        // 0.7 for the slider, and 600/500 gives 1.2, which is held at 1. A NextIntegral of 0 gives
        // infinity or NaN, neither is below 1, so the slider shows 1.
        if (PlayerData.Instance.userGradeInfo.Integral / float.Parse(PlayerData.Instance.userGradeInfo.NextIntegral.ToString()) < 1)
        {
            mainGrade.Find("Slider").GetComponent<Slider>().value = PlayerData.Instance.userGradeInfo.Integral / float.Parse(PlayerData.Instance.userGradeInfo.NextIntegral.ToString()) ;
        }
        else
        {
            mainGrade.Find("Slider").GetComponent<Slider>().value = 1;
        }

        // The sprite path ends with the grade number, so grade 3 loads "TextureUI/hall/grade_qy3".
        // A missing sprite makes the cast yield null and clears the image.
        GradeQYImg.sprite = Resources.Load("TextureUI/hall/grade_qy" + PlayerData.Instance.userGradeInfo.Grade, typeof(Sprite)) as Sprite;
    }

    //打开积分记录界面
    private void OnOpenIntegralRecordClick()
    {
        PanelMgr.instance.OpenPanel<IntegralRecordManger>("");
    }

    private void OnBackBtnClick()
    {
        Close();
    }

    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    //打开新手规则
    private void OnRulesBtnClick()
    {
        RulesTran.gameObject.SetActive(true);
    }
    
    //关闭新手规则
    private void OnRulesBackBtnClick()
    {
        RulesTran.gameObject.SetActive(false);
    }

    private void OnServerMessage(WebSocket ws, string msg)
    {
        // A message is only used if Result is true and Whom names the grade-rights request; all
        // other messages pass through untouched.
        JsonData Jd = JsonMapper.ToObject(msg);
        if (Jd != null)
        {
            if ((bool)Jd["Result"])
            {
                if (Jd["Whom"].ToString() == "GetGradeRightsConfigByGrade")
                {
                    JsonData Config = Jd["Config"];
                    GradeRightsConfig config = new GradeRightsConfig();
                    // Each field is cast straight from the JSON, so ID and NeedIntegral must
                    // arrive as integers.
                    config.ID = (int)Config["ID"];
                    config.Name = Config["Name"].ToString();
                    config.NeedIntegral = (int)Config["NeedIntegral"];
                }
            }
        }
    }
}
