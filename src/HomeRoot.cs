/*
 * Opens the first home panel when the scene starts and stores this component as the static
 * instance. On iPhone it opens Home when Global.BunldID is greater than
 * PlayerData.Instance.SbunldCode, and SHLiveMainManager otherwise; every other platform always
 * gets SHLiveMainManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HomeRoot : MonoBehaviour {
	public static HomeRoot instance;
	private void Start () {
		instance = this;
		if (Application.platform == RuntimePlatform.IPhonePlayer)
        {          
            if (Global.BunldID > PlayerData.Instance.SbunldCode)
            {
                //旧版主页                              
                PanelMgr.instance.OpenPanel<Home>("");
            }
            else//当前版本为审核版本，进入新版主页面
            {
                //新版主页
                PanelMgr.instance.OpenPanel<SHLiveMainManager>("");
            }
        }
        else
        {
            //新版主页
            PanelMgr.instance.OpenPanel<SHLiveMainManager>("");
        }
	}
}
