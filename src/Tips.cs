/*
 * Shows the shared message popup. args[0] is the text, and an optional args[1] UnityAction runs
 * when the confirm button is pressed. Instance points to the open popup and is cleared on close
 * and on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Tips : PanelBase
{

    public static Tips Instance;

    private Text tipsText;
    private Button confirmBtn;

    private UnityAction tempAction;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/CommonTipsPanel";
        layer = PanelLayer.Tips;
    }

    public override void OnShowing()
    {
        base.OnShowing();
        Transform trans = skin.transform;
        tipsText = trans.Find("TipsContentText").GetComponent<Text>();
        tipsText.text = args[0].ToString();
        if (args.Length >= 2)
        {
            // A second argument that is not a UnityAction makes this cast throw.
            tempAction = (UnityAction)args[1];
        }
        confirmBtn = trans.Find("ConfirmButton").GetComponent<Button>();
        confirmBtn.onClick.AddListener(OnConfirmBtnClick);
        Instance = this;
    }

    private void OnConfirmBtnClick()
    {
        // The panel closes first, and the stored callback runs afterwards.
        Close();
        if (tempAction != null)
        {
            tempAction();
        }
    }
    /// <summary>
    /// 协议切换关闭弹窗处理
    /// </summary>
    public void ClosePanel()
    {
        Close();
    }
    public override void OnClosed()
    {
        base.OnClosed();
        Instance = null;
    }

    void OnDestroy()
    {
        Tips.Instance = null;//被关掉Tips源也释放掉
    }
}
