/*
 * Upgrade popup opened from AnimCote, with two sections in one prefab: "bg" for speeding up growth
 * and "bgevo" for evolving or advancing. Start reads AnimCote.instance.animupType to pick the
 * active section and its texts, then fills that section's fragment slots from
 * PlayerData.Instance.DebrisData. The action buttons send AddGrowth or AnimEvolve requests for
 * AnimCote.instance.curentDogID over the shared WebSocket, and OnServerMessage shows the server's
 * Description when a request succeeds. Closing redraws AnimCote through ShowAnim, so it shows the
 * data as it stands then.
 */
using System;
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
public class AnimUpSpeed : PanelBase
{
    private Button closeBtn;
    private Transform upSpeedTran;
    private Transform debrisParent;
    public Button upSpeedBtn;
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/AnimUpSpeedPanel";
        layer = PanelLayer.Panel;
    }
    /// <summary>
    /// Assigned in Start, not in OnShowing.
    /// </summary>
    public static AnimUpSpeed instance;
    /// <summary>
    /// Both sections' close buttons share OnCloseBtnClick, so closing from either one redraws
    /// AnimCote the same way.
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();
        Transform tran = skin.transform;
        closeBtn = tran.Find("bg/CloseButton").GetComponent<Button>();
        closeBtn.onClick.AddListener(OnCloseBtnClick);

        upSpeedTran = tran.Find("bg").transform;
        debrisParent = tran.Find("bg/Debris").transform;
        upSpeedBtn = tran.Find("bg/SpeedButton").GetComponent<Button>();
        upSpeedBtn.onClick.AddListener(OnUpSpeedBtnClick);

        EvoTran = tran.Find("bgevo").transform;
        EvoDebrisParent = tran.Find("bgevo/Debris").transform;
        EvoBtn = EvoTran.Find("EvoButton").GetComponent<Button>();
        EvoBtn.onClick.AddListener(OnEvoBtnClick);
        EvocloseBtn = EvoTran.Find("CloseButton").GetComponent<Button>();
        EvocloseBtn.onClick.AddListener(OnCloseBtnClick);
    }

    public override void OnShowed()
    {
        base.OnShowed();

    }
    // Start is called before the first frame update
    void Start()
    {
        // AnimCote.instance must exist and its animupType must already be set; AnimCote sets it
        // before calling OpenPanel.
        instance = this;
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        TalveTroManager.instance.currentPanel = TalveTroManager.CurentPanel.AnimUpSpeed;

        switch (AnimCote.instance.animupType)
        {
            // None changes neither section, so both keep the state the prefab gives them.
            case AnimUpType.None:
                break;
            case AnimUpType.UpSpeed:
                upSpeedTran.gameObject.SetActive(true);
                EvoTran.gameObject.SetActive(false);
                UpdateDebrisInfo();
                break;
            case AnimUpType.AnimEvolve:
                upSpeedTran.gameObject.SetActive(false);
                EvoTran.gameObject.SetActive(true);
                EvoTran.Find("TitleText").GetComponent<Text>().text = "神兽进化";
                EvoBtn.transform.Find("Text").GetComponent<Text>().text = "进化";
                EvoTran.Find("Shuoming").gameObject.SetActive(true);
                EvoTran.Find("Shuoming1").gameObject.SetActive(false);
                EvoUpdateDebrisInfo();
                break;
            case AnimUpType.Advanced:
                upSpeedTran.gameObject.SetActive(false);
                EvoTran.gameObject.SetActive(true);
                EvoTran.Find("TitleText").GetComponent<Text>().text = "神兽进阶";
                EvoBtn.transform.Find("Text").GetComponent<Text>().text = "进阶";
                EvoTran.Find("Shuoming").gameObject.SetActive(false);
                EvoTran.Find("Shuoming1").gameObject.SetActive(true);
                EvoUpdateDebrisInfo();
                break;

        }
    }
    /// <summary>
    /// Every slot is hidden first, then each fragment is matched to slots by name. The Name text
    /// set in the prefab acts as the key, and hiding it leaves the text in place, so matching still
    /// works. Slots with no matching fragment stay hidden, and fragments with no matching slot are
    /// not shown.
    /// </summary>
    public void UpdateDebrisInfo()
    {
        foreach (Transform t in debrisParent)
        {
            t.Find("Image").gameObject.SetActive(false);
            t.Find("Image1").gameObject.SetActive(false);
            t.Find("Name").gameObject.SetActive(false);
            t.Find("Num").gameObject.SetActive(false);
        }
        for (int i = 0; i < PlayerData.Instance.DebrisData.Count; i++)
        {
            foreach (Transform t in debrisParent)
            {
                // The key is the second part of the fragment name split on '-', so "A-B" matches a
                // slot named "B" and "A-B-C" also gives "B"; each name needs at least one '-'.
                if (t.Find("Name").GetComponent<Text>().text == (PlayerData.Instance.DebrisData[i].Name).Split('-')[1])
                {
                    t.Find("Image").gameObject.SetActive(true);
                    t.Find("Image1").gameObject.SetActive(true);
                    // The icon is loaded from Resources at "TextureUI/icon/" plus DebrisID; a
                    // missing asset gives a null sprite through the as cast.
                    t.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + PlayerData.Instance.DebrisData[i].DebrisID, typeof(Sprite)) as Sprite;
                    t.Find("Num").gameObject.SetActive(true);
                    t.Find("Num").GetComponent<Text>().text = PlayerData.Instance.DebrisData[i].Amount.ToString();
                    t.Find("Name").gameObject.SetActive(true);
                    t.Find("Name").GetComponent<Text>().text = (PlayerData.Instance.DebrisData[i].Name).Split('-')[1];
                }
            }
        }
    }

    /// <summary>
    /// Same filling as UpdateDebrisInfo, but over the slots of the evolve section.
    /// </summary>
    public void EvoUpdateDebrisInfo()
    {
        foreach (Transform t in EvoDebrisParent)
        {
            t.Find("Image").gameObject.SetActive(false);
            t.Find("Image1").gameObject.SetActive(false);
            t.Find("Name").gameObject.SetActive(false);
            t.Find("Num").gameObject.SetActive(false);
        }
        for (int i = 0; i < PlayerData.Instance.DebrisData.Count; i++)
        {
            foreach (Transform t in EvoDebrisParent)
            {
                if (t.Find("Name").GetComponent<Text>().text == (PlayerData.Instance.DebrisData[i].Name).Split('-')[1])
                {
                    t.Find("Image").gameObject.SetActive(true);
                    t.Find("Image1").gameObject.SetActive(true);
                    t.Find("Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + PlayerData.Instance.DebrisData[i].DebrisID, typeof(Sprite)) as Sprite;
                    t.Find("Num").gameObject.SetActive(true);
                    t.Find("Num").GetComponent<Text>().text = PlayerData.Instance.DebrisData[i].Amount.ToString();
                    t.Find("Name").gameObject.SetActive(true);
                    t.Find("Name").GetComponent<Text>().text = (PlayerData.Instance.DebrisData[i].Name).Split('-')[1];
                }
            }
        }
    }
    /// <summary>
    /// Sends AddGrowth for the animal shown in AnimCote with no check on the client side; the
    /// server's reply is handled in OnServerMessage.
    /// </summary>
    public void OnUpSpeedBtnClick()
    {
        Debug.Log("当前狗的状态：" + PlayerData.Instance.GetAnimDataFromAnimId(AnimCote.instance.curentDogID).Stage);

        AddGrowth info = new AddGrowth
        {
            DogID = AnimCote.instance.curentDogID,
        };
        string json = LitJson.JsonMapper.ToJson(info);
        WSManager.instance.Send(json);

        Umeng.Analytics.Event("shsj_shoulan_upspeed_click");
    }
    /// <summary>
    /// Growth must reach the type's MaxGrowth before stages 3 to 12 may send AnimEvolve. Example:
    /// stage 5 with Growth 80 and MaxGrowth 100 opens the tip and sends nothing.
    /// </summary>
    public void OnEvoBtnClick()
    {
        int stage = PlayerData.Instance.GetAnimDataFromAnimId(AnimCote.instance.curentDogID).Stage;
        if (stage >= 4 && stage < 13)
        {
            if (PlayerData.Instance.GetAnimDataFromAnimId(AnimCote.instance.curentDogID).Growth >= PlayerData.Instance.GetAnimTypeInfoFromID(PlayerData.Instance.GetAnimDataFromAnimId(AnimCote.instance.curentDogID).IDAnim).MaxGrowth)
            {
                AnimEvolve info = new AnimEvolve
                {
                    DogID = AnimCote.instance.curentDogID,
                };
                string json = LitJson.JsonMapper.ToJson(info);
                WSManager.instance.Send(json);
                Umeng.Analytics.Event("shsj_shoulan_jinhua_click");
            }
            else
            {
                PanelMgr.instance.OpenPanel<ShowTips>("", "成长值不足，无法进阶");

            }
        }

        else if (stage == 3)
        {
            if (PlayerData.Instance.GetAnimDataFromAnimId(AnimCote.instance.curentDogID).Growth >= PlayerData.Instance.GetAnimTypeInfoFromID(PlayerData.Instance.GetAnimDataFromAnimId(AnimCote.instance.curentDogID).IDAnim).MaxGrowth)
            {
                AnimEvolve info = new AnimEvolve
                {
                    DogID = AnimCote.instance.curentDogID,
                };
                string json = LitJson.JsonMapper.ToJson(info);
                WSManager.instance.Send(json);
                Umeng.Analytics.Event("shsj_shoulan_jinhua_click");
            }
            else
            {
                PanelMgr.instance.OpenPanel<ShowTips>("", "成长值不足，无法进化");
            }
        }
        else if (stage < 3)
        {
            PanelMgr.instance.OpenPanel<ShowTips>("", "宠物还未成年，无法进化");
        }

    }

    /// <summary>
    /// The redraw comes before Close so AnimCote shows the data refreshed by any successful
    /// request.
    /// </summary>
    public void OnCloseBtnClick()
    {
        AnimCote.instance.ShowAnim(AnimCote.instance.currentIndex);
        TalveTroManager.instance.currentPanel = TalveTroManager.CurentPanel.AnimCote;
        Close();
    }
    public override void OnClosed()
    {
        base.OnClosed();
        // Pairs with the subscription in Start; AnimCote keeps its own handler on the same socket.
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }
    /// <summary>
    /// Both successful replies ask for fresh player info and open a Tips panel with the server's
    /// Description; the fragment slots are not refilled here.
    /// </summary>
    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData ret = JsonMapper.ToObject(msg);
        if (ret != null && (bool)ret["Result"])
        {
            if (ret["Whom"].ToString() == "AddGrowth")
            {
                WSManager.instance.GetPlayerInfoMsg();
                PanelMgr.instance.OpenPanel<Tips>("", ret["Description"].ToString());
                Umeng.Analytics.Event("shsj_shoulan_upspeed_OK");
            }
            else if (ret["Whom"].ToString() == "AnimEvolve")
            {
                WSManager.instance.GetPlayerInfoMsg();
                PanelMgr.instance.OpenPanel<Tips>("", ret["Description"].ToString());
                Umeng.Analytics.Event("shsj_shoulan_jinhua_OK");
            }
        }
    }
    /// <summary>
    /// Fields of the evolve section, assigned in OnShowing and used by Start and
    /// EvoUpdateDebrisInfo.
    /// </summary>
    private Transform EvoDebrisParent;
    private Transform EvoTran;
    private Button EvoBtn;
    private Button EvocloseBtn;

}
