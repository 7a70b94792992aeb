/*
 * Shows the forest energy leaderboard, requesting it over the shared WebSocket in pages of 25 and
 * building one row per entry under a scroll view. Start subscribes to socket messages and asks for
 * the first page. OnServerMessage parses each reply, fills the player's own rank and energy,
 * rebuilds the list on the first page and appends rows on later pages. CheckScrollPos asks for the
 * next page when the list is pulled past its bottom edge. The isRankInfo flag keeps a new request
 * from being sent while one is still pending.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using BestHTTP.WebSocket;

public class ForestRankManager : PanelBase
{
    private Button CloseBtn;

    /// <summary>
    /// Number of rank entries received so far; it is the start index of the next page request and
    /// also caps paging in CheckScrollPos.
    /// </summary>
    private int offset;

    private Text MyRankText;
    private Text MyEnergyText;

    private Transform rankTrans;
    private ScrollRect rankViewRect;

    private GameObject rankItem;

    /// <summary>
    /// Set once a page's rows are built and cleared when the next page is requested, so a scroll
    /// gesture can trigger at most one pending request.
    /// </summary>
    private bool isRankInfo;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/forest/ForestRankPanel";
        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();

        // Every lookup below goes by hierarchy path inside the skin prefab; if a child is renamed,
        // Find returns null and the chained GetComponent call throws.
        CloseBtn = skin.transform.Find("Rank/CloseButton").GetComponent<Button>();
        CloseBtn.onClick.AddListener(OnCloseBtnClick);

        MyRankText = skin.transform.Find("Rank/MyRank/rank").GetComponent<Text>();
        MyEnergyText = skin.transform.Find("Rank/MyRank/Score").GetComponent<Text>();

        rankTrans = skin.transform.Find("Rank/Scroll View/Viewport/Content").transform;
        rankViewRect = skin.transform.Find("Rank/Scroll View/").GetComponent<ScrollRect>();
        rankViewRect.onValueChanged.AddListener(CheckScrollPos);
        // Template prefab that AddRankSingleItem clones once per leaderboard row.
        rankItem = Resources.Load("Prefabs/forest/ForestItem", typeof(GameObject)) as GameObject;
    }
    // Start is called before the first frame update
    void Start()
    {
        // The handler writes to UI fields found in OnShowing; OnClosed removes it again so a
        // closed panel gets no more replies.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        offset = 0;
        isRankInfo = false;
        GetRankInfos(offset);
    }

    /// <summary>
    /// Asks the server for 25 entries beginning at start; the reply comes back asynchronously
    /// through OnServerMessage, which then advances offset.
    /// </summary>
    private void GetRankInfos(int start)
    {
        GetEnergyRankTop getranks = new GetEnergyRankTop();
        getranks.Offset = start;
        getranks.Count = 25;
        WSManager.instance.Send(JsonMapper.ToJson(getranks));
    }
    //关闭
    void OnCloseBtnClick()
    {
        Close();
    }

    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    /// <summary>
    /// Pages only while fewer than 50 entries are loaded: after the first full page offset is 25
    /// and a pull requests entries 25 to 49, after which offset is 50 and no more requests go out.
    /// </summary>
    void CheckScrollPos(Vector2 pos)
    {
        if (offset < 50)
        {
            // A normalized y below zero means the content was dragged past its bottom edge; -0.03
            // requires a small overscroll, not just touching the end.
            if (pos.y < -0.03 && isRankInfo)
            {
                GetRankInfos(offset);
                isRankInfo = false;
            }
        }
    }

    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData json = JsonMapper.ToObject(msg);
        // Every socket message reaches this handler, so only successful replies whose Whom is the
        // rank request are handled here.
        if (json != null && (bool)json["Result"])
        {
            if (json["Whom"].ToString() == "GetEnergyRankTop")
            {
                JsonData jdJson = json["Info"];
                //设置自己的id名次
                if ((int)json["MyRank"] == 0)
                {
                    MyRankText.text = "未上榜";
                }
                else
                {
                    MyRankText.text = json["MyRank"].ToString();
                }
                
                MyEnergyText.text = json["MyEnergy"].ToString() + "g";

                // An empty page ends paging because isRankInfo stays false; the "no more" tip only
                // appears while fewer than 25 entries have been loaded.
                if (jdJson.Count < 1)
                {
                    if (offset < 25)
                    {
                        PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多的信息了...");
                    }
                    return;
                }
                // The shared list is replaced on each reply, so it holds only the latest page, not
                // the whole leaderboard.
                PlayerData.Instance.ForestRankList = new List<EnergyRank>();
                for (int i = 0; i < jdJson.Count; i++)
                {
                    EnergyRank energyranks = ResolveMsgTools.Instance.ResovleForestRankConfig(jdJson[i]);
                    PlayerData.Instance.ForestRankList.Add(energyranks);
                }

                if (offset == 0)
                {
                    AddRankItem(PlayerData.Instance.ForestRankList);
                }
                else
                {
                    AddRankSingleItem(PlayerData.Instance.ForestRankList);
                }

                // Advances by the count actually received, so a short page of 10 after 25 leaves
                // offset at 35 and the next pull asks from 35.
                offset += jdJson.Count;
            }
        }
    }

    private void AddRankItem(List<EnergyRank> data)
    {
        // Anchors the grid and its pivot to the top, so rows fill downward from the top edge as
        // pages are appended.
        rankTrans.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        rankTrans.GetComponent<RectTransform>().pivot = new Vector2(0,1);
        int childNum = rankTrans.childCount;
        if (childNum > 0)
        {
            // Destroy takes effect at the end of the frame, so the children keep their indices
            // while this loop runs.
            for (int i = 0; i < childNum; i++)
            {
                Destroy(rankTrans.GetChild(i).gameObject);
            }
        }
        AddRankSingleItem(data);
        rankViewRect.verticalNormalizedPosition = 1;
    }

    void AddRankSingleItem(List<EnergyRank> data)
    {
        if (data.Count < 1)
        {
            return;
        }
        for (int i = 0; i < data.Count; i++)
        {
            GameObject newitem = Instantiate(rankItem, rankTrans);
            // The suffix is the index within the current page, so names repeat from one page to
            // the next.
            newitem.name = rankItem.name + i;
            UpdateRankItem(newitem, data[i]);
        }
        // Re-enables paging only after the rows exist, letting CheckScrollPos request the next
        // page.
        isRankInfo = true;
    }
    //更新排行item
    void UpdateRankItem(GameObject item, EnergyRank data)
    {
        
        // Avatars of six or more characters go to the SDK head-image loader; shorter values get
        // the default head icon.
        if (data.Avatar.Length >= 6)
        {
            SDKManager._instance.SetHeadImg(data.Avatar, item.transform.Find("HeadImage").GetComponent<Image>());
        }
        else
        {
            item.transform.Find("HeadImage").GetComponent<Image>().sprite = Resources.Load("TextureUI/HeadIcon/sh_juese05", typeof(Sprite)) as Sprite;
        }



        item.transform.Find("NickName").GetComponent<Text>().text = data.NickName;
        item.transform.Find("Score").GetComponent<Text>().text = data.EnergySum + "g";
        // Ranks 1 to 3 show their own badge object; every other rank shows its number in the Rank
        // text.
        if (data.RankNum == 1)
        {
            item.transform.Find("Rank").gameObject.SetActive(false);
            item.transform.Find("One").gameObject.SetActive(true);
            item.transform.Find("Two").gameObject.SetActive(false);
            item.transform.Find("Three").gameObject.SetActive(false);
        }
        else if (data.RankNum == 2)
        {
            item.transform.Find("Rank").gameObject.SetActive(false);
            item.transform.Find("One").gameObject.SetActive(false);
            item.transform.Find("Two").gameObject.SetActive(true);
            item.transform.Find("Three").gameObject.SetActive(false);
        }
        else if (data.RankNum == 3)
        {
            item.transform.Find("Rank").gameObject.SetActive(false);
            item.transform.Find("One").gameObject.SetActive(false);
            item.transform.Find("Two").gameObject.SetActive(false);
            item.transform.Find("Three").gameObject.SetActive(true);
        }
        else
        {
            item.transform.Find("Rank").gameObject.SetActive(true);
            item.transform.Find("One").gameObject.SetActive(false);
            item.transform.Find("Two").gameObject.SetActive(false);
            item.transform.Find("Three").gameObject.SetActive(false);
            item.transform.Find("Rank").GetComponent<Text>().text = data.RankNum.ToString();
        }
        // Tints the row of the logged-in player so it stands out in the list.
        if (data.UID == PlayerData.Instance.UID)
        {
            item.GetComponent<Image>().color = new Color(0, 0.9f, 0.9f, 1f);
        }
    }
}
