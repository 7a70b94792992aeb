/*
 * Shows the player's animals one at a time: OnShowing looks up the UI and wires the buttons, then
 * OnShowed picks a starting index and calls ShowAnim, which fills the stat texts, highlights the
 * stage route and shows the animal's model under the mini camera. The Last and Next buttons slide
 * two image slots with a tween and redraw through ShowAnim when the slide ends, and isCanClick
 * blocks a new slide until then. The control button sends UpdateAnimInfo messages over the shared
 * WebSocket, and OnServerMessage reacts to the "UpdateDogInfo" reply, in one case sending a second
 * update. The upgrade buttons store animupType before opening AnimUpSpeed, which reads it back
 * through the static instance.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Timers;
using UnityEngine.UI;
using DG.Tweening;
using UVTools;
using UnityEngine.Video;
using LitJson;
using getMethods;
using QRCoder;
using BestHTTP;
using BestHTTP.Caching;
using BestHTTP.WebSocket;
public class AnimCote : PanelBase
{
    /// <summary>
    /// Set in OnShowing; AnimUpSpeed reads animupType, curentDogID and currentIndex through it and
    /// calls ShowAnim through it.
    /// </summary>
    public static AnimCote instance;

    private Button backBtn;
    private Button traditionBtn;
    private Button lastBtn;
    private Button nextBtn;

    private Image anim_1;
    private Image anim_2;
    private Text nameText;
    private Text formText;
    private Text growthText;
    private Text healthText;
    private Text hungerText;
    private Text bonusText;
    private Button controlBtn;  

    private List<Text> growUpRoute;
    /// <summary>
    /// Route texts use normalColor, except the one for the shown animal's stage, which gets
    /// selectColor (RGB 229, 126, 8 out of 255).
    /// </summary>
    private Color normalColor = new Color(0,0,0,1);
    private Color selectColor = new Color(229f / 255f, 126f / 255f, 8f / 255f, 1f);

    /// <summary>
    /// Indexed by Stage - 1 for stages 1 to 3, so Stage 2 shows stages[1]; any Stage of 4 or more
    /// shows the last entry.
    /// </summary>
    private string[] stages = new string[] { "幼崽", "青年", "成年", "神兽" };

    /// <summary>
    /// Cleared when a slide starts and set again in the tween's completion callback, so clicks
    /// during the 0.2 second slide are ignored.
    /// </summary>
    private bool isCanClick = true;

    /// <summary>
    /// mainImg is the slot now on screen and otherImg the one that slides in next; ScrollAnim swaps
    /// them through tempImg after each slide.
    /// </summary>
    private Image mainImg;
    private Image otherImg;
    private Image tempImg;

    /// <summary>
    /// Index into PlayerData.Instance.AnimInfos of the animal on screen; AnimUpSpeed passes it back
    /// to ShowAnim when it closes.
    /// </summary>
    public int currentIndex = 0;
    /// <summary>
    /// Holds AnimID, not IDAnim, of the animal last drawn; AnimUpSpeed sends it in its AddGrowth
    /// and AnimEvolve requests.
    /// </summary>
    public int curentDogID;

    private Text controlText;
    private Transform MiniCameraTrans;
    private GameObject lastAnim;
    private Button upSpeedBtn;
    private Button AnimEvolveBtn;
    /// <summary>
    /// Set just before AnimUpSpeed is opened; AnimUpSpeed's Start chooses which section to show
    /// from it.
    /// </summary>
    public AnimUpType animupType;
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/AnimCotePanel";
        layer = PanelLayer.Panel;
    }
    UniWebView _view;
    /// <summary>
    /// True while a two-step change is pending: the first message went out for the animal returned
    /// by GetCurrentAnimData, and the second, for the shown animal, is sent when the reply arrives.
    /// </summary>
    private bool isFCAnim;
    private Transform ScreenInfoTrans;
    private Transform ScreenParent;
    /// <summary>
    /// Every control is found by a fixed hierarchy path in the prefab, so renaming or moving an
    /// object there makes Find return null and the GetComponent call after it throw.
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();
        instance = this;
        Transform tran = skin.transform;
        backBtn = tran.Find("BackBtn").GetComponent<Button>();
        backBtn.onClick.AddListener(OnClick_BackBtn);

        ScreenInfoTrans = tran.Find("Scroll View/Viewport/Content").transform;

        ScreenParent = tran.Find("Scroll View").transform;
        traditionBtn = tran.Find("TraditionBtn").GetComponent<Button>();
        traditionBtn.onClick.AddListener(OnClick_TraditionBtn);

        lastBtn = ScreenInfoTrans.Find("Scroll View/LastBtn").GetComponent<Button>();
        lastBtn.onClick.AddListener(OnClick_LastBtn);
        
        nextBtn = ScreenInfoTrans.Find("Scroll View/NextBtn").GetComponent<Button>();
        nextBtn.onClick.AddListener(OnClick_NextBtn);


        anim_1 = ScreenInfoTrans.Find("Scroll View/Viewport/Content/anim_1").GetComponent<Image>();
        anim_2 = ScreenInfoTrans.Find("Scroll View/Viewport/Content/anim_2").GetComponent<Image>();
        nameText = ScreenInfoTrans.Find("NameText").GetComponent<Text>();
        formText = ScreenInfoTrans.Find("DesInfo/FormBox/FormText").GetComponent<Text>();
        growthText = ScreenInfoTrans.Find("DesInfo/GrowthValueBox/GrowthValueText").GetComponent<Text>();
        healthText = ScreenInfoTrans.Find("DesInfo/HealthPointBox/HealthPointText").GetComponent<Text>();
        hungerText = ScreenInfoTrans.Find("DesInfo/HungerValueBox/HungerValueText").GetComponent<Text>();
        bonusText = ScreenInfoTrans.Find("DesInfo/BonusPointsBox/BonusPointsText").GetComponent<Text>();
        controlBtn = ScreenInfoTrans.Find("ControlBtn").GetComponent<Button>();
        controlBtn.onClick.AddListener(OnClick_ControlBtn);
        controlText = controlBtn.GetComponentInChildren<Text>();
        upSpeedBtn = ScreenInfoTrans.Find("UpSpeedBtn").GetComponent<Button>();
        upSpeedBtn.onClick.AddListener(OnUpSpeedBtnClick);
        AnimEvolveBtn = ScreenInfoTrans.Find("AnimEvolveBtn").GetComponent<Button>();
        AnimEvolveBtn.onClick.AddListener(OnAnimEvolveBtnClick);

        // The children of GrowUpRoute are read in hierarchy order as stages 1 to 4, and ShowAnim
        // indexes 0 to 3, so at least four Text children are needed.
        Transform tr = ScreenInfoTrans.Find("GrowUpRoute").GetComponent<Transform>();
        // MiniCam is looked up by name in the whole scene, not under this panel; ShowAnim parents
        // the animal models to it.
        MiniCameraTrans = GameObject.Find("MiniCam").transform;

        CultureBtn = ScreenInfoTrans.Find("CultureButton").GetComponent<Button>();
        CultureBtn.onClick.AddListener(OnCultureBtnClick);
        CulturePanelTran = tran.Find("CulturePanel").transform;
        CultureCloseButton = CulturePanelTran.Find("BackBtn").GetComponent<Button>();
        CultureCloseButton.onClick.AddListener(OnCloseCultureBtnClick);

        growUpRoute = new List<Text>();
        for (int i = 0; i < tr.childCount; i++)
        {
            growUpRoute.Add(tr.GetChild(i).GetComponent<Text>());
        }
    }

    public override void OnShowed()
    {
        base.OnShowed();
        MiniCameraTrans.Find("Camera").transform.gameObject.SetActive(true);
        mainImg = anim_1;
        otherImg = anim_2;
        // The starting animal comes from CuntentIndex, so the panel opens on the last animal with
        // Athome set.
        currentIndex = CuntentIndex();

        // With one animal both arrows hide; with more, the arrow that would step past either end
        // of the list hides.
        if (PlayerData.Instance.AnimInfos.Count == 1)
        {
            lastBtn.gameObject.SetActive(false);
            nextBtn.gameObject.SetActive(false);
        }
        else if (PlayerData.Instance.AnimInfos.Count > 1)
        {
            if (currentIndex == 0)
            {
                lastBtn.gameObject.SetActive(false);
                nextBtn.gameObject.SetActive(true);
            }
            else if(currentIndex == PlayerData.Instance.AnimInfos.Count-1)
            {
                lastBtn.gameObject.SetActive(true);
                nextBtn.gameObject.SetActive(false);
            }
            else
            {
                lastBtn.gameObject.SetActive(true);
                nextBtn.gameObject.SetActive(true);
            }
        }
        ShowAnim(currentIndex);
    }

   
    // Start is called before the first frame update
    void Start()
    {
        // The handler is attached here and removed in OnClosed, so every message on the shared
        // socket reaches OnServerMessage while this panel exists.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        TalveTroManager.instance.currentPanel = TalveTroManager.CurentPanel.AnimCote;
        SDKManager._instance.SetCancesScrosHeight(ScreenParent, 185f, 0f);
    }

    public override void OnClosed()
    {
        base.OnClosed();
        // Only hides the model; it stays in Common.minicamAnimDic for reuse, and only the back
        // button clears that cache.
        if (lastAnim != null)
        {
            lastAnim.SetActive(false);
        }
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
        TalveTroRoot.instance.UpdateOutAnim();
        TalveTroManager.instance.UpdateInfo();
        MiniCameraTrans.Find("Camera").transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Acts only on replies where Result is true and Whom is "UpdateDogInfo"; it asks for fresh
    /// player info and flips the control label between its two texts.
    /// </summary>
    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData ret = JsonMapper.ToObject(msg);
        if (ret != null && (bool)ret["Result"])
        {
            if (ret["Whom"].ToString() == "UpdateDogInfo")
            {
                WSManager.instance.GetPlayerInfoMsg();
                if (controlText.text=="放出")
                {
                    controlText.text = "收回";
                }
                else
                {
                    controlText.text = "放出";
                }

                // Second step of a change started by OnClick_ControlBtn: it sends the toggle for
                // the shown animal from its current Athome flag and sets the label directly,
                // overriding the flip above.
                if (isFCAnim)
                {
                    isFCAnim = false;
                    AnimData tempData = PlayerData.Instance.AnimInfos[currentIndex];
                    UpdateAnimInfo info = new UpdateAnimInfo();//更新狗狗信息
                    info.DogID = tempData.AnimID;
                    if (tempData.Athome)
                    {
                        info.AtHome = "N";
                        controlText.text = "收回";
                    }
                    else
                    {
                        info.AtHome = "Y";
                        controlText.text = "放出";
                    }
                    string json1 = JsonMapper.ToJson(info);
                    WSManager.instance.Send(json1);
                }
            }
        }
    }

    /// <summary>
    /// The shown animal's Athome flag decides the request: true sends AtHome "N", false sends "Y".
    /// </summary>
    private void OnClick_ControlBtn()
    {
        AnimData tempData = PlayerData.Instance.AnimInfos[currentIndex];
        Debug.Log("当前放出的" + PlayerData.Instance.GetCurrentAnimData()); 
        // With nothing returned by GetCurrentAnimData, or with it matching the shown animal, one
        // message toggles the shown animal.
        if (PlayerData.Instance.GetCurrentAnimData() == null)
        {
            isFCAnim = false;
            UpdateAnimInfo info = new UpdateAnimInfo();//更新狗狗信息
            info.DogID = tempData.AnimID;
            if (tempData.Athome)
            {
                info.AtHome = "N";
            }
            else
            {
                info.AtHome = "Y";
            }
            string json1 = JsonMapper.ToJson(info);
            WSManager.instance.Send(json1);
        }
        else if (tempData.AnimID == PlayerData.Instance.GetCurrentAnimData().AnimID)
        {
            isFCAnim = false;
            UpdateAnimInfo info = new UpdateAnimInfo();//更新狗狗信息
            info.DogID = tempData.AnimID;
            if (tempData.Athome)
            {
                info.AtHome = "N";
            }
            else
            {
                info.AtHome = "Y";
            }
            string json1 = JsonMapper.ToJson(info);
            WSManager.instance.Send(json1);
        }
        else
        {
            // When a different animal is returned, only that animal is sent with AtHome "N" here;
            // the shown animal's update waits for the reply, through isFCAnim.
            isFCAnim = true;
            AnimData currenDogt = PlayerData.Instance.GetCurrentAnimData();
            UpdateAnimInfo info1 = new UpdateAnimInfo();//更新狗狗信息
            info1.DogID = currenDogt.AnimID;
            info1.AtHome = "N";
            string json2 = JsonMapper.ToJson(info1);
            WSManager.instance.Send(json2);
        }
    }

    private Button CultureBtn;
    private Button CultureCloseButton;
    private Transform CulturePanelTran;   
    /// <summary>
    /// The culture panel is only switched on and off and holds no data of its own.
    /// </summary>
    private void OnCultureBtnClick()
    {
        CulturePanelTran.gameObject.SetActive(true);
    }
    private void OnCloseCultureBtnClick()
    {
        CulturePanelTran.gameObject.SetActive(false);
    }
    private void OnClick_NextBtn()
    {
        if (!isCanClick)
        {
            return;
        }
        isCanClick = false;
        ScrollAnim(1);
    }

    private void OnClick_LastBtn()
    {
        if (!isCanClick)
        {
            return;
        }
        isCanClick = false;
        ScrollAnim(-1);
    }

    /// <summary>
    /// Steps by dir only when the target stays inside the list and updates the arrows for where it
    /// lands. Example with three animals: from index 0, dir 1 gives 1, which lies strictly between
    /// 0 and 2, so both arrows show; another dir 1 gives 2 = Count - 1, so Next hides.
    /// </summary>
    private void ScrollAnim(int dir)
    {
        if (currentIndex+dir > 0 && currentIndex + dir < PlayerData.Instance.AnimInfos.Count-1)
        {
            currentIndex += dir;
            lastBtn.gameObject.SetActive(true);
            nextBtn.gameObject.SetActive(true);
        }
        else if(currentIndex + dir == 0)
        {
            currentIndex += dir;
            lastBtn.gameObject.SetActive(false);
            nextBtn.gameObject.SetActive(true);
        }
        else if(currentIndex + dir == PlayerData.Instance.AnimInfos.Count - 1)
        {
            currentIndex += dir;
            nextBtn.gameObject.SetActive(false);
            lastBtn.gameObject.SetActive(true);
        }
        else
        {
            return;
        }
        // Example: dir 1 gives num1 = -1074, so the incoming slot starts at x = 1074 and both
        // slots move left by 1074 over 0.2 seconds; dir -1 mirrors this to the right.
        int num1 = (dir == 1)? -1074:1074;
        otherImg.transform.localPosition = new Vector3(-num1, 0, 0);
        mainImg.transform.DOLocalMoveX(num1,0.2f);
        // The texts and the model change only when the slide finishes, and only then are clicks
        // allowed again.
        otherImg.transform.DOLocalMoveX(0, 0.2f).OnComplete(()=> { isCanClick = true;
            ShowAnim(currentIndex);
        }) ;
        // The swap makes the slot that just slid in the main one, ready for the next slide.
        tempImg = mainImg;
        mainImg = otherImg;
        otherImg = tempImg;
    }

    /// <summary>
    /// Returns the last index whose Athome is true, or 0 when none is. Example: flags false, true,
    /// true give 2.
    /// </summary>
    private int CuntentIndex()
    {
        int index = 0;
        for (int i=0; i<PlayerData.Instance.AnimInfos.Count;i++)
        {
            if (PlayerData.Instance.AnimInfos[i].Athome)
            {
                index = i;
            }
        }
        return index;
    }
    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="animIndex"></param>
    public void ShowAnim(int animIndex)
    {
        AnimData tempData = PlayerData.Instance.AnimInfos[animIndex];
        nameText.text = PlayerData.Instance.GetAnimTypeInfoFromID(tempData.IDAnim).Name;
        // Growth above the type's maximum is shown capped: Growth 120 with MaxGrowth 100 shows
        // "100/100".
        if (tempData.Growth >= PlayerData.Instance.GetAnimTypeInfoFromID(tempData.IDAnim).MaxGrowth)
        {
            growthText.text = PlayerData.Instance.GetAnimTypeInfoFromID(tempData.IDAnim).MaxGrowth.ToString() + "/" + PlayerData.Instance.GetAnimTypeInfoFromID(tempData.IDAnim).MaxGrowth.ToString();
        }
        else
        {
            growthText.text = tempData.Growth.ToString() + "/" + PlayerData.Instance.GetAnimTypeInfoFromID(tempData.IDAnim).MaxGrowth.ToString();
        }
        
        healthText.text = tempData.Healthy.ToString() + "/" + PlayerData.Instance.GetAnimTypeInfoFromID(tempData.IDAnim).MaxHealth.ToString();
        // A Starvation of zero or below is shown as 0 against the type's MaxStarvation.
        if (tempData.Starvation<=0)
        {
            hungerText.text = "0/" + PlayerData.Instance.GetAnimTypeInfoFromID(tempData.IDAnim).MaxStarvation;
        }
        else
        {
            hungerText.text = tempData.Starvation.ToString() + "/" + PlayerData.Instance.GetAnimTypeInfoFromID(tempData.IDAnim).MaxStarvation;
        }
        
        bonusText.text = tempData.BonusPoints.ToString();
        // Stage 4 is the same threshold OnAnimEvolveBtnClick uses to choose evolve or advance, and
        // the button text follows it.
        if (tempData.Stage<4)
        {
            formText.text = stages[tempData.Stage - 1];
            AnimEvolveBtn.transform.Find("Text").GetComponent<Text>().text = "进化";
        }
        else
        {
            formText.text = stages[3];
            AnimEvolveBtn.transform.Find("Text").GetComponent<Text>().text = "进阶";
        }      
  
        // The previous model is hidden first so that only one model is visible under the mini
        // camera.
        if (lastAnim!=null)
        {
            lastAnim.SetActive(false);
        }
        // Models are cached in Common.minicamAnimDic by IDAnim; the first time, the prefab is
        // loaded from Resources at "Animals/" plus IDAnim, instantiated under MiniCam and flagged
        // isShowing.
        if (Common.minicamAnimDic.ContainsKey(tempData.IDAnim))
        {
            Common.minicamAnimDic[tempData.IDAnim].SetActive(true);
            lastAnim = Common.minicamAnimDic[tempData.IDAnim];
        }
        else
        {
            GameObject animObj = GameObject.Instantiate(Resources.Load<GameObject>("Animals/" + tempData.IDAnim), MiniCameraTrans);
            animObj.GetComponent<AnimalAI>().isShowing = true;
            Common.minicamAnimDic.Add(tempData.IDAnim, animObj);
            lastAnim = animObj;
        }

        // For Stage 1 to 3 the route item at Stage - 1 is highlighted; for Stage 4 and above only
        // item 3 is.
        for (int i=0;i<4;i++)
        {
            if (tempData.Stage<4)
            {
                if (i == tempData.Stage - 1)
                {
                    growUpRoute[i].color = selectColor;
                }
                else
                {
                    growUpRoute[i].color = normalColor;
                }
            }
            else
            {
                if (i<3)
                {
                    growUpRoute[i].color = normalColor;
                }
                else
                {
                    growUpRoute[3].color = selectColor;
                }
            }
        }
        // Athome true shows "收回" and false shows "放出"; OnServerMessage flips the same label after
        // a reply.
        if (tempData.Athome)
        {
            controlText.text = "收回";
        }
        else
        {
            controlText.text = "放出";
        }

        curentDogID = tempData.AnimID;
    }

    /// <summary>
    /// The mode is stored before the panel opens, because AnimUpSpeed reads it in its Start.
    /// </summary>
    public void OnUpSpeedBtnClick()
    {
        Umeng.Analytics.Event("shsj_shoulan_upspeed");
        animupType = AnimUpType.UpSpeed;
        PanelMgr.instance.OpenPanel<AnimUpSpeed>("");
    }
    private void OnClick_TraditionBtn()
    {
        PanelMgr.instance.OpenPanel<SHJBeast>("");
    }

    /// <summary>
    /// Sets the manager back to the AR panel and clears the model cache, so models are instantiated
    /// again the next time this panel opens.
    /// </summary>
    private void OnClick_BackBtn()
    {
        TalveTroManager.instance.currentPanel = TalveTroManager.CurentPanel.AR;
        TalveTroManager.instance.UpdateInfo();
        Common.minicamAnimDic.Clear();
        Close();
    }

    private void OnAnimEvolveBtnClick()
    {
        // Reads the stage from PlayerData through curentDogID, so the choice follows the data at
        // click time.
        if (PlayerData.Instance.GetAnimDataFromAnimId(curentDogID).Stage < 4)
        {
            animupType = AnimUpType.AnimEvolve;
        }
        else
        {
            animupType = AnimUpType.Advanced;
        }
        PanelMgr.instance.OpenPanel<AnimUpSpeed>("");
    }
}

/// <summary>
/// None leaves both AnimUpSpeed sections as the prefab has them, since its Start does nothing for
/// that case.
/// </summary>
public enum AnimUpType
{
    None,
    UpSpeed,
    AnimEvolve,
    Advanced,
}
