/*
 * Shows one of two agreement texts in a scroll view, chosen by Global.yinsixieyi: 0 shows the user
 * agreement, and any other value shows the privacy one, each with its own title. Start uses the
 * fields assigned in OnShowing, so those must be set before Start runs.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class PrivacyProtocol : PanelBase
{
    private Button backBtn;
    private Text title;
    private Transform yinsixieyi;
    private Transform yonghuxieyi;
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/PrivacyPanel";
        //皮肤打开后的层级
        layer = PanelLayer.Panel;
    }
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skinTrans = skin.transform;
        //查找节点
        backBtn = skinTrans.Find("TOPImage/Back").GetComponent<Button>();
        backBtn.onClick.AddListener(OnBackOnClick);

        title = skinTrans.Find("TOPImage/Title").GetComponent<Text>();

        yinsixieyi = skinTrans.Find("Scroll View/Viewport/Content/privacy").transform;
        yonghuxieyi = skinTrans.Find("Scroll View/Viewport/Content/User").transform;
    }

    private void Start()
    {
        // Both nodes are set explicitly, so exactly one agreement is visible whatever state the
        // prefab starts in.
        if(Global.yinsixieyi == 0)
        {
            yonghuxieyi.gameObject.SetActive(true);
            yinsixieyi.gameObject.SetActive(false);
            title.text = "用户协议";
        }
        else
        {
            yonghuxieyi.gameObject.SetActive(false);
            yinsixieyi.gameObject.SetActive(true);
            title.text = "隐私协议";
        }
    }

    //返回按钮
    public void OnBackOnClick()
    {
        Close();
    }
    protected override void Close()
    {
        base.Close();
    }
}
