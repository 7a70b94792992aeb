/*
 * Resets a password from a phone number, a new password and an SMS verification code. Sending a
 * code checks the phone number, sends the request over the shared WebSocket and disables the send
 * button during a countdown. Confirming runs all three checks and sends the reset request once
 * they pass. On a successful reset reply, any open login panel is given the new credentials and
 * this panel closes. When opened in HomeScene while PlayerInfoPanel is in change-password mode,
 * the phone field is prefilled from player data and locked.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using BestHTTP.WebSocket;

public class ForgetPwd : PanelBase
{
    /// <summary>
    /// Set in Start to the latest shown instance of this panel.
    /// </summary>
    public static ForgetPwd instance;
    //返回按钮
    private Button backBtn;
    //手机号输入框
    public InputField iphoneNumField;
    //密码输入框
    private InputField pwdField;
    //验证码输入框
    private InputField codeField;
    //验证码
    private Text codeText;
    //发送验证码按钮
    private Button codeButton;
    //确认按钮
    public Button customBtn;


    /// <summary>
    /// 重置界面的初始化数据
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);

        skinPath = "Prefabs/ForgetPwdPanel";
        layer = PanelLayer.Panel;
    }

    /// <summary>
    /// 显示重置界面时调用
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();
        //返回按钮
        backBtn = skin.transform.Find("BackButton").GetComponent<Button>();
        backBtn.onClick.AddListener(OnBackBtnClick);
        //手机号
        iphoneNumField = skin.transform.Find("IphoneInputField").GetComponent<InputField>();
        //密码
        pwdField = skin.transform.Find("PwdInputField").GetComponent<InputField>();
        //验证码输入
        codeField = skin.transform.Find("CodeInputField").GetComponent<InputField>();
        //发送验证码
        codeButton = skin.transform.Find("CodeButton").GetComponent<Button>();
        codeButton.onClick.AddListener(OnSendCodeBtnClick);
        codeText = skin.transform.Find("CodeButton/Text").GetComponent<Text>();
        //确认按钮
        customBtn = skin.transform.Find("CustomButton").GetComponent<Button>();
        customBtn.onClick.AddListener(OnConfirmBtnClick);
        // In change-password mode the account's own phone number is used and cannot be edited.
        if(SceneManager.GetActiveScene().name == "HomeScene" && PlayerInfoPanel.instance.ischangepwd)
        {
            iphoneNumField.text = PlayerData.Instance.PhoneNum;
            iphoneNumField.interactable = false;
        }
    }

    void Start()
    {
        //初始化
        instance = this;
        //监听服务器的协议
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
    }

    void Update()
    {
        // On Android the hardware back key acts like the back button.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackBtnClick();
        }
    }

    //返回按钮
    public void OnBackBtnClick()
    {
        // Leaves change-password mode so a later opening of this panel starts unlocked.
        if(SceneManager.GetActiveScene().name == "HomeScene" && PlayerInfoPanel.instance.ischangepwd)
        {
            PlayerInfoPanel.instance.ischangepwd = false;
        }
        Close();
    }
    /// <summary>
    /// 关闭界面调用
    /// </summary>
    public override void OnClosed()
    {
        base.OnClosed();

        //销毁监听
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    //发送验证码按钮
    public void OnSendCodeBtnClick()
    {
        // The code request only goes out for a phone number that passes the length check.
        if (!CheckOutPhoneNum())
        {
            PanelMgr.instance.OpenPanel<Tips>("", "请输入正确的手机号");
            return;
        }
        SMSVerifyCode smscode = new SMSVerifyCode();
        smscode.MessageName = "RequestSMSVerifyCode";
        smscode.PhoneNumber = iphoneNumField.text;
        string info = JsonMapper.ToJson(smscode);
        WSManager.instance.Send(info);
        // Resets the counter before starting the timer; the button stays disabled while it runs,
        // so a second timer cannot be started.
        countDown = 60;
        StartCoroutine(CountDownTimer());
    }

    //确认按钮
    public void OnConfirmBtnClick()
    {
        // All three checks run, but only the first failure is reported, in the order phone,
        // password, code.
        bool isPhone = CheckOutPhoneNum();
        bool isPwd = CantrastPwd();
        bool isCode = CheckOutCode();
        if (!isPhone)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "请输入正确的手机号");
            return;
        }
        if (!isPwd)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "两次输入的密码不一样");
            return;
        }
        if (!isCode)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "请输入正确的验证码");
            return;
        }
        ResetPassword resetPassword = new ResetPassword();
        resetPassword.PhoneNumber = iphoneNumField.text;
        resetPassword.Password = pwdField.text;
        resetPassword.VerifyCode = codeField.text;
        Debug.Log("phone:"+resetPassword.PhoneNumber);
        string info = JsonMapper.ToJson(resetPassword);
        WSManager.instance.Send(info);
    }

    #region PrivateFunctions
    //验证码倒计时
    int countDown = 60;
    /// <summary>
    /// Ticks once a second from 60; after the tick that takes the count to -1, about 61 seconds in,
    /// the button is re-enabled and its text is set back to send.
    /// </summary>
    IEnumerator CountDownTimer()
    {
        codeButton.interactable = false;
        codeText.text = "60";
        while (countDown >= 0)
        {
            yield return new WaitForSeconds(1);
            countDown--;
            codeText.text = countDown.ToString();
            if (countDown < 0)
            {
                codeButton.interactable = true;
                codeText.text = "发送";
            }
        }
    }
    //验证手机号正确性
    private bool CheckOutPhoneNum()
    {
        // Only the length is checked: any input of 11 or more characters passes.
        if (iphoneNumField.text.Length < 11)
        {
            return false;
        }
        return true;
    }
    //核对新密码
    private bool CantrastPwd()
    {
        string cpwd = pwdField.text;
        // The new password must have at least six characters; it is not compared with any other
        // field.
        if (cpwd != "" && cpwd.Length >= 6)
        {
            return true;
        }
        return false;
    }

    //验证码检查
    private bool CheckOutCode()
    {
        string code = codeField.text;
        // The code must have at least four characters; its content is not checked here.
        if (code == "" || code.Length < 4)
        {
            return false;
        }
        return true;
    }
    #endregion
    //服务端响应协议
    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData json = JsonMapper.ToObject(msg);
        // Only successful replies are handled, and failures show nothing; both reply types show
        // the server's Description text as a tip.
        if (json != null && (bool)json["Result"])
        {
            if (json["Whom"].ToString() == "RequestSMSVerifyCode")
            {
                PanelMgr.instance.OpenPanel<Tips>("", json["Description"].ToString());
            }
            else if (json["Whom"].ToString() == "ResetPassword")
            {
                PanelMgr.instance.OpenPanel<Tips>("", json["Description"].ToString());
                // The login panel may not exist, such as when this panel was opened from
                // HomeScene; when it does, it receives the new account and password.
                if (Login.instance != null)
                {
                    Login.instance.UpdateAccAndPwd(iphoneNumField.text, pwdField.text);
                }
                Close();
            }
        }
    }
}
