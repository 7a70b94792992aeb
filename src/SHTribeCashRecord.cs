/*
 * Lists tribe withdrawal records in a scroll view, fetched 20 at a time over the WebSocket. Start
 * subscribes to socket messages and requests the first page at offset 0. Each
 * "TribalGetWithdrawDepositInfo" reply is parsed into PlayerData.Instance.TribeCashRecordList. The
 * rows are then rebuilt when the offset is 0 or appended when it is not, and offSet advances by
 * the count received. Pulling the list past its bottom requests the next page, gated by
 * ismoneylogs so one reply must arrive before another request. UpdateRecordInfo builds the same
 * rows from the stored list without a request.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP.WebSocket;

public class SHTribeCashRecord : PanelBase{
    private Button backBtn;
    private Transform RecordParent;            
    private GameObject recordItem;
    /// <summary>
    /// Number of records received so far, used as the offset of the next page request.
    /// </summary>
    private int offSet;
    private Transform MoneyLogsTran;
    private ScrollRect scrollViewRect;
    /// <summary>
    /// True once a page's rows are added; CheckScrollPos requires it and clears it before
    /// requesting, so each reply allows one further request.
    /// </summary>
    private bool ismoneylogs;
    private UnityEngine.UI.Text Title;

    public override void Init(params object[] args) {
        base.Init(args);
            
        skinPath = "Prefabs/WalletRecordPanel";
        layer = PanelLayer.Panel;
    }
        
    public override void OnShowing() {
        base.OnShowing();
        Transform tran = skin.transform;
        backBtn = tran.Find("TOPImage/Back").GetComponent<Button>();
        backBtn.onClick.AddListener(OnBackOnClick);
        Title = tran.Find("TOPImage/Title").GetComponent<UnityEngine.UI.Text>();

        // RecordParent and MoneyLogsTran point to the same Content transform, so both fill paths
        // share one list of rows.
        RecordParent = tran.Find("Record/Scroll View/Viewport/Content").transform;
        MoneyLogsTran =  tran.Find("Record/Scroll View/Viewport/Content").transform;
        scrollViewRect = tran.Find("Record/Scroll View").GetComponent<ScrollRect> ();
        scrollViewRect.onValueChanged.AddListener (CheckScrollPos);
        recordItem = Resources.Load("Prefabs/Item/WalletRecordItem", typeof(GameObject)) as GameObject;
    }

    private void Start()
    {
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        ismoneylogs = false;
        Title.text = "提现记录";
        OnMoneyLogsBtnClick ();
    }

    private void OnMoneyLogsBtnClick()
    {
        offSet = 0;
        GetMoneyLog (offSet);
    }

    void CheckScrollPos(Vector2 pos)
    {
        // pos.y is the normalized vertical position, 1 at the top and 0 at the bottom, so a value
        // under -0.01 means the content was pulled past its end.
        if (pos.y < -0.01 && ismoneylogs) {
            ismoneylogs = false;
            GetMoneyLog (offSet);
        }
    }

    /// <summary>
    /// The page start comes from the field offSet, with a fixed page size of 20.
    /// </summary>
    void GetMoneyLog(int start){

        TribalGetWithdrawDepositInfo name = new TribalGetWithdrawDepositInfo
        {
            Offset=offSet,
            Count=20
        };
        string msg = JsonMapper.ToJson(name);
        WSManager.instance.Send(msg);
    }
        
    private void AddMoneyLogsItem(List<TribalWithdrawDepositInfo> data){
        // Top-left start corner with a top pivot makes rows grow downward from the top of the
        // content.
        MoneyLogsTran.GetComponent<GridLayoutGroup> ().startCorner = GridLayoutGroup.Corner.UpperLeft;
        MoneyLogsTran.GetComponent<RectTransform> ().pivot = new Vector2 (0, 1);
        // Destroy takes effect at the end of the frame, so childCount and GetChild(i) stay valid
        // throughout the loop.
        int childCount = MoneyLogsTran.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                Destroy(MoneyLogsTran.GetChild(i).gameObject);
            }
        }
        AddMoneyLogsSingle (data);
        // After a full rebuild the view jumps back to the top.
        scrollViewRect.verticalNormalizedPosition = 1;
    }

    private void AddMoneyLogsSingle(List<TribalWithdrawDepositInfo> data){
        if(data.Count < 1){
            return;
        }
        for(int i = 0; i < data.Count; i++){
            GameObject item = (GameObject)Instantiate (recordItem, MoneyLogsTran);
            // Names are the prefab name plus the index within this page, so the same names repeat
            // across pages.
            item.name = recordItem.name + i;
            UpdateMoneyLogsItem (item,data[i]);
        }
        ismoneylogs = true;
    }

    private void UpdateMoneyLogsItem(GameObject item,TribalWithdrawDepositInfo data){
        item.transform.Find ("Title").GetComponent<UnityEngine.UI.Text> ().text = "提现";
        item.transform.Find ("Time").GetComponent<UnityEngine.UI.Text> ().text = data.Time;
        item.transform.Find ("Money").GetComponent<UnityEngine.UI.Text> ().text = data.Money + "元";
        
        // Status codes 1 to 4 mean under review, approved and paying, completed, and failed; any
        // other value leaves the prefab's Status text unchanged.
        switch(data.Status){
            case 1:
                item.transform.Find("Status").GetComponent<UnityEngine.UI.Text>().text = "审核中";
                break;
            case 2:
                item.transform.Find("Status").GetComponent<UnityEngine.UI.Text>().text = "审核通过，打款中";        
                break;
            case 3:
                item.transform.Find("Status").GetComponent<UnityEngine.UI.Text>().text = "提现已完成";
                break;
            case 4:
                item.transform.Find("Status").GetComponent<UnityEngine.UI.Text>().text = "提现失败";
                break;
        }
    }

    /// <summary>
    /// Rebuilds RecordParent from the whole stored record list, prefixing each amount with a minus
    /// sign and using the same status mapping as UpdateMoneyLogsItem.
    /// </summary>
    public void UpdateRecordInfo()
    {
        int childCount = RecordParent.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                Destroy(RecordParent.GetChild(i).gameObject);
            }
        }
        
        for(int i = 0;i < PlayerData.Instance.TribeCashRecordList.Count;i++)
        {
            GameObject obj = Instantiate(recordItem, RecordParent);
            obj.name = "RecordItem" + i;
            obj.transform.Find("Title").GetComponent<UnityEngine.UI.Text>().text = "提现";
            obj.transform.Find("Time").GetComponent<UnityEngine.UI.Text>().text = PlayerData.Instance.TribeCashRecordList[i].Time;
            obj.transform.Find("Money").GetComponent<UnityEngine.UI.Text>().text = "-" + PlayerData.Instance.TribeCashRecordList[i].Money + "元";
            switch(PlayerData.Instance.TribeCashRecordList[i].Status){
                case 1:
                    obj.transform.Find("Status").GetComponent<UnityEngine.UI.Text>().text = "审核中";
                    break;
                case 2:
                    obj.transform.Find("Status").GetComponent<UnityEngine.UI.Text>().text = "审核通过，打款中";        
                    break;
                case 3:
                   obj.transform.Find("Status").GetComponent<UnityEngine.UI.Text>().text = "提现已完成";
                    break;
                case 4:
                    obj.transform.Find("Status").GetComponent<UnityEngine.UI.Text>().text = "提现失败";
                    break;
            }
        }
    }

    public void OnBackOnClick(){
        Close();
    }

    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData jd = JsonMapper.ToObject(msg);
        if (jd != null && ((bool) jd["Result"]))
        {
            if (jd["Whom"].ToString() == "TribalGetWithdrawDepositInfo")
            {
                JsonData nodes = jd["Infos"];
                if (nodes.IsArray)
                {
                    if (nodes.Count < 1)
                    {
                        // An empty page shows a tip and leaves ismoneylogs false, so further
                        // scrolling sends no request.
                        PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多数据了...");
                        return;
                    }
                    
                    // The list holds only the latest page; earlier pages remain only as rows in
                    // the view.
                    PlayerData.Instance.TribeCashRecordList = new List<TribalWithdrawDepositInfo>();
                    for (int i = 0; i < nodes.Count; i++)
                    {
                        TribalWithdrawDepositInfo data = ResolveMsgTools.Instance.ResolveTribleGetWithdrawPositConfig(nodes[i]);
                        PlayerData.Instance.TribeCashRecordList.Add(data);
                    }

                    // Offset 0 means the first page, so old rows are cleared; later pages are
                    // appended below the existing rows.
                    if (offSet == 0)
                    {
                        AddMoneyLogsItem(PlayerData.Instance.TribeCashRecordList);
                    }
                    else{
                        AddMoneyLogsSingle (PlayerData.Instance.TribeCashRecordList);
                    }
                    
                    // For example, two full pages move the offset from 0 to 20 and then to 40.
                    offSet += nodes.Count;
                }                
            }
        }
    }
}
