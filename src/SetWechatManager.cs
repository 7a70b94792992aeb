/*
 * Lets the player bind a WeChat account. Start subscribes to the shared WebSocket and prefills the
 * input with the stored WeChat value. The bind button sends a SetWechatAccount request, and a
 * successful reply updates PlayerInfoPanel and asks for fresh player info. OnClosed removes the
 * handler.
 */
using BestHTTP.WebSocket;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class SetWechatManager : PanelBase {
    //返回按钮
    Button backBtn;
    //填入
    InputField wechatInput;
    //微信绑定按钮
    Button BindingBtn;
    public override void Init(params object[] args) {
        base.Init(args);
        skinPath = "Prefabs/SetWechat";
        layer = PanelLayer.Panel;
    }

    // Use this for initialization
    public override void OnShowing() {
        base.OnShowing();
        Transform skinTransform = skin.transform;
        backBtn = skinTransform.Find("TOPImage/Back").GetComponent<Button>();
        backBtn.onClick.AddListener(OnBackOnClick);
        wechatInput = skinTransform.Find("InputField").GetComponent<InputField>();
        BindingBtn = skinTransform.Find("BindingButton").GetComponent<Button>();
        BindingBtn.onClick.AddListener(OnBindingWechatBtnClick);

    }
    // Use this for initialization
    void Start() {
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        // An empty stored value leaves the input as the prefab has it.
        if (PlayerData.Instance.WeChat!="") {
            wechatInput.text = PlayerData.Instance.WeChat;
        }
    }
    public void OnBackOnClick() {
        Close();
    }

    public override void OnClosed() {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }
    //绑定微信
    public void OnBindingWechatBtnClick() {
        // Input shorter than 6 characters shows a tip and sends nothing.
        if (wechatInput.text.Length<6) {
            PanelMgr.instance.OpenPanel<Tips>("", "请设置正确的微信号");
            return;
        }
        SetWechatAccount setWechat = new SetWechatAccount();
        setWechat.WechatAccount = wechatInput.text;
        WSManager.instance.Send(JsonMapper.ToJson(setWechat));//绑定微信
    }
    /// <summary>
    /// 处理服务端发来的消息
    /// </summary>
    /// <param name="ws"></param>
    /// <param name="msg"></param>
    private void OnServerMessage(WebSocket ws, string msg) {
        JsonData jsonObject = JsonMapper.ToObject(msg);
        // Replies without a true Result are dropped before the Whom field is read.
        if (jsonObject != null && (bool)jsonObject["Result"] == true) {
            string whomSay = jsonObject["Whom"].ToString();
            if (whomSay == "SetWechatAccount") {//绑定微信
                // The label takes the text still in the input field, not a value from the reply,
                // so editing the field before the reply arrives changes what is shown.
                PlayerInfoPanel.instance.WechatText.text = wechatInput.text;
                PanelMgr.instance.OpenPanel<ShowTips>("", "微信号设置成功！");
                WSManager.instance.GetPlayerInfoMsg();
            }
        }
    }
}
