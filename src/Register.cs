/*
 * Registration form that checks the phone, the password pair and the code locally, then sends a
 * RegAccount JSON message over WSManager's socket. Replies arrive through OnServerMessage, which
 * is subscribed in Start and removed in OnClosed. A successful RegAccount reply copies the phone
 * and password into the Login panel, shows a tip and closes the form.
 */
using BestHTTP.WebSocket;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class Register : PanelBase
{
    private InputField phoneNumInput;
    private InputField pwdInput;
    private InputField repwdInput;
    private InputField codeInput;

    private Button registBtn;           //注册按钮
    private Button cancelBtn;           //取消按钮

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/RegistPanel";
        //皮肤打开后的层级
        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();

        Transform skinTrans = skin.transform;
        //查找节点
        phoneNumInput = skinTrans.Find("PhoneNumInputField").GetComponent<InputField>();
        pwdInput = skinTrans.Find("PasswordInputField").GetComponent<InputField>();
        repwdInput = skinTrans.Find("RePwdInputField").GetComponent<InputField>();
        codeInput = skinTrans.Find("CodeInputField").GetComponent<InputField>();

        registBtn = skinTrans.Find("RegistButton").GetComponent<Button>();
        registBtn.onClick.AddListener(OnRegistBtnClick);

        cancelBtn = skinTrans.Find("CancelButton").GetComponent<Button>();
        cancelBtn.onClick.AddListener(OnCancelBtnClick);
    }


    /// <summary>
    /// All three checks run up front, but the tips follow a fixed order (phone, password, code), so
    /// only the first failure is reported.
    /// </summary>
    private void OnRegistBtnClick()
    {
        bool ischeck = CheckOutPhoneNum();
        bool ispwd = CantrastPwd();
        bool iscode = CheckOutCode();
        if (!ischeck)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "请输入正确的手机号");
            return;
        }
        if(!ispwd)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "两次输入的密码不一样");
            return;
        }
        if (!iscode)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "请输入正确的验证码");
            return;
        }

        RegAccount regAccount = new RegAccount();
        regAccount.PhoneNumber = phoneNumInput.text;
        regAccount.Password = pwdInput.text;
        regAccount.VerifyCode = codeInput.text;
        // Every new account is sent with the same fixed nickname.
        regAccount.Nickname = "山海小白";
        string msg = JsonMapper.ToJson(regAccount);
        WSManager.instance.Send(msg);
    }


    private void OnCancelBtnClick()
    {
        Close();
    }

    /// <summary>
    /// 验证密码
    /// </summary>
    /// <returns></returns>
    private bool CantrastPwd()
    {
        string password = pwdInput.text;
        string repassword = repwdInput.text;

        // Both fields must be non-empty and equal: "abc" with "abc" passes, while two empty fields
        // or "abc" with "abd" fail.
        if (password != "" && repassword != "" && password == repassword)
        {
            return true;
        }
        return false;
    }

    private bool CheckOutPhoneNum()
    {
        // Only the length is checked, so any text of 11 or more characters passes, letters
        // included.
        if (phoneNumInput.text.Length < 11)
        {
            return false;
        }
        return true;
    }

    private bool CheckOutCode()
    {
        string code = codeInput.text;
        // Codes of four or more characters pass; the empty-string test is already covered by the
        // length test.
        if (code == "" || code.Length < 4)
        {
            return false;
        }
        return true;
    }


    private void Start()
    {
        //监听服务器请求
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
    }

    public override void OnClosed()
    {
        base.OnClosed();
        //监听服务器请求
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }


    /// <summary>
    /// Every socket message reaches this handler. Replies whose Result is false, or whose Whom
    /// names another request, are ignored.
    /// </summary>
    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData jd = JsonMapper.ToObject(msg);
        if (jd != null)
        {
            if ((bool)jd["Result"] == true)
            {
                if (jd["Whom"].ToString() == "RequestSMSVerifyCode")
                {
                    PanelMgr.instance.OpenPanel<Tips>("", jd["Description"].ToString());
                }
                else if(jd["Whom"].ToString() == "RegAccount")
                {
                    // The entered phone and password are handed to the Login panel before Close,
                    // while the input fields are still readable.
                    Login loginpanel = FindObjectOfType<Login>();
                    loginpanel.UpdateAccAndPwd(phoneNumInput.text, pwdInput.text);
                    PanelMgr.instance.OpenPanel<Tips>("", "注册成功");
                    Close();
                }
            }
        }
    }
}
