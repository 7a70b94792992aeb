/*
 * Tip panel on the Tips layer that shows its first argument as text and closes itself two seconds
 * after being shown, through Invoke on ClosePanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowTips : PanelBase
{
    private Text tipsText;
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/ShowTipsPanel";
        layer = PanelLayer.Tips;
    }
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skinTrans = skin.transform;
        tipsText = skinTrans.Find("BG/Des").GetComponent<Text>();
        tipsText.text = args[0].ToString();
        Invoke("ClosePanel", 2);
    }

    private void ClosePanel()
    {
        Close();
    }
}
