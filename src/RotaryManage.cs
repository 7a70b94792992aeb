/*
 * Shows a web page in a UniWebView over this panel. Start opens a fixed address, OpenUrl builds
 * the view, and the load callback shows it only when loading succeeds. The back button and the
 * Android Escape key both close the panel, hide the view, unhook the callback and destroy the
 * view.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotaryManage : PanelBase
{

    public Button closeBtn;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/RotaryPanel";
        //皮肤打开后的层级
        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();
        Transform skinTrans = skin.transform;

        //查找节点
        closeBtn = skinTrans.Find("TOPImage/Back").GetComponent<Button>();
        closeBtn.onClick.AddListener(OnBackOnClick);
    }

    private void Start()
    {
        OpenUrl("https://mr.baidu.com/mkcf9tc?f=cp&u=1fc0398087dd0bb4");
    }

    private UniWebView _view;


    /// <summary>
    /// Open a url to view
    /// </summary>
    /// <param name="url">A valid URL which points to a web page</param>
    public void OpenUrl(string url)
    {
        // The cache of any earlier view is cleared before a new view replaces the reference; a
        // null url stops right after that.
        if (_view != null)
        {
            _view.CleanCache();
        }

        if (url == null)
        {
            return;
        }

        _view = UniWebViewHelper.CreateUniWebView(gameObject, url, 250, 0, 0, 0);

        _view.OnLoadComplete += View_OnLoadComplete;
        _view.Load();
    }

    private void View_OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        if (success)
        {
            webView.Show(false,UniWebViewTransitionEdge.None,0.4f);
        }
        else
        {
            Debug.LogError("Something wrong in webview loading: " + errorMessage);
        }
    }

    private void Update()
    {
        // On Android, Escape acts as the back button and is checked once per frame.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackOnClick();
        }
    }

    //返回按钮
    public void OnBackOnClick()
    {
        // The view is hidden and its callback removed before Destroy, so no later load event
        // reaches this panel.
        Close();
        _view.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
        _view.OnLoadComplete -= View_OnLoadComplete;
        Destroy(_view);
    }
    protected override void Close()
    {
        base.Close();
    }
}
