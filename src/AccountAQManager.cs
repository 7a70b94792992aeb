/*
 * Shows the account-security panel with the player's authorization status. Init picks the prefab
 * and layer, and OnShowing finds the status text and buttons. Start stores itself as instance,
 * marks AccountAQ as the live main screen's current panel, and fills in the status. The auth
 * button passes the player's UID to SDKManager, and back restores Person as the current panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 账号安全界面：显示淘宝授权状态
/// </summary>
public class AccountAQManager : PanelBase
{
    public static AccountAQManager instance;

    private Button BackBtn;
    private Text TbStatusText;   //淘宝授权状态
    private Button TbAuthBtn;    //淘宝授权按钮

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/AccountAQPanel";
        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();
        Transform trans = skin.transform;
        BackBtn = trans.Find("BackButton").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);
        TbStatusText = trans.Find("TaoBao/StatusText").GetComponent<Text>();
        TbAuthBtn = trans.Find("TaoBao/AuthButton").GetComponent<Button>();
        TbAuthBtn.onClick.AddListener(OnTbAuthBtnClick);
    }

    void Start()
    {
        instance = this;
        if (SHLiveMainManager.instance)
        {
            SHLiveMainManager.instance.currentPanel = SHLiveMainManager.CurentPanel.AccountAQ;
        }
        UpdateTbBtnInfo();
    }

    /// <summary>
    /// 刷新淘宝授权状态，RelationID 为0表示未授权
    /// </summary>
    public void UpdateTbBtnInfo()
    {
        bool isAuth = PlayerData.Instance.RelationID != 0;
        TbStatusText.text = isAuth ? "已授权" : "未授权";
        // The auth button is hidden once RelationID is set, so it shows only while unauthorized.
        TbAuthBtn.gameObject.SetActive(!isAuth);
    }

    //淘宝授权
    void OnTbAuthBtnClick()
    {
        SDKManager._instance.TaoBaoReletionLogin(PlayerData.Instance.UID);
    }

    void OnBackBtnClick()
    {
        // Skipped when there is no SHLiveMainManager instance, so the panel still closes without
        // one.
        if (SHLiveMainManager.instance)
        {
            SHLiveMainManager.instance.currentPanel = SHLiveMainManager.CurentPanel.Person;
        }
        Close();
    }
}
