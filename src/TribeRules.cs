/*
 * Panel showing the tribe rules as an image in a scroll view. OnShowing binds the back button,
 * which closes the panel, and finds the rule image; nothing else is loaded or sent.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 部落规则界面
/// </summary>
public class TribeRules : PanelBase
{
	private Button BackBtn;
	private Image guideImg; //规则图像
	private string imgUrl;

	public override void Init(params object[] args)
	{
		base.Init(args);
		skinPath = "Prefabs/Tribe/TribeRules";
		layer = PanelLayer.Panel;
	}

	public override void OnShowing()
	{
		base.OnShowing();
		var trans = skin.transform;
		BackBtn = trans.Find("TOPImage/Back").GetComponent<Button>();
		BackBtn.onClick.AddListener(OnBackBtnClick);
		guideImg = trans.Find("Scroll View/Viewport/Content/Image").GetComponent<Image>();
	}

	private void Start()
	{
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
