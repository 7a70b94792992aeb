/*
 * Drives the wallet panel: it shows the balance, offers up to six withdrawal amounts and sends a
 * withdrawal request over the shared WSManager socket. Start publishes the static instance,
 * subscribes to socket messages and asks for the amount configs. OnServerMessage turns that reply
 * into option buttons through AddMoneyItem. A click on an option (OnChanceCashClick) stores CashID
 * and CashMoney, which OnCashBtnClick and OnCashConfirmBtnClick then check and send. The reply to
 * a withdrawal closes the confirm box, can save the name and account, and refreshes player info
 * and the configs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BestHTTP.WebSocket;
using LitJson;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class Wallet : PanelBase
{
    /// <summary>
    /// Set in Start; WalletRecord reads walletType through it, so this panel must have started
    /// before a record panel opens.
    /// </summary>
    public static Wallet instance;
    Button backBtn;     //返回按钮
    Text moneyText;     //当前钱包余额
    Transform CashParent;   //金额父物体
    string cashName;        //提现方式
    /// <summary>
    /// Zero means no amount is chosen; OnShowed resets it and OnChanceCashClick sets it.
    /// </summary>
    float CashMoney;        //金额
    /// <summary>
    /// ID of the chosen amount config, sent in the withdrawal request.
    /// </summary>
    int CashID;             //提现金额配置信息ID
    Button CashBtn;         //提现按钮
    Sprite CashBG_Namal;    //未选中金额按钮
    Sprite CashBG_Press;    //选中金额按钮

    Button WalletRecordBtn;     //钱包记录按钮
    Button CashRecordBtn;       //提现记录按钮

    /// <summary>
    /// Set just before WalletRecord opens, so its Start knows which list to request.
    /// </summary>
    public WalletRecordType walletType;     //查询钱包记录类型
    Transform CashConfirmTran;      //提现确认面板
    Text ConfirmMoney;          //确认面板金额  
    InputField NameInputfield;  //姓名
    InputField AlipayInputfield;    //支付宝
    Toggle saveTogle;           //保存提现信息
    Button CloseConfirmBtn;     //退出确认面板按钮
    Button CashConfirmBtn;      //提现确认面板按钮

    public override void Init(params object [] args)
    {
        // Sets the prefab path and layer the panel base uses to build the skin.
        base.Init(args);
        skinPath="Prefabs/WalletPanel";
        layer = PanelLayer.Panel;
    }
    public override void OnShowing()
	{
		base.OnShowing();
	    // Every field below is looked up by child path, so renaming a node in the WalletPanel
	    // prefab turns its lookup into a null reference here.
	    var sTran = skin.transform;
        backBtn = sTran.Find("TOPImage/Back").GetComponent<Button>();
        backBtn.onClick.AddListener(OnBackOnClick);
        moneyText = sTran.Find("Wallet/Money").GetComponent<Text>();
        CashParent = sTran.Find("Wallet/Cash").transform;
        CashBtn = sTran.Find("Wallet/CashButton").GetComponent<Button>();
        CashBtn.onClick.AddListener(OnCashBtnClick);
        WalletRecordBtn = sTran.Find("Wallet/RecordButton").GetComponent<Button>();
        WalletRecordBtn.onClick.AddListener(OnWalletRecordBtnClick);
        CashRecordBtn = sTran.Find("Wallet/CashRecordButton").GetComponent<Button>();
        CashRecordBtn.onClick.AddListener(OnCashRecordBtnClick);
        CashBG_Namal = Resources.Load("TextureUI/Wallet/Wallet_Money01", typeof(Sprite)) as Sprite;
        CashBG_Press = Resources.Load("TextureUI/Wallet/Wallet_Money02", typeof(Sprite)) as Sprite;

        CashConfirmTran = sTran.Find("CashConfirmPanel");
        ConfirmMoney = CashConfirmTran.Find("CashConfirm/Money").GetComponent<Text>();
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
        // Clears any earlier choice, so the confirm step needs a new amount pick each time the
        // panel shows.
        CashMoney = 0;
        UpdateDataInfo();
	}
    void Start()
    {
        instance = this;
        // Each message on the socket reaches OnServerMessage until OnClosed removes the handler.
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        //GetWithdrawDepositConfig
        string msg = JsonMapper.ToJson(new GetWithdrawDepositConfig());
        // Its reply builds the amount buttons in OnServerMessage.
        WSManager.instance.Send(msg);
    }
	public void UpdateDataInfo()
	{
		// Shows the cached balance with a yuan suffix, for example 12.5 shows as "12.5元".
		moneyText.text = PlayerData.Instance.Money+"元";
	}
    //点击提现按钮
	public void OnCashBtnClick()
	{
        //判断是否绑定手机号
        if (PlayerData.Instance.PhoneNum.Length < 11)
        {
            // Fewer than 11 characters counts as no bound phone, so an empty string (length 0)
            // stops here.
            PanelMgr.instance.OpenPanel<Tips>("","请先绑定手机号");
            return;
        }
        // Blocks the confirm box until OnChanceCashClick has stored an amount.
        if (CashMoney == 0)
        {
            PanelMgr.instance.OpenPanel<Tips>("","请选择提现金额");
            return;
        }
        CashConfirmTran.gameObject.SetActive(true);
        ConfirmMoney.text = CashMoney+"元";
        // Pre-fills saved details only when they exist; otherwise the fields keep what the user
        // last typed.
        if (PlayerData.Instance.RealName != null)
        {
            NameInputfield.text = PlayerData.Instance.RealName;
        }
        if (PlayerData.Instance.Alipay != null)
        {
            AlipayInputfield.text = PlayerData.Instance.Alipay;
        }
        
	}
    //提现记录
    public void OnCashRecordBtnClick()
    {
        // Must be set before OpenPanel, because WalletRecord reads it in its own Start.
        walletType = WalletRecordType.cash;
        PanelMgr.instance.OpenPanel<WalletRecord>("");
    }
    //钱包记录
    public void OnWalletRecordBtnClick()
    {
        walletType = WalletRecordType.wallet;
        PanelMgr.instance.OpenPanel<WalletRecord>("");
	}
    //退出
    public void OnBackOnClick()
    {
        // Marks the person panel as current and asks for fresh player info before this panel
        // closes.
        SHLiveMainManager.instance.currentPanel = SHLiveMainManager.CurentPanel.Person;
        WSManager.instance.GetPlayerInfoMsg();
        Close();
    }
    public override void OnClosed()
    {
        base.OnClosed();
        // Stops this handler from running after the panel is gone.
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }
    //提现确认面板
    //关闭确认面板按钮
	public void OnCloseConfirmBtnClick()
	{
        CashConfirmTran.gameObject.SetActive(false);
	}
    //提现按钮
	public void OnCashConfirmBtnClick()
	{
        // Both fields must be non-empty; the confirm box stays open until the server replies.
        if (NameInputfield.text == "")
        {
            PanelMgr.instance.OpenPanel<Tips>("","姓名不能为空");
            return;
        }
        if (AlipayInputfield.text == "")
        {
            PanelMgr.instance.OpenPanel<Tips>("","支付宝不能为空");
            return;
        }
        Debug.Log("realname:"+NameInputfield.text);
        //GetWithdrawDeposit
        string msg = JsonMapper.ToJson(new GetWithdrawDeposit() { ID = CashID, Alipay = AlipayInputfield.text.ToString(), RealName = NameInputfield.text });
        WSManager.instance.Send(msg);
    }
    private void OnServerMessage(WebSocket ws, string msg)
    {
        //json解析
        JsonData data = JsonMapper.ToObject(msg);
        // Every reply is parsed and sorted by its "Whom" string; replies for other requests fall
        // through with no effect.
        if (data != null && (bool)data["Result"])
        {
            if (data["Whom"].ToString() == "GetWithdrawDepositConfig")
            {
                //解析提现金额配置信息
                JsonData configList = data["Configs"];
                if (configList.IsArray)
                {
                    // An empty config array returns early, so the old CashMoneyList and buttons
                    // stay as they were.
                    if (configList.Count < 1)
                    {
                        return;
                    }
                    PlayerData.Instance.CashMoneyList = new List<MoneyConfig>();
                    for (int i = 0; i < configList.Count; i++)
                    {
                        MoneyConfig configInfo = ResolveMsgTools.Instance.ResolveMoneyConfig(configList[i]);
                        PlayerData.Instance.CashMoneyList.Add(configInfo);
                        // All configs are stored but only the first six get buttons; with 8
                        // configs, buttons "1" to "6" show entries 0 to 5.
                        if (i < 6)
                        {
                            AddMoneyItem(configInfo, i);
                        }
                    }
                }
            }
            else if (data["Whom"].ToString() == "GetWithdrawDeposit")
            {
                PanelMgr.instance.OpenPanel<Tips>("", data["Description"].ToString()+",请耐心等待");
                CashConfirmTran.gameObject.SetActive(false);
                // Sends the typed name and account to be saved only when the toggle is on.
                if (saveTogle.isOn)
                {
                    ResetPlayerInfo msgInfo = new ResetPlayerInfo() { RealName = NameInputfield.text.ToString(), Alipay = AlipayInputfield.text.ToString() };
                    WSManager.instance.Send(JsonMapper.ToJson(msgInfo));
                }
                WSManager.instance.GetPlayerInfoMsg();
                //更新提现金额配置信息
                string msg1 = JsonMapper.ToJson(new GetWithdrawDepositConfig());
                // Asks for the configs again, and the reply rebuilds the amount buttons.
                WSManager.instance.Send(msg1);
            }
        }
        else if (!(bool)data["Result"])
        {
            // A failed withdrawal shows the server's description; failures of other requests are
            // not shown.
            if (data["Whom"].ToString() == "GetWithdrawDeposit")
            {
                PanelMgr.instance.OpenPanel<Tips>("", data["Description"].ToString() );
            }
        }
    }
    /// <summary>
    /// 添加金钱选项
    /// </summary>
    /// <param name="data">数据</param>
    /// <param name="i">编号</param>
    public void AddMoneyItem(MoneyConfig data,int i)
    {
        // Fills the child named i+1, so index 0 fills the child "1"; a missing child leaves that
        // config without a button.
        foreach (Transform tran in CashParent)
        {
            if (tran.name == (i+1).ToString())
            {
                tran.GetComponent<Image>().sprite = CashBG_Namal;
                tran.Find("Text").GetComponent<Text>().color = new Color(0.4f,0.4f,0.4f,1);
                tran.Find("Text (1)").GetComponent<Text>().color = new Color(0.4f, 0.4f, 0.4f, 1);
                tran.Find("Text").GetComponent<Text>().text = data.Money+"元";
                // Compares the text form of Money, so only an amount that prints exactly as "3"
                // gets the no-fee label.
                if (data.Money.ToString() == "3")
                {
                    tran.Find("Text (1)").GetComponent<Text>().text = "免手续费";
                }
                else
                {
                    // Amount received after the fee, for example Money 10 and fee 0.5 give
                    // "实际到账9.5元".
                    float realmoney = data.Money - data.Chargefortrouble;
                    tran.Find("Text (1)").GetComponent<Text>().text = "实际到账" + realmoney + "元";
                }
                // The lambda keeps this child and config, so a click selects this exact option.
                tran.GetComponent<Button>().onClick.AddListener(() =>
                {
                    OnChanceCashClick(tran, data);
                });
            }
        }
    }
    //选择提现金额
    public void OnChanceCashClick(Transform tran, MoneyConfig data)
    {
        // Sets every option back to the normal look before the clicked one is highlighted, so only
        // one shows as chosen.
        foreach (Transform cashTran in CashParent)
        {
            cashTran.GetComponent<Image>().sprite = CashBG_Namal;
            cashTran.Find("Text").GetComponent<Text>().color = new Color(0.4f, 0.4f, 0.4f, 1);
            cashTran.Find("Text (1)").GetComponent<Text>().color = new Color(0.4f, 0.4f, 0.4f, 1);
        }
        tran.GetComponent<Image>().sprite = CashBG_Press;
        tran.Find("Text").GetComponent<Text>().color = new Color(255, 255, 2555, 255);
        tran.Find("Text (1)").GetComponent<Text>().color = new Color(255, 255, 2555, 255);
        // These two values are what OnCashBtnClick checks and OnCashConfirmBtnClick sends.
        CashID = data.ID;
        CashMoney = data.Money;
	}
}
