/*
 * Shows another player's forest and lets the local player steal energy bubbles from it over the
 * shared WebSocket. Start marks the current scene manager's panel as the steal view, picks a day
 * or night background and asks the server for a forest to visit. The first reply stores the
 * owner's avatar, name, energy and UID, then UpdateForstInfos sets the tree stage and creates a
 * fresh bubble container, and AddEnergyItem fills its children. A successful steal asks the server
 * for the same owner's forest again by stored UID; that reply destroys the old container before
 * the layout is rebuilt. Back restores the forest panel state and closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using BestHTTP.WebSocket;
using LitJson;

public class ForestTQManager : PanelBase
{
    /// <summary>
    /// Set in Start to the latest shown instance of this panel.
    /// </summary>
    public static ForestTQManager instance;
    private Transform fparentTran;

    private Button BackBtn;

    private Image ForestBG;

    private Transform PlayerInfoTran;

    private string otherplayerAvatar;
    private string nickname;
    /// <summary>
    /// UID of the visited forest's owner, taken from the first reply and reused for steal requests
    /// and refreshes.
    /// </summary>
    private int PlayerID;

    private GameObject paopaoParent;
    /// <summary>
    /// Live bubble container cloned from paopaoParent; UpdateForstInfos makes a new one each call,
    /// so AddEnergyItem always fills the newest clone.
    /// </summary>
    private GameObject paopaoP;

    private int PlayerEngrgy;

    private Image Tree;

    /// <summary>
    /// ID of the last bubble clicked; reset to 0 whenever a forest reply is loaded.
    /// </summary>
    private int getEnergyID;

    private Transform ForestDTTran;
    /// <summary>
    /// Parent of the log rows that UpdateForestLogs fills by child index.
    /// </summary>
    private Transform DTparent;
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/forest/SHForestTQPanel";
        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();
        fparentTran = skin.transform.Find("Scroll View/Viewport/Content");
        BackBtn = skin.transform.Find("Top/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnClickBackBtnClick);
        ForestBG = fparentTran.Find("BGImage").GetComponent<Image>();
        PlayerInfoTran = skin.transform.Find("Top/PlayerInfo");
        paopaoParent = Resources.Load("Prefabs/forest/PaoPao", typeof(GameObject)) as GameObject;

        Tree = fparentTran.Find("Tree").GetComponent<Image>();

        ForestDTTran = fparentTran.Find("DongTai");
        DTparent = ForestDTTran.Find("DT");
    }

    void Start()
    {
        instance = this;
        Scene cscene = SceneManager.GetActiveScene();
        // Tells the scene's own manager that the steal view is open; in any other scene no state
        // is changed.
        switch (cscene.name)
        {
            case "HomeScene":
                {
                    SHLiveMainManager.instance.currentPanel = SHLiveMainManager.CurentPanel.ForestSteal;
                    break;
                }
            case "TalveTroScene":
            case "TalveTroScene2":
            case "QuanSheScene":
                {
                    TalveTroManager.instance.currentPanel = TalveTroManager.CurentPanel.ForestSteal;
                    break;
                }
        }
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        otherplayerAvatar = "";
        nickname = "";
        PlayerEngrgy = 0;
        getEnergyID = 0;
        UpdateBg();
        GetOtherPlayerInfo();
    }

    public void GetOtherPlayerInfo()
    {
        GetStealPlayerForestInfo energys = new GetStealPlayerForestInfo();
        // The request carries no target, so the server picks which forest is returned.
        WSManager.instance.Send(JsonMapper.ToJson(energys));
    }

    void UpdateBg()
    {
        int hour = System.DateTime.Now.Hour;
        // Local hours 7 to 18 use the day art: at 6:59 the hour is 6 and night is shown, at 7:00
        // day, at 19:00 night again.
        if (hour > 6 && hour < 19)
        {
            ForestBG.sprite = Resources.Load("TextureUI/Forst/forst_bt", typeof(Sprite)) as Sprite;
            ForestBG.transform.Find("bt").gameObject.SetActive(true);
            ForestBG.transform.Find("yw").gameObject.SetActive(false);
        }
        else
        {
            ForestBG.sprite = Resources.Load("TextureUI/Forst/forest_yw", typeof(Sprite)) as Sprite;
            ForestBG.transform.Find("bt").gameObject.SetActive(false);
            ForestBG.transform.Find("yw").gameObject.SetActive(true);
            
        }
    }

    void UpdateForstInfos()
    {
        // Needs more than six characters here before using the SDK loader; anything shorter gets
        // the default head icon.
        if (otherplayerAvatar.Length > 6)
        {
            SDKManager._instance.SetHeadImg(otherplayerAvatar, PlayerInfoTran.Find("HeadImage/Image").GetComponent<Image>());
        }
        else
        {
            PlayerInfoTran.Find("HeadImage/Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/HeadIcon/sh_juese05", typeof(Sprite)) as Sprite;
        }

        PlayerInfoTran.Find("Text").GetComponent<Text>().text = nickname + "的森林";
        // Each call clones a new container, so a caller that already has one must destroy paopaoP
        // first, as the refresh reply does.
        paopaoP = Instantiate(paopaoParent, fparentTran);
        // Owner energy picks the tree stage and bubble height: 20 gives stage one at y -1022, 500
        // stage two at -729, 1000 or more stage three at -519.
        if (PlayerEngrgy < 30)
        {
            Tree.sprite = Resources.Load("TextureUI/Forst/shumu/forst001", typeof(Sprite)) as Sprite;
            paopaoP.transform.localPosition = new Vector3(paopaoP.transform.localPosition.x, -1022, paopaoP.transform.localPosition.z);
        }
        else if (PlayerEngrgy < 1000)
        {
            Tree.sprite = Resources.Load("TextureUI/Forst/shumu/forst002", typeof(Sprite)) as Sprite;
            paopaoP.transform.localPosition = new Vector3(paopaoP.transform.localPosition.x, -729, paopaoP.transform.localPosition.z);
        }
        else
        {
            Tree.sprite = Resources.Load("TextureUI/Forst/shumu/forst003", typeof(Sprite)) as Sprite;
            paopaoP.transform.localPosition = new Vector3(paopaoP.transform.localPosition.x, -519, paopaoP.transform.localPosition.z);
        }

        // The log rows are only refreshed when the shared log list has entries; otherwise they
        // keep their previous state.
        if (PlayerData.Instance.ForstDTList.Count > 0)
        {
            UpdateForestLogs(PlayerData.Instance.ForstDTList);
        }
    }

    //返回按钮
    void OnClickBackBtnClick()
    {
        Scene cscene = SceneManager.GetActiveScene();
        switch (cscene.name)
        {
            case "HomeScene":
                {
                    SHLiveMainManager.instance.currentPanel = SHLiveMainManager.CurentPanel.Forest;
                    break;
                }
            case "TalveTroScene":
            case "TalveTroScene2":
            case "QuanSheScene":
                {
                    TalveTroManager.instance.currentPanel = TalveTroManager.CurentPanel.Forest;
                    break;
                }
        }
        // Asks for fresh player info before closing so the player's own data reflects any energy
        // stolen here.
        WSManager.instance.GetPlayerInfoMsg();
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
        if (json != null && (bool)json["Result"])
        {
            // First visit reply: owner fields must be stored before UpdateForstInfos, which reads
            // them.
            if (json["Whom"].ToString() == "GetStealPlayerForestInfo")
            {
                otherplayerAvatar = json["Avatar"].ToString();
                nickname = json["NickName"].ToString();
                PlayerEngrgy = (int)json["Energy"];
                PlayerID = (int)json["UID"];
                UpdateForstInfos();
                getEnergyID = 0;
                JsonData jdJson = json["Infos"];
                PlayerData.Instance.ForestTQEnergyList = new List<OtherPlayerEnergyInfo>();
                // With no bubbles the tip is shown and AddEnergyItem is skipped, so the new
                // container's children stay as the prefab left them.
                if (jdJson.Count < 1)
                {
                    PanelMgr.instance.OpenPanel<ShowTips>("", "该御兽师的森林空空如也！！！");
                    return;
                }
                for (int i = 0; i < jdJson.Count; i++)
                {
                    OtherPlayerEnergyInfo otherplayers = ResolveMsgTools.Instance.ResovleForestTQEnergyConfig(jdJson[i]);
                    PlayerData.Instance.ForestTQEnergyList.Add(otherplayers);
                }
                AddEnergyItem(PlayerData.Instance.ForestTQEnergyList);
            }
            else if (json["Whom"].ToString() == "StealEnergy")
            {
                PanelMgr.instance.OpenPanel<ShowTips>("", "偷取成功!");
                GetOtherPlayerForestInfo ofForestInfo = new GetOtherPlayerForestInfo();
                ofForestInfo.UID = PlayerID;
                WSManager.instance.Send(JsonMapper.ToJson(ofForestInfo));
            }
            else if (json["Whom"].ToString() == "GetOtherPlayerForestInfo")
            {
                // This reply supplies only Infos; avatar, name and energy from the first reply are
                // reused to rebuild the layout.
                JsonData jdJson = json["Infos"];
                // Destroys the old container before UpdateForstInfos clones a replacement, so only
                // one is on screen.
                Destroy(paopaoP);
                PlayerData.Instance.ForestTQEnergyList = new List<OtherPlayerEnergyInfo>();
                UpdateForstInfos();
                if (jdJson.Count < 1)
                {
                    PanelMgr.instance.OpenPanel<ShowTips>("", "该御兽师的森林空空如也！！！");
                    return;
                }
                for (int i = 0; i < jdJson.Count; i++)
                {
                    OtherPlayerEnergyInfo otherplayers = ResolveMsgTools.Instance.ResovleForestTQEnergyConfig(jdJson[i]);
                    PlayerData.Instance.ForestTQEnergyList.Add(otherplayers);
                }
                AddEnergyItem(PlayerData.Instance.ForestTQEnergyList);
            }
        }
    }

    /// <summary>
    /// Shows at most 3, 5 or 7 bubbles by the same energy thresholds as the tree stage, and never
    /// more than there are entries.
    /// </summary>
    private void AddEnergyItem(List<OtherPlayerEnergyInfo> data)
    {
        int childCount = paopaoP.transform.childCount;
        int chch = PlayerEngrgy;
        int num = 0;
        if (chch < 30)
        {
            num = 3;
        }
        else if (chch < 1000)
        {
            num = 5;
        }
        else
        {
            num = 7;
        }
        // Example: energy 500 caps at 5; with 3 entries children 0 to 2 are filled and every other
        // child is hidden.
        for (int i = 0; i < childCount; i++)
        {
            if (i < num && i < data.Count)
            {
                GameObject item = paopaoP.transform.GetChild(i).gameObject;
                UpdateEnergyItem(item, i, data);
            }
            else
            {
                paopaoP.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    void UpdateEnergyItem(GameObject item, int i, List<OtherPlayerEnergyInfo> data)
    {
        // Status 0 means the bubble is still growing: the remaining time is shown as minutes and
        // seconds, and the bubble is greyed, labelled as not stealable and disabled.
        if (data[i].Status == 0)
        {
            if (data[i].RemainHarvestTime < 60)
            {
                item.transform.Find("Time").GetComponent<Text>().text = (data[i].RemainHarvestTime / 60).ToString() + ":" + (data[i].RemainHarvestTime % 60 +1).ToString();
            }
            else
            {
                item.transform.Find("Time").GetComponent<Text>().text = (data[i].RemainHarvestTime / 60).ToString() + ":" + (data[i].RemainHarvestTime % 60).ToString();
            }
            item.transform.Find("Time").GetComponent<Text>().text = (data[i].RemainHarvestTime / 60).ToString() + ":" + (data[i].RemainHarvestTime % 60 + 1).ToString();
            item.GetComponent<Image>().color = new Color(0.82f, 0.82f, 0.82f, 1);
            item.transform.Find("name").GetComponent<Text>().text = "不可偷取";
            item.GetComponent<Button>().interactable = false;
        }
        else
        {
            
            // A harvestable bubble shows its grams; it stays clickable only while HasStolen is 0,
            // otherwise it keeps its full colour but is disabled.
            if (data[i].HasStolen == 0)
            {
                item.transform.Find("Time").GetComponent<Text>().text = data[i].EnergyValue + "g";
                item.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                item.transform.Find("name").GetComponent<Text>().text = "可偷取";
                item.GetComponent<Button>().interactable = true;
            }
            else
            {
                item.transform.Find("Time").GetComponent<Text>().text = data[i].EnergyValue + "g";
                item.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                item.transform.Find("name").GetComponent<Text>().text = "不可偷取";
                item.GetComponent<Button>().interactable = false;
            }
        }
        // The listener captures this index and list, so a click steals the entry that was at that
        // position when the bubble was filled.
        item.GetComponent<Button>().onClick.AddListener(()=> GetEnergyClick(i, data));
        item.gameObject.SetActive(true);
    }

    /// <summary>
    /// Sends the clicked bubble's ID with the owner's UID; the StealEnergy reply then triggers a
    /// reload of the forest.
    /// </summary>
    void GetEnergyClick(int i, List<OtherPlayerEnergyInfo> data)
    {
        getEnergyID = data[i].ID;
        StealEnergy ofForestInfo = new StealEnergy();
        ofForestInfo.ID = getEnergyID;
        ofForestInfo.UID = PlayerID;
        WSManager.instance.Send(JsonMapper.ToJson(ofForestInfo));
    }

    void UpdateForestLogs(List<ForestLog> data)
    {
        // Walks exactly seven log slots, so DTparent must have at least seven children; slots past
        // the list's end are hidden.
        for (int i = 0; i < 7; i++)
        {
            GameObject item = DTparent.GetChild(i).gameObject;
            if (i < data.Count)
            {

                // A slot is filled only if its child is named with its own index, such as "0" for
                // the first.
                if (item.name == i.ToString())
                {

                    // CreateTime is read as seconds and added to this fixed base moment, then
                    // compared with the local clock; double.Parse throws if CreateTime is not
                    // numeric.
                    System.DateTime dt_1970 = new System.DateTime(1970, 1, 1, 8, 0, 0);
                    System.DateTime currentDate = System.DateTime.Now;

                    double davjuisgu = double.Parse(data[i].CreateTime);
                    System.DateTime UploadedTime = dt_1970.AddSeconds(davjuisgu);

                    // Duration makes the gap positive even when the stored time lies ahead of the
                    // local clock.
                    System.TimeSpan span = currentDate.Subtract(UploadedTime).Duration();
                    int m = (int)span.TotalSeconds;
                    // Example: a gap of 7300 seconds is over 3600 but under 86400, so it shows
                    // 7300 / 3600 = 2 hours ago.
                    if (m <= 60)
                    {
                        item.transform.Find("Time").GetComponent<Text>().text = m + "秒前";
                    }
                    else if (m <= 3600)
                    {
                        item.transform.Find("Time").GetComponent<Text>().text = (m / 60) + "分钟前";
                    }
                    else if (m <= 86400)
                    {
                        item.transform.Find("Time").GetComponent<Text>().text = (m / 3600) + "小时前";
                    }
                    else
                    {
                        item.transform.Find("Time").GetComponent<Text>().text = (m / 86400) + "天前";
                    }
                    item.transform.Find("ShuoMing").GetComponent<Text>().text = data[i].Description;
                    item.SetActive(true);
                }
            }
            else
            {
                item.SetActive(false);
            }
        }
    }
}
