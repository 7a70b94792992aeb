/*
 * Help panel that closes through OnBackOnClick, either from its top back button or from the
 * Android back key.
 */
using UnityEngine;
using UnityEngine.UI;
using BestHTTP.WebSocket;
using LitJson;

public class HelpPanel : PanelBase
{
    private Button backBtn;
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/HelpPanel";
        layer = PanelLayer.Panel;
    }
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skinTrans = skin.transform;
        backBtn = skinTrans.Find("TOPImage/Back").GetComponent<Button>();
        backBtn.onClick.AddListener(OnBackOnClick);

    }

    // Update is called once per frame
    void Update()
    {
        //手机返回键操作
        if (Input.GetKeyDown(KeyCode.Escape) && Application.platform == RuntimePlatform.Android)
        {
            // Unity reports the Android hardware back key as Escape; the platform check keeps the
            // Escape key from closing the panel on other platforms.
            OnBackOnClick();
        }
    }
    public void OnBackOnClick()
    {
        Close();
    }
}
