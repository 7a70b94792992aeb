/*
 * Shows a paged weekly leaderboard with this-week and last-week tabs, plus a popup for last week's
 * prize, all through JSON requests and replies on the shared WSManager websocket. Start subscribes
 * OnServerMessage, asks for the first this-week page and, one second later, for the prize info.
 * OnClosed removes the subscription. Replies are routed by their Whom field: a rank page either
 * replaces the rows (offset 0) or is appended, and offset then grows by the page size. Tab clicks
 * and overscrolling past the bottom send further page requests, with isRankInfo letting a drag
 * send one request per loaded page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using BestHTTP.WebSocket;

/// <summary>
/// 排行榜界面
/// </summary>
public class DomesticationRank : PanelBase
{
    /// <summary>
    /// Content of the rank scroll view. Rank rows are created under it, and they are destroyed on a
    /// tab switch or when a page with offset 0 arrives.
    /// </summary>
    private Transform rankTrans;
    private ScrollRect rankViewRect;
    private GameObject rankItem;

    /// <summary>
    /// Rows already received for the active tab, sent as Offset in the next page request. It is
    /// reset to 0 on a tab switch so that the next reply replaces the rows instead of appending to
    /// them.
    /// </summary>
    private int offset;
    /// <summary>
    /// True once a non-empty page has been added, and false again right after a scroll-triggered
    /// request. An overscroll can send a request only while it is true.
    /// </summary>
    private bool isRankInfo;

    private Button thisWeekRankBtn, lastWeekRankBtn;
    private Button CloseBtn;

    private Text MyRankText, MyScoreText;
    /// <summary>
    /// Active tab. It picks which request the scroll handler sends, and a click on the tab that is
    /// already active is ignored.
    /// </summary>
    public RankTimeType rankType;
    public enum RankTimeType
    {
        This, 
        Last
    }

    // 上周排行榜奖励界面
    private Transform lastRankPrizeTrans;
    private Text lastMyRankText;
    private Transform lastRankViewParent;
    private GameObject prizeItem;
    private Button lastPrizeBtn;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/Domestication/DomesRankPanel";
        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();
        Transform tra = skin.transform;

        // Every lookup below depends on the prefab hierarchy at skinPath. A path that is not found
        // makes Find return null, and the next member access throws.
        rankTrans = tra.Find("Rank/Scroll View/Viewport/Content").transform;
        rankViewRect = tra.Find("Rank/Scroll View/").GetComponent<ScrollRect>(); // 滚动层
        // Every scroll change runs CheckScrollPos, which is where further pages are requested.
        rankViewRect.onValueChanged.AddListener(CheckScrollPos);
        thisWeekRankBtn = tra.Find("Rank/CutentWeekButton").GetComponent<Button>();
        thisWeekRankBtn.onClick.AddListener(OnThisWeekRankBtnClick);
        lastWeekRankBtn = tra.Find("Rank/LastWeekButton").GetComponent<Button>();
        lastWeekRankBtn.onClick.AddListener(OnLastWeekRankBtnClick);
        CloseBtn = tra.Find("Rank/CloseButton").GetComponent<Button>();
        CloseBtn.onClick.AddListener(OnCloseBtnClick);
        // rankitem item
        rankItem = Resources.Load("Prefabs/Domestication/RankItem", typeof(GameObject)) as GameObject;
        // 自己的信息
        MyRankText = tra.Find("Rank/MyRank/rank").GetComponent<Text>();
        MyScoreText = tra.Find("Rank/MyRank/Score").GetComponent<Text>();
        
        // 上周排行榜界面
        lastRankPrizeTrans = tra.Find("LastRankPrizePanel").transform;
        // Content of the prize popup's list. AddPrizeItem clears it and refills it from each prize
        // reply.
        lastRankViewParent = lastRankPrizeTrans.Find("Image/Scroll View/Viewport/Content").transform;
        lastMyRankText = lastRankPrizeTrans.Find("Image/myrankText/Text").GetComponent<Text>();
        lastPrizeBtn = lastRankPrizeTrans.Find("Image/OKButton").GetComponent<Button>(); lastPrizeBtn.onClick.AddListener(OnGetPrizeBtnClick);

        // 奖励item
        prizeItem = Resources.Load("Prefabs/Domestication/PrizeItem", typeof(GameObject)) as GameObject;
    }

    /// <summary>
    /// UpdateRankBtnStatus and the list code use references that OnShowing looks up, so those must
    /// already be set when this runs.
    /// </summary>
    private void Start()
    {
        // Paired with the removal in OnClosed. While subscribed, every message on the socket
        // reaches OnServerMessage, including replies meant for other panels.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;

        rankType = RankTimeType.This;
        offset = 0;
        isRankInfo = false;
        // The banner ad is loaded only on Android.
        if (Application.platform == RuntimePlatform.Android)
        {
            SDKManager._instance.LoadBannerAd(); // 加载bannerAD
        }
        // 排行榜按钮状态
        UpdateRankBtnStatus();

        // 获取本周周排行信息
        GetThisWeekRankInfo(offset);

        // 获取上周排行奖励信息
        StartCoroutine(GetLastRankPrize());

    }


    /// <summary>
    /// The one-second wait means the prize request goes out after the first rank-page request that
    /// Start sends immediately.
    /// </summary>
    private IEnumerator GetLastRankPrize()
    {
        yield return new WaitForSeconds(1f);
        GetLastWeekParkourTopPrize request = new GetLastWeekParkourTopPrize();
        WSManager.instance.Send(JsonMapper.ToJson(request));
    }

    // 获取排行信息
    private void GetThisWeekRankInfo(int start)
    {
        // Each request asks for a page of 20. For example, after two full pages offset is 40, so
        // this sends Offset 40 with Count 20.
        GetThisWeekParkourTopInfo request = new GetThisWeekParkourTopInfo
        {
            Offset = start, Count = 20,
        };

        WSManager.instance.Send(JsonMapper.ToJson(request));
    }

    private void GetLastWeekRankInfo(int start)
    {
        GetLastWeekParkourTopInfo request = new GetLastWeekParkourTopInfo
        {
            Offset = start, Count = 20,
        };

        WSManager.instance.Send(JsonMapper.ToJson(request));
    }

    /// <summary>
    /// Asks DomesticationManager for its info again before this panel closes.
    /// </summary>
    private void OnCloseBtnClick()
    {
        DomesticationManager.instance.GetDomesticationInfo();
        Close();
    }

    public override void OnClosed()
    {
        base.OnClosed();

        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }


    // 本周排行
    private void OnThisWeekRankBtnClick()
    {
        // A click on the active tab returns early, so the list is not cleared or reloaded.
        if (rankType == RankTimeType.This)
        {
            return;
        }

        else
        {
            // offset must be 0 before the reply arrives so that the reply replaces the rows.
            // UpdateRankBtnStatus also clears the old tab's rows right away.
            offset = 0;
            rankType = RankTimeType.This;
            UpdateRankBtnStatus();
            GetThisWeekRankInfo(offset);
        }
    }

    // 上周排行
    private void OnLastWeekRankBtnClick()
    {
        if (rankType == RankTimeType.Last)
        {
            return;
        }
        else
        {
            offset = 0;
            rankType = RankTimeType.Last;
            UpdateRankBtnStatus();
            GetLastWeekRankInfo(offset);
        }
    }

    /// <summary>
    /// 更新排行榜按钮状态
    /// </summary>
    private void UpdateRankBtnStatus()
    {
        // The active tab gets the button_nomal2 sprite and cyan text (0, 0.915, 0.915). The other
        // tab gets button_nomal and white text.
        switch (rankType)
        {
            case RankTimeType.This:
                thisWeekRankBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/TalveTro/button_nomal2", typeof(Sprite)) as Sprite;
                thisWeekRankBtn.transform.Find("Text").GetComponent<Text>().color = new Color(0f, 0.915f, 0.915f, 1f);
                lastWeekRankBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/TalveTro/button_nomal", typeof(Sprite)) as Sprite;
                lastWeekRankBtn.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
                break;
            case RankTimeType.Last:
                thisWeekRankBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/TalveTro/button_nomal", typeof(Sprite)) as Sprite;
                thisWeekRankBtn.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
                lastWeekRankBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/TalveTro/button_nomal2", typeof(Sprite)) as Sprite;
                lastWeekRankBtn.transform.Find("Text").GetComponent<Text>().color = new Color(0f, 0.915f, 0.915f, 1f);
                break;
            default:
                break;
        }

        // Clears the previous tab's rows as soon as the tab changes. Destroy takes effect at the
        // end of the frame, so looping by index over the original count still reaches every child.
        int count = rankTrans.childCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                Destroy(rankTrans.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// 检查滑动区域
    /// </summary>
    /// 监视拖拽
    private void CheckScrollPos(Vector2 pos)
    {
        // The ScrollRect reports y below 0 when the content is pulled past its bottom, and -0.03
        // requires a small overscroll. isRankInfo stops a continuing drag from sending repeats.
        if ((pos.y < -0.03 && isRankInfo))
        {
            switch (rankType)
            {
                case RankTimeType.This:
                    GetThisWeekRankInfo(offset);
                    break;
                case RankTimeType.Last:
                    GetLastWeekRankInfo(offset);
                    break;
                default:
                    break;
            }
            // Cleared right after sending. It comes back true only when the requested page adds
            // rows.
            isRankInfo = false;
        }
    }

    /// <summary>
    /// 添加排行item
    /// </summary>
    /// <param name="data"></param>
    private void AddRankItem(List<ParkourTopMember> data)
    {
        // Rows fill from the top, with the start corner at upper left and the pivot on the top
        // edge.
        rankTrans.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        rankTrans.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);
        int count = rankTrans.childCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                Destroy(rankTrans.GetChild(i).gameObject);
            }
        }

        AddRankSingleItem(data);
        // A value of 1 scrolls to the top, so a new first page shows from rank 1.
        rankViewRect.verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// 添加排行item
    /// </summary>
    /// <param name="data"></param>
    private void AddRankSingleItem(List<ParkourTopMember> data)
    {
        // An empty list returns before isRankInfo is set, so scroll paging stays off.
        if (data.Count < 1)
        {
            return;
        }
        for (int i = 0; i < data.Count; i++)
        {
            GameObject itemObj = Instantiate(rankItem, rankTrans);
            itemObj.name = rankItem.name + i.ToString();
            UpdateRankItem(itemObj, data[i]);
        }
        // Scroll paging is enabled again only after at least one row has been added.
        isRankInfo = true;
    }

    /// <summary>
    /// 更新排行榜信息
    /// </summary>
    /// <param name="item"></param>
    /// <param name="data"></param>
    private void UpdateRankItem(GameObject item, ParkourTopMember data)
    {
        // Avatars of 6 or more characters are passed to SDKManager.SetHeadImg. Shorter ones,
        // including an empty string, get the default head sprite.
        if (data.Avatar.Length >= 6)
        {
            SDKManager._instance.SetHeadImg(data.Avatar, item.transform.Find("HeadImage").GetComponent<Image>());
        }
        else
        {
            item.transform.Find("HeadImage").GetComponent<Image>().sprite = Resources.Load("TextureUI/HeadIcon/sh_juese05", typeof(Sprite)) as Sprite;
        }

        item.transform.Find("NickName").GetComponent<Text>().text = data.NickName;
        // Score is in milliseconds and is shown as minutes, seconds and hundredths. For example,
        // 83456 gives 83456/1000/60 = 1, 83456/1000%60 = 23 and 83456%1000/10 = 45, so it shows as
        // 1分23秒45.
        item.transform.Find("Score").GetComponent<Text>().text = data.Score / 1000 / 60 + "分" + data.Score / 1000 % 60 + "秒" + data.Score % 1000 / 10;
        // Ranks 1 to 3 show the matching medal child (One, Two or Three) and hide the number.
        // Every other rank shows its number in the Rank text.
        if (data.Rank == 1)
        {
            item.transform.Find("Rank").gameObject.SetActive(false);
            item.transform.Find("One").gameObject.SetActive(true);
            item.transform.Find("Two").gameObject.SetActive(false);
            item.transform.Find("Three").gameObject.SetActive(false);
        }
        else if (data.Rank == 2)
        {
            item.transform.Find("Rank").gameObject.SetActive(false);
            item.transform.Find("One").gameObject.SetActive(false);
            item.transform.Find("Two").gameObject.SetActive(true);
            item.transform.Find("Three").gameObject.SetActive(false);
        }
        else if (data.Rank == 3)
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
        
    }

    
    /// <summary>
    /// server消息处理
    /// </summary>
    /// <param name="ws"></param>
    /// <param name="msg"></param>
    private void OnServerMessage(WebSocket ws, string msg)
    {
        // Handles only replies with Result true whose Whom matches one of the three requests.
        // Every other message is ignored.
        JsonData temp = JsonMapper.ToObject(msg);
        if (temp == null)
        {
            return;
        }
        bool result = (bool)temp["Result"];
        
        if (result)
        {
            if (temp["Whom"].ToString() == "GetThisWeekParkourTopInfo")
            {
                JsonData temp2 = temp["Info"];
                // MyRank 0 means the player is not on this week's board.
                if ((int)temp["MyRank"] == 0)
                { // 没上榜
                    MyRankText.text = "未上榜";
                }
                else
                {
                    MyRankText.text = temp["MyRank"].ToString();
                }

                // Scores below 30000 (30 seconds in the format below) are shown as having no
                // result.
                if ((int)temp["MyScore"] < 30000)
                {
                    MyScoreText.text = "暂无成绩";
                }
                else
                {
                    int b = (int)temp["MyScore"];
                    MyScoreText.text = b / 1000 / 60 + "分" + b / 1000 % 60 + "秒" + b % 1000 / 10;
                }
                
                if (temp2.IsArray)
                {
                    // An empty page shows a no-more-info tip. isRankInfo is left false, so further
                    // overscrolls send nothing until the tab changes.
                    if (temp2.Count < 1)
                    {
                        PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多的信息了...");
                        return;
                    }
                    // Replaced with each page, so it holds only the latest page and not every row
                    // shown.
                    PlayerData.Instance.DomesThisWeekRankList = new List<ParkourTopMember>();
                    for (int i = 0; i < temp2.Count; i++)
                    {
                        ParkourTopMember data = ResolveMsgTools.Instance.ResoveDomesRankConfig(temp2[i]);
                        PlayerData.Instance.DomesThisWeekRankList.Add(data);
                    }
                    // offset 0 means the first page of the tab, which clears the rows and scrolls
                    // to the top. A later page is appended below the existing rows.
                    if (offset == 0)
                    {
                        AddRankItem(PlayerData.Instance.DomesThisWeekRankList);
                    }
                    else
                    {
                        AddRankSingleItem(PlayerData.Instance.DomesThisWeekRankList);
                    }
                    // Advances by the received count. For example, two pages of 20 leave offset at
                    // 40.
                    offset += temp2.Count;
                    return;
                }
            }
            else if (temp["Whom"].ToString() == "GetLastWeekParkourTopInfo")
            {
                // Same paging as the this-week branch. The MyRank and MyScore texts are not
                // touched here, so they keep the last values set.
                JsonData temp2 = temp["Info"];
                if (temp2.IsArray)
                {
                    if (temp2.Count < 1)
                    {
                        PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多的信息了...");
                        return;
                    }
                    PlayerData.Instance.DomesLastWeekList = new List<ParkourTopMember>();
                    for (int i = 0; i < temp2.Count; i++)
                    {
                        ParkourTopMember data = ResolveMsgTools.Instance.ResoveDomesRankConfig(temp2[i]);
                        PlayerData.Instance.DomesLastWeekList.Add(data);
                    }
                    if (offset == 0)
                    {
                        AddRankItem(PlayerData.Instance.DomesLastWeekList);
                    }
                    else
                    {
                        AddRankSingleItem(PlayerData.Instance.DomesLastWeekList);
                    }
                    offset += temp2.Count;
                    return;
                }
            }
            else if (temp["Whom"].ToString() == "GetLastWeekParkourTopPrize")
            {
                // An empty Description ends handling with no popup and no tip.
                JsonData temp2 = temp["Prize"];
                StopCoroutine(GetLastRankPrize());
                if (temp["Description"].ToString() == "")
                {
                    return;
                }
                if (temp2.IsArray)
                {
                    if (temp2.Count < 1)
                    {
                        // With no prizes, a tip is shown instead of the popup. MyRank 0 gives the
                        // not-ranked text; otherwise the tip names the rank.
                        if ((int)temp["MyRank"] == 0)
                        {
                            PanelMgr.instance.OpenPanel<Tips>("", "很遗憾，您上周未上榜！");
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<Tips>("", "很遗憾，您上周是第" + (int)temp["MyRank"] + "名，未获得奖励！");
                        }
                        return;
                    }
                    // The popup opens only when at least one prize is listed.
                    lastRankPrizeTrans.gameObject.SetActive(true);
                    lastMyRankText.text = temp["MyRank"].ToString();

                    PlayerData.Instance.DomesLastWeekPrizeList = new List<ParkourPrize>();
                    for (int i = 0; i < temp2.Count; i++)
                    {
                        ParkourPrize data = ResolveMsgTools.Instance.ResoveDomesPrizeConfig(temp2[i]);
                        PlayerData.Instance.DomesLastWeekPrizeList.Add(data);
                    }
                    AddPrizeItem(PlayerData.Instance.DomesLastWeekPrizeList);
                    // In the Windows editor the banner goes through SDKManager, and on Android it
                    // goes through Example's express banner. OnGetPrizeBtnClick later removes it
                    // through SDKManager.
                    if (Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        SDKManager._instance.LoadBannerAd();
                    }
                    else if (Application.platform == RuntimePlatform.Android)
                    {
                        Example._instance.ShowExpressBannerAd();
                    }
                    // Locks the confirm button for three seconds.
                    StartCoroutine(GetPrizeTimer());
                }

            }
        }
    }

    // 上周排行榜奖励
    private void OnGetPrizeBtnClick()
    {
        // Hides the popup and removes the banner ad that the prize reply showed.
        lastRankPrizeTrans.gameObject.SetActive(false);
        SDKManager._instance.RemoveBannerAd();
        StopCoroutine(GetPrizeTimer());
    }

    // 倒计时
    private IEnumerator GetPrizeTimer()
    {
        // Shows 3, 2 and 1, one second each, with the button disabled. After about three seconds
        // the label changes and the button becomes clickable.
        for (int count = 3; count > 0; count--)
        {
            lastPrizeBtn.interactable = false;
            lastPrizeBtn.transform.Find("Text").GetComponent<Text>().text = count.ToString();
            yield return new WaitForSeconds(1f);
        }
        lastPrizeBtn.transform.Find("Text").GetComponent<Text>().text = "领取奖励";
        lastPrizeBtn.interactable = true;
    }

    private void AddPrizeItem(List<ParkourPrize> data)
    {
        // Clears the prize rows from any earlier reply before the new ones are added.
        int count = lastRankViewParent.childCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                Destroy(lastRankViewParent.GetChild(i).gameObject);
            }
        }

        for (int i = 0; i < data.Count; i++)
        {
            GameObject itemObj = Instantiate(prizeItem, lastRankViewParent);
            itemObj.name = prizeItem.name + i.ToString();
            // An ID whose first digit is 1 uses the icon named by the ID without its last digit:
            // 1052 loads icon/105. Any other ID uses the full ID: 2001 loads icon/2001.
            if (data[i].PrizeID.ToString().Substring(0, 1) == "1")
            {
                itemObj.transform.Find("PrizeImg").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + data[i].PrizeID / 10, typeof(Sprite)) as Sprite;
            }
            else
            {
                itemObj.transform.Find("PrizeImg").GetComponent<Image>().sprite = Resources.Load("TextureUI/icon/" + data[i].PrizeID, typeof(Sprite)) as Sprite;
            }

            // The label is the prize name, an X, then the count.
            itemObj.transform.Find("PrizeText").GetComponent<Text>().text =  data[i].PrizeName + "X" + data[i].PrizeCount ;
        }
    }
}
