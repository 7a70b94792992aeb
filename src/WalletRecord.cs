/*
 * Lists either withdrawal records or wallet money logs in one scroll view, chosen by
 * Wallet.instance.walletType when Start runs. Requests go out over the WSManager socket, and
 * OnServerMessage rebuilds the rows from each reply. Money logs come 20 at a time: offSet tracks
 * the next start, and dragging past the bottom of the list asks for the next page. Withdrawal
 * records arrive all at once and are rebuilt in UpdateRecordInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using BestHTTP.WebSocket;

public class WalletRecord : PanelBase
{
    Button backBtn;         //返回按钮
    /// <summary>
    /// Uses the same Content node as MoneyLogsTran, so clearing either one removes every row.
    /// </summary>
    Transform RecordParent; //记录父物体
    GameObject recordItem;  //记录项
    /// <summary>
    /// Start position of the next page, increased by the number of logs each reply brings.
    /// </summary>
    int offSet;             //钱包记录查询起始位置
    Transform MoneyLogsTran;//钱包记录
    ScrollRect scrollViewRect;  //Scrollview
    /// <summary>
    /// Stays false while a page is on its way and becomes true once rows are added, so scrolling
    /// sends only one request at a time.
    /// </summary>
    bool ismoneylogs;   //是否加载更多钱包记录
    Text Title;
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/WalletRecordPanel";
        layer = PanelLayer.Panel;
    }
    public override void OnShowing()
    {
        base.OnShowing();
        var sTran = skin.transform;
        backBtn = sTran.Find("TOPImage/Back").GetComponent<Button>();
        backBtn.onClick.AddListener(OnBackOnClick);
        Title = sTran.Find("TOPImage/Title").GetComponent<Text>();
        // Both lookups use the same path, so the two record kinds share one container.
        RecordParent = sTran.Find("Record/Scroll View/Viewport/Content").transform;
        MoneyLogsTran = sTran.Find("Record/Scroll View/Viewport/Content").transform;
        scrollViewRect = sTran.Find("Record/Scroll View").GetComponent<ScrollRect>();
        scrollViewRect.onValueChanged.AddListener(CheckScrollPos);

        // Row prefab copied for every record of either kind.
        recordItem = Resources.Load("Prefabs/Item/WalletRecordItem", typeof(GameObject)) as GameObject;
    }

    void Start()
    {
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        ismoneylogs = false;
        // Depends on Wallet.instance, so the wallet panel must have run Start first; the Tribe
        // case only sets a title and sends no request.
        switch (Wallet.instance.walletType)
        {
            case WalletRecordType.cash:
                //提现记录
                Title.text = "提现记录";
                string msg = JsonMapper.ToJson(new GetWithdrawDepositInfo());
                WSManager.instance.Send(msg);
                break;
            case WalletRecordType.wallet:
                //钱包记录
                Title.text = "钱包记录";
                OnMoneyLogsBtnClick();
                break;
            case WalletRecordType.Tribe:
                //部落记录
                Title.text = "提现记录";
                break;
        }

    }
    //获取钱包记录
    private void OnMoneyLogsBtnClick()
    {
        // Starting from zero makes the reply go through AddMoneyLogsItem, which clears the old
        // rows.
        offSet = 0;
        GetMoneyLog(offSet);
    }
    //获取钱包记录
    private void GetMoneyLog(int start)
    {
        // The Offset sent is the offSet field, and each request asks for 20 logs.
        string msg = JsonMapper.ToJson(new GetMoneyLogs() { Offset = offSet,Count = 20});
        WSManager.instance.Send(msg);
    }
    //添加钱包记录
    private void AddMoneyLogsItem(List<MoneyLogItem> data)
    {
        // Anchors rows at the top-left, so a rebuilt list grows downward from the top.
        MoneyLogsTran.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
        MoneyLogsTran.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        int count = MoneyLogsTran.childCount;
        if (count > 0)
        {
            // Destroy takes effect at the end of the frame, so the child count stays steady while
            // this loop runs.
            for (int i = 0; i < count; i++)
            {
                Destroy(MoneyLogsTran.GetChild(i).gameObject);
            }
        }
        AddMoneyLogsSingle(data);
        // A value of 1 scrolls to the top of the rebuilt list.
        scrollViewRect.verticalNormalizedPosition = 1;
    }
    //添加记录
    private void AddMoneyLogsSingle(List<MoneyLogItem> data)
    {
        if (data.Count < 1)
        {
            return;
        }
        for (int i = 0; i < data.Count; i++)
        {
            GameObject gift = Instantiate(recordItem, MoneyLogsTran);
            gift.name = recordItem.name + i;
            UpdateMoneyLogsItem(gift, data[i]);
        }
        // Allows the next page to load once this page's rows exist.
        ismoneylogs = true;
    }
    //更新信息
    private void UpdateMoneyLogsItem(GameObject item, MoneyLogItem data)
    {
        // Shows only the part before the first "(", so "充值(订单)" is shown as "充值".
        if (data.Description.Contains("("))
        {
            item.transform.Find("Title").GetComponent<Text>().text = data.Description.Substring(0, data.Description.IndexOf("("));
        }
        else
        {
            item.transform.Find("Title").GetComponent<Text>().text = data.Description;
        }
        item.transform.Find("Time").GetComponent<Text>().text = data.Time;
        item.transform.Find("Money").GetComponent<Text>().text = data.Money+"元";
        // Money log rows show no status.
        item.transform.Find("Status").GetComponent<Text>().text = "";
    }
    //下拉加载更多记录
    private void CheckScrollPos(Vector2 pos)
    {
        // The y value drops below 0 only when the content is pulled past its bottom, so -y above
        // 0.01 means overscroll at the end of the list.
        if (-pos.y > 0.01 && ismoneylogs)
        {
            ismoneylogs = false;
            GetMoneyLog(offSet);
        }
    }
    /// <summary>
    /// Rebuilds all withdrawal rows from PlayerData.Instance.WalletRecordList after clearing the
    /// shared container.
    /// </summary>
    public void UpdateRecordInfo()
    {
        Debug.Log("提现记录：" + PlayerData.Instance.WalletRecordList.Count);
        int count = RecordParent.childCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                Destroy(RecordParent.GetChild(i).gameObject);
            }
        }
        for (int i = 0; i < PlayerData.Instance.WalletRecordList.Count; i++)
        {
            GameObject gift = Instantiate(recordItem, RecordParent);
            gift.name = "WalletRecordItem" + i;
            gift.transform.Find("Title").GetComponent<Text>().text = "提现";
            gift.transform.Find("Time").GetComponent<Text>().text = PlayerData.Instance.WalletRecordList[i].Time;
            // Withdrawals show as negative, for example Money 50 shows as "-50元".
            gift.transform.Find("Money").GetComponent<Text>().text = "-" + PlayerData.Instance.WalletRecordList[i].Money+"元";
            switch (PlayerData.Instance.WalletRecordList[i].Status)
            {
                // Status 1 to 4 map to reviewing, approved and paying, done and failed; any other
                // value keeps the prefab's Status text.
                case 1:
                    gift.transform.Find("Status").GetComponent<Text>().text = "审核中";
                    break;
                case 2:
                    gift.transform.Find("Status").GetComponent<Text>().text = "审核通过，打款中";
                    break;
                case 3:
                    gift.transform.Find("Status").GetComponent<Text>().text = "提现已完成";
                    break;
                case 4:
                    gift.transform.Find("Status").GetComponent<Text>().text = "提现失败";
                    break;
            }
        }
    }
    //退出
    public void OnBackOnClick()
    {
        Close();
    }
    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }
    private void OnServerMessage(WebSocket ws, string msg)
    {
        //json解析
        JsonData data = JsonMapper.ToObject(msg);
        if (data != null && (bool)data["Result"])
        {
            if (data["Whom"].ToString() == "GetWithdrawDepositInfo")
            {
                //解析提现记录信息
                JsonData infoList = data["Infos"];
                if (infoList.IsArray)
                {
                    // An empty list shows a "no more" tip and keeps the current rows and stored
                    // list.
                    if (infoList.Count < 1)
                    {
                        PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多的信息了...");
                        return;
                    }
                    PlayerData.Instance.WalletRecordList = new List<WithdrawDepositInfo>();
                    for (int i = 0; i < infoList.Count; i++)
                    {
                        WithdrawDepositInfo recordInfo = ResolveMsgTools.Instance.ResolveWalletRecordConfig(infoList[i]);
                        PlayerData.Instance.WalletRecordList.Add(recordInfo);
                    }
                    UpdateRecordInfo();
                }
            }
            else if (data["Whom"].ToString() == "GetMoneyLogs")
            {
                JsonData logsList = data["Logs"];
                if (logsList.IsArray)
                {
                    if (logsList.Count < 1)
                    {
                        PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多的信息了...");
                        return;
                    }
                    // Holds only this page's logs, not the full history.
                    PlayerData.Instance.MoneyLogsList = new List<MoneyLogItem>();
                    for (int i = 0; i < logsList.Count; i++)
                    {
                        MoneyLogItem logsInfo = ResolveMsgTools.Instance.ResolveMoneyLogsConfig(logsList[i]);
                        PlayerData.Instance.MoneyLogsList.Add(logsInfo);
                    }
                    // The first page replaces the rows and later pages are added below them.
                    if (offSet == 0)
                    {
                        AddMoneyLogsItem(PlayerData.Instance.MoneyLogsList);
                    }
                    else
                    {
                        AddMoneyLogsSingle(PlayerData.Instance.MoneyLogsList);
                    }
                    // For example, a first page of 20 moves offSet to 20, so the next request
                    // starts at 20.
                    offSet += logsList.Count;
                }
            }
        }
    }
}
