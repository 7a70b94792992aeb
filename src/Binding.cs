/*
 * Runs the phone-binding panel. It checks the entered number, asks the server over the shared
 * WSManager socket for an SMS code, counts down on screen, and sends the number and code for
 * binding. Replies arrive through OnServerMessage, which Start attaches to the socket's OnMessage
 * event and which the close and back buttons or a successful binding detach again. A successful
 * BindingPhone reply copies the number into PlayerInfoPanel, closes the panel and requests fresh
 * player info.
 */
using BestHTTP.WebSocket;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Binding : PanelBase
{
    InputField phoneInput;
    InputField codeInput;
    InputField inviteCodeInput;
    Button sendBtn;
    Button bindingBtn;
    Button closeBtn;
    Button backBtn;
    Text countDownText;

    private int countDown = 60;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/BindingPanel";
        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();
        Transform trans = skin.transform;
        // All controls are looked up under the skin's bg child, so the prefab loaded from skinPath
        // must keep these names.
        phoneInput = trans.Find("bg/PhoneNumInputField").GetComponent<InputField>();
        codeInput = trans.Find("bg/CodeInputField").GetComponent<InputField>();
        inviteCodeInput = trans.Find("bg/InviteInputField").GetComponent<InputField>();
        sendBtn = trans.Find("bg/SendButton").GetComponent<Button>();
        sendBtn.onClick.AddListener(OnSendBtnClick);
        closeBtn = trans.Find("bg/CloseButton").GetComponent<Button>();
        closeBtn.onClick.AddListener(OnCloseBtnClick);
        bindingBtn = trans.Find("bg/BindingButton").GetComponent<Button>();
        bindingBtn.onClick.AddListener(OnInfoBingdingBtnClick);
        backBtn = trans.Find("bg/BackButton").GetComponent<Button>();
        backBtn.onClick.AddListener(OnCloseBtnClick);
        countDownText = trans.Find("bg/CountDownText").GetComponent<Text>();
        countDownText.text = "发送";
    }

    bool CheckOutPhoneNum() 
    {
        // Only the length is checked: a 10-character entry is rejected, while 11 or more
        // characters pass whatever they contain.
        if (phoneInput.text.Length < 11) 
        {
            return false;
        }
        return true;
    }

    void OnSendBtnClick() 
    {
        if (!CheckOutPhoneNum()) 
        {
            PanelMgr.instance.OpenPanel<Tips>("", "请输入正确的手机号");
            return;
        }
        SMSVerifyCode data = new SMSVerifyCode();
        data.MessageName = "RequestSMSVerifyCode";
        data.PhoneNumber = phoneInput.text;
        string MSG = JsonMapper.ToJson(data);
        WSManager.instance.Send(MSG);

        // Resetting to 60 before starting the coroutine makes each valid send show a fresh
        // countdown.
        countDown = 60;
        StartCoroutine(CountDownTimer());
    }

    IEnumerator CountDownTimer() 
    {
        countDownText.text = 60 + "";
        // The loop ends once the count drops below zero. The label reads 60, then 59 after one
        // second, down to 0 after sixty seconds; after the sixty-first second the count is -1 and
        // the label returns to its send caption.
        while (countDown >= 0) 
        {
            yield return new WaitForSeconds(1f);
            countDown--;
            countDownText.text = countDown + "";
            if (countDown < 0) 
            {
                countDownText.text = "发送";
            }
        }
    }

    /// <summary>
    /// 关闭
    /// </summary>
    void OnCloseBtnClick() 
    {
        Close();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    /// <summary>
    /// 确认绑定按钮点击事件
    /// </summary>
    void OnBindingBtnClick() 
    {
        // Builds a registration request from the SDKManager's stored account fields plus all three
        // inputs, including the invite code.
        RegAccountWechat data = new RegAccountWechat();
        data.OpenID = SDKManager.unionID;
        data.Nickname = SDKManager.nickName;
        data.Gender = SDKManager.sex;
        data.Avatar = SDKManager.headImgUrl;
        data.PhoneNumber = phoneInput.text;
        data.VerifyCode = codeInput.text;
        data.RefCode = inviteCodeInput.text;
        string MSG = JsonMapper.ToJson(data);
        WSManager.instance.Send(MSG);
    }

    void OnInfoBingdingBtnClick() 
    {
        BindingPhone data = new BindingPhone();
        data.PhoneNumber = phoneInput.text;
        data.VerifyCode = codeInput.text;
        string MSG = JsonMapper.ToJson(data);
        WSManager.instance.Send(MSG);
    }

    private void Start()
    {
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
    }

    void OnServerMessage(WebSocket ws, string msg) 
    {
        JsonData resData = JsonMapper.ToObject(msg);
        // Only successful replies are handled; the Whom field names the request being answered.
        if (resData != null && (bool)resData["Result"])
        {
            if (resData["Whom"].ToString() == "RequestSMSVerifyCode")
            {
                PanelMgr.instance.OpenPanel<Tips>("", resData["Description"].ToString());
            }

            if (resData["Whom"].ToString() == "BindingPhone")
            {
                PlayerInfoPanel.instance.iphoneNum.text = phoneInput.text;
                Close();
                WSManager.instance.webSocket.OnMessage -= OnServerMessage;
                WSManager.instance.GetPlayerInfoMsg();
            }
        }
    }
}
