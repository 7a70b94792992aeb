/*
 * Shows an info page for the currently selected animal in an embedded web view. Start builds a
 * text-file address from the animal ID of AnimCote's current dog and passes it to OpenUrl. OpenUrl
 * creates and loads the view, and View_OnLoadComplete reveals it once loading succeeds.
 * OnBackOnClick hides, unhooks and destroys the view before closing the panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SHJBeast : PanelBase
{
    public static SHJBeast instance;
    Button backBtn;
    Text Introduce;
    Text Title;
    string path;
    ArrayList m_aArray = null;
    UniWebView _view;
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/Hall/SHJBeastPanel";
        layer = PanelLayer.Panel;
    }
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skinTrans = skin.transform;
       
        backBtn = skinTrans.Find("TOPImage/Back").GetComponent<Button>();
        backBtn.onClick.AddListener(OnBackOnClick);
        Introduce = skinTrans.Find("InfomationPanel/Introduce").GetComponent<Text>();
        Title = skinTrans.Find("InfomationPanel/Title").GetComponent<Text>();

    }

    private void Start()
    {
        path = "https://files.example/Anims/TXT/" + PlayerData.Instance.GetAnimDataFromAnimId(AnimCote.instance.curentDogID).IDAnim + ".txt";
        OpenUrl(path);
    }
    public void getAnimTXT()
    {
        byte[] byteData;
        // Blocking download of the whole file at path, decoded as UTF-8 into the Introduce text;
        // path is set only once Start has run.
        byteData = new System.Net.WebClient().DownloadData(path);
        string lineTxt = System.Text.Encoding.UTF8.GetString(byteData);
        Introduce.text = lineTxt;
    }

    public void OnBackOnClick()
    {

        _view.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
        _view.OnLoadComplete -= View_OnLoadComplete;
        Object.Destroy(_view);
        Close();
    }

    public void OpenUrl(string url)
    {
        // A view left from an earlier call only has its cache cleared here; _view is then pointed
        // at the newly created view.
        if (_view != null)
        {
            _view.CleanCache();
        }
        if (url == null)
        {
            return;
        }

        _view = UniWebViewHelper.CreateUniWebView(this.gameObject, url, 185,0,0,0);
        _view.OnLoadComplete += View_OnLoadComplete;
        _view.Load();

    }
    void View_OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        if (success)
        {
            // The view is made visible only after a successful load; a failed load just logs, and
            // the view stays hidden.
            webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
        }
        else
        {
            Debug.LogError("Something wrong in webview loading: " + errorMessage);
        }
    }
}
