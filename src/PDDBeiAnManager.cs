/*
 * Shows a two-button dialog: close dismisses the panel, and OK asks SDKManager to set the
 * authority for the current player's UID. Init names the prefab and layer, and OnShowing wires
 * both buttons by path. Start publishes the instance statically so that other code can reach it
 * while it is open.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
using UnityEngine.Events;
using QRCode;
using BestHTTP.WebSocket;

public class PDDBeiAnManager : PanelBase
{
    public static PDDBeiAnManager instance;
    private Button CloseBtn;
    private Button BeiAnBtn;
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/goodgruide/IsPDDBAPanel";
        layer = PanelLayer.Panel;
    }
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skinTrans = skin.transform;
        CloseBtn = skinTrans.Find("Image/CloseButton").GetComponent<Button>();
        CloseBtn.onClick.AddListener(OnCloseBtnclick);
        BeiAnBtn = skinTrans.Find("Image/OKButton").GetComponent<Button>();
        BeiAnBtn.onClick.AddListener(OnOKBtnClick);
    }
    void Start()
    {
        instance = this;
    }
    public void OnCloseBtnclick()
    {
        Close();
    }
    public override void  OnClosed()
    {
        base.OnClosed();
    }
    private void  OnOKBtnClick()
    {
        // Passes an empty first argument and the player's UID; the panel stays open after this
        // call.
        SDKManager._instance.PinDuoDuoAuthoritySet("", PlayerData.Instance.UID);
    }
}
