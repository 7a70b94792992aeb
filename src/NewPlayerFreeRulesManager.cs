/*
 * Shows a rules panel, opened by the free-goods panel's rules button, that only needs a back
 * button and a scroll area. OnShowing finds both by path, and Start sizes the scroll area through
 * SDKManager using the transform found there.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class NewPlayerFreeRulesManager : PanelBase
{
    private Button BackBtn;//返回按钮
    private Transform scroTran;
    private Image guideImg;
    private string imgUrl;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/goodgruide/NewPlayerFreeRulesPanel";
        layer = PanelLayer.Panel;
    }
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skinTrans = skin.transform;
        BackBtn = skinTrans.Find("TOPImage/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);
        scroTran = skinTrans.Find("Scroll View");
    }
    void Start()
    {
        // Uses 185 where the free-goods panel uses 190 for its own scroll view.
        SDKManager._instance.SetCancesScrosHeight(scroTran, 185, 0);
    }
    private void OnBackBtnClick()
    {
        Close();
    }
    public override void OnClosed()
    {
        base.OnClosed();
    }
}
