/*
 * Shows a paged leaderboard of knowledge scores over the shared websocket. Start subscribes to
 * server messages and asks for the first 25 entries from offset 0. Each matching reply fills in
 * the player's own rank and score. It then either rebuilds the list (offset 0) or appends rows,
 * and advances offset. Scrolling past the bottom asks for the next page only while isRankInfo is
 * set, which happens after a non-empty page has been added, so at most one request is outstanding.
 */
using BestHTTP.WebSocket;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KnowledgeRankManager : PanelBase
{
    private Button CloseBtn;
    /// <summary>
    /// Number of entries received so far; it doubles as the start index of the next request and
    /// caps paging at 50.
    /// </summary>
    private int offset;
    private Text MyRankText;
    private Text MyKnowText;
    private Transform rankTrans;
    private ScrollRect rankViewRect;
    private GameObject rankItem;
    /// <summary>
    /// True once a page has been added, and cleared when the next request is sent; an empty reply
    /// leaves it false, so paging stops.
    /// </summary>
    private bool isRankInfo;
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/knowledge/KnowRankPanel";
        layer = PanelLayer.Panel;
    }
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skinTrans = skin.transform;
        CloseBtn = skinTrans.Find("Rank/CloseButton").GetComponent<Button>();
        CloseBtn.onClick.AddListener(OnCloseBtnClick);

        MyRankText = skinTrans.Find("Rank/MyRank/rank").GetComponent<Text>();
        MyKnowText = skinTrans.Find("Rank/MyRank/Score").GetComponent<Text>();

        rankTrans= skinTrans.Find("Rank/Scroll View/Viewport/Content").transform;
        rankViewRect = skinTrans.Find("Rank/Scroll View/").GetComponent<ScrollRect>();
        rankViewRect.onValueChanged.AddListener(CheckScrollPos);
        // Row prefab, cloned once per entry.
        rankItem = Resources.Load("Prefabs/forest/ForestItem", typeof(GameObject)) as GameObject;

    }

    void Start()
    {
        // Subscribed here and removed in OnClosed; without the removal a closed panel would keep
        // receiving messages.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        offset = 0;
        isRankInfo = false;
        GetKnowRankInfos(offset);
    }

    void GetKnowRankInfos(int start)
    {
        GetKnowledgeTopMember con = new GetKnowledgeTopMember();
        con.Offset = start;
        // Fixed page size: with full pages, offset goes 0 → 25 → 50, so at most two pages are
        // loaded.
        con.Count = 25;
        WSManager.instance.Send(JsonMapper.ToJson(con));
    }
   
    void OnCloseBtnClick()
    {
        // Lets KnowledgeManager know the rank panel is no longer open before it closes.
        KnowledgeManager.instance.isOpenRank = false;
        Close();
    }
    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    void AddRankItem(List<KnowledgeTopMember> data)
    {
        // Top-left start corner and pivot keep rows growing downward from the top of the content.
        rankTrans.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        rankTrans.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);

        //清空排行
        int count = rankTrans.childCount;
        if (count > 0)
        {
            for (int i =0; i<count;i++)
            {
                // Destroy is deferred to the end of the frame, so the child indices stay valid
                // while this loop runs.
                Destroy(rankTrans.GetChild(i).gameObject);
            }
        }

        AddRankSingleItem(data);
        // 1 is the top of the scroll range, so a fresh list starts at the first entry.
        rankViewRect.verticalNormalizedPosition = 1f;
    }

    void AddRankSingleItem(List<KnowledgeTopMember> data)
    {
        if (data.Count < 1)
        {
            // Leaves isRankInfo unchanged, so an empty list never re-enables paging.
            return;
        }


        for (int i = 0; i<data.Count;i++)
        {
            GameObject item = GameObject.Instantiate(rankItem, rankTrans);
            // The suffix is the index within this page, so names repeat across appended pages.
            item.name = rankItem.name + i;
            UpdateRankItem(item, data[i]);

        }
        isRankInfo = true;
    }

    void UpdateRankItem(GameObject item,KnowledgeTopMember data)
    {
        //更新头像
        if (data.Avatar.Length>=6)
        {
            SDKManager._instance.SetHeadImg(data.Avatar, item.transform.Find("HeadImage").GetComponent<Image>());
        }
        else
        {
            item.transform.Find("HeadImage").GetComponent<Image>().sprite = Resources.Load("TextureUI/HeadIcon/sh_juese05", typeof(Sprite)) as Sprite;
        }
        item.transform.Find("NickName").GetComponent<Text>().text = data.NickName;
        item.transform.Find("Score").GetComponent<Text>().text = data.CorrectCount.ToString();

        // Ranks 1–3 show one of the three medal objects; any other rank hides them and writes the
        // number into the Rank text.
        if (data.Rank==1)
        {
            item.transform.Find("Rank").gameObject.SetActive(false);
            item.transform.Find("One").gameObject.SetActive(true);
            item.transform.Find("Two").gameObject.SetActive(false);
            item.transform.Find("Three").gameObject.SetActive(false);
        }
        else if (data.Rank==2)
        {
            item.transform.Find("Rank").gameObject.SetActive(false);
            item.transform.Find("One").gameObject.SetActive(false);
            item.transform.Find("Two").gameObject.SetActive(true);
            item.transform.Find("Three").gameObject.SetActive(false);
        }
        else if (data.Rank==3)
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
            item.transform.Find("Rank").GetComponent<Text>().text = data.Rank.ToString();
        }
        // Tints the row of the logged-in player so they can find themselves.
        if (data.UID==PlayerData.Instance.UID)
        {
            item.GetComponent<Image>().color = new Color(0f, 0.9f, 0.9f, 1.0f);
        }
    }
    void CheckScrollPos(Vector2 pos)
    {
        // A y below -0.03 means the content has been pulled past its bottom edge; all three
        // conditions must hold before another page is requested.
        if (offset<50 && pos.y<-0.03&& isRankInfo)
        {
            GetKnowRankInfos(offset);
            isRankInfo = false;
        }
    }

    void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData json= JsonMapper.ToObject(msg);
        if (json != null)
        {
            if ((bool)json["Result"])
            {
                if (json["Whom"].ToString() == "GetKnowledgeTopMember")
                {
                    JsonData data = json["Infos"];
                    // A rank of 0 shows the "not ranked" label instead of a number.
                    if ((int)json["MyRank"]==0)
                    {
                        MyRankText.text = "未上榜";
                    }
                    else
                    {
                        MyRankText.text = json["MyRank"].ToString();
                    }
                    
                    MyKnowText.text = json["MyCorrectCount"].ToString();
                    // An empty page shows the "no more" tip only while under the 50 cap, then
                    // returns without touching offset or the list.
                    if (data.Count < 1)
                    {
                        if (offset < 50)
                        {
                            PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多的信息了...");
                        }

                        return;
                    }

                    // Replaced on every reply, so this list holds only the latest page, not the
                    // whole board.
                    PlayerData.Instance.KnowRankList = new List<KnowledgeTopMember>();
                    for (int i = 0; i < data.Count; i++)
                    {
                        KnowledgeTopMember config = ResolveMsgTools.Instance.ResovleKnowRankConfig(data[i]);
                        PlayerData.Instance.KnowRankList.Add(config);
                    }

                    if (offset == 0)
                    {
                        AddRankItem(PlayerData.Instance.KnowRankList);
                    }
                    else
                    {
                        AddRankSingleItem(PlayerData.Instance.KnowRankList);
                    }
                    // Advancing by the real count: a short page of 10 after 25 gives offset 35.
                    offset += data.Count;
                }
            }
        }
    }

}
