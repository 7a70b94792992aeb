/*
 * Runs the main pet-raising screen. When the panel is shown it looks up its UI children, wires
 * each button to a handler, and fills the top bar with the current pet's growth, hunger and
 * health. Server replies arrive through OnServerMessage, which Start subscribes and OnClosed
 * removes; it branches on the reply's "Whom" field to refresh player data, destroy caught targets,
 * advance the newcomer guide or spawn nearby location items. The guide is a small state machine
 * kept in newPlayerLevel: UpdateNewPlayerInfo shows the current step, and button clicks and server
 * replies move it on. Exploration shares targetTrans, targetTransF, the location containers and
 * the two exploring flags, and Update keeps an on-screen marker pointing at targetTransF.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP.WebSocket;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using EasyAR;
using GoogleARCore;
using UnityEngine.XR.ARFoundation;
using HuaweiARUnitySDK;

/// <summary>
/// Init only chooses the prefab path and the layer. Every child lookup waits until OnShowing, when
/// skin exists.
/// </summary>
public class TalveTroManager : PanelBase
{
    /// <summary>
    /// Set in OnShowing so other code can reach the live panel. It is overwritten on each show and
    /// is not cleared on close.
    /// </summary>
    public static TalveTroManager instance;
    //返回按钮
    Button backButton;

    /// <summary>
    /// Sent as IDDog when a location-type capture completes, and as GoodsID when the food ad reward
    /// is claimed. It stays 0 until something assigns it.
    /// </summary>
    public int exploreId = 0;

    int selectDogType = 0;      //选着的小狗  1  2 3

    Button ZhuaBuButton;   //探索出来抓捕 

    //*******探索
    Text disText;               //距离文本
    /// <summary>
    /// Box holding the distance text and direction arrow. OnShowed and EndExplore hide it, and
    /// StartUpExplore shows it.
    /// </summary>
    Transform exploreTrans;     //探索控件
    /// <summary>
    /// Edge-of-screen marker. StartExplore and Update position it in a 1080x1920 frame whose origin
    /// is the screen centre.
    /// </summary>
    public Transform exploreImgTrans;//探索控件
    Transform directionTrans;   //方向控件
    /// <summary>
    /// The animal or location object that the capture button acts on. OnZhuaBuBtnClick reads its
    /// AnimalAI and LocationGoodsInfo, and the BuyDog and GetLocationItem replies destroy it.
    /// </summary>
    public Transform targetTrans;       //查找目标
    /// <summary>
    /// The object the marker and the distance text track. The BuyGoods reply destroys it after
    /// EndExplore.
    /// </summary>
    public Transform targetTransF;      //查找目标
    //兽栏按钮
    Button animCoteBtn;
    //探索按钮
    Button exploreBtn;
    //工具按钮
    Button toolsBtn;
    //食物按钮
    Button foodBtn;
    //上部动物信息
    Transform myAnimInfoTrans;
    Image animImg;                                  
    Text animNameText;
    Image growUpSlider;
    Text growUpText;
    Image hungerSlider;
    Text hungerText;
    Image healthSlider;
    Text healthText;

    /*探索状态*/
    bool isExploring = false;
    /// <summary>
    /// Loaded once in OnShowing. A copy is dropped onto the target during each capture and
    /// destroyed when its tween ends.
    /// </summary>
    GameObject cagePrefab;

    /// <summary>
    /// 是否在进食
    /// </summary>
    public bool isFeeding = false;

    //附近检索列表
    Transform location;
    /// <summary>
    /// One prefab serves both lists: far entries under location and near tips under locationTips.
    /// </summary>
    GameObject locationItem;

    //位置
    public static float[] myposition;
    /// <summary>
    /// A scene object found by name across the whole scene, not the panel child of the same name.
    /// It parents the 3D objects spawned for nearby locations, and its children's names are used to
    /// skip duplicates.
    /// </summary>
    Transform locationGo;

    /// <summary>
    /// 是否获取过第一个三海宠物
    /// </summary>
    public bool isFirstAnim = false;

    /// <summary>
    /// Holds the UI tip entries that AddLocationInfo creates for each spawned nearby object.
    /// </summary>
    Transform locationTips;

    /// <summary>
    /// Toggled by the explore button. While it is false, UpdateLocation replies drop entries
    /// farther than 10.
    /// </summary>
    bool isWordExploring = false;
    Text ExploringTips;
    /// <summary>
    /// 大转盘按钮
    /// </summary>
    Button TurntableBtn;

    #region 新手指引界面
    /// <summary>
    /// Root of the newcomer guide overlay. firstAnimTran holds the tip text and the single advance
    /// button, and GetFirstAnimTran holds the pet selection grid.
    /// </summary>
    Transform NewPlayerTran;
    /// <summary>
    /// 第一只小动物
    /// </summary>
    Transform firstAnimTran;
    Button firstAnimBtn;
    Text FirstTips;
    Transform GetFirstAnimTran;
    public Button helperBtn;

    Button ChangeModesBtn;

    /// <summary>
    /// GamePanel and Friend alias AR, so all three compare equal.
    /// </summary>
    public enum CurentPanel
    {
        AR,
        AnimCote,
        AnimUpSpeed,
        Turntable,
        ToolKit,
        JYH,
        Forest,
        knowledge,
        ForestSteal,
        GamePanel = AR,
        Friend = AR,
    }

    /*新手指引选择第一只宠物状态*/
    public enum SelectFistAnim
    {
        no,
        one,
        two,
        three,
        four,
    }

    int SelectAnimID;    //选择的小动物的ID
    /// <summary>
    /// Child names under NewUserAnim/Anims. The order matters: OnSelectFirstAnimBtnClick maps
    /// position to SelectFistAnim, and UpdateFirstSelectFirstStatus repeats the same IDs in the
    /// same order.
    /// </summary>
    string[] selectAnimList = { "1000101", "1000111", "1000121", "1000131"};

    /// <summary>
    /// Starts at no, so SelectAnimID is 0 and OnGetAnimBtnClick refuses until the player taps a
    /// pet.
    /// </summary>
    SelectFistAnim sfanim = SelectFistAnim.no;
    Button GetAnimBtn;
    #endregion

    /// <summary>
    /// Current guide step. Start assigns it only when TalveTroScene is 0. The step is then moved by
    /// OnFirstAnimBtnClick, by Update and by several server replies.
    /// </summary>
    NewPlayerLevel newPlayerLevel;
    /// <summary>
    /// Written just before the forest or knowledge panel is opened, so it names the panel that was
    /// opened from here.
    /// </summary>
    public CurentPanel currentPanel;

    Button MusicBtn;

    Button ForestBtn;
    Button KnowledgeBtn;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/SHMainPanel";
        layer = PanelLayer.Panel;
    }
    /// <summary>
    /// Every path below must match the SHMainPanel prefab. If a child is renamed, Find returns null
    /// and the chained GetComponent throws NullReferenceException, stopping the rest of the setup.
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();
        Transform trans = skin.transform;
        // instance becomes valid here, after base.OnShowing, before any button can fire.
        instance = this;
        backButton = trans.Find("Bottom/HomeBtn").GetComponent<Button>();
        backButton.onClick.AddListener(OnBackHallBtnClick);

        ZhuaBuButton = trans.Find("ZhuaBuButton").GetComponent<Button>();
        ZhuaBuButton.onClick.AddListener(OnZhuaBuBtnClick);

        exploreTrans = trans.Find("ExploreBox");
        disText = trans.Find("ExploreBox/DistanceText").GetComponent<Text>();
        directionTrans = trans.Find("ExploreBox/DirectionTrans").GetComponent<Transform>();
      
        animCoteBtn = trans.Find("Bottom/AnimCoteBtn").GetComponent<Button>();
        animCoteBtn.onClick.AddListener(OnClick_AnimCoteBtn);

        exploreBtn = trans.Find("Bottom/ExploreBtn").GetComponent<Button>();
        exploreBtn.onClick.AddListener(EnterDomesticationScene);

        toolsBtn = trans.Find("Bottom/ToolsBtn").GetComponent<Button>();
        toolsBtn.onClick.AddListener(OnClick_ToolsBtn);

        foodBtn = trans.Find("FoodBtn").GetComponent<Button>();
        foodBtn.onClick.AddListener(OnClick_FoodBtn);

        myAnimInfoTrans = trans.Find("Top");
        animImg = trans.Find("Top/AnimImg").GetComponent<Image>();
        animNameText = trans.Find("Top/AnimNameText").GetComponent<Text>();
        growUpSlider = trans.Find("Top/GrowUpBox/Slider").GetComponent<Image>();
        growUpText = trans.Find("Top/GrowUpBox/Value").GetComponent<Text>();
        hungerSlider = trans.Find("Top/HungerBox/Slider").GetComponent<Image>();
        hungerText = trans.Find("Top/HungerBox/Value").GetComponent<Text>();
        healthSlider = trans.Find("Top/HealthBox/Slider").GetComponent<Image>();
        healthText = trans.Find("Top/HealthBox/Value").GetComponent<Text>();
        ExploringTips = trans.Find("WordTips/Text").GetComponent<Text>();
        exploreImgTrans = trans.Find("ExploreImg");
        TurntableBtn = trans.Find("Play/Turntable").GetComponent<Button>();
        TurntableBtn.onClick.AddListener(OnTurntableBtnClick);

        ForestBtn = trans.Find("Play/Forest").GetComponent<Button>();
        ForestBtn.onClick.AddListener(OnForestBtnClick);
        KnowledgeBtn = trans.Find("Play/Knowledge").GetComponent<Button>();
        KnowledgeBtn.onClick.AddListener(OnKnowledgeBtnClick);

        cagePrefab = Resources.Load<GameObject>("Tools/Cage");

        // The far-location list container. AddLocationItem fills it and the explore toggle empties
        // it.
        location = trans.Find("Location").GetComponent<RectTransform>();
        locationItem = Resources.Load("Prefabs/Item/locationItem", typeof(GameObject)) as GameObject;

        locationTips = trans.Find("LocationTip").GetComponent<RectTransform>();

        // GameObject.Find only sees active objects, so the scene's Location object must be active
        // when the panel is shown.
        locationGo = GameObject.Find("Location").GetComponent<Transform>();

        NewPlayerTran = trans.Find("NewPlayerPanel").transform;
        firstAnimTran = NewPlayerTran.Find("FirstAnim").transform;
        firstAnimBtn = firstAnimTran.Find("Button").GetComponent<Button>();
        firstAnimBtn.onClick.AddListener(OnFirstAnimBtnClick);
        FirstTips = firstAnimTran.Find("Tips").GetComponent<Text>();
        GetFirstAnimTran = NewPlayerTran.Find("NewUserAnim").transform;
        GetAnimBtn = GetFirstAnimTran.Find("OKButton").GetComponent<Button>();
        GetAnimBtn.onClick.AddListener(OnGetAnimBtnClick);
        helperBtn = trans.Find("HelperBtn").GetComponent<Button>();
        helperBtn.onClick.AddListener(OnHelperBtnClick);

        ChangeModesBtn = trans.Find("ModeButton").GetComponent<Button>();
        ChangeModesBtn.onClick.AddListener(OnChangeModesBtnClick);

        MusicBtn = trans.Find("MusicButton").GetComponent<Button>();
        MusicBtn.onClick.AddListener(OnOpenMusicBtnClick);

    }
    /// <summary>
    /// Resets the explore box, the marker and the capture button so the panel starts with no
    /// target. Music state is applied only in the non-AR mode, where the music button is visible.
    /// The top bar is then refreshed.
    /// </summary>
    public override void OnShowed()
    {
        base.OnShowed();

        exploreImgTrans.gameObject.SetActive(false);
        exploreTrans.gameObject.SetActive(false);
        ZhuaBuButton.gameObject.SetActive(false);
        if (Global.Smode == ScenceMode.Modes)
        {
            // The sprite mirrors Global.isOpenMusic, the same flag that OnOpenMusicBtnClick flips.
            if (Global.isOpenMusic)
            {
            AudioManager.Instance.PlayBgMusic(3);
            MusicBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/TalveTro/music_open", typeof(Sprite)) as Sprite;
            }
            else
            {
                AudioManager.Instance.CloseBgMusic(3);
                MusicBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/TalveTro/music_close", typeof(Sprite)) as Sprite;
            }
        }
        UpdateInfo();
    }
    /// <summary>
    /// Start runs once per component. It pairs with the unsubscribe in OnClosed, and
    /// ReconnectAddListener re-attaches the handler after a reconnect.
    /// </summary>
    void Start()
    {
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        // Marks this screen as 6. OnBackHallBtnClick sets it back to 1 before loading the home
        // scene.
        PlayerData.Instance.cuttentSignID = 6;
        // The flag is reset first, so the tips box starts hidden.
        isWordExploring = false;
        if (!isWordExploring)
        {
            (ExploringTips.transform.parent).gameObject.SetActive(false);
        }

        /**********新手指引赋值查看是否是第一进入三海***/
        if (PlayerData.Instance.PlayerFirstInfo.TalveTroScene == 0)
        {
            (TurntableBtn.transform.parent).gameObject.SetActive(false);
        }

        // Picks the guide step from the guidance flags in priority order: catch, then food, then
        // feed, else finished. Example: IsFirstCatch false and IsFirstGetFood true gives GoodTip.
        if (PlayerData.Instance.PlayerFirstInfo.TalveTroScene == 0)
        {
            if (PlayerData.Instance.GuidanceConfig.IsFirstCatch)
            {
                //获取第一只宠物
                newPlayerLevel = NewPlayerLevel.FirstAnimTips;
                UpdateNewPlayerInfo();
            }
            else if (PlayerData.Instance.GuidanceConfig.IsFirstGetFood)
            {
                //获取第一个食物
                newPlayerLevel = NewPlayerLevel.GoodTip;
                UpdateNewPlayerInfo();
            }
            else if (PlayerData.Instance.GuidanceConfig.IsFirstFeed)
            {
                //第一次喂养小动物
                newPlayerLevel = NewPlayerLevel.FoodTip;
                UpdateNewPlayerInfo();
            }
            else
            {
                newPlayerLevel = NewPlayerLevel.OK;
                UpdateNewPlayerInfo();
            }
        }

        // The button label follows Global.isEnbleDomes, the same flag that EnterDomesticationScene
        // branches on.
        if (Global.isEnbleDomes)
        {
            exploreBtn.transform.Find("Text").GetComponent<Text>().text = "驯养";
        }
        else
        {
            exploreBtn.transform.Find("Text").GetComponent<Text>().text = "探索";
        }
        Global.isTurntableLoadAds = false;
    }
    #region 新手指引
    /// <summary>
    /// 更新介绍界面信息
    /// </summary>
    public void UpdateNewPlayerInfo()
    {
        // toolsBtn's parent is the Bottom bar, which also holds the home, cote and explore
        // buttons. Hiding that parent therefore removes all four buttons at once.
        switch (newPlayerLevel)
        {
            // Restores everything earlier steps hid or disabled. It is reached after the task
            // reward reply.
            case NewPlayerLevel.Idle:
                toolsBtn.transform.parent.gameObject.SetActive(true);
                animCoteBtn.interactable = true;
                exploreBtn.interactable = true;
                NewPlayerTran.gameObject.SetActive(false);
                firstAnimTran.gameObject.SetActive(false);
                TurntableBtn.transform.parent.gameObject.SetActive(true);
                break;
            // Hides the bottom bar so the player can only follow the guide's button.
            case NewPlayerLevel.FirstAnimTips:
                toolsBtn.transform.parent.gameObject.SetActive(false);
                NewPlayerTran.gameObject.SetActive(true);
                firstAnimTran.gameObject.SetActive(true);
                FirstTips.text = "亲爱的御兽师，欢迎来到与现实宇宙空间平行的山海世界！在这里可以培养你的专属宠物哦！首先在小泽的指引下获得第一只宠物吧！";
                break;
            // Swaps the tip panel for the pet selection panel. Update also calls this method again
            // while the step is FirstAnimExplore.
            case NewPlayerLevel.FirstAnimExplore:
                toolsBtn.transform.parent.gameObject.SetActive(false);
                NewPlayerTran.gameObject.SetActive(true);
                GetFirstAnimTran.gameObject.SetActive(true);
                firstAnimTran.gameObject.SetActive(false);
                break;
            case NewPlayerLevel.GoodTip:
                toolsBtn.transform.parent.gameObject.SetActive(false);
                NewPlayerTran.gameObject.SetActive(true);
                GetFirstAnimTran.gameObject.SetActive(false);
                firstAnimTran.gameObject.SetActive(true);
                FirstTips.text = "恭喜你获得了第一只宠物，不过小家伙看起来，有点饿呢，在场景中会随机出现一些食物哦，点击就可获取啦";
                break;
            // Brings the bottom bar back but disables the cote and explore buttons, so only the
            // toolkit is usable for the feeding step.
            case NewPlayerLevel.FoodTip:
                toolsBtn.transform.parent.gameObject.SetActive(true);
                animCoteBtn.interactable = false;
                exploreBtn.interactable = false;
                NewPlayerTran.gameObject.SetActive(true);
                firstAnimTran.gameObject.SetActive(true);
                FirstTips.text = "恭喜你获得了一个低级食物，可以增加宠物15点饥饿值呢，点击下方的“工具箱”，按着食物把它拖动到场景中，就可以喂养宠物了。";
                break;
            // GoodExplore and FoodExplore change no UI. They wait for the BuyGoods and
            // ConsumeGoods/GetTaskConfig replies in OnServerMessage.
            case NewPlayerLevel.GoodExplore:
                break;
            case NewPlayerLevel.FoodExplore:
                break;
            case NewPlayerLevel.OK:
                // The final message appears after a delay rather than at once.
                StartCoroutine(WaitForSecond());
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// After 4 seconds it re-enables the bottom bar, shows the closing tip and relabels the guide
    /// button. The next click on it reaches the OK case of OnFirstAnimBtnClick.
    /// </summary>
    IEnumerator WaitForSecond()
    {
        yield return new WaitForSeconds(4f);
        toolsBtn.transform.parent.gameObject.SetActive(true);
        animCoteBtn.interactable = true;
        exploreBtn.interactable = true;
        NewPlayerTran.gameObject.SetActive(true);
        firstAnimTran.gameObject.SetActive(true);
        FirstTips.text = "恭喜你初步了解了山海世界的宠物养成方式。宠物成年后可以进化神兽，会享受山海生态的分红哦！";
        firstAnimBtn.transform.Find("Text").GetComponent<Text>().text = "我明白了";
    }
    /// <summary>
    /// One button drives the guide; what a click does depends on the current step.
    /// </summary>
    public void OnFirstAnimBtnClick()
    {
        switch (newPlayerLevel)
        {
            case NewPlayerLevel.Idle:
                break;
            // Opens the selection panel. With sfanim still no, every candidate is dimmed and
            // SelectAnimID is 0. Click listeners are then attached to the four candidates, and the
            // step becomes FirstAnimExplore.
            case NewPlayerLevel.FirstAnimTips:
                firstAnimTran.gameObject.SetActive(false);
                GetFirstAnimTran.gameObject.SetActive(true);
                UpdateFirstSelectFirstStatus();
                OnSelectFirstAnim();
                newPlayerLevel = NewPlayerLevel.FirstAnimExplore;
                break;
            case NewPlayerLevel.FirstAnimExplore:
                NewPlayerTran.gameObject.SetActive(false);
                break;
            case NewPlayerLevel.GoodTip:
                // Spawns food item 2001001 in the scene. The BuyGoods reply for it moves
                // GoodExplore on to FoodTip.
                TalveTroRoot.instance.CreatModesFoodPrefab(2001001);
                NewPlayerTran.gameObject.SetActive(false);
                newPlayerLevel = NewPlayerLevel.GoodExplore;
                break;
            case NewPlayerLevel.FoodTip:
                NewPlayerTran.gameObject.SetActive(false);
                newPlayerLevel = NewPlayerLevel.FoodExplore;
                break;
            case NewPlayerLevel.GoodExplore:
                break;
            case NewPlayerLevel.FoodExplore:
                break;
            // Tells the server the scene guide is finished, so TalveTroScene is no longer 0 on
            // later visits.
            case NewPlayerLevel.OK:
                SetPlayerFirstAction sfa = new SetPlayerFirstAction();
                sfa.Key = "talvetroscene";
                WSManager.instance.Send(JsonMapper.ToJson(sfa));
                NewPlayerTran.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Claims reward 4002004. The GetTaskReward branch of OnServerMessage handles the reply and
    /// returns the guide to Idle.
    /// </summary>
    public void OnGetReward()
    {
        GetTaskReward gtr = new GetTaskReward();
        gtr.ID = 4002004;
        WSManager.instance.Send(JsonMapper.ToJson(gtr));
    }
    #endregion
    private void OnDestroy()
    {
        Close();
    }
    /// <summary>
    /// Detaches the socket handler and stops the location updates that the explore toggle may have
    /// started.
    /// </summary>
    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
        SDKManager._instance.StopLocation();
    }

    /// <summary>
    /// Flips Global.Smode and reloads a scene. Leaving AR loads QuanSheScene. Entering AR stops the
    /// background music and picks the AR scene by platform, matching the names stored in
    /// Global.lastSceneName elsewhere.
    /// </summary>
    void OnChangeModesBtnClick()
    {
        if (Global.Smode == ScenceMode.AR)
        {
            // On Android the EasyAR setup object is turned off before the scene is unloaded.
            if (Application.platform == RuntimePlatform.Android)
            {
                TalveTroRoot.instance.EasyAR_Setup.gameObject.SetActive(false);
                TalveTroRoot.instance.EasyAR_Setup.gameObject.SetActive(false);
            }
            Global.Smode = ScenceMode.Modes;
            Umeng.Analytics.Event("shsj_enter3d");
            SceneManager.LoadScene("QuanSheScene");
        } else
        {
            Global.Smode = ScenceMode.AR;
            AudioManager.Instance.CloseBgMusic(3);
            Umeng.Analytics.Event("shsj_enterar");

            // The AR scene differs by platform: TalveTroScene2 on iOS, TalveTroScene otherwise.
            if (Application.platform == RuntimePlatform.Android)
            {
                SceneManager.LoadScene("TalveTroScene");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SceneManager.LoadScene("TalveTroScene2");
            }
            else
            {
                SceneManager.LoadScene("TalveTroScene");
            }
        }
    }
    /// <summary>
    /// 重连接添加监听
    /// </summary>
    public void ReconnectAddListener()
    {
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
    }
    //更新当前信息
    public void UpdateInfo()
    {
        //获取调用信息
        if (PlayerData.Instance.GetCurrentAnimData() != null)
        {
            AnimData animData = PlayerData.Instance.GetCurrentAnimData();
            // The icon name is the type ID divided by 10 with integer division. Example: 1000101
            // gives "TextureUI/icon/100010".
            animImg.sprite = Resources.Load("TextureUI/icon/" + PlayerData.Instance.GetAnimTypeInfoFromID(animData.IDAnim).IDAnim / 10, typeof(Sprite)) as Sprite;
            animNameText.text = PlayerData.Instance.GetAnimTypeInfoFromID(animData.IDAnim).Name;
            // Growth above the maximum is reduced to the maximum before display, so the bar never
            // reads more than full.
            if (animData.Growth >= PlayerData.Instance.GetAnimTypeInfoFromID(animData.IDAnim).MaxGrowth)
            {
                animData.Growth = PlayerData.Instance.GetAnimTypeInfoFromID(animData.IDAnim).MaxGrowth;
            }
            growUpSlider.fillAmount = animData.Growth / float.Parse(PlayerData.Instance.GetAnimTypeInfoFromID(animData.IDAnim).MaxGrowth.ToString());
            growUpText.text = animData.Growth + "/" + PlayerData.Instance.GetAnimTypeInfoFromID(animData.IDAnim).MaxGrowth.ToString();
            // Negative hunger is shown as 0.
            if (animData.Starvation <= 0)
            {
                animData.Starvation = 0;
            }
            hungerSlider.fillAmount = animData.Starvation / float.Parse(PlayerData.Instance.GetAnimTypeInfoFromID(animData.IDAnim).MaxStarvation.ToString());
            hungerText.text = animData.Starvation + "/" + PlayerData.Instance.GetAnimTypeInfoFromID(animData.IDAnim).MaxStarvation.ToString();
            healthSlider.fillAmount = animData.Healthy / float.Parse(PlayerData.Instance.GetAnimTypeInfoFromID(animData.IDAnim).MaxHealth.ToString());
            healthText.text = animData.Healthy + "/" + PlayerData.Instance.GetAnimTypeInfoFromID(animData.IDAnim).MaxHealth.ToString();
            myAnimInfoTrans.gameObject.SetActive(true);
        }
        else
        {
            myAnimInfoTrans.gameObject.SetActive(false);
        }
        // On iOS, when the stored bundle code is below Global.BunldID, the turntable group is
        // hidden. OpenSHJYH applies the same comparison.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (PlayerData.Instance.SbunldCode < Global.BunldID)
            {
                TurntableBtn.transform.parent.gameObject.SetActive(false);
            }
        }
        // The mode button shows the mode the player would switch to. The music button exists only
        // outside AR.
        if (Global.Smode == ScenceMode.AR)
        {
            ChangeModesBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/TalveTro/mode_3d", typeof(Sprite)) as Sprite;
            MusicBtn.gameObject.SetActive(false);
        }
        else
        {
            ChangeModesBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/TalveTro/mode_ar", typeof(Sprite)) as Sprite;
            MusicBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 是否开启音乐
    /// </summary>
    void OnOpenMusicBtnClick()
    {
        Global.isOpenMusic = !Global.isOpenMusic;
        if (Global.isOpenMusic)
        {
            AudioManager.Instance.PlayBgMusic(3);
            MusicBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/TalveTro/music_open", typeof(Sprite)) as Sprite;
        }
        else
        {
            AudioManager.Instance.CloseBgMusic(3);
            MusicBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/TalveTro/music_close", typeof(Sprite)) as Sprite;
        }
    }

    /// <summary>
    /// On iOS the panel opens only when the bundle code is at least Global.BunldID. Otherwise only
    /// the click event is logged.
    /// </summary>
    public void OpenSHJYH()
    {
        Umeng.Analytics.Event("shsj_jyh_click");
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (PlayerData.Instance.SbunldCode >= Global.BunldID)
            {
                PanelMgr.instance.OpenPanel<SHJyhManger>("");
                Umeng.Analytics.Event("shsj_jyh_open");
            }
        }
        else
        {
            PanelMgr.instance.OpenPanel<SHJyhManger>("");
            Umeng.Analytics.Event("shsj_jyh_open");
        }
    }
    /// <summary>
    /// 获取联盟成员列表
    /// </summary>
    void GetTribeConfig(int start)
    {
        GetTribalMembersList gt = new GetTribalMembersList();
        gt.Offset = start;
        gt.Count = 1;
        string s = JsonMapper.ToJson(gt);
        WSManager.instance.Send(s);
    }
    /// <summary>
    /// 开始搜索
    /// </summary>
    /// <returns></returns>
    IEnumerator StartExplore()
    {
        while (true)
        {
            disText.text = GetDistanceByPos(targetTransF) + "米";
            Vector3 viewport = TalveTroRoot.instance.mainCam.WorldToViewportPoint(targetTransF.localPosition);
            // The four checks clamp the viewport point to [0,1], so an off-screen target pins the
            // marker to the nearest screen edge.
            if (viewport.x <= 0)
            {
                viewport.x = 0;
            }
            if (viewport.x >= 1)
            {
                viewport.x = 1;
            }
            if (viewport.y <= 0)
            {
                viewport.y = 0;
            }
            if (viewport.y >= 1)
            {
                viewport.y = 1;
            }
            // Maps viewport space to the centred 1080x1920 UI frame. Example: viewport (1, 0.25)
            // gives (540, -480).
            exploreImgTrans.localPosition = new Vector3((viewport.x - 0.5f) * 1080, (viewport.y - 0.5f) * 1920, 0);
            yield return new WaitForSeconds(0.5f);
        }
    }
    /// <summary>
    /// 获取小狗方向
    /// </summary>
    void GetDirectionByPos()
    {
        Quaternion quaternion = Quaternion.LookRotation(targetTrans.position - TalveTroRoot.instance.mainCam.transform.position);
        directionTrans.eulerAngles = new Vector3(0, 0, -quaternion.eulerAngles.y + TalveTroRoot.instance.mainCam.transform.rotation.eulerAngles.y);
    }
    /// <summary>
    /// 获取小狗距离
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    float GetDistanceByPos(Transform target)
    {
        Vector2 point2D= new Vector2(target.position.x, target.position.z);
        Vector2 centerPoint = new Vector2(TalveTroRoot.instance.mainCam.transform.position.x, TalveTroRoot.instance.mainCam.transform.position.z);
        return Vector2.Distance(point2D, centerPoint);
    }
    /// <summary>
    /// Stores which AR scene to return to, using the same platform split as OnChangeModesBtnClick,
    /// then loads HomeScene.
    /// </summary>
    public void OnBackHallBtnClick()
    {

        AudioManager.Instance.CloseBgMusic(3);
        //返回大厅
        if (Application.platform == RuntimePlatform.Android)
        {
            // In AR mode on Android, the EasyAR setup object is turned off before leaving.
            if (Global.Smode == ScenceMode.AR)
            {
                TalveTroRoot.instance.EasyAR_Setup.gameObject.SetActive(false);
                TalveTroRoot.instance.EasyAR_Setup.gameObject.SetActive(false);
            }
            Global.lastSceneName = "TalveTroScene";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Global.lastSceneName = "TalveTroScene2";
        }
        else
        {
            Global.lastSceneName = "TalveTroScene";
        }
        PlayerData.Instance.cuttentSignID = 1;
        Global.isTurntableLoadAds = false;
        SceneManager.LoadScene("HomeScene");
    }
    void OnClick_FoodBtn()
    {
        TalveTroRoot.instance?.UpdateFoods();
    }
    /// <summary>
    /// 背包点击抓捕物件
    /// </summary>
    public void OnZhuaBuBtnClick()
    {
        switch (targetTrans.GetComponent<AnimalAI>().capturedType)
        {
            case CapturedType.Location:
                GameObject cage = GameObject.Instantiate(cagePrefab, new Vector3(targetTrans.position.x, targetTrans.position.y + 0.3f, targetTrans.position.z), Quaternion.identity);
                cage.transform.parent = TalveTroRoot.instance.otherTrans;
                cage.transform.DOLocalMoveY(targetTrans.position.y, 1).OnComplete(() =>
                {
                    Debug.Log("探索ID：" + exploreId);
                    // A first catch always succeeds. After that, Random.Range(0, 10000) returns 0
                    // to 9999, and 6000 of those values succeed, which is a 60% chance.
                    if (PlayerData.Instance.isFirstCatch)
                    {
                        BuyDog buyDog = new BuyDog();
                        buyDog.IDDog = exploreId;
                        buyDog.Nickname = "狗";
                        buyDog.Gender = "M";
                        buyDog.PromotionCode = "";
                        string jsonStr = JsonMapper.ToJson(buyDog);
                        WSManager.instance.Send(jsonStr);
                        AudioManager.Instance.PlayOneSound(2);
                    }
                    else if (UnityEngine.Random.Range(0, 10000) < 6000)
                    {
                        BuyDog buyDog = new BuyDog();
                        buyDog.IDDog = exploreId;
                        buyDog.Nickname = "狗";
                        buyDog.Gender = "M";
                        buyDog.PromotionCode = "";
                        string jsonStr = JsonMapper.ToJson(buyDog);
                        WSManager.instance.Send(jsonStr);
                        AudioManager.Instance.PlayOneSound(2);
                    }
                    else
                    {
                        //获取失败
                        PanelMgr.instance.OpenPanel<Tips>("", "惊慌地跑掉了！");
                        Destroy(targetTrans.gameObject);
                        TalveTroRoot.instance.CreatExplorePrefab(UnityEngine.Random.Range(100010, 100014));
                    }
                    // The cage is destroyed on every branch of the completion callback.
                    Destroy(cage);
                });
                break;
            // Location-spawned objects carry their mapID as the GameObject name, so Lid is parsed
            // from the name. A non-numeric name makes int.Parse throw FormatException. Count 1
            // here; the ad reward path asks for 2.
            case CapturedType.Word:
                GameObject wordCage = GameObject.Instantiate(cagePrefab, new Vector3(targetTrans.position.x, targetTrans.position.y + 0.3f, targetTrans.position.z), Quaternion.identity);
                wordCage.transform.parent = TalveTroRoot.instance.otherTrans;
                wordCage.transform.DOLocalMoveY(targetTrans.position.y, 1).OnComplete(() =>
                {
                    GetLocationItem bg = new GetLocationItem();
                    bg.Lid = int.Parse(targetTrans.gameObject.name);
                    bg.Count = 1;
                    bg.Itemid = int.Parse(targetTrans.GetComponent<LocationGoodsInfo>().goodID);
                    bg.Longitude = targetTrans.GetComponent<LocationGoodsInfo>().Longitude;
                    bg.Latitude = targetTrans.GetComponent<LocationGoodsInfo>().Latitude;
                    string jsonStr = JsonMapper.ToJson(bg);
                    WSManager.instance.Send(jsonStr);
                    Destroy(wordCage);
                });
                break;
            default:
                break;
        }
    }


    #region 新手指引 
    /// <summary>
    /// Attaches one click listener per candidate. It is called each time the FirstAnimTips step is
    /// clicked.
    /// </summary>
    void OnSelectFirstAnim()
    {
        for (int s = 0; s < 4; s++)
        {
            AddSelletAnimItem(selectAnimList,s);
        }
    }

    /// <summary>
    /// The foreach variable is captured per iteration, so each listener receives its own child
    /// transform.
    /// </summary>
    void AddSelletAnimItem(string[] data, int i)
    {
        foreach (Transform tran in GetFirstAnimTran.Find("Anims").transform)//获取子对象的Transform组件
        {
            if(tran.name == data[i])
            {
                tran.GetComponent<Button>().onClick.AddListener(delegate { OnSelectFirstAnimBtnClick(tran, data); });
            }
        }
    }

    /// <summary>
    /// Maps the clicked child's name back to its position in data. A name outside the list leaves
    /// sfanim unchanged but still refreshes the highlight.
    /// </summary>
    void OnSelectFirstAnimBtnClick(Transform tran, string[] data)
    {
        if (tran.name == data[0])
        {
            sfanim = SelectFistAnim.one;
        }
        else if (tran.name == data[1])
        {
            sfanim = SelectFistAnim.two;
        }
        else if (tran.name == data[2])
        {
            sfanim = SelectFistAnim.three;
        }
        else if (tran.name == data[3])
        {
            sfanim = SelectFistAnim.four;
        }
        UpdateFirstSelectFirstStatus();
    }
    /// <summary>
    /// Sets SelectAnimID and the highlight together. For no, the name "0" matches none of the
    /// candidate names, so all four are dimmed and the ID is 0.
    /// </summary>
    void UpdateFirstSelectFirstStatus()
    {
        switch (sfanim)
        {
            case SelectFistAnim.no:
                SelectAnimID = 0;
                SelectAnimColor("0");
                break;
            case SelectFistAnim.one:
                SelectAnimID = 1000101;
                SelectAnimColor("1000101");
                break;
            case SelectFistAnim.two:
                SelectAnimID = 1000111;
                SelectAnimColor("1000111");
                break;
            case SelectFistAnim.three:
                SelectAnimID = 1000121;
                SelectAnimColor("1000121");
                break;
            case SelectFistAnim.four:
                SelectAnimID = 1000131;
                SelectAnimColor("1000131");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The chosen child gets full white and every other child gets 0.8 grey, so exactly one pet
    /// looks lit when a valid ID is passed.
    /// </summary>
    void SelectAnimColor(string name)
    {
        int count = GetFirstAnimTran.Find("Anims").transform.childCount;
        for (int i = 0; i < count; i++)
        {
            if (GetFirstAnimTran.Find("Anims").transform.GetChild(i).name == name)
            {
                GetFirstAnimTran.Find("Anims").transform.GetChild(i).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                GetFirstAnimTran.Find("Anims").transform.GetChild(i).GetComponent<Image>().color = new Color(0.8f, 0.8f, 0.8f, 1f);
            }
        }
    }

    /// <summary>
    /// An ID of 0 means nothing has been picked, so a tip is shown instead of a request. Otherwise,
    /// while the first catch is pending, BuyDog is sent, and its reply moves the guide to GoodTip.
    /// </summary>
    void OnGetAnimBtnClick()
    {
        if (SelectAnimID == 0)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "请先点击选择一只宠物！");
        }
        else if (PlayerData.Instance.GuidanceConfig.IsFirstCatch)
        {
            BuyDog buyDog = new BuyDog();
            buyDog.IDDog = SelectAnimID;
            buyDog.Nickname = "狗";
            buyDog.Gender = "M";
            buyDog.PromotionCode = "";
            string jsonStr = JsonMapper.ToJson(buyDog);
            WSManager.instance.Send(jsonStr);
            AudioManager.Instance.PlayOneSound(2);
        }
    }
    #endregion
    /// <summary>
    /// 工具箱
    /// </summary>
    public void OnClick_ToolsBtn()
    {
        if (isFeeding)
        {
            PanelMgr.instance.OpenPanel<ShowTips>("", "正在进食请稍等！");
            return;
        }
        Umeng.Analytics.Event("shsj_toolkit");
        PanelMgr.instance.OpenPanel<ToolKit>("");
    }

    /// <summary>
    /// Toggles location exploring. Turning it on requests location updates and shows the count tip.
    /// Turning it off stops updates, clears the far list and releases unused assets.
    /// </summary>
    void OnClick_ExploreBtn()
    {
        isWordExploring = !isWordExploring;
        Umeng.Analytics.Event("shsj_tansuo");
        if (isWordExploring)    
        {
            exploreBtn.transform.GetComponent<Image>().color = new Color(0, 233, 233, 255);
            SDKManager._instance.GetLocation();
            (ExploringTips.transform.parent).gameObject.SetActive(true);
        }
        else
        {
            SDKManager._instance.StopLocation();
            if (location.childCount > 0)
            {
                // Destroy is deferred to the end of the frame, so destroying children while
                // iterating over them does not change the collection mid-loop.
                foreach (Transform item in location)
                {
                    Destroy(item.gameObject);
                }
            }
            // Releases the icon sprites loaded for the entries just removed.
            Resources.UnloadUnusedAssets();
            (ExploringTips.transform.parent).gameObject.SetActive(false);
            exploreBtn.transform.GetComponent<Image>().color = new Color(255, 255, 255, 255);
        }
    }

    /// <summary>
    /// 探索按钮
    /// </summary>
    void EnterDomesticationScene()
    {
        if (Global.isEnbleDomes)
        {
            AnimData animData = PlayerData.Instance.GetCurrentAnimData();
            if (animData == null)
            {
                PanelMgr.instance.OpenPanel<Tips>("", "您还没有放出的宠物，无法驯养！");
                return;
            }
            if ((animData.Healthy/float.Parse(PlayerData.Instance.GetAnimTypeInfoFromID(animData.IDAnim).MaxHealth.ToString())) < 0.5f)
            {
                PanelMgr.instance.OpenPanel<Tips>("", "您的" + animData.Nickname + "的健康值过低，它懒得活动");
                return;
            }
            if ((animData.Starvation/float.Parse(PlayerData.Instance.GetAnimTypeInfoFromID(animData.IDAnim).MaxStarvation.ToString())) < 0.5f)
            {
                PanelMgr.instance.OpenPanel<Tips>("", "您的" + animData.Nickname + "的饥饿值过低，它懒得活动");
                return;
            }
            Umeng.Analytics.Event("shsj_domestition");
            AudioManager.Instance.CloseBgMusic(3);
            // Records the AR scene to return to, as OnBackHallBtnClick does.
            if (Application.platform == RuntimePlatform.Android)
            {
                Global.lastSceneName = "TalveTroScene";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Global.lastSceneName = "TalveTroScene2";
            }
            else
            {
                Global.lastSceneName = "TalveTroScene";
            }
            Global.isTurntableLoadAds = false;
            SceneManager.LoadScene("DomesticationScene");
            return;
        }
        // Same toggle as OnClick_ExploreBtn: on it starts location updates and shows the tip; off
        // it stops them and clears the far list.
        isWordExploring = !isWordExploring;
        Umeng.Analytics.Event("shsj_tansuo");
        if (isWordExploring)
        {
            exploreBtn.transform.GetComponent<Image>().color = new Color(0, 233, 233, 255);
            SDKManager._instance.GetLocation();
            (ExploringTips.transform.parent).gameObject.SetActive(true);
        }
        else
        {
            SDKManager._instance.StopLocation();
            if (location.childCount > 0)
            {
                foreach (Transform item in location)
                {
                    Destroy(item.gameObject);
                }
            }
            Resources.UnloadUnusedAssets();
            (ExploringTips.transform.parent).gameObject.SetActive(false);
            exploreBtn.transform.GetComponent<Image>().color = new Color(255, 255, 255, 255);
        }
    }

    /// <summary>
    /// 开始搜索
    /// </summary>
    public void StartUpExplore()
    {
        isExploring = true;
        exploreTrans.gameObject.SetActive(true);
        exploreImgTrans.gameObject.SetActive(true);
    }
    /// <summary>
    /// The null check covers calls made before OnShowing has assigned exploreTrans.
    /// </summary>
    public void EndExplore()
    {
        isExploring = false;
        if (exploreTrans != null)
        {
            exploreTrans.gameObject.SetActive(false);
            ZhuaBuButton.gameObject.SetActive(false);
            exploreImgTrans.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 打开兽栏
    /// </summary>
    void OnClick_AnimCoteBtn()
    {
        if (isFeeding)
        {
            PanelMgr.instance.OpenPanel<ShowTips>("", "正在进食请稍等！");
            return;
        }
        if (PlayerData.Instance.AnimInfos.Count <= 0)
        {
            PanelMgr.instance.OpenPanel<ShowTips>("", "您还没有捕捉到过呢！");
            return;
        }
        Umeng.Analytics.Event("shsj_shoulan");
        PanelMgr.instance.OpenPanel<AnimCote>("");
    }

    #region WebSocket应答消息
    /// <summary>
    /// Only messages whose Result is true are handled. The first group is one else-if chain on
    /// Whom; the later checks are separate ifs. A return inside UpdateLocation or GetTaskConfig
    /// ends the whole handler.
    /// </summary>
    void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData jsonData = JsonMapper.ToObject(msg);
        if (jsonData != null && (bool)jsonData["Result"])
        {
            // Refreshes player info and removes the caught target. The callback given to the Tips
            // panel refreshes the released pet and the top bar.
            if (jsonData["Whom"].ToString() == "BuyDog")
            {
                //购买小动物
                WSManager.instance.GetPlayerInfoMsg();
                if(targetTrans!=null)
                {
                    Destroy(targetTrans.gameObject);
                }
                PanelMgr.instance.OpenPanel<Tips>(""
                    , "获取成功"
                    , new UnityAction(() =>
                    {
                        TalveTroRoot.instance.UpdateOutAnim();
                        UpdateInfo();
                        // A successful catch during either first-pet step moves the guide to
                        // GoodTip and closes the selection panel.
                        if (newPlayerLevel == NewPlayerLevel.FirstAnimExplore || newPlayerLevel == NewPlayerLevel.FirstAnimTips)
                        {
                            Debug.Log("获取成功");
                            newPlayerLevel = NewPlayerLevel.GoodTip;
                            GetFirstAnimTran.gameObject.SetActive(false);
                            UpdateNewPlayerInfo();
                        }
                    }
                               )
            );
            }
            else if (jsonData["Whom"].ToString() == "BuyGoods")
            {
                //购买食物
                WSManager.instance.GetPlayerInfoMsg();
                EndExplore();
                Destroy(targetTransF.gameObject);
                //刷新食物
                TalveTroRoot.instance?.UpdateFoods();
                if (newPlayerLevel == NewPlayerLevel.GoodExplore)
                {
                    newPlayerLevel = NewPlayerLevel.FoodTip;
                    UpdateNewPlayerInfo();
                }
                else
                {
                    PanelMgr.instance.OpenPanel<Tips>("", "获取食物成功");
                }
                GetGoods.instance?.ClosePanel();
            }
            else if (jsonData["Whom"].ToString() == "GetLocationItem")
            {
                TalveTroRoot.instance.UpdateOutAnim();
                WSManager.instance.GetPlayerInfoMsg();
                TalveTroRoot.instance?.UpdateFoods();
                Destroy(targetTrans.gameObject);
                PanelMgr.instance.OpenPanel<Tips>("", jsonData["Description"].ToString());
                GetGoods.instance?.ClosePanel();
            }
            else if (jsonData["Whom"].ToString() == "ServerPushWatchTheAds")
            {
                switch ((int)jsonData["IntParm"])
                {
                    case 0:
                        if (TalveTroRoot.instance.isLocation)
                        {
                            BuyGoods bgs = new BuyGoods();
                            bgs.GoodsID = exploreId;
                            bgs.Amount = 2;
                            string s = JsonMapper.ToJson(bgs);
                            WSManager.instance.Send(s);
                        }
                        else
                        {
                            GetLocationItem bg = new GetLocationItem();
                            bg.Lid = int.Parse(GetGoods.instance.mapID);
                            bg.Count = 2;
                            bg.Itemid = int.Parse(GetGoods.instance.goodID);
                            bg.Longitude = GetGoods.instance.Longitude;
                            bg.Latitude = GetGoods.instance.Latitude;
                            string s = JsonMapper.ToJson(bg);
                            WSManager.instance.Send(s);
                        }
                        Global.turntableADSEndTime = System.DateTime.Now.ToString();
                        Umeng.Analytics.Event("shsj_getfood_ads");
                        break;
                    case 1:
                        WSManager.instance.GetPlayerInfoMsg();
                        Global.turntableADSEndTime = System.DateTime.Now.ToString();
                        Umeng.Analytics.Event("shsj_Roulette_ads");
                        break;
                    case 2:
                        break;
                    case 3:
                        WSManager.instance.GetPlayerInfoMsg();
                        break;
                    default:
                        break;
                }
            }
            else if (jsonData["Whom"].ToString() == "UpdateLocation")
            {
                // Both lists are rebuilt on every message. The header count covers every entry,
                // near or far. An empty array returns right after the lists are cleared.
                JsonData jsongps = jsonData["LocationInfos"];
                if (jsongps.IsArray)
                {
                    ExploringTips.text = "附近有" + jsongps.Count + "个可收取目标";
                    PlayerData.Instance.locationlist = new List<LocationData>();
                    PlayerData.Instance.locationgolist = new List<LocationData>();
                    if (jsongps.Count < 1)
                    {
                        return;
                    }
                    for (int i = 0; i < jsongps.Count; i++)
                    {
                        LocationData g = ResolveMsgTools.Instance.ResolveLocationCfg(jsongps[i]);
                        // Entries farther than 10 go to the far list, and only while exploring;
                        // the rest are spawned in the scene. Example: "12.5" goes to the far list,
                        // "8" is spawned.
                        if (float.Parse(g.distance) > 10)
                        {
                            if (isWordExploring)
                            {
                                PlayerData.Instance.locationlist.Add(g);
                                AddLocationItem(g);
                            }
                        }
                        else
                        {
                            PlayerData.Instance.locationgolist.Add(g);
                            AddLocationGoItem(g);
                        }
                    }
                }
            }
            // Feeding during FoodExplore triggers a task query to check whether the feeding task
            // is complete.
            if (jsonData["Whom"].ToString() == "ConsumeGoods")
            {
                if (newPlayerLevel == NewPlayerLevel.FoodExplore)
                {
                    GetTaskConfig gtc = new GetTaskConfig();
                    string s = JsonMapper.ToJson(gtc);
                    WSManager.instance.Send(s);
                }
            }
            // During FoodExplore, any task whose Description contains the newcomer marker and
            // whose HasDone has reached ConfigDone moves the guide to OK.
            if (jsonData["Whom"].ToString() == "GetTaskConfig")
            {
                if (newPlayerLevel == NewPlayerLevel.FoodExplore)
                {
                    JsonData jsongas = jsonData["Tasks"];
                    if (jsongas.IsArray)
                    {
                        if (jsongas.Count < 1)
                        {
                            return;
                        }
                        PlayerData.Instance.PlayerTaskGrowth = new List<Task>();
                        for (int i = 0; i < jsongas.Count; i++)
                        {
                            Task g = ResolveMsgTools.Instance.ResolvePlayerTask(jsongas[i]);
                            if (g.Description.Contains("新手任务"))
                            {
                                if (g.HasDone >= g.ConfigDone)
                                {
                                    newPlayerLevel = NewPlayerLevel.OK;
                                    UpdateNewPlayerInfo();
                                }
                            }
                        }
                    }
                }
            }
            // After the reward tip, tasks and player info are requested again and the guide
            // returns to Idle, which restores all the UI the guide hid.
            if (jsonData["Whom"].ToString() == "GetTaskReward")
            {
                PanelMgr.instance.OpenPanel<Tips>("", jsonData["Description"].ToString() + "\n在外面无聊的时候\n"
                    + "要记得进入这里培养你的宠物哦！"
                               );
                GetTaskConfig gtc = new GetTaskConfig();
                string s = JsonMapper.ToJson(gtc);
                WSManager.instance.Send(s);
                WSManager.instance.GetPlayerInfoMsg();
                newPlayerLevel = NewPlayerLevel.Idle; 
                UpdateNewPlayerInfo();
            }
            // Broadcasts are appended to the board panel's list and the board is opened, when a
            // board panel exists.
            if(jsonData["Whom"].ToString() == "BroadcastPush")
            {
                BoardPanelManager.Instance?.contentList.Add(jsonData["Description"].ToString());
                BoardPanelManager.Instance?.OpenBoardPanel();
            }
        }
    }
    /// <summary>
    /// Far entries are keyed by mapID used as the GameObject name. For an entry already listed,
    /// only the distance is rewritten. Distances use "#0.0", so 12.345 shows as "12.3".
    /// </summary>
    public void AddLocationItem(LocationData data)
    {
        if (location.childCount > 0)
        {
            foreach (Transform item in location)
            {
                if (item.name == data.mapID)
                {
                    item.Find("Text").GetComponent<Text>().text = float.Parse(data.distance).ToString("#0.0") + "米";
                    return;
                }
            }
        }
        GameObject go = GameObject.Instantiate(locationItem, location);
        go.transform.name = data.mapID;
        // goodClass selects the lookup: 1 is an animal, whose icon uses ID/10; 2 is goods; 3 is
        // debris. Any other class keeps the prefab's default image and name.
        if (data.goodClass == "1")
        {
            go.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + int.Parse(data.goodID) / 10, typeof(Sprite)) as Sprite;
            go.transform.Find("Name").GetComponent<Text>().text = PlayerData.Instance.GetAnimTypeInfoFromID(int.Parse(data.goodID)).Name;
        }
        else if (data.goodClass == "2")
        {
            go.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + data.goodID, typeof(Sprite)) as Sprite;
            go.transform.Find("Name").GetComponent<Text>().text = PlayerData.Instance.GetGoodInfoFromID(int.Parse(data.goodID)).Name;
        }
        else if (data.goodClass == "3")
        {
            go.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + data.goodID, typeof(Sprite)) as Sprite;
            go.transform.Find("Name").GetComponent<Text>().text = PlayerData.Instance.GetDebrisInfoFromID(int.Parse(data.goodID)).Name;
        }
        go.transform.Find("Text").GetComponent<Text>().text = float.Parse(data.distance).ToString("#0.0") + "米";
        if (go.transform.GetComponent<LocationItem>() == null)
        {
            go.AddComponent<LocationItem>();
        }
        go.transform.GetComponent<LocationItem>().goodID = data.goodID;
        go.transform.GetComponent<LocationItem>().goodClass = data.goodClass;
        go.transform.GetComponent<LocationItem>().Longitude = data.lon;
        go.transform.GetComponent<LocationItem>().Latitude = data.lat;
        // index is read after Instantiate has added the child, so the first entry gets 1.
        go.transform.GetComponent<LocationItem>().index = location.childCount;
    }

    /// <summary>
    /// 创立定位游戏对象反馈
    /// </summary>
    public void AddLocationGoItem(LocationData data)
    {
        Umeng.Analytics.Event("shsj_explore_locationItem");
        if (locationGo.childCount > 0)
        {
            foreach (Transform item in locationGo)
            {
                if (item.name == data.mapID)
                {
                    return;
                }
            }
        }
        // Spawns within ±3 on x and z around the camera and 0.5 below it, so the object appears
        // near the player.
        Vector3 v3 = new Vector3(UnityEngine.Random.Range(TalveTroRoot.instance.mainCam.transform.localPosition.x - 3f, TalveTroRoot.instance.mainCam.transform.localPosition.x + 3f),
                TalveTroRoot.instance.mainCam.transform.localPosition.y - 0.5f,
                UnityEngine.Random.Range(TalveTroRoot.instance.mainCam.transform.localPosition.z - 3f, TalveTroRoot.instance.mainCam.transform.localPosition.z + 3f));
        switch (data.goodClass)
        {
            case "1":
                // Animals are marked as not owned and as Word captures, so OnZhuaBuBtnClick takes
                // the GetLocationItem branch for them.
                GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Animals/" + data.goodID), v3, Quaternion.identity);
                go.transform.GetComponent<AnimalAI>().dogID = int.Parse(data.goodID);
                go.transform.GetComponent<AnimalAI>().isMyAnim = false;
                go.transform.GetComponent<AnimalAI>().capturedType = CapturedType.Word;
                AddLocationInfo(go, data);
                break;
            case "2":
                GameObject food = GameObject.Instantiate(Resources.Load<GameObject>("Foods/" + data.goodID), v3, Quaternion.identity);
                AddLocationInfo(food, data);
                break;
            case "3":
                GameObject suipian = GameObject.Instantiate(Resources.Load<GameObject>("Suipian/" + data.goodID), v3, Quaternion.identity);
                AddLocationInfo(suipian, data);
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// The mapID name lets AddLocationGoItem skip duplicates and lets OnZhuaBuBtnClick parse it as
    /// Lid. LocationGoodsInfo carries the ID, class and coordinates that the capture request sends.
    /// A tip entry in locationTips is also created and linked through Tips.
    /// </summary>
    public void AddLocationInfo(GameObject go, LocationData data)
    {
        go.transform.parent = locationGo;
        go.transform.name = data.mapID;
        if (go.transform.GetComponent<LocationGoodsInfo>() == null)
        {
            go.AddComponent<LocationGoodsInfo>();
        }
        go.transform.GetComponent<LocationGoodsInfo>().goodID = data.goodID;
        go.transform.GetComponent<LocationGoodsInfo>().goodClass = data.goodClass;
        go.transform.GetComponent<LocationGoodsInfo>().Longitude = data.lon;
        go.transform.GetComponent<LocationGoodsInfo>().Latitude = data.lat;
        GameObject tips = GameObject.Instantiate(locationItem, locationTips);
        tips.name = data.mapID;
        tips.transform.name = data.mapID;
        if (data.goodClass == "1")
        {
            tips.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + int.Parse(data.goodID) / 10, typeof(Sprite)) as Sprite;
            tips.transform.Find("Name").GetComponent<Text>().text = PlayerData.Instance.GetAnimTypeInfoFromID(int.Parse(data.goodID)).Name;
        }
        else if (data.goodClass == "2")
        {
            tips.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + data.goodID, typeof(Sprite)) as Sprite;
            tips.transform.Find("Name").GetComponent<Text>().text = PlayerData.Instance.GetGoodInfoFromID(int.Parse(data.goodID)).Name;
        }
        else if (data.goodClass == "3")
        {
            tips.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + data.goodID, typeof(Sprite)) as Sprite;
            tips.transform.Find("Name").GetComponent<Text>().text = PlayerData.Instance.GetDebrisInfoFromID(int.Parse(data.goodID)).Name;
        }
        go.transform.GetComponent<LocationGoodsInfo>().Tips = tips;
    }
    #endregion
    /// <summary>
    /// While exploring with a target, the viewport point is clamped and the marker is shown
    /// whenever clamping happened. It is hidden once the target lies strictly inside the view.
    /// Example: viewport (1.3, 0.4, 5) clamps to x = 1 and places the marker at (540, -192).
    /// </summary>
    private void Update()
    {
        //搜索状态下实时检测
        if (isExploring && targetTransF != null)
        {
                Vector3 viewport = TalveTroRoot.instance.mainCam.WorldToViewportPoint(targetTransF.localPosition);
              
                if (viewport.x <= 0)
                {
                    viewport.x = 0;
                    exploreImgTrans.gameObject.SetActive(true);
                }
                if (viewport.x >= 1)
                {
                    exploreImgTrans.gameObject.SetActive(true);
                    viewport.x = 1;
                }
                if (viewport.y <= 0)
                {
                    exploreImgTrans.gameObject.SetActive(true);
                    viewport.y = 0;
                }
                if (viewport.y >= 1)
                {
                    exploreImgTrans.gameObject.SetActive(true);
                    viewport.y = 1;
                }
                // Negative z means the target is behind the camera. The marker is then pinned to
                // the bottom edge, at -960 (half of 1920), with x mirrored.
                if (viewport.z >= 0)
                {
                    exploreImgTrans.localPosition = new Vector3((viewport.x - 0.5f) * 1080, (viewport.y - 0.5f) * 1920, 0);
                }
                else
                {
                    exploreImgTrans.localPosition = new Vector3(-(viewport.x - 0.5f) * 1080, -960, 0);
                }
                if (viewport.x > 0 && viewport.x < 1 && viewport.y > 0 && viewport.y < 1)
                {
                    exploreImgTrans.gameObject.SetActive(false);
                }
            // While the first catch is pending and the step is FirstAnimExplore, seeing
            // targetTrans inside the view re-runs the FirstAnimExplore UI. A null target ends
            // Update early.
            if (PlayerData.Instance.GuidanceConfig.IsFirstCatch)
            {
                switch (newPlayerLevel)
                {
                    case NewPlayerLevel.Idle:
                        break;
                    case NewPlayerLevel.FirstAnimTips:
                        break;
                    case NewPlayerLevel.FirstAnimExplore:
                        if (targetTrans == null)
                        {
                            return;
                        }
                        if (isExploring)
                        {
                            Vector3 targetViewport = TalveTroRoot.instance.mainCam.WorldToViewportPoint(targetTrans.localPosition);
                            bool isok = false;
                            if (targetViewport.x > 0f && targetViewport.x < 1 && targetViewport.y > 0 && targetViewport.y < 1)
                            {
                                if (!isok)
                                {
                                    isok = true;
                                    UpdateNewPlayerInfo();
                                }
                            }
                        }
                        break;
                    case NewPlayerLevel.GoodTip:
                        break;
                    case NewPlayerLevel.GoodExplore:
                        break;
                    case NewPlayerLevel.FoodTip:
                        break;
                    case NewPlayerLevel.FoodExplore:
                        break;
                    case NewPlayerLevel.OK:
                        break;
                    default:
                        break;
                }
            }
        }
    }

    //获取目标小狗方位
    public Vector3 UpdateGoodsPosition(float[] place,float[] location, Transform image,int i)
    {
        float wsfx = Input.gyro.attitude.z ;
        float xsfx = 0;
        // Example: location (2,0) and place (1,1) enter this branch with angle 45. With wsfx 0.4,
        // 72 exceeds 45, so xsfx = (72-45)/72 × width/2, which is 202.5 for a width of 1080.
        if(location[0] > place[0] && location[1] <= place[1])
        {
            float angle = Vector2.Angle(new Vector2(place[0], place[1]) - new Vector2(location[0], location[1]), new Vector2(0, 1));
            if (wsfx >= 0 && wsfx <= 0.5f)
            {
                if(wsfx * 180 > angle)
                {
                    xsfx = (wsfx * 180 - angle) / (wsfx * 180) * Screen.width/2;
                }else if(wsfx * 180 < angle)
                {
                    xsfx = -((angle - wsfx * 180) / (90 - wsfx * 180)) * Screen.width/2;
                }
                else
                {
                    xsfx = 0;
                }
            }else if(wsfx >= -0.8f && wsfx < 0)
            {
                if (wsfx < -0.5f)
                {
                    if (-(wsfx + 0.5f) * 300 > angle)
                    {
                        xsfx = -(Screen.width / 2-30);
                    }
                    else
                    {
                        xsfx = (Screen.width / 2 - 30);
                    }
                }
                else
                {
                    xsfx = -(Screen.width / 2 - 30);
                }
            }else if(wsfx > 0.5f)
            {
                xsfx = (((wsfx - 0.5f) * 300 + 90) - angle) / ((wsfx - 0.5f) * 300 + 90) * Screen.width / 2;
            }

        }else if(location[0] <= place[0] && location[1] <= place[1])
        {
            float angle = Vector2.Angle(new Vector2(place[0], place[1]) - new Vector2(location[0], location[1]), new Vector2(0, 1));
            if (wsfx >= 0 && wsfx <= 0.5f)
            {
                xsfx = (wsfx * 180 + angle) / (wsfx * 180 + 90) * Screen.width / 2;
            }else if(wsfx >= -0.5f && wsfx < 0)
            {
                if (-wsfx * 180 <= angle)
                {
                    xsfx = (angle + wsfx * 180) / (90 + wsfx * 180) * Screen.width / 2;
                }else if(-wsfx * 180 > angle)
                {
                    xsfx = -((-wsfx * 180 - angle) / (-wsfx * 180)) * Screen.width / 2;
                }
            }else if(wsfx < -0.5f)
            {
                xsfx = -((-(wsfx + 0.5f) * 300 + 90) - angle) / (-(wsfx + 0.5f) * 300 + 90) * Screen.width / 2;
            }else if(wsfx > 0.5f)
            {
                xsfx = (Screen.width / 2 - 30);
            }
        }else if(location[0] <= place[0] && location[1] >= place[1])
        {
            float angle = Vector2.Angle(new Vector2(place[0], place[1]) - new Vector2(location[0], location[1]), new Vector2(0, 1));
            if (wsfx >= 0 && wsfx <= 0.5f)
            {
                if(wsfx * 180>= 180 - angle)
                {
                    xsfx = -(Screen.width / 2-30);
                }
                else
                {
                    xsfx = (Screen.width / 2 - 30);
                }
            }else if(wsfx >= -0.5f && wsfx < 0)
            {
                xsfx = (angle + wsfx * 180) / angle * Screen.width / 2;
            }else if(wsfx < -0.5f)
            {
                if (-(wsfx + 0.5f) * 300 + 90 >= angle)
                {
                    xsfx = -((-(wsfx + 0.5f) * 300 + 90) - angle) / (-(wsfx + 0.5f) * 300 + 90) * Screen.width / 2;
                }
                else
                {
                    xsfx = ((angle - (-(wsfx + 0.5f) * 300 + 90)) / (180 - (-(wsfx + 0.5f) * 300 + 90))) * Screen.width / 2;
                }
            }else if(wsfx > 0.5f)
            {
                xsfx = -((360 - (90 + (wsfx - 0.5f) * 300) - angle) / (90 + (90 - (wsfx -0.5f) * 300))) * Screen.width / 2;
            }

        }else if(location[0] > place[0] && location[1] >= place[1])
        {
            float angle = Vector2.Angle(new Vector2(place[0], place[1]) - new Vector2(location[0], location[1]), new Vector2(0, 1));
            if (wsfx >= 0 && wsfx <= 0.5f)
            {
                xsfx = -(Screen.width / 2 - 30);
            }else if(wsfx >= -0.5f && wsfx < 0)
            {
                xsfx = -(Screen.width / 2 - 30);
            }
            else if(wsfx < -0.5f)
            {
                xsfx = (Screen.width / 2 - 30);
            }else if(wsfx > 0.5f)
            {
                if ((wsfx - 0.5f) * 300 + 90 <= angle)
                {
                    xsfx = -((angle - ((wsfx - 0.5f) * 300 + 90)) / (180 - ((wsfx - 0.5f) * 300 + 90))) * Screen.width / 2;
                }
                else
                {
                    xsfx = (((wsfx-0.5f) * 300 + 90 - angle) / ((wsfx - 0.5f) * 300)) * Screen.width / 2;
                }
            }
        }
        // Writes the position onto image and also returns it.
        image.transform.localPosition = new Vector3(xsfx, i * 80, 0);
        return image.transform.localPosition;
    }

    /// <summary>
    /// 延迟获取定位点距离
    /// </summary>
    /// <returns></returns>
    public IEnumerator UpdateNeareGoodsDistance()
    {
        yield return new WaitForSeconds(0.1f);
        if (locationGo.childCount > 0)
        {
            for (int i = 0; i < locationGo.childCount; i++)
            {
            }
        }
    }
    /// <summary>
    /// 看完视频按钮
    /// </summary>
    public void OnVidioBtnClick()
    {
    }
    /// <summary>
    /// 打开大转盘
    /// </summary>
    public void OnTurntableBtnClick()
    {
        Umeng.Analytics.Event("shsj_openturntable");
        PanelMgr.instance.OpenPanel<TurntableManager>("");
    }

    /// <summary>
    /// 打开帮助
    /// </summary>
    void OnHelperBtnClick()
    {
        PanelMgr.instance.OpenPanel<TalveTroHelper>("");
    }
    /// <summary>
    /// currentPanel is updated before the panel opens. The knowledge handler follows the same
    /// order.
    /// </summary>
    private void OnForestBtnClick()
    {
        currentPanel = CurentPanel.Forest;
        PanelMgr.instance.OpenPanel<SHForstManager>("");
    }
    private void OnKnowledgeBtnClick()
    {
        currentPanel = CurentPanel.knowledge;
        PanelMgr.instance.OpenPanel<KnowledgeManager>("");
    }
}
