/*
 * Shows camera and location permission status and decides what the OK button does. Start stores
 * the static instance and calls UpdateStatus, which tints each toggle background green when
 * SDKManager reports status 3 for it and white otherwise. Update repeats that refresh every frame
 * while camera status is 3. OnOkBtnClick enters the next scene when both statuses are 3; otherwise
 * it requests any permission whose status is 0 and rechecks. Whether Home or SHLiveMainManager
 * enters the scene depends on how Global.BunldID compares to PlayerData's SbunldCode.
 */
using UnityEngine;
using UnityEngine.UI;

public class PermissionManager : PanelBase {
    /// <summary>
    /// 单例
    /// </summary>
    public static PermissionManager instance;
    //返回按钮
    Button CloseBtn;
    //权限提示
    Image cameraImage;
    Image locationImage;
    //确定按钮
    Button OkButton;
    //取消提示
    Transform CanelTipsTran;
    Button CancelBtn;


    // Use this for initialization
    public override void Init(params object[] args) {
        base.Init(args);
        skinPath = "Prefabs/PermissionPanel";
        layer = PanelLayer.Panel;
    }

    // Use this for initialization
    public override void OnShowing() {
        base.OnShowing();
        Transform skinTransform = skin.transform;
        CloseBtn = skinTransform.Find("CloseButton").GetComponent<Button>();
        CloseBtn.onClick.AddListener(OnCloseBtnClick);
        cameraImage = skinTransform.Find("Camera/Toggle/Background").GetComponent<Image>();
        locationImage = skinTransform.Find("Location/Toggle/Background").GetComponent<Image>();
        OkButton = skinTransform.Find("OKButton").GetComponent<Button>();
        OkButton.onClick.AddListener(OnOkBtnClick);
        CanelTipsTran = skinTransform.Find("CancelTips").transform;
        CancelBtn = CanelTipsTran.Find("Cancel").GetComponent<Button>();
        CancelBtn.onClick.AddListener(OnCloseBtnClick);
    }
    // Use this for initialization
    void Start() {
        // instance only points at this panel once its Start has run, not after Init or OnShowing.
        instance = this;
        Debug.Log("位置权限状态：" + SDKManager._instance.GetLocationStatus());
        UpdateStatus();
    }

    /// <summary>
    /// 刷新权限状态
    /// </summary>
    public void UpdateStatus() {
        if (SDKManager._instance.GetCameraStatus()==3) {
            cameraImage.color = new Color(0, 1, 0.295f, 1);
        }
        else {
            cameraImage.color = new Color(1, 1, 1, 1);
        }
        if (SDKManager._instance.GetLocationStatus() == 3) {
            locationImage.color = new Color(0, 1, 0.295f, 1);
        }
        else {
            locationImage.color = new Color(1, 1, 1, 1);
        }
        // Only camera status 3 changes the OK label; no branch here restores the earlier text.
        if (SDKManager._instance.GetCameraStatus()==3) {
            OkButton.transform.Find("Text").GetComponent<Text>().text = "进入山海世界";
        }       
    }
    /// <summary>
    /// 关闭页面
    /// </summary>
    public void OnCloseBtnClick() {
        Close();
    }
    public void Update() {
        if (SDKManager._instance.GetCameraStatus() == 3) {
            UpdateStatus();
        }

    }

    public void OnOkBtnClick() {
        // Both branches run the same checks and differ only in which manager's EnterTalveTroScene
        // is called; the ?. skips the call when that instance is null.
        if (Global.BunldID> PlayerData.Instance.SbunldCode) {
            if (SDKManager._instance.GetCameraStatus() == 3 && SDKManager._instance.GetLocationStatus() == 3) {
                Home.instance?.EnterTalveTroScene();
                return;
            }
            // A status of 0 triggers a request through SDKManager. The statuses are read again
            // afterwards, so the later checks see any value the request has already changed.
            if (SDKManager._instance.GetCameraStatus() == 0) {
                SDKManager._instance.OpenCamraStatus();
            }
            if (SDKManager._instance.GetLocationStatus() == 0) {
                SDKManager._instance.GetLocation();
            }
            // Location statuses 1 to 3 are all accepted here, so after the requests the scene
            // opens with camera status 3 even when location status is not 3.
            if (SDKManager._instance.GetLocationStatus() > 0 && SDKManager._instance.GetLocationStatus() <=3 &&
                SDKManager._instance.GetCameraStatus() == 3) {
                Home.instance?.EnterTalveTroScene();
            }
            // Camera statuses 1 and 2 show the cancel tips, whose Cancel button closes this panel.
            if (SDKManager._instance.GetCameraStatus() > 0 && SDKManager._instance.GetCameraStatus() < 3) {
                CanelTipsTran.gameObject.SetActive(true);
            }
        }
        else {
            if (SDKManager._instance.GetCameraStatus() == 3 && SDKManager._instance.GetLocationStatus() == 3) {
                SHLiveMainManager.instance?.EnterTalveTroScene();
                return;
            }
            if (SDKManager._instance.GetCameraStatus() == 0) {
                SDKManager._instance.OpenCamraStatus();
            }
            if (SDKManager._instance.GetLocationStatus() == 0) {
                SDKManager._instance.GetLocation();
            }
            if (SDKManager._instance.GetLocationStatus() > 0 && SDKManager._instance.GetLocationStatus() <=3 &&
                SDKManager._instance.GetCameraStatus() == 3) {
                SHLiveMainManager.instance?.EnterTalveTroScene();
            }
            if (SDKManager._instance.GetCameraStatus() > 0 && SDKManager._instance.GetCameraStatus() < 3) {
                CanelTipsTran.gameObject.SetActive(true);
            }
        }
    }
}
