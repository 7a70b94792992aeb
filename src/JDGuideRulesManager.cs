/*
 * Shows a scrollable rules image in a panel built from the JDGuideRulesPanel prefab; Init sets the
 * prefab path and layer, and OnShowing wires the back button and finds the Image inside the scroll
 * view's content.
 */
using UnityEngine;
using UnityEngine.UI;
public class JDGuideRulesManager : PanelBase
{
    private Button BackBtn;
    private Image guideImg;

    private string imgUrl;
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/goodgruide/JDGuideRulesPanel";
        this.layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();

        Transform skinTran = skin.transform;
        BackBtn = skinTran.Find("TOPImage/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);

        guideImg = skinTran.Find("Scroll View/Viewport/Content/Image").GetComponent<Image>();
    }

    private void Start()
    {
    }

    /// <summary>
    /// Closing goes through PanelBase.Close; OnClosed below adds nothing to the base behaviour.
    /// </summary>
    private void OnBackBtnClick()
    {
        Close();
    }

    public override void OnClosed()
    {
        base.OnClosed();
    }
}
