/*
 * Shows the tribe balance and lets the player withdraw one of several server-supplied amounts to
 * an Alipay account over the shared WebSocket. Start subscribes to socket messages and asks for
 * the amount tiers. OnServerMessage fills the tiles under CashParent, and clicking a tile stores
 * CashID and CashMoney for the confirm step. OnCashBtnClick checks them and opens the confirm
 * panel, and OnCashConfirmBtnClick sends the request. A successful reply hides the panel, can save
 * the entered name and account, refreshes tribe info and asks for the tiers again. OnClosed
 * removes the socket subscription.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP.WebSocket;

public class SHTribeCashManager : PanelBase {
    private Button backBtn;
    private UnityEngine.UI.Text moneyText;       
    private Transform CashParent;
    private string cashName;
    /// <summary>
    /// Amount of the selected tile; 0 means nothing is selected, which OnCashBtnClick rejects, and
    /// OnShowed resets it to 0 on every showing.
    /// </summary>
    private float CashMoney;
    /// <summary>
    /// Config ID of the selected tile; this, not the amount, goes into the withdrawal request.
    /// </summary>
    private int CashID;        
    private Button CashBtn;
    private Sprite CashBG_Namal, CashBG_Press;
    private Button WalletRecordBtn, CashRecordBtn;        
    /// <summary>
    /// Set to WalletRecordType.Tribe just before the record panel is opened.
    /// </summary>
    public WalletRecordType walletType;

    private Transform CashConfirmTran;
    private UnityEngine.UI.Text ConfirmMoney;
    private InputField NameInputfield;
    private InputField AlipayInputfield;
    private Toggle saveTogle;
    private Button CloseConfirmBtn, CashConfirmBtn; 
    
    public override void Init(params object[] args) {
        base.Init(args);
            
        // These must be set here, before the base class loads the skin that OnShowing reads.
        skinPath = "Prefabs/Tribe/TribeCashPanel";
        layer = PanelLayer.Panel;
    }
        
    public override void OnShowing() {
        base.OnShowing();
            
        // Every lookup below uses a fixed child path; if a path no longer exists in the prefab,
        // Find returns null and the GetComponent call throws.
        Transform tran = skin.transform;
        backBtn = tran.Find("TOPImage/Back").GetComponent<Button>();
        backBtn.onClick.AddListener(OnBackOnClick);
            
        moneyText = tran.Find("Wallet/Money").GetComponent<UnityEngine.UI.Text>();
        CashParent = tran.Find("Wallet/Cash").transform;
        
        CashBtn = tran.Find("Wallet/CashButton").GetComponent<Button>();
        CashBtn.onClick.AddListener(OnCashBtnClick);
        
        CashRecordBtn = tran.Find("Wallet/RecordButton").GetComponent<Button>();
        CashRecordBtn.onClick.AddListener(OnCashRecordBtnClick);

        // Unselected and selected tile backgrounds, swapped by AddMoneyItem and OnChanceCashClick.
        CashBG_Namal = Resources.Load("TextureUI/Wallet/Wallet_Money01", typeof(Sprite)) as Sprite;
        CashBG_Press = Resources.Load("TextureUI/Wallet/Wallet_Money02", typeof(Sprite)) as Sprite;
        
        CashConfirmTran = tran.Find("CashConfirmPanel");
        ConfirmMoney = CashConfirmTran.Find("CashConfirm/Money").GetComponent<UnityEngine.UI.Text>();
        NameInputfield = CashConfirmTran.Find("CashConfirm/NameInputField").GetComponent<InputField>();
        AlipayInputfield = CashConfirmTran.Find("CashConfirm/AlipayInputField").GetComponent<InputField>();
        saveTogle = CashConfirmTran.Find("CashConfirm/Toggle").GetComponent<Toggle>();
        CloseConfirmBtn = CashConfirmTran.Find("CashConfirm/CloseButton").GetComponent<Button>();
        CloseConfirmBtn.onClick.AddListener(OnCloseConfirmBtnClick);
        CashConfirmBtn = CashConfirmTran.Find("CashConfirm/CashButton").GetComponent<Button>();
        CashConfirmBtn.onClick.AddListener(OnCashConfirmBtnClick);
    }

    public override void OnShowed()
    {
        base.OnShowed();
        // Clears any earlier pick so a fresh tile must be chosen after each showing.
        CashMoney = 0;
        UpdateDataInfo();
    }

    private void Start()
    {
        // Subscribing before sending ensures the reply to the config request is handled by
        // OnServerMessage.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        string msg=JsonMapper.ToJson(new TribalGetWithdrawDepositConfig());
        WSManager.instance.Send(msg);
    }

    public void UpdateDataInfo()
    {
        moneyText.text = SHTribeManager.TribalBalance.ToString() + "元";
    }

    public void OnBackOnClick(){
        SHTribeManager.instance.GetTribeInfo();
        Close();
    }

    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }
    
    public void OnCashBtnClick()
    {
        // A phone number shorter than 11 characters counts as not bound; a tip is shown and the
        // flow stops.
        if(PlayerData.Instance.PhoneNum.Length < 11) {//需要绑定手机号
            PanelMgr.instance.OpenPanel<Tips>("","请先绑定手机号");
            return;
        }
        if(CashMoney == 0) {
            PanelMgr.instance.OpenPanel<Tips>("","请选择提现金额");
            return;
        }
        
        CashConfirmTran.gameObject.SetActive(true);
        ConfirmMoney.text = CashMoney.ToString() + "元";
        // Prefills the name and account from saved player data when present, leaving earlier input
        // otherwise.
        if(PlayerData.Instance.RealName != null) {
            NameInputfield.text = PlayerData.Instance.RealName;
        }
        if(PlayerData.Instance.Alipay != null) {
            AlipayInputfield.text = PlayerData.Instance.Alipay;
        }
    }

    public void OnCloseConfirmBtnClick()
    {
        CashConfirmTran.gameObject.SetActive(false);
    }

    public void OnCashConfirmBtnClick()
    {
        if(NameInputfield.text == "") {
            PanelMgr.instance.OpenPanel<Tips>("","姓名不能为空");
            return;
        }

        if (AlipayInputfield.text == "") {
            PanelMgr.instance.OpenPanel<Tips>("", "支付宝不能为空");
            return;
        }
        
        Debug.Log("realname:" + NameInputfield.text);

        // The request carries the tier ID plus the typed name and account; the amount itself is
        // not sent.
        TribalGetWithdrawDeposit data = new TribalGetWithdrawDeposit
        {
            ID=CashID,
            Alipay=AlipayInputfield.text,
            RealName=NameInputfield.text,
        };
        string msg = JsonMapper.ToJson(data);
        WSManager.instance.Send(msg);
    }

    public void OnCashRecordBtnClick(){
        walletType=WalletRecordType.Tribe;
        PanelMgr.instance.OpenPanel<SHTribeCashRecord>();
    }
    
    /// <summary>
    /// Finds the child of CashParent whose name equals the index, e.g. i = 2 matches child "2", and
    /// shows it unselected with the amount and the amount minus Chargefortrouble, e.g. 100 and 2
    /// give 98. If no child has that name, the tier gets no tile.
    /// </summary>
    public void AddMoneyItem(TribalMoneyConfig data,int i)
    {
        foreach (Transform tran in CashParent)
        {
            if (tran.name == i.ToString())
            {
                tran.GetComponent<Image>().sprite = CashBG_Namal;
                tran.Find("Text").GetComponent<UnityEngine.UI.Text>().color=new Color(0.4f,0.4f,0.4f,1);
                tran.Find("Text (1)").GetComponent<UnityEngine.UI.Text>().color=new Color(0.4f,0.4f,0.4f,1);
                tran.Find("Text").GetComponent<UnityEngine.UI.Text>().text = data.Money + "元";
                var num = data.Money - data.Chargefortrouble;
                tran.Find("Text (1)").GetComponent<UnityEngine.UI.Text>().text = "实际到账" + num + "元";
                // The lambda captures this iteration's tile and config, so each tile selects its
                // own tier.
                tran.GetComponent<Button>().onClick.AddListener(()=>
                {
                    OnChanceCashClick(tran,data);
                });
            }
        }
    }

    /// <summary>
    /// Resets every tile to the unselected look first so only one appears pressed, then highlights
    /// the clicked tile and records its ID and amount for the confirm step.
    /// </summary>
    public void OnChanceCashClick(Transform tran, TribalMoneyConfig data)
    {
        foreach (Transform child in CashParent)
        {
            child.GetComponent<Image>().sprite = CashBG_Namal;
            child.Find("Text").GetComponent<UnityEngine.UI.Text>().color=new Color(0.4f,0.4f,0.4f,1);
            child.Find("Text (1)").GetComponent<UnityEngine.UI.Text>().color=new Color(0.4f,0.4f,0.4f,1);
        }
        tran.GetComponent<Image>().sprite = CashBG_Press;
        tran.Find("Text").GetComponent<UnityEngine.UI.Text>().color=new Color(255,255,255,255);
        tran.Find("Text (1)").GetComponent<UnityEngine.UI.Text>().color=new Color(255,255,255,255);
        CashID = data.ID;
        CashMoney = data.Money;
    }

    private void OnServerMessage(WebSocket ws, string msg)
    {
        // Each reply names its request in "Whom"; "Result" tells success or failure.
        JsonData jd = JsonMapper.ToObject(msg);
        if (jd != null && ((bool) jd["Result"]))
        {
            if (jd["Whom"].ToString() == "TribalGetWithdrawDepositConfig")
            {
                JsonData nodes = jd["Configs"];
                if (nodes.IsArray)
                {
                    // An empty config array leaves the current list and tiles as they are.
                    if (nodes.Count < 1)
                    {
                        return;
                    }
                    
                    // The list is replaced, not appended, so it always matches the latest config
                    // reply.
                    PlayerData.Instance.TribeMoneyList = new List<TribalMoneyConfig>();
                    for (int i = 0; i < nodes.Count; i++)
                    {
                        TribalMoneyConfig data = ResolveMsgTools.Instance.ResolveTribeMoneyConfig(nodes[i]);
                        PlayerData.Instance.TribeMoneyList.Add(data);
                        if (i < nodes.Count)
                        {
                            AddMoneyItem(data, i);
                        }                    
                    }
                }
            }
            else{
                if (jd["Whom"].ToString() == "TribalGetWithdrawDeposit")
                {
                    // Shows the server's description followed by a fixed waiting message.
                    PanelMgr.instance.OpenPanel<Tips>("", jd["Description"] + ",请耐心等待");
                    CashConfirmTran.gameObject.SetActive(false);
                    // With the save toggle on, the name and account as they stand in the fields
                    // when the reply arrives are sent to be stored.
                    if(saveTogle.isOn)
                    {
                        ResetPlayerInfo rpi = new ResetPlayerInfo
                        {
                            RealName = NameInputfield.text,
                            Alipay = AlipayInputfield.text
                        };
                        string bindAlipayMsg = JsonMapper.ToJson(rpi);
                        WSManager.instance.Send(bindAlipayMsg);
                    }
                    // A later "GetTribalInfo" message runs UpdateDataInfo, which rereads
                    // SHTribeManager.TribalBalance into the text.
                    SHTribeManager.instance.GetTribeInfo();
                    
                    // Asking for the tiers again rebuilds the tile texts through the branch above.
                    string getMsg = JsonMapper.ToJson(new TribalGetWithdrawDepositConfig());
                    WSManager.instance.Send(getMsg);
                }else
                if (jd["Whom"].ToString() == "GetTribalInfo")
                {
                    UpdateDataInfo();                    
                }
            }
        }else if (!((bool)jd["Result"]))
        {
            // On failure, only a withdrawal reply shows the server's description; other failed
            // replies are ignored.
            if (jd["Whom"].ToString() == "TribalGetWithdrawDeposit")
            {
                PanelMgr.instance.OpenPanel<Tips>("", jd["Description"].ToString());
            }
        }
    }
}
