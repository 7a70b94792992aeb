/*
 * Shows a guide panel from the Prefabs/Hall/NewGuide skin on the panel layer. OnShowing binds the
 * back button, which closes the panel, and keeps a reference to the image inside the scroll view's
 * content.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class NewGuideManager : PanelBase
{
    private Button BackBtn;
    private Image guideImg;
    string imgUrl;

    public override void Init(params object[] args)
    {
        base.Init(args);

        skinPath = "Prefabs/Hall/NewGuide";

        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();
        Transform trans = skin.transform;

        BackBtn = trans.Find("BackButton").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackBtnClick);

        guideImg = trans.Find("Scroll View/Viewport/Content/Image").GetComponent<Image>();
    }

    // Use this for initialization
    void Start()
    {
       
    }

    void OnBackBtnClick()
    {
        Close();
    }

    public override void OnClosed()
    {
        base.OnClosed();
    }
}
