/*
 * Shows a panel where the player enters an invite code and sends it to the server as a UseRefCode
 * message. Start attaches OnServerMessage to the shared socket and OnClosed removes it. On a
 * successful UseRefCode reply, the panel shows a confirmation tip, closes and requests updated
 * player info.
 */
using BestHTTP.WebSocket;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class BindingRefCode : PanelBase
{
    Button backBtn;
    InputField RefCodeInput;
    Button BindingBtn;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/BindingRefCode";
        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();
        Transform trans = skin.transform;
        backBtn = trans.Find("TOPImage/Back").GetComponent<Button>();
        backBtn.onClick.AddListener(OnBackOnClick);
        RefCodeInput = trans.Find("InputField").GetComponent<InputField>();
        BindingBtn = trans.Find("BindingButton").GetComponent<Button>();
        BindingBtn.onClick.AddListener(OnBindingCodeBtnClick);
    }

    private void Start()
    {
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
    }

    public void OnBackOnClick() 
    {
        Close();
    }

    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    public void OnBindingCodeBtnClick()
    {
        // Codes shorter than six characters are stopped here with a tip and never reach the
        // server.
        if (RefCodeInput.text.Length < 6)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "邀请码不合法");
            return;
        }
        UseRefCode data = new UseRefCode();
        data.RefCode = RefCodeInput.text;
        string MSG = JsonMapper.ToJson(data);
        WSManager.instance.Send(MSG);
    }

    void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData resData = JsonMapper.ToObject(msg);
        // Failed replies and replies to other requests are ignored, so a rejected code leaves the
        // panel open with no message.
        if (resData != null && (bool)resData["Result"])
        {
            if (resData["Whom"].ToString() == "UseRefCode")
            {
                PanelMgr.instance.OpenPanel<ShowTips>("", "绑定邀请人成功！");
                Close();
                WSManager.instance.GetPlayerInfoMsg();
            }
        }
    }
}
