/*
 * Shows the about-us panel from Prefabs/AboutUSPanel on the Panel layer. Init sets the skin path
 * and layer, and OnShowing wires the back button, which closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关于我们界面
/// </summary>
public class AboutUS : PanelBase
{
    private Button BackBtn;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/AboutUSPanel";
        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();
        Transform trans = skin.transform;
        BackBtn = trans.Find("BackButton").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);
    }

    void OnBackBtnClick()
    {
        Close();
    }
}
