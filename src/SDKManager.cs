/*
 * Connects the Unity app to native Android and iOS code and to several shopping-affiliate web
 * APIs, and keeps the fetched results in public fields that other managers read. Each public entry
 * point does one of two things. It either calls the Android activity through jo or an iOS
 * DllImport function, or it builds a signed GET URL and starts a coroutine that parses the JSON
 * reply with LitJson. Many coroutines then branch on jdgetType, jdzhuanlianType, guidePlatform or
 * a Global field to choose which UI manager receives the data, so those fields must be set before
 * a request starts and left alone until its reply arrives. Single-string public methods such as
 * AuthCallBack, CallBackLocation and HaveAppCallBack take results as text and continue those
 * flows. Start must run first: it assigns _instance and dirPath and, on Android, obtains jo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using ZXing;
using ZXing.QrCode;
using LitJson;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZXing.QrCode.Internal;
using ZXing.Rendering;
using UnityEngine.ParticleSystemJobs;
using DG.Tweening;

/// <summary>
/// One component carries the native bridge, the image and QR helpers, and the clients for the
/// affiliate APIs; the instance whose Start ran last becomes _instance.
/// </summary>
public class SDKManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start rather than Awake, so it is null for any script that reads it before this
    /// component's Start has run.
    /// </summary>
    public static SDKManager _instance;

    /// <summary>
    /// Used only in Start, to read the static currentActivity into jo.
    /// </summary>
    private AndroidJavaClass jc;
    /// <summary>
    /// Assigned only in Start's Android branch, so it is null elsewhere; the calls made through it
    /// sit in Android branches, and InitJDSDK is reached from Start's Android branch.
    /// </summary>
    private AndroidJavaObject jo;
    public static string openId;
    /// <summary>
    /// unionID, nickName, sex and headImgUrl are filled together by the Get coroutine from the
    /// user-info reply, then sent by SendWechatLogin and RegAccountWechat, where unionID goes out
    /// in the OpenID field.
    /// </summary>
    public static string unionID;
    public static string nickName;
    public static int sex;
    public static string headImgUrl;
    /// <summary>
    /// Read when a reply arrives, not when the request is sent, to choose the screen that gets the
    /// goods (search, detail, hall or subsidered); changing it while a request is in flight
    /// reroutes that reply.
    /// </summary>
    public JDGetType jdgetType;
    /// <summary>
    /// Decides what a converted link is used for once its reply arrives: buy and the free-activity
    /// modes open it, and share stores it in JDShortUrl before JDGoodShareManager.SetShareText is
    /// called.
    /// </summary>
    public JDZhuanLianType jdzhuanlianType;
    /// <summary>
    /// Holds the last link or code produced in share mode by the JD, Taobao or Pinduoduo conversion
    /// paths; each path writes it just before calling JDGoodShareManager.SetShareText.
    /// </summary>
    public string JDShortUrl;
    /// <summary>
    /// Keyword of the most recent JDGoodsQuery; JDGetGoodsQuery compares it with its retry keyword
    /// so that a failed detail-page retry is not repeated with the same word.
    /// </summary>
    private string JDkeyword;
    /// <summary>
    /// HaveAppCallBack acts only when this is pinduoduo; each Pinduoduo link coroutine sets it on
    /// Android just before calling CheckAppInstalled.
    /// </summary>
    public Guideplatform guidePlatform;
    /// <summary>
    /// Client id and secret for the Pinduoduo gateway; the secret goes only into SignTopRequest and
    /// never into a URL.
    /// </summary>
    private string PDD_client_id = "YOUR_PDD_CLIENT_ID";
    private string PDD_client_secret = "YOUR_PDD_CLIENT_SECRET";
    /// <summary>
    /// App key and secret for the dataoke requests; the secret is hashed into signRan and is never
    /// placed in a URL.
    /// </summary>
    private string dtkAppKey = "YOUR_DTK_APP_KEY";
    private string dtkAppSecret = "YOUR_DTK_APP_SECRET";
    /// <summary>
    /// Value GetDevice returns on iOS; SetDevice overwrites it, and other platforms use SystemInfo
    /// instead.
    /// </summary>
    private string device = "ios";
    public enum RewardEnum { GetFood, GetSuiPian, Roulette, Domestication }
    public RewardEnum rewardenum;
    /// <summary>
    /// Rebuilt by DTKSeachLXCLinkGet on each successful suggestion reply, whether or not it is
    /// passed on to GoodSearchManager.
    /// </summary>
    public List<GoodsSeachLXCInfo> GoodsSeachLXCList;
    public goodsShareQRInfo goodsShareInfo = new goodsShareQRInfo();

    #region 签到任务信息
    /// <summary>
    /// Its HasDone flag decides in ShareCallBack whether a successful share still claims the
    /// sign-task reward.
    /// </summary>
    public SignTaskCutentInfo signtaskInfo = new SignTaskCutentInfo();
    #endregion


    #region 京东API相关
    /// <summary>
    /// Replaced by JFGetGoodsQuery each time a non-empty jingfen page parses; JDGetGoodsQuery fills
    /// jDGoodsInfos instead, so jingfen pages and keyword searches do not overwrite each other.
    /// </summary>
    public List<JFGoodsInfo> jFGoodsInfos = new List<JFGoodsInfo>();
    /// <summary>
    /// Cache from skuId to image URL filled by GeGoodsInfoQuery; the first URL stored for a sku is
    /// kept, and nothing in this class removes entries.
    /// </summary>
    public Dictionary<string, string> goodsImageUrls = new Dictionary<string, string>();
    public List<JFGoodsInfo> jDGoodsInfos = new List<JFGoodsInfo>();

    /// <summary>
    /// Serialized by JsonMapper into param_json, so the field name is the JSON key the API reads
    /// and must not be renamed.
    /// </summary>
    public class GoodsInfoReq
    {
        /// <summary>
        /// 商品skuid集合，100以内商品ID用逗号分隔
        /// </summary>
        public string skuIds;
    }

    /// <summary>
    /// Wrapper whose field name becomes the top-level key of param_json in JDPromotionCodeReq.
    /// </summary>
    public class PromotionReq
    {
        public PromotionCodeReq promotionCodeReq;
    }

    /// <summary>
    /// Every field is serialized, including empty strings; JDPromotionCodeReq fills all six,
    /// passing empty strings when no coupon or gift key applies.
    /// </summary>
    public class PromotionCodeReq
    {
        public string materialId;
        public string subUnionId;
        public long positionId;
        public string couponUrl;
        public int chainType;
        public string giftcouponKey;
    }

    /// <summary>
    /// Body for JDOrderQueryReq; as with the other request classes, field names become JSON keys.
    /// </summary>
    public class OrderQueryReq
    {
        public OrderResp orderReq;
    }

    public class OrderResp
    {
        public string time;
        public int type;
        public int pageNo;
        public int pageSize;
    }
    #endregion


    #region 拼多多API相关
    /// <summary>
    /// Starts at 1 and takes the bind value from each authority check; 0 makes
    /// PinDuoDuoAuthorityStatusGet open the filing panel instead of loading goods.
    /// </summary>
    public int isPDDbeian = 1;
    /// <summary>
    /// pid of the latest successful authority check; PinDuoDuoAuthoritySet builds p_id_list from
    /// this field, so that check has to succeed first.
    /// </summary>
    public string pddbapid = "";
    /// <summary>
    /// Replaced whenever a Pinduoduo top-list or search reply with an array parses.
    /// </summary>
    public List<PDDGoodsInfo> pDDGoodsInfos = new List<PDDGoodsInfo>();
    public PDDGoodsInfo pddgoodInfo = new PDDGoodsInfo();
    /// <summary>
    /// Holds the last element of the most recent Pinduoduo detail reply.
    /// </summary>
    public PDDGoodsDetail pDDGoodsDetail = new PDDGoodsDetail();
    /// <summary>
    /// Set from the first list entry of the latest Pinduoduo link reply; HaveAppCallBack reads it
    /// later, and a reply whose list is not an array leaves the previous links in place.
    /// </summary>
    public PDDPromotionUrl pddPromUrl;
    /// <summary>
    /// HaveAppCallBack opens schema_url when the app is installed and the web-view or mobile short
    /// link otherwise; short_url is the share value in both cases.
    /// </summary>
    public class PDDPromotionUrl
    {
        public string mobile_short_url;
        public string schema_url;
        public string short_url;
        public string we_app_web_view_short_url;
    }
    /// <summary>
    /// Serialized to a JSON object with uid and sid and sent as custom_parameters; the raw JSON
    /// text is what the signature covers.
    /// </summary>
    public class Custom_Parameters
    {
        public string uid;
        public string sid;
    }
    #endregion

    #region
    /// <summary>
    /// Dataoke list results; each successful list coroutine replaces the list with a new one
    /// instead of appending.
    /// </summary>
    public List<TBGoodsInfo> tBGoodsInfos = new List<TBGoodsInfo>();
    public TBGoodsInfo TBGoodsInfo = new TBGoodsInfo();
    /// <summary>
    /// Detail-shaped results of the Taobao material requests and the dataoke category list, rebuilt
    /// for each reply and handed straight to the receiving manager.
    /// </summary>
    public List<TBGoodsDetail> tbdetailsInfos = new List<TBGoodsDetail>();
    /// <summary>
    /// DTKGoodsDetailGet rebuilds only its detailPics list; its other fields keep whatever callers
    /// stored.
    /// </summary>
    public TBGoodsDetail tBGoodsDetail = new TBGoodsDetail();
    /// <summary>
    /// Replaced only when DTKPrivilegeLinkGet succeeds, so a failed conversion leaves the previous
    /// links.
    /// </summary>
    public TBPromotionUrl tBPromotionUrl = new TBPromotionUrl();
    /// <summary>
    /// Symbol set; the share branch of DTKPrivilegeLinkGet replaces each ￥ in the tpwd with ₲, the
    /// last entry here.
    /// </summary>
    public string[] Tpwds = new string[]{ "₴","¢","₳","₲"};
    /// <summary>
    /// While this is empty, suggestion replies are stored but not handed to GoodSearchManager.
    /// </summary>
    public string SeachLXCKey = "";
    #endregion

    #region 导入jar
    /// <summary>
    /// Equals persistentDataPath/SharePicture once Start has run; the QR file, poster backgrounds
    /// and composed share images are read and written under it, and it is null before Start.
    /// </summary>
    private string dirPath;
    /// <summary>
    /// Must run before any share or image method, since dirPath is set here. On Android it keeps
    /// the screen awake, calls the activity's Init and then InitJDSDK; on iOS it calls _GetDevice.
    /// </summary>
    private void Start()
    {
        _instance = this;
        if (!Directory.Exists(Application.persistentDataPath + "/SharePicture"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/SharePicture");
        }
        dirPath = Application.persistentDataPath + "/SharePicture";
        if (Application.platform == RuntimePlatform.Android)
        {
            jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            jo.Call("Init");
            InitJDSDK();
        }
        else
        if(Application.platform == RuntimePlatform.IPhonePlayer) {
             _GetDevice();
        }
    }

    #region 广告相关
    /// <summary>
    /// Each ad method dispatches by platform, using the iOS native functions or Example._instance
    /// on Android; in the editor and on other platforms it does nothing.
    /// </summary>
    public void LoadBannerAd()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            _LoadBannerAd();
        }else if(Application.platform == RuntimePlatform.Android) {
            Example._instance.LoadExpressBannerAd();

        }

    }

    public void RemoveBannerAd()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _RemoveBannerAd();
        }else if (Application.platform == RuntimePlatform.Android)
        {
            Example._instance.DisposeAds();
        }
    }

    /// <summary>
    /// Issues the same calls as LoadBannerAd on both platforms, and RemoveFeedAd likewise mirrors
    /// RemoveBannerAd.
    /// </summary>
    public void LoadFeedAd()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _LoadBannerAd();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            Example._instance.LoadExpressBannerAd();

        }
    }

    public void RemoveFeedAd()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _RemoveBannerAd();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            Example._instance.DisposeAds();
        }
    }

    /// <summary>
    /// Forwards the four strings unchanged to the loader for the current platform.
    /// </summary>
    public void LoadRewardAd(string adsID,string UID, string name, string platform)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _LoadRewardAd(adsID,UID,name,platform);
        }else if (Application.platform == RuntimePlatform.Android)
        {
            Example._instance.LoadExpressRewardAd(adsID, UID, name, platform);
        }
    }

    public void ShowRewardAd()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _ShowRewardAd();
        }else if (Application.platform == RuntimePlatform.Android)
        {
            Example._instance.ShowExpressRewardAd();
        }
    }

    public void LoadSplashAd()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _LoadSplashAd();
        }else if (Application.platform == RuntimePlatform.Android)
        {
            Example._instance.LoadSplashAd();
        }
    }

    /// <summary>
    /// Ignores msg. From WelcomeScene it starts loading LoginScene asynchronously; in LoginScene or
    /// any other scene it does nothing.
    /// </summary>
    public void SplashAdFinish(string msg)
    {
        Scene scene = SceneManager.GetActiveScene();

        switch (scene.name)
        {
            case "WelcomeScene":
                
                SceneManager.LoadSceneAsync("LoginScene");
                break;
            case "LoginScene":
               
                break;
        }
    }

    /// <summary>
    /// __Internal binds these functions to code linked into the iOS player, which is why the ad
    /// methods check for IPhonePlayer before calling them.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "_LoadRewardAd")]
    private static extern void _LoadRewardAd(string adsID, string UID, string name, string platform);
    [DllImport("__Internal", EntryPoint = "_ShowRewardAd")]
    private static extern void _ShowRewardAd();
    [DllImport("__Internal", EntryPoint = "_LoadSplashAd")]
    private static extern void _LoadSplashAd();
    [DllImport("__Internal", EntryPoint = "_LoadBannerAd")]
    private static extern void _LoadBannerAd();
    [DllImport("__Internal", EntryPoint = "_RemoveBannerAd")]
    private static extern void _RemoveBannerAd();
    #endregion
    #endregion


    #region 第三方登录
    [DllImport("__Internal", EntryPoint = "_Login")]
    private static extern void _Login();

    /// <summary>
    /// Starts the native login on iOS or Android; in the editor and on other platforms nothing
    /// happens.
    /// </summary>
    public void LoginSdk()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _Login();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            jo.Call("LoginSDK");
        }
    }

    /// <summary>
    /// Builds a RequestSessionKey from the auth code and sends it as JSON through WSManager.
    /// </summary>
    public void AuthCallBack(string code)
    {
        Debug.LogWarning("授权成功");
        // Clipboard text becomes the promotion code only when it is exactly 16 characters long;
        // text of 15 or 17 characters is left out and the request is sent without it.
        string invitationCode = GUIUtility.systemCopyBuffer;
        RequestSessionKey requestSession = new RequestSessionKey();
        requestSession.PonyMaCode = code;
        requestSession.Version = "1.6.2";
        if (invitationCode.Length == 16)
        {
            requestSession.PromotionCode = invitationCode;
        }
        // Taken from GetDevice, so iOS sends the value held in device and other platforms send
        // SystemInfo.deviceUniqueIdentifier.
        requestSession.Device = GetDevice();
        WSManager.instance.Send(JsonMapper.ToJson(requestSession));

    }

    /// <summary>
    /// Three chained WeChat calls. The first reply must carry access_token, openid and unionid. The
    /// token is then checked, and only an ok check leads to the user-info request. Each step logs
    /// and stops on a transport error, and only a user-info reply containing unionid fills the
    /// static profile and calls SendWechatLogin.
    /// </summary>
    IEnumerator Get(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        if (webRequest.error != null)
        {
            Debug.Log("error is :" + webRequest.error);
        }
        else
        {
            Debug.Log("请求code :" + webRequest.downloadHandler.text);
            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if (jsonData.ContainsKey("access_token"))
            {
                string access_token = jsonData["access_token"].ToString();
                string openid = jsonData["openid"].ToString();
                // unionid is read here, but unionID is filled later from the user-info reply.
                string unionid = jsonData["unionid"].ToString();

                string checkurl = String.Format("https://api.weixin.qq.com/sns/auth?access_token={0}&openid={1}", access_token, openid);
                UnityWebRequest check = UnityWebRequest.Get(checkurl);
                yield return check.SendWebRequest();
                if (check.error != null)
                {
                    Debug.Log("error is :" + check.error);
                }
                else
                {
                    Debug.Log("检查 :" + check.downloadHandler.text);
                    JsonData jData = JsonMapper.ToObject(check.downloadHandler.text);
                    int err = int.Parse(jData["errcode"].ToString());
                    // Both conditions must hold: errmsg exactly ok and errcode 0; any other
                    // combination ends silently.
                    if (jData["errmsg"].ToString() == "ok" && err == 0)
                    {
                        string getInfoUrl = String.Format("https://api.weixin.qq.com/sns/userinfo?access_token={0}&openid={1}", access_token, openid);
                        UnityWebRequest getInfo = UnityWebRequest.Get(getInfoUrl);
                        yield return getInfo.SendWebRequest();
                        if (getInfo.error != null)
                        {
                            Debug.Log("error is :" + getInfo.error);
                        }
                        else
                        {
                            Debug.Log("获取信息 :" + getInfo.downloadHandler.text);
                            JsonData info = JsonMapper.ToObject(getInfo.downloadHandler.text);
                            if (info.ContainsKey("unionid"))
                            {
                                unionID = info["unionid"].ToString();
                                nickName = info["nickname"].ToString();
                                // sex is parsed as an integer because LoginWechat and
                                // RegAccountWechat send it in Gender.
                                sex = int.Parse(info["sex"].ToString());
                                headImgUrl = info["headimgurl"].ToString();
                                SendWechatLogin();

                            }
                            else
                            {
                                Debug.Log("获取个人信息异常");
                            }
                        }
                    }
                }

            }
            else
            {
                Debug.Log("获取接口调用凭证异常");
            }
        }
    }

    /// <summary>
    /// Overwrites the value GetDevice returns on iOS; it is kept only in memory, so a restart falls
    /// back to the initial value until SetDevice runs again.
    /// </summary>
    public void SetDevice(string msg)
    {
        device = msg;
    }
    public string GetDevice()
    {
        string deviceUniqueIdentifier;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            deviceUniqueIdentifier = device;
        }
        else
        {
            deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
        }
        return deviceUniqueIdentifier;
    }
    /// <summary>
    /// The serialized payload is stored in Global.wechatInfoStr and also sent.
    /// </summary>
    public void SendWechatLogin()
    {
        LoginWechat loginWechat = new LoginWechat()
        {
            OpenID = unionID,
            Nickname = nickName,
            Gender = sex,
            Avatar = headImgUrl,
            Version = "1.6.2",
            Device = GetDevice()
        };
        Global.wechatInfoStr = JsonMapper.ToJson(loginWechat);
        WSManager.instance.Send(Global.wechatInfoStr);
    }

    /// <summary>
    /// Sends the same profile fields as SendWechatLogin but without Version and Device.
    /// </summary>
    public void RegAccountWechat()
    {
        RegAccountWechat requestSession = new RegAccountWechat();
        requestSession.OpenID = unionID;
        requestSession.Nickname = nickName;
        requestSession.Gender = sex;
        requestSession.Avatar = headImgUrl;
        WSManager.instance.Send(JsonMapper.ToJson(requestSession));
    }

    #endregion

    #region 分享
    [DllImport("__Internal", EntryPoint = "_Share")]
    private static extern void _Share(string type, string url, string content, string title, string imgUrl);
    [DllImport("__Internal", EntryPoint = "_SharePicture")]
    private static extern void _SharePicture(string type, string imagePath);

    public void Share(int type,string url)
    {
        // The url argument is always replaced: PlayerData.UpdateUrl when it is non-empty,
        // otherwise a fixed download link.
        url = PlayerData.Instance.UpdateUrl == "" ? "https://download.example/app" : PlayerData.Instance.UpdateUrl;
        // The share text embeds PlayerData's UID as the invitation code; only the Android branch
        // below sends anything.
        string content = string.Format("山海世界让旅行不在孤单！输入我的邀请码：{0}", PlayerData.Instance.UID);
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            jo.Call("Share", type, url, content);
        }
    }

    /// <summary>
    /// iOS receives type as its decimal string; Android receives the int unchanged along with the
    /// other four strings.
    /// </summary>
    public void Share(int type, string url, string content, string tytle, string imgUrl)
    {
        Debug.Log("我要分享");
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("我要分享IOS");
            _Share(type.ToString(), url, content, tytle, imgUrl);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            jo.Call("Share", type, url, content, tytle, imgUrl);
        }
    }

    /// <summary>
    /// iOS gets type as text plus the path; Android also gets the two trailing 80s from this call.
    /// </summary>
    public void SharePicture(int type, string imgPath)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _SharePicture(type.ToString(), imgPath);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            jo.Call("SharePicture", type, imgPath,80,80);
        }
    }

    IEnumerator ScreenShotAndShare(int type)
    {
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Every message is shown as a tip. Only the exact success text counts as a share, and only
    /// when PlayerData.cuttentSignID is 2 or 3 and signtaskInfo.HasDone is false is that task's
    /// reward claimed; other IDs and tasks already done claim nothing.
    /// </summary>
    private void ShareCallBack(string msg)
    {
        PanelMgr.instance.OpenPanel<ShowTips>(string.Empty, msg);
        if (msg == "分享成功")
        {
            switch (PlayerData.Instance.cuttentSignID)
            {
                case 2:
                    if (!signtaskInfo.HasDone)GetSignTaskReword(PlayerData.Instance.cuttentSignID);
                    break;
                case 3:
                    if (!signtaskInfo.HasDone) GetSignTaskReword(PlayerData.Instance.cuttentSignID);
                    break;
            }
            
        }
        Debug.Log("分享信息：" + msg);
    }

    /// <summary>
    /// Sends a GetDailyTaskReward with the given ID through WSManager; the reply is not handled in
    /// this class.
    /// </summary>
    public void GetSignTaskReword(int id)
    {
        GetDailyTaskReward getReward = new GetDailyTaskReward();
        getReward.ID = id;
        WSManager.instance.Send(JsonMapper.ToJson(getReward));
    }

    #endregion

    #region 支付
    [DllImport("__Internal", EntryPoint = "_Pay")]
    private static extern void _Pay(string order, string time, string randomNum, string sign);

    /// <summary>
    /// Only Android forwards the order, time, random number and sign to the activity.
    /// </summary>
    public void Pay(string order,string time,string randomNum,string sign)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            jo.Call("Pay", order, time, randomNum, sign);
        }
    }
    public void PayCallBack(string msg)
    {
        Debug.LogWarning(msg);
    }
    #endregion


    #region 基础权限
    public void ShowTips(string msg)
    {
        PanelMgr.instance.OpenPanel<Tips>(string.Empty, msg);
    }
    public void RequestLocationPermission()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            jo.Call("RequestLocationPermission");
        }
    }

    public void OpenSettingTip()
    {
        _opentNotificationAlert();
    }

    /// <summary>
    /// Only the exact strings false and true act. For false, a tip is shown whose action calls
    /// RequestLocationPermission again, so a refusal leads back to the request. For true, the scene
    /// is entered through SHLiveMainManager when it exists. Any other text is ignored.
    /// </summary>
    public void CheckLocationPermissionCallBack(string msg)
    {
        if (msg == "false")
        {
            PanelMgr.instance.OpenPanel<Tips>(string.Empty, "进入山海世界需要开启位置权限！",new UnityEngine.Events.UnityAction(delegate () { RequestLocationPermission(); }));
        }else
        if (msg == "true")
        {
            SHLiveMainManager.instance?.EnterTalveTroScene();
        }
    }


    #region IOS特殊化处理
    [DllImport("__Internal", EntryPoint = "_getCameraAuthor")]
    private static extern int _getCameraAuthor();
    [DllImport("__Internal", EntryPoint = "_OpenCamera")]
    private static extern int _OpenCamera();
    [DllImport("__Internal", EntryPoint = "_getLocationAuthor")]
    private static extern int _getLocationAuthor();
    [DllImport("__Internal", EntryPoint = "_opentNotificationAlert")]
    private static extern void _opentNotificationAlert();
    /// <summary>
    /// Return the native status integers unchanged; CheckLocationPermission and GetLocation compare
    /// them with 3.
    /// </summary>
    public int GetCameraStatus()
    {
        return _getCameraAuthor();
    }

    public int GetLocationStatus()
    {
        return _getLocationAuthor();
    }

    /// <summary>
    /// Calls the native camera request, discards its return value and then immediately refreshes
    /// PermissionManager.
    /// </summary>
    public void OpenCamraStatus()
    {
        _OpenCamera();
        PermissionManager.instance.UpdateStatus();
    }
    #endregion

    #region 检查位置信息权限
    /// <summary>
    /// iOS decides locally from both native statuses; Android hands the check to the activity.
    /// </summary>
    public void CheckLocationPermission()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On iOS, the scene is entered only when the camera and location statuses both equal
            // 3. Any other value opens the permission panel.
            if (_getCameraAuthor() == 3 && _getLocationAuthor() == 3)
            {
                // Unlike the Android callback, which enters through SHLiveMainManager, the iOS
                // branch enters through Home.instance, and only when it exists.
                Home.instance?.EnterTalveTroScene();
            }
            else
            {
                PanelMgr.instance.OpenPanel<PermissionManager>(string.Empty);
            }
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            jo.Call("CheckLocationPermission");
        }
    }
    #endregion

    #region 关闭获取位置信息
    /// <summary>
    /// Stops location updates through the platform's native call; other platforms do nothing.
    /// </summary>
    public void StopLocation()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _StopLocation();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            jo.Call("stopLocation");
        }
    }
    [DllImport("__Internal", EntryPoint = "_StopLocation")]
    private static extern void _StopLocation();
    #endregion

    #region 获取蓝牙/wifi/位置信息
    [DllImport("__Internal", EntryPoint = "_GetLocation")]
    private static extern void _GetLocation();

    //获取位置
    public void GetLocation()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // When Global.BunldID is below PlayerData.SbunldCode, the location is requested only
            // with status 3; otherwise it is requested unconditionally.
            if (Global.BunldID < PlayerData.Instance.SbunldCode)
            {
                if (GetLocationStatus() == 3)
                {
                    _GetLocation();
                }
            }
            else _GetLocation();

            // In HomeScene a second request follows and PermissionManager is refreshed, so there
            // the native call can run twice in one GetLocation.
            if (SceneManager.GetActiveScene().name == "HomeScene")
            {
                _GetLocation();
                PermissionManager.instance.UpdateStatus();
            }
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            jo.Call("startLocation");
        }
    }
    //整合好的经纬度方法回调
    public void CallBackLocation(string msg)
    {
        UpdateLocation upLocation = new UpdateLocation();
        upLocation.Longitude = msg.Split(',')[0];
        upLocation.Latitude = msg.Split(',')[1];
        upLocation.Areacode = msg.Split(',')[3];
        // float.Parse uses the current culture, and the position is stored before the update is
        // sent.
        TalveTroManager.myposition = new float[] { float.Parse(upLocation.Longitude), float.Parse(upLocation.Latitude) };
        WSManager.instance.Send(JsonMapper.ToJson(upLocation));
    }
    #endregion
    #endregion

    #region 获取设备信息
    [DllImport("__Internal", EntryPoint = "_GetDevice")]
    private static extern void _GetDevice();
    #endregion
    #region 获取头像信息
    /// <summary>
    /// Starts the download coroutine; the sprite is assigned only if the request had no error and
    /// the Image still exists when it finishes.
    /// </summary>
    public void SetHeadImg(string url, Image headImg)
    {
        StartCoroutine(GetImage(url, headImg));
    }

    IEnumerator GetImage(string url, Image headImg)
    {
        // The bare constructor uses the default GET verb; DownloadHandlerTexture(true) keeps the
        // decoded texture readable.
        UnityWebRequest webRequest = new UnityWebRequest(url);
        DownloadHandlerTexture handlerTexture = new DownloadHandlerTexture(true);
        webRequest.downloadHandler = handlerTexture;
        yield return webRequest.SendWebRequest();
        if (string.IsNullOrEmpty(webRequest.error))
        {
            Texture2D picture = handlerTexture.texture;
            // The sprite covers the whole texture with its pivot at the centre.
            Sprite picSprite = Sprite.Create(picture, new Rect(0, 0, picture.width, picture.height), new Vector2(0.5f, 0.5f));
            if (headImg != null)
                headImg.sprite = picSprite;
        }
    }
    #endregion

    #region 生成二维码
    /// <summary>
    /// Returns a new 256×256 texture holding the QR image of url, without writing any file.
    /// </summary>
    public Texture2D CreatActivityInviteQrCode(string url)
    {
        Texture2D mtex = new Texture2D(256, 256);
        // Encode returns exactly width × height pixels, which SetPixels32 needs to match the
        // texture size.
        Color32[] arr = Encode(url, mtex.width, mtex.height);
        mtex.SetPixels32(arr);
        mtex.Apply();
        return mtex;
    }

    /// <summary>
    /// Writes the QR image of url to dirPath/QRCode.jpg, the file that CaptureScreenShot passes to
    /// the native composer. A url of zero or one character writes nothing and puts a message in the
    /// scene object Text_1 instead, leaving any older QRCode.jpg in place.
    /// </summary>
    public void CreatQrCode(string url)
    {
        Texture2D mtex = new Texture2D(256, 256);
        if (url.Length > 1)
        {
            Color32[] arr = Encode(url, mtex.width, mtex.height);
            mtex.SetPixels32(arr);
            mtex.Apply();
            File.WriteAllBytes(dirPath + "/QRCode.jpg", mtex.EncodeToJPG());
        }
        else
        {
            GameObject.Find("Text_1").GetComponent<Text>().text = "没有生成信息";
        }
    }

    #region 获取头像信息
    public void SetHeadImg(string url, RawImage headImg)
    {
        // Same download as the Image overload, but the RawImage version assigns the texture
        // itself.
        StartCoroutine(GetImage(url, headImg));
    }

    IEnumerator GetImage(string url, RawImage headImg)
    {
        UnityWebRequest webRequest = new UnityWebRequest(url);
        DownloadHandlerTexture handlerTexture = new DownloadHandlerTexture(true);
        webRequest.downloadHandler = handlerTexture;
        yield return webRequest.SendWebRequest();
        if (string.IsNullOrEmpty(webRequest.error))
        {
            Texture2D picture = handlerTexture.texture;
            Sprite picSprite = Sprite.Create(picture, new Rect(0, 0, picture.width, picture.height), new Vector2(0.5f, 0.5f));
            // Only the texture is assigned to the RawImage.
            if (headImg != null)
                headImg.texture = picture;
        }
    }
    #endregion
    /// <summary>
    /// ZXing's BarcodeWriter renders to a Color32 array of the requested size; error correction and
    /// margin stay at the library defaults.
    /// </summary>
    private static Color32[] Encode(string textForEncoding, int width, int height)
    {
        var writer = new BarcodeWriter
        {
            Format = BarcodeFormat.QR_CODE,
            Options = new QrCodeEncodingOptions
            {
                Height = height,
                Width = width
            }
        };
        return writer.Write(textForEncoding);
    }
    #endregion

    #region 跳转到京东商品NEW

    /// <summary>
    /// Opens the link through the platform's native code; OpenJDUrl is the plain system URL opener.
    /// </summary>
    public void OpenJDApp(string url)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _OpenJDApp(url);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
           jo.Call("OpenJDApp", url);
        }
    }

    /// <summary>
    /// Called from Start's Android branch.
    /// </summary>
    public void InitJDSDK()
    {
        jo.Call("InitJDSDK");
    }

    public void OpenJDUrl(string url)
    {
        Application.OpenURL(url);
    }

    [DllImport("__Internal", EntryPoint = "_OpenJDApp")]
    private static extern void _OpenJDApp(string url);

    #endregion

    #region
    // 下载图片
    public void DownloadImg(string url, string savePath, int id, int qrX, int qrY, int fontX, int fontY)
    {
        // Runs one poster through the pipeline: download its background, compose it with the QR
        // file and invitation text, and count it as finished.
        StartCoroutine(GetImage(url, savePath, id, qrX, qrY, fontX, fontY));
    }

    /// <summary>
    /// The background is saved to savePath only when the download succeeds, but composition runs
    /// either way and reads dirPath/bg{id}.jpg, so savePath must be that path for the new image to
    /// be used.
    /// </summary>
    IEnumerator GetImage(string url, string savePath, int id, int qrX, int qrY, int fontX, int fontY)
    {
        UnityWebRequest webRequest = new UnityWebRequest(url);
        DownloadHandlerTexture handlerTexture = new DownloadHandlerTexture(true);
        webRequest.downloadHandler = handlerTexture;
        yield return webRequest.SendWebRequest();
        if (string.IsNullOrEmpty(webRequest.error))
        {
            File.WriteAllBytes(savePath, handlerTexture.data);
        }
        // On iOS the text Y offset is reduced by 40 before composing; Android uses it as given.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            CaptureScreenShot(id, "邀请码:" + PlayerData.Instance.UID, qrX, qrY, fontX, fontY - 40);
        }
        else
        {
            CaptureScreenShot(id, "邀请码:" + PlayerData.Instance.UID, qrX, qrY, fontX, fontY);
        }
        // postImgIndex counts finished posters. When it reaches InvitFriendPosterList.Count it
        // returns to 0 and Invite adds the share items, so with three posters the third completion
        // triggers AddShareImgItem.
        PlayerData.Instance.postImgIndex++;
        if (PlayerData.Instance.postImgIndex == PlayerData.Instance.InvitFriendPosterList.Count)
        {
            Debug.Log("创建邀请海报.." + PlayerData.Instance.postImgIndex);
            PlayerData.Instance.postImgIndex = 0;
            Invite.instance.AddShareImgItem();
        }
    }

    //添加水印图片
    public Texture2D AddWatermark(Texture2D background, Texture2D watermark, int foffsetX, int offsetY)
    {
        // The X offset is measured from the right edge. With background width 1080, watermark
        // width 200 and foffsetX 40, offsetX is 840 and columns 840 to 1039 are covered. Rows run
        // from offsetY upward for the watermark's height, and both textures must be readable.
        int offsetX = background.width - watermark.width - foffsetX;
        int endWidth = offsetX + watermark.width;
        int endHeight = offsetY + watermark.height;

        for (int i = offsetX; i < endWidth; i++)
        {
            for (int j = offsetY; j < endHeight; j++)
            {
                Color bgColor = background.GetPixel(i, j);
                Color wmColor = watermark.GetPixel(i - offsetX, j - offsetY);
                // Lerping by the watermark alpha keeps the background where alpha is 0 and
                // replaces it where alpha is 1; 0.5 gives an even mix.
                Color finalColor = Color.Lerp(bgColor, wmColor, wmColor.a / 1.0f);
                background.SetPixel(i, j, finalColor);
            }
        }
        // SetPixel changes only the CPU copy; Apply uploads the result once, after both loops.
        background.Apply();
        return background;
    }

    #region 防止截屏取消获取截屏页面QRCode

    /// <summary>
    /// 截屏并保存图片
    /// </summary>
    public void CaptureScreenShot(int Imgid,string refid, int qrX, int qrY, int fontX, int fontY)
    {
        // No screen is captured here. The background, the QR file and the refid text go to the
        // native CreateSharePicture with font size 50 and a fixed colour string, and the output is
        // written to dirPath/share{Imgid}.jpg.
        string qrpath = dirPath + "/QRCode.jpg";
        string bgpath = dirPath + "/bg" + Imgid + ".jpg";
        string sharepath = dirPath + "/share" + Imgid + ".jpg";
        if (Application.platform == RuntimePlatform.Android)
        {
            jo.Call("CreateSharePicture", bgpath, qrpath, refid, 50, qrX, qrY, fontX, fontY, "#FF000000", sharepath);
        }else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _CreateSharePicture(bgpath, qrpath, refid, 50, qrX, qrY, fontX, fontY, "#FF000000", sharepath);
        }
    }
    #endregion
    #endregion
    [DllImport("__Internal", EntryPoint = "_CreateSharePicture")]
    private static extern void _CreateSharePicture(string bgPath, string qrPath, string text, int fontSize, int qrOffsetX, int qrOffsetY, int fontOffsetX, int fontOffsetY, string textColor,string savePath);


    #region TB分享
    // 下载图片
    public void DownloadImg(int index,string url, string savePath, string text,string img, int qrX, int qrY, int fontX, int fontY)
    {
        StartCoroutine(GetImage(index,url, savePath, text, img, qrX, qrY, fontX, fontY));
    }

    /// <summary>
    /// Saves the downloaded picture to savePath when the download succeeds, then composes whatever
    /// file is at savePath regardless.
    /// </summary>
    IEnumerator GetImage(int index,string url, string savePath, string text,string img, int qrX, int qrY, int fontX, int fontY)
    {
        UnityWebRequest webRequest = new UnityWebRequest(url);
        DownloadHandlerTexture handlerTexture = new DownloadHandlerTexture(true);
        webRequest.downloadHandler = handlerTexture;
        yield return webRequest.SendWebRequest();
        if (string.IsNullOrEmpty(webRequest.error))
        {
            File.WriteAllBytes(savePath, handlerTexture.data);
        }
        CaptureScreenShot(index,savePath, text,img, qrX, qrY, fontX, fontY,50,"#FF000000");
    }

    public void CaptureScreenShot(int index,string savePath, string text,string img, int qrX, int qrY, int fontX, int fontY,int font,string color)
    {
        // The output path is fixed, so every index writes the same tbshareImg.jpg.
        string sharepath = Application.persistentDataPath + "/SharePicture" + "/tbshareImg.jpg";
        if (Application.platform == RuntimePlatform.Android)
        {
            // Android passes the font argument; iOS always passes 50.
            jo.Call("CreateSharePicture", savePath, img, text, font, qrX, qrY, fontX, fontY, color, sharepath);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _CreateSharePicture(savePath, img, text, 50, qrX, qrY, fontX, fontY, color, sharepath);
        }
            int newindex = index;
        // Chains the next share image while index is below 2: a run started at 0 requests 1, then
        // 2, and stops there.
        if (index < 2)
        {
            newindex++;
            JDGoodShareManager.instance.GetShareQRImg(newindex);
        }
    }

    // 下载图片并分享
    public void DownloadImg(string url, string savePath, int type)
    {
        StartCoroutine(GetImage(url, savePath, type));
    }

    /// <summary>
    /// Shares savePath whether or not the download succeeded.
    /// </summary>
    IEnumerator GetImage(string url, string savePath, int type)
    {
        UnityWebRequest webRequest = new UnityWebRequest(url);
        DownloadHandlerTexture handlerTexture = new DownloadHandlerTexture(true);
        webRequest.downloadHandler = handlerTexture;
        yield return webRequest.SendWebRequest();
        if (string.IsNullOrEmpty(webRequest.error))
        {
            File.WriteAllBytes(savePath, handlerTexture.data);
        }
        SharePicture(type, savePath);
    }

    // 下载配置图片并缓存到本地
    public void DownloadManagerImg(string url, string ImgPath, string imgName, RawImage image)
    {
        // Cache lookup. A missing folder or a missing file triggers a download; otherwise the
        // saved file loads at once. A saved file is never refreshed here, so a changed image under
        // the same imgName keeps showing the old copy.
        if (!Directory.Exists(ImgPath))
        {
            Directory.CreateDirectory(ImgPath);
            StartCoroutine(GetIManagermage(url, ImgPath, imgName, image));
        }
        else if (!File.Exists(ImgPath + "/" + imgName))
        {
            StartCoroutine(GetIManagermage(url, ImgPath, imgName, image));
        }
        else
        {
            if (image != null)
            {
                image.texture = GetPicture(ImgPath + "/" + imgName);
            }
        }
    }

    /// <summary>
    /// Writes the file only when the download succeeds, then SetConfigImage loads it back from disk
    /// rather than using the downloaded texture.
    /// </summary>
    IEnumerator GetIManagermage(string url, string ImgPath, string imgName, RawImage image)
    {
        UnityWebRequest webRequest = new UnityWebRequest(url);
        DownloadHandlerTexture handlerTexture = new DownloadHandlerTexture(true);
        webRequest.downloadHandler = handlerTexture;
        yield return webRequest.SendWebRequest();
        if (string.IsNullOrEmpty(webRequest.error))
        {
            File.WriteAllBytes(ImgPath + "/" + imgName, handlerTexture.data);
        }
        SetConfigImage(ImgPath, imgName, image);
    }

    public void SetConfigImage(string ImgPath, string imgName, RawImage image)
    {
        image.texture = GetPicture(ImgPath + "/" + imgName);
    }

    /// <summary>
    /// Reads the whole file into memory and decodes it; the 2×2 starting size is replaced by the
    /// image's real size when LoadImage succeeds.
    /// </summary>
    public Texture2D GetPicture(string path)
    {
        FileStream fileStream = new FileStream(path, FileMode.Open);
        byte[] bytes = new byte[fileStream.Length];
        fileStream.Read(bytes, 0, bytes.Length);
        fileStream.Close();
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(bytes);
        texture.Apply();
        return texture;
    }
    #endregion


    #region 大淘客API方法 需要六个参数
    /// <summary>
    /// 获取爆品商品列表
    /// </summary>
    public void DTKExplosiveGoodsList(int pageNum, int pageSize = 10)
    {
        // Dataoke signing needs a nonce. Random.Range with int bounds excludes the upper bound, so
        // it falls between 100000 and 999998.
        int randint = UnityEngine.Random.Range(100000, 999999);
        // Milliseconds since the Unix epoch, built from whole seconds, so the last three digits
        // are always 000.
        long UT = TBConvertDateTimeToStr(System.DateTime.Now) * 1000;
        // signRan is the uppercase MD5 hex of appKey, timer, nonce and secret joined in this
        // order; the URL must carry the same timer and nonce. For appKey k, timer 1000, nonce
        // 123456 and secret s, the hashed text is appKey=k&timer=1000&nonce=123456&key=s.
        string signRan = MD5Encrypt(String.Format("appKey={0}&timer={1}&nonce={2}&key={3}", this.dtkAppKey, UT, randint, this.dtkAppSecret));
        string url = String.Format("https://openapi.dataoke.com/api/goods/explosive-goods-list?appKey={0}&nonce={1}&signRan={2}&timer={3}&version=v1.0.0&pageId={4}&pageSize={5}", this.dtkAppKey, randint, signRan, UT, pageNum, pageSize);
        // Started by method name, so renaming DTKExplosiveGoodsListGet breaks this only at run
        // time.
        StartCoroutine("DTKExplosiveGoodsListGet", url);
    }

    /// <summary>
    /// The loading panel is hidden on a transport error or a non-zero code; on success it is left
    /// as is and the goods go only into tBGoodsInfos.
    /// </summary>
    IEnumerator DTKExplosiveGoodsListGet(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        if (webRequest.error != null)
        {
            Debug.Log("Get失败  " + webRequest.error);
            SHLiveMainManager.instance.LoadingPanelTran.gameObject.SetActive(false);
        }
        else
        {
            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if (jsonData.Keys.Contains("code"))
            {
                // code is compared as text, so a numeric 0 and the string 0 both count as success.
                if (!jsonData["code"].ToString().Equals("0"))
                {
                    PanelMgr.instance.OpenPanel<ShowTips>(string.Empty, "没有更多商品了");
                    SHLiveMainManager.instance.LoadingPanelTran.gameObject.SetActive(false);
                }
                else
                {
                    // Every field read below is required; a missing key throws from LitJson's
                    // indexer and stops the coroutine, with tBGoodsInfos holding only the items
                    // parsed before it.
                    JsonData goodsData = jsonData["data"]["list"];
                    if (goodsData.IsArray)
                    {
                        tBGoodsInfos = new List<TBGoodsInfo>();
                        for (int i = 0; i < goodsData.Count; i++)
                        {
                            TBGoodsInfo tBGood = new TBGoodsInfo();
                            tBGood.dtkID = long.Parse(goodsData[i]["id"].ToString());
                            tBGood.goodsId = goodsData[i]["goodsId"].ToString();
                            tBGood.dtitle = goodsData[i]["dtitle"].ToString();
                            tBGood.title = goodsData[i]["title"].ToString();
                            tBGood.shopName = goodsData[i]["shopName"].ToString();
                            tBGood.mainPic = goodsData[i]["mainPic"].ToString();
                            tBGood.originalPrice = double.Parse(goodsData[i]["originalPrice"].ToString());
                            tBGood.actualPrice = double.Parse(goodsData[i]["actualPrice"].ToString());
                            tBGood.shopType = int.Parse(goodsData[i]["shopType"].ToString());
                            tBGood.couponPrice = double.Parse(goodsData[i]["couponPrice"].ToString());
                            tBGood.couponStartTime = goodsData[i]["couponStartTime"].ToString();
                            tBGood.couponEndTime = goodsData[i]["couponEndTime"].ToString();
                            tBGood.couponTotalNum = long.Parse(goodsData[i]["couponTotalNum"].ToString());
                            tBGood.couponReceiveNum = long.Parse(goodsData[i]["couponReceiveNum"].ToString());
                            tBGood.commissionRate = double.Parse(goodsData[i]["commissionRate"].ToString());
                            tBGood.monthSales = long.Parse(goodsData[i]["monthSales"].ToString());
                            tBGoodsInfos.Add(tBGood);
                        }
                    }
                }
            }
        }
    }

    //根据关键词搜索请求URL
    /// <summary>
    /// 
    /// </summary>
    /// <param name="type">类型</param>
    /// <param name="keyworkds">关键词</param>
    /// <param name="sort">检索排序规则：综合排序 1：价格从高到低；2：价格从低到高；3：月销量从高到低；4：月销量从低到高；5：优惠券金额从高到低；6：优惠券金额从低到高</param>
    /// <param name="pageNum">页数</param>
    /// <param name="pageSize">每页数量</param>
    /// <param name="tmall">是否只显示天猫商品 0添充 1显示</param>
    public void DTKSuperGoodsList(int type,string keyWords, string sort, int pageNum, int pageSize ,int tmall,int haitao)
    {
        int randint = UnityEngine.Random.Range(100000, 999999);
        long UT = TBConvertDateTimeToStr(System.DateTime.Now) * 1000;
        string signRan = MD5Encrypt(String.Format("appKey={0}&timer={1}&nonce={2}&key={3}", this.dtkAppKey, UT, randint, this.dtkAppSecret));
        string url ="";
        // An empty sort leaves the sort parameter out instead of sending it empty; signRan covers
        // none of the query filters, so both URLs use the same signature.
        if (sort == "")
        {
            url = String.Format("https://openapi.dataoke.com/api/goods/list-super-goods?appKey={0}&nonce={1}&signRan={2}&timer={3}&version=v1.3.0&pageId={4}&pageSize={5}&type={6}&keyWords={7}&tmall={8}&haitao={9}", this.dtkAppKey, randint, signRan, UT, pageNum, pageSize, type,keyWords,tmall,haitao);
        }
        else
        {
            url = String.Format("https://openapi.dataoke.com/api/goods/list-super-goods?appKey={0}&nonce={1}&signRan={2}&timer={3}&version=v1.3.0&pageId={4}&pageSize={5}&type={6}&keyWords={7}&sort={8}&tmall={9}&haitao={10}", this.dtkAppKey, randint, signRan, UT, pageNum, pageSize, type, keyWords, sort ,tmall,haitao);
        }
        
        StartCoroutine("DTKSuperGoodsListGet", url);

    }

    /// <summary>
    /// Parses into tBGoodsInfos and stops there; no screen is notified by this coroutine.
    /// </summary>
    IEnumerator DTKSuperGoodsListGet(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        {
            if (webRequest.error != null)
            {
                Debug.Log("Get失败  " + webRequest.error);
            }
            else
            {
                JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
                if (jsonData.Keys.Contains("code"))
                {
                    if (!jsonData["code"].ToString().Equals("0"))
                    {
                        Debug.LogError("获取商品失败 原因为：" + jsonData["msg"].ToString());
                        // yield break ends only this coroutine; tBGoodsInfos keeps its previous
                        // contents.
                        yield break;
                    }
                    else
                    {
                        JsonData goodsData = jsonData["data"]["list"];
                        // The list is replaced before the array check, so a non-array list leaves
                        // tBGoodsInfos empty.
                        tBGoodsInfos = new List<TBGoodsInfo>();
                        if (goodsData.IsArray)
                        {
                            for(int i = 0; i < goodsData.Count; i++)
                            {
                                TBGoodsInfo tBGood = new TBGoodsInfo();
                                tBGood.dtkID = long.Parse(goodsData[i]["id"].ToString());
                                tBGood.goodsId = goodsData[i]["goodsId"].ToString();
                                tBGood.dtitle = goodsData[i]["dtitle"].ToString();
                                tBGood.title =goodsData[i]["title"].ToString();
                                tBGood.shopName = goodsData[i]["shopName"].ToString();
                                tBGood.mainPic = goodsData[i]["mainPic"].ToString();
                                tBGood.originalPrice = double.Parse(goodsData[i]["originalPrice"].ToString());
                                tBGood.actualPrice = double.Parse(goodsData[i]["actualPrice"].ToString());
                                tBGood.shopType = int.Parse(goodsData[i]["shopType"].ToString());
                                tBGood.couponPrice= double.Parse(goodsData[i]["couponPrice"].ToString());
                                tBGood.couponStartTime = goodsData[i]["couponStartTime"].ToString();
                                tBGood.couponEndTime = goodsData[i]["couponEndTime"].ToString();
                                tBGood.couponTotalNum = long.Parse(goodsData[i]["couponTotalNum"].ToString());
                                tBGood.couponReceiveNum = long.Parse(goodsData[i]["couponReceiveNum"].ToString());
                                tBGood.commissionRate = double.Parse(goodsData[i]["commissionRate"].ToString());
                                tBGood.monthSales = long.Parse(goodsData[i]["monthSales"].ToString());
                                tBGoodsInfos.Add(tBGood);
                            }
                        }
                    }
                }
            }

        }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="keyworkds">关键词</param>
    /// <param name="sort">检索排序规则：综合排序 1：价格从高到低；2：价格从低到高；3：月销量从高到低；4：月销量从低到高；5：优惠券金额从高到低；6：优惠券金额从低到高</param>
    /// <param name="pageNum">页数</param>
    /// <param name="pageSize">每页数量</param>
    /// <param name="tmall">天猫 0否|1是|不填默认查全部 两个参数 天猫和聚划算选填写其中一个当作筛选条件</param>
    /// <param name="juhuasuan">聚划算 0否|1是|不填默认查全部</param>
    /// <param name="taoqianggou">淘抢购 0否|1是|不填默认查全部</param>
    public void DTKSearchGoodsList(string keyWords, string sort, int pageNum, int pageSize, int tianmao, int juhuasuan, int taoqianggou)
    {
        int randint = UnityEngine.Random.Range(100000, 999999);
        long UT = TBConvertDateTimeToStr(System.DateTime.Now) * 1000;
        string signRan = MD5Encrypt(String.Format("appKey={0}&timer={1}&nonce={2}&key={3}", this.dtkAppKey, UT, randint, this.dtkAppSecret));
        // All filters are always sent here, including an empty sort and the three 0/1 switches.
        string url = String.Format("https://openapi.dataoke.com/api/goods/get-dtk-search-goods?appKey={0}&nonce={1}&signRan={2}&timer={3}&version=v2.1.2&pageId={4}&pageSize={5}&tmall={6}&juHuaSuan={7}&taoQiangGou={8}&keyWords={9}&sort={10}", this.dtkAppKey, randint, signRan, UT, pageNum, pageSize, tianmao, juhuasuan, taoqianggou, keyWords, sort);
        Debug.LogWarning("url " + url);
        StartCoroutine("DTKSearchGoodslistGet", url);
    }

    /// <summary>
    /// Parses into tBGoodsInfos; of the modes, only search advances
    /// GoodSearchManager.searchOffsetPage.
    /// </summary>
    IEnumerator DTKSearchGoodslistGet(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        {
            if (webRequest.error != null)
            {
                Debug.Log("Get失败  " + webRequest.error);
            }
            else
            {
                Debug.Log("Get成功  " + webRequest.downloadHandler.text);
                JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
                if (jsonData.Keys.Contains("code"))
                {
                    if (!jsonData["code"].ToString().Equals("0"))
                    {
                        Debug.LogError("获取商品失败 原因为：" + jsonData["msg"].ToString());
                        yield break;
                    }
                    else
                    {
                        JsonData goodsData = jsonData["data"]["list"];
                        if (goodsData.IsArray)
                        {
                            tBGoodsInfos = new List<TBGoodsInfo>();
                            for (int i = 0; i < goodsData.Count; i++)
                            {
                                TBGoodsInfo tBGood = new TBGoodsInfo();
                                tBGood.dtkID = long.Parse(goodsData[i]["id"].ToString());
                                tBGood.goodsId = goodsData[i]["goodsId"].ToString();
                                tBGood.dtitle = goodsData[i]["dtitle"].ToString();
                                tBGood.title = goodsData[i]["title"].ToString();
                                tBGood.shopName = goodsData[i]["shopName"].ToString();
                                tBGood.mainPic = goodsData[i]["mainPic"].ToString();
                                tBGood.originalPrice = double.Parse(goodsData[i]["originalPrice"].ToString());
                                tBGood.actualPrice = double.Parse(goodsData[i]["actualPrice"].ToString());
                                tBGood.shopType = int.Parse(goodsData[i]["shopType"].ToString());
                                tBGood.couponPrice = double.Parse(goodsData[i]["couponPrice"].ToString());
                                tBGood.couponStartTime = goodsData[i]["couponStartTime"].ToString();
                                tBGood.couponEndTime = goodsData[i]["couponEndTime"].ToString();
                                tBGood.couponTotalNum = long.Parse(goodsData[i]["couponTotalNum"].ToString());
                                tBGood.couponReceiveNum = long.Parse(goodsData[i]["couponReceiveNum"].ToString());
                                tBGood.commissionRate = double.Parse(goodsData[i]["commissionRate"].ToString());
                                tBGood.monthSales = long.Parse(goodsData[i]["monthSales"].ToString());
                                tBGoodsInfos.Add(tBGood);
                            }
                        }
                        switch (jdgetType)
                        {
                            case JDGetType.search:
                                GoodSearchManager.instance.searchOffsetPage = GoodSearchManager.instance.searchOffsetPage + 1;
                                break;
                            case JDGetType.detail:
                                break;
                        }
                        Debug.Log("获取到的超级搜索商品数量    "+tBGoodsInfos.Count);
                    }
                   
                }
            }

        }
    }

    /// <summary>
    /// 通过关键词搜索商品请求
    /// </summary>
    /// <returns></returns>
    public void TaoBaoOptimusMaterial(string keyword, string sort, bool has_coupon, long adzone_id , int pageNum, int pageSize,bool istmall)
    {
        string app_key = "YOUR_TAOBAO_APP_KEY";
        string secret = "YOUR_TAOBAO_APP_SECRET";
        // Every query parameter except sign goes into param with the exact value sent, because
        // SignTopRequest hashes param; a parameter added to the URL but not here, or the reverse,
        // breaks the signature.
        IDictionary<string, string> param = new Dictionary<string, string>();
        param["format"] = "json";
        param["app_key"] = app_key;
        param["adzone_id"] = adzone_id.ToString();
        param["q"] = keyword;
        param["page_no"] = pageNum.ToString();
        param["page_size"] = pageSize.ToString();
        // bool.ToString gives True or False, so it is lowercased to true or false.
        param["has_coupon"] = has_coupon.ToString().ToLower();
        param["method"] = "taobao.tbk.dg.material.optional";
        param["sign_method"] = "md5";
        param["v"] = "2.0";  
        // Local time text; it is signed raw and percent-encoded in the URL, so both carry the same
        // value once decoded.
        param["timestamp"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        param["is_tmall"] = istmall.ToString().ToLower();
        param["platform"] = "2";
        string url = "";
        // sort is put into param only in the second branch, so the signature covers it exactly
        // when the URL carries it.
        if (sort == "")
        {
            url = String.Format("https://eco.taobao.com/router/rest?v={0}&method={1}&app_key={2}&sign_method=md5&format=json&timestamp={3}&sign={4}&adzone_id={5}&q={6}&page_no={7}&page_size={8}&has_coupon={9}&is_tmall={10}&platform=2",  param["v"], param["method"], app_key, UrlEncode(param["timestamp"]), SignTopRequest(param, secret), UrlEncode(param["adzone_id"]), UrlEncode(param["q"]), UrlEncode(param["page_no"]), UrlEncode(param["page_size"]), UrlEncode(param["has_coupon"]), UrlEncode(param["is_tmall"]));
        }
        else
        {
            param["sort"] = sort;
            url = String.Format("https://eco.taobao.com/router/rest?v={0}&method={1}&app_key={2}&sign_method=md5&format=json&timestamp={3}&sign={4}&adzone_id={5}&q={6}&page_no={7}&page_size={8}&sort={9}&has_coupon={10}&is_tmall={11}&platform=2", param["v"], param["method"], app_key, UrlEncode(param["timestamp"]), SignTopRequest(param, secret), UrlEncode(param["adzone_id"]), UrlEncode(param["q"]), UrlEncode(param["page_no"]), UrlEncode(param["page_size"]), UrlEncode(param["sort"]), UrlEncode(param["has_coupon"]), UrlEncode(param["is_tmall"]));
        }
        StartCoroutine("TaoBaoOptimusMaterialGet", url);
    }

    IEnumerator TaoBaoOptimusMaterialGet(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        {
            if (webRequest.error != null)
            {
                Debug.Log("Get失败  " + webRequest.error);
            }
            else
            {
                Debug.Log("Get成功  " + webRequest.downloadHandler.text);
                JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);

                // An error_response shows a tip chosen by jdgetType and stops; modes other than
                // search and detail only log.
                if (jsonData.Keys.Contains("error_response"))
                {
                    Debug.LogError("通过关键词获取商品失败 原因为：" + jsonData["error_response"]["msg"].ToString());
                    switch (jdgetType)
                    {
                        case JDGetType.search:
                           
                            PanelMgr.instance.OpenPanel<ShowTips>(string.Empty, "服务器开小差了，请重试");
                            break;
                        case JDGetType.detail:
                            
                            PanelMgr.instance.OpenPanel<ShowTips>(string.Empty, "暂未找到推荐商品");
                            break;
                    }
                    yield break;
                }
                if (jsonData.Keys.Contains("tbk_dg_material_optional_response"))
                {
                    // Only replies whose result_list has map_data are parsed; any other reply
                    // leaves tbdetailsInfos and the screens untouched.
                    if (jsonData["tbk_dg_material_optional_response"]["result_list"].Keys.Contains("map_data"))
                    {
                        JsonData jdGoodsInfos = jsonData["tbk_dg_material_optional_response"]["result_list"]["map_data"];
                        tbdetailsInfos = new List<TBGoodsDetail>();
                        if (jdGoodsInfos.IsArray)
                        {
                            for (int i = 0; i < jdGoodsInfos.Count; i++)
                            {
                                TBGoodsDetail jDGoods = new TBGoodsDetail();
                                jDGoods.dtkID = 0;
                                jDGoods.goodsId = jdGoodsInfos[i]["item_id"].ToString();
                                jDGoods.dtitle = jdGoodsInfos[i]["short_title"].ToString();
                                jDGoods.title = jdGoodsInfos[i]["title"].ToString();
                                jDGoods.itemLink = jdGoodsInfos[i]["item_url"].ToString();
                                jDGoods.desc = jdGoodsInfos[i]["item_description"].ToString();
                                jDGoods.shopName = jdGoodsInfos[i]["shop_title"].ToString();
                                jDGoods.mainPic = jdGoodsInfos[i]["pict_url"].ToString();
                                jDGoods.originalPrice = float.Parse(jdGoodsInfos[i]["zk_final_price"].ToString());
                                // The coupon counts only while coupon_remain_count is above 0;
                                // otherwise couponPrice is 0 and the other coupon fields keep
                                // their defaults.
                                if ((int)jdGoodsInfos[i]["coupon_remain_count"] > 0)
                                {
                                    jDGoods.couponPrice = float.Parse(jdGoodsInfos[i]["coupon_amount"].ToString());
                                    jDGoods.couponStartTime = jdGoodsInfos[i]["coupon_start_time"].ToString();
                                    jDGoods.couponEndTime = jdGoodsInfos[i]["coupon_end_time"].ToString();
                                    jDGoods.couponTotalNum = long.Parse(jdGoodsInfos[i]["coupon_total_count"].ToString());
                                    // couponReceiveNum receives the remaining count here.
                                    jDGoods.couponReceiveNum = long.Parse(jdGoodsInfos[i]["coupon_remain_count"].ToString());
                                }
                                else
                                {
                                    jDGoods.couponPrice = 0;
                                }
                                // Rounded to two decimals by formatting and parsing back: 59.9
                                // minus 10 formats as 49.90 and is stored as 49.9.
                                jDGoods.actualPrice = float.Parse((jDGoods.originalPrice - jDGoods.couponPrice).ToString("0.00"));
                                jDGoods.shopType = int.Parse(jdGoodsInfos[i]["user_type"].ToString());
                                // The mainPic read from pict_url above is replaced by white_image
                                // when that key is present and non-empty.
                                if (jdGoodsInfos[i].Keys.Contains("white_image"))
                                {
                                    if (jdGoodsInfos[i]["white_image"].ToString() == "")
                                    {
                                        jDGoods.mainPic = jdGoodsInfos[i]["pict_url"].ToString();
                                    }
                                    else
                                    {
                                        jDGoods.mainPic = jdGoodsInfos[i]["white_image"].ToString();
                                    }
                                }
                                else
                                {
                                    jDGoods.mainPic = jdGoodsInfos[i]["pict_url"].ToString();
                                }
                                // Only this parser divides by 100, so a rate of 1550 is stored as
                                // 15.5; TaoBaoDGOptimusMaterialGet keeps the raw value.
                                jDGoods.commissionRate = double.Parse(jdGoodsInfos[i]["commission_rate"].ToString()) / 100;
                                jDGoods.video = "";
                                jDGoods.monthSales = long.Parse(jdGoodsInfos[i]["volume"].ToString());
                                jDGoods.sellerId = jdGoodsInfos[i]["seller_id"].ToString();
                                jDGoods.cid1 = jdGoodsInfos[i]["level_one_category_name"].ToString();
                                jDGoods.imageUrls = new List<string>();
                                // The image list starts with mainPic and then adds at most 8 small
                                // images, up to 9 entries in all; without small_images it holds
                                // mainPic alone.
                                if (jdGoodsInfos[i].Keys.Contains("small_images"))
                                {
                                    jDGoods.imageUrls.Add(jDGoods.mainPic);
                                    int count = jdGoodsInfos[i]["small_images"]["string"].Count;
                                    if (count > 8)
                                    {
                                        count = 8;
                                    }
                                    for (int j = 0; j < count; j++)
                                    {
                                        string imgUrl = jdGoodsInfos[i]["small_images"]["string"][j].ToString();
                                        jDGoods.imageUrls.Add(imgUrl);
                                    }
                                }
                                else
                                {
                                    for (int j = 0; j < 1; j++)
                                    {
                                        string imgUrl = jDGoods.mainPic;
                                        jDGoods.imageUrls.Add(imgUrl);
                                    }
                                }
                                tbdetailsInfos.Add(jDGoods);
                            }
                        }
                        // Page 1 goes to AddRecommendGoodsItem and later pages to
                        // AddRecommendSingleItem. The counter advances after either call, so a new
                        // search must reset it to 1 to start a fresh list.
                        switch (jdgetType)
                        {
                            case JDGetType.search:
                                if (GoodSearchReturnManager.instance.searchOffsetPage == 1)
                                {
                                    GoodSearchReturnManager.instance.AddRecommendGoodsItem(tbdetailsInfos);
                                }
                                else
                                {
                                    GoodSearchReturnManager.instance.AddRecommendSingleItem(tbdetailsInfos);
                                }
                                GoodSearchReturnManager.instance.searchOffsetPage = GoodSearchReturnManager.instance.searchOffsetPage + 1;
                                break;
                            case JDGetType.detail:
                                // Detail mode ignores paging and always passes the whole page to
                                // JDGoodDetailManager.
                                JDGoodDetailManager.instance.AddRecommendGoodsItem(tbdetailsInfos);
                                break;
                        }
                    }
                }
            }

        }


    }

    #region 根据物料ID 展示商品

    /// <summary>
    /// Requests one page of a material ID's goods with the same param-and-signature scheme as
    /// TaoBaoOptimusMaterial; jdgetType routes the reply to the hall or the subsidy screen.
    /// </summary>
    public void TaoBaoDGOptimusMaterial(int materialID,long pid, int pageNum, int pageSize)
    {
        string app_key = "YOUR_TAOBAO_APP_KEY";
        string secret = "YOUR_TAOBAO_APP_SECRET";
        IDictionary<string, string> param = new Dictionary<string, string>();
        param["format"] = "json";
        param["app_key"] = app_key;
        param["adzone_id"] = pid.ToString();
        param["page_no"] = pageNum.ToString();
        param["page_size"] = pageSize.ToString();
        param["material_id"] = materialID.ToString();
        param["method"] = "taobao.tbk.dg.optimus.material";
        param["sign_method"] = "md5";
        param["v"] = "2.0";
        param["timestamp"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        string url = String.Format("https://eco.taobao.com/router/rest?v={0}&method={1}&app_key={2}&sign_method=md5&format=json&timestamp={3}&sign={4}&adzone_id={5}&material_id={6}&page_no={7}&page_size={8}", 
            param["v"], param["method"], app_key, UrlEncode(param["timestamp"]), 
            SignTopRequest(param, secret), UrlEncode(param["adzone_id"]), 
            UrlEncode(param["material_id"]), UrlEncode(param["page_no"]),
            UrlEncode(param["page_size"]));
        StartCoroutine("TaoBaoDGOptimusMaterialGet", url);
    }

    IEnumerator TaoBaoDGOptimusMaterialGet(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        {
            if (webRequest.error != null)
            {
                Debug.Log("Get失败  " + webRequest.error);
                 SHLiveMainManager.instance.LoadingPanelTran.gameObject.SetActive(false);
            }
            else
            {
                // The loading panel is hidden for every completed request, before parsing.
                SHLiveMainManager.instance.LoadingPanelTran.gameObject.SetActive(false);
                JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
                // An error_response shows a tip for the current mode but does not stop; the
                // response-key check below then finds nothing to parse.
                if (jsonData.Keys.Contains("error_response"))
                {
                    switch (jdgetType)
                    {
                        case JDGetType.hall:
                            PanelMgr.instance.OpenPanel<ShowTips>(string.Empty, "暂未推荐商品");
                            break;
                        case JDGetType.search:
                            PanelMgr.instance.OpenPanel<ShowTips>(string.Empty, "服务器开小差了，请重试");
                            break;
                        case JDGetType.detail:
                            PanelMgr.instance.OpenPanel<ShowTips>(string.Empty, "暂未找到推荐商品");
                            break;
                        case JDGetType.subsidered:
                            PanelMgr.instance.OpenPanel<ShowTips>(string.Empty, "暂未更多推荐商品了");
                            break;
                    }
                }
                if (jsonData.Keys.Contains("tbk_dg_optimus_material_response"))
                {
                    if (jsonData["tbk_dg_optimus_material_response"]["result_list"].Keys.Contains("map_data"))
                    {
                        JsonData jdGoodsInfos = jsonData["tbk_dg_optimus_material_response"]["result_list"]["map_data"];
                        tbdetailsInfos = new List<TBGoodsDetail>();
                        if (jdGoodsInfos.IsArray)
                        {
                            for (int i = 0; i < jdGoodsInfos.Count; i++)
                            {
                                TBGoodsDetail jDGoods = new TBGoodsDetail();
                                jDGoods.dtkID = 0;
                                jDGoods.goodsId = jdGoodsInfos[i]["item_id"].ToString();
                                // Display title uses short_title, or sub_title when short_title is
                                // absent, falling back to title whenever the chosen one is empty.
                                if (jdGoodsInfos[i].Keys.Contains("short_title"))
                                {
                                    if (jdGoodsInfos[i]["short_title"].ToString() == "")
                                    {
                                        jDGoods.dtitle = jdGoodsInfos[i]["title"].ToString();
                                    }
                                    else
                                    {
                                        jDGoods.dtitle = jdGoodsInfos[i]["short_title"].ToString(); 
                                    }
                                }
                                else
                                {
                                    if (jdGoodsInfos[i]["sub_title"].ToString() == "")
                                    {
                                        jDGoods.dtitle = jdGoodsInfos[i]["title"].ToString();
                                    }
                                    else
                                    {
                                        jDGoods.dtitle = jdGoodsInfos[i]["sub_title"].ToString();
                                    }
                                    
                                }
                                jDGoods.title = jdGoodsInfos[i]["title"].ToString();
                                jDGoods.itemLink = jdGoodsInfos[i]["click_url"].ToString();
                                jDGoods.desc = jdGoodsInfos[i]["item_description"].ToString();
                                // Shop name comes from shop_title, else from nick.
                                if (jdGoodsInfos[i].Keys.Contains("shop_title"))
                                {
                                    jDGoods.shopName = jdGoodsInfos[i]["shop_title"].ToString();
                                }
                                else
                                {
                                    jDGoods.shopName = jdGoodsInfos[i]["nick"].ToString();
                                }
                                // Main picture order: a non-empty white_image, then the first
                                // small image, then pict_url.
                                if (jdGoodsInfos[i].Keys.Contains("white_image"))
                                {
                                    if (jdGoodsInfos[i]["white_image"].ToString() == "")
                                    {
                                        if (jdGoodsInfos[i].Keys.Contains("small_images"))
                                        {
                                            jDGoods.mainPic = jdGoodsInfos[i]["small_images"]["string"][0].ToString();
                                        }
                                        else
                                        {
                                            jDGoods.mainPic = jdGoodsInfos[i]["pict_url"].ToString();
                                        }
                                    }
                                    else
                                    {
                                        jDGoods.mainPic = jdGoodsInfos[i]["white_image"].ToString();
                                    }
                                }
                                else
                                {
                                    if (jdGoodsInfos[i].Keys.Contains("small_images"))
                                    {
                                        jDGoods.mainPic = jdGoodsInfos[i]["small_images"]["string"][0].ToString();
                                    }
                                    else
                                    {
                                        jDGoods.mainPic = jdGoodsInfos[i]["pict_url"].ToString();
                                    }
                                }
                                jDGoods.originalPrice = float.Parse(jdGoodsInfos[i]["zk_final_price"].ToString());
                                if ((int)jdGoodsInfos[i]["coupon_remain_count"] > 0)
                                {
                                    jDGoods.couponPrice = float.Parse(jdGoodsInfos[i]["coupon_amount"].ToString());
                                    jDGoods.couponStartTime = jdGoodsInfos[i]["coupon_start_time"].ToString();
                                    jDGoods.couponEndTime = jdGoodsInfos[i]["coupon_end_time"].ToString();
                                    jDGoods.couponTotalNum = long.Parse(jdGoodsInfos[i]["coupon_total_count"].ToString());
                                    jDGoods.couponReceiveNum = long.Parse(jdGoodsInfos[i]["coupon_remain_count"].ToString());
                                    // Unlike the keyword search, this parser also keeps
                                    // coupon_click_url.
                                    jDGoods.couponLink = jdGoodsInfos[i]["coupon_click_url"].ToString();
                                }
                                else
                                {
                                    jDGoods.couponPrice = 0;
                                }
                                // Same two-decimal rounding as the keyword search.
                                jDGoods.actualPrice = float.Parse((jDGoods.originalPrice - jDGoods.couponPrice).ToString("0.00"));
                                jDGoods.shopType = int.Parse(jdGoodsInfos[i]["user_type"].ToString());
                                // Stored without the division by 100 applied in
                                // TaoBaoOptimusMaterialGet.
                                jDGoods.commissionRate = double.Parse(jdGoodsInfos[i]["commission_rate"].ToString());
                                jDGoods.video = "";
                                jDGoods.monthSales = long.Parse(jdGoodsInfos[i]["volume"].ToString());
                                jDGoods.sellerId = jdGoodsInfos[i]["seller_id"].ToString();
                                if (jdGoodsInfos[i].Keys.Contains("level_one_category_name"))
                                {
                                    jDGoods.cid1 = jdGoodsInfos[i]["level_one_category_name"].ToString();
                                }
                                else
                                {
                                    jDGoods.cid1 = jdGoodsInfos[i]["category_name"].ToString();
                                }
                                jDGoods.imageUrls = new List<string>();
                                if (jdGoodsInfos[i].Keys.Contains("small_images"))
                                {
                                    jDGoods.imageUrls.Add(jDGoods.mainPic);
                                    int count = jdGoodsInfos[i]["small_images"]["string"].Count;
                                    if (count > 8)
                                    {
                                        count = 8;
                                    }
                                    for (int j = 0; j < count; j++)
                                    {
                                        string imgUrl = jdGoodsInfos[i]["small_images"]["string"][j].ToString();
                                        jDGoods.imageUrls.Add(imgUrl);
                                    }
                                }
                                else
                                {
                                    for (int j = 0; j < 1; j++)
                                    {
                                        string imgUrl = jDGoods.mainPic;
                                        jDGoods.imageUrls.Add(imgUrl);
                                    }
                                }
                                // The subsidy screen keeps only goods with actualPrice above 2 and
                                // commissionRate of at least 20. An item at 1.9, or one with rate
                                // 19.5, is dropped, so a page can yield fewer items than
                                // page_size.
                                if (jdgetType == JDGetType.subsidered)
                                {
                                    if (jDGoods.actualPrice > 2 && jDGoods.commissionRate >= 20)
                                    {
                                        tbdetailsInfos.Add(jDGoods);
                                    }
                                }
                                else
                                {
                                    tbdetailsInfos.Add(jDGoods);
                                }
                            }
                        }
                        // search and detail only keep the list in tbdetailsInfos; hall pages by
                        // SHLiveMainManager.Recommendoffset and subsidered by
                        // SubsidyRedGoodsManager.OffsetPage, each starting over when its counter
                        // is 1.
                        switch (jdgetType)
                        {
                            case JDGetType.search:
                                break;
                            case JDGetType.detail:
                                break;
                            case JDGetType.hall:
                                if (SHLiveMainManager.instance.Recommendoffset == 1)
                                {
                                    SHLiveMainManager.instance.AddRecommendGoodsItem(tbdetailsInfos);
                                }
                                else
                                {
                                    SHLiveMainManager.instance.AddRecommendSingleItem(tbdetailsInfos);
                                }
                                SHLiveMainManager.instance.Recommendoffset = SHLiveMainManager.instance.Recommendoffset +1;
                                break;
                            case JDGetType.subsidered:
                                if (SubsidyRedGoodsManager.instance.OffsetPage == 1)
                                {
                                    SubsidyRedGoodsManager.instance.AddSubsidyGoodsItem(tbdetailsInfos);
                                }
                                else
                                {
                                    SubsidyRedGoodsManager.instance.AddSubsidyGoodSingleItem(tbdetailsInfos);
                                }
                                SubsidyRedGoodsManager.instance.OffsetPage = SubsidyRedGoodsManager.instance.OffsetPage + 1;
                                break;
                        }
                    }
                }
            }

        }
    }
    #endregion

    /// <summary>
    /// 获取淘宝活动二维码
    /// </summary>
    public void TaoBaoActivityPrivilegeLink(long adzone_id,string relationID,string acticityID)
    {
        string app_key = "YOUR_TAOBAO_APP_KEY";
        string secret = "YOUR_TAOBAO_APP_SECRET";
        // Same param-and-signature scheme as the other Taobao requests; relationID and acticityID
        // are signed raw and percent-encoded in the query.
        IDictionary<string, string> param = new Dictionary<string, string>();
        param["format"] = "json";
        param["app_key"] = app_key;
        param["adzone_id"] = adzone_id.ToString();
        param["relation_id"] = relationID.ToString();
        param["activity_material_id"] = acticityID;
        param["method"] = "taobao.tbk.activity.info.get";
        param["sign_method"] = "md5";
        param["v"] = "2.0";
        param["timestamp"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        string url =String.Format("https://eco.taobao.com/router/rest?v={0}&method={1}&app_key={2}&sign_method=md5&format=json&timestamp={3}&sign={4}&adzone_id={5}&relation_id={6}&activity_material_id={7}", param["v"], param["method"], app_key, UrlEncode(param["timestamp"]), SignTopRequest(param, secret), UrlEncode(param["adzone_id"]), UrlEncode(param["relation_id"]), UrlEncode(param["activity_material_id"]));

        Debug.Log(url);
        StartCoroutine("TaoBaoActivityLinkGet", url);
    }

    IEnumerator TaoBaoActivityLinkGet(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        if (webRequest.error == null)
        {
            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            // An error_response is only logged. The link is used only when the info response key
            // is present, and only buy mode opens it; the other modes do nothing with it.
            if (jsonData.Keys.Contains("error_response"))
            {
                Debug.LogError("活动转链失败 原因为：" + jsonData["error_response"]["msg"].ToString());
            }
            if (jsonData.Keys.Contains("tbk_activity_info_get_response"))
            {
                string newUrl = jsonData["tbk_activity_info_get_response"]["data"]["click_url"].ToString();
                switch (jdzhuanlianType)
                {
                    case JDZhuanLianType.buy:
                        OpenTaoBaoApp("", newUrl);
                        break;
                    case JDZhuanLianType.share:
                        break;
                    case JDZhuanLianType.freeact:
                        break;
                    case JDZhuanLianType.newfreeGoods:

                        break;
                }
            }

        }

    }
    #region 单一物料素材
    public void DTKGoodsDetail(string goodsID)
    {
        // Fetches one goods detail; the reply only rebuilds tBGoodsDetail.detailPics and then
        // notifies the screen chosen by jdgetType.
        int randint = UnityEngine.Random.Range(100000, 999999);
        long UT = TBConvertDateTimeToStr(System.DateTime.Now) * 1000;
        string signRan = MD5Encrypt(String.Format("appKey={0}&timer={1}&nonce={2}&key={3}", this.dtkAppKey, UT, randint, this.dtkAppSecret));
        string url = String.Format("https://openapi.dataoke.com/api/goods/get-goods-details?appKey={0}&nonce={1}&signRan={2}&timer={3}&version=v1.2.3&goodsId={4}", this.dtkAppKey, randint, signRan, UT, goodsID);
        StartCoroutine("DTKGoodsDetailGet", url);
    }

    IEnumerator DTKGoodsDetailGet(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        if (webRequest.error == null)
        {
            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if (jsonData.Keys.Contains("code"))
            {
                if (jsonData["code"].ToString().Equals("0"))
                {
                   
                    JsonData detailitem = jsonData["data"];
                    // detailPics is cleared before parsing, so a reply that fails partway leaves a
                    // shorter list, not the previous one.
                    tBGoodsDetail.detailPics = new List<DetailPic>();
                    if (detailitem.Keys.Contains("detailPics"))
                    {
                        // detailPics arrives as a JSON string inside the reply, so it is parsed a
                        // second time.
                        JsonData tempitem = JsonMapper.ToObject(detailitem["detailPics"].ToString());
                        if (tempitem.IsArray)
                        {
                            if (tempitem.Count > 0)
                            {
                                for(int i = 0; i < tempitem.Count; i++)
                                {
                                    DetailPic detailPic = new DetailPic();
                                    detailPic.height = int.Parse(tempitem[i]["height"].ToString());
                                    detailPic.width = int.Parse(tempitem[i]["width"].ToString());
                                    detailPic.img = tempitem[i]["img"].ToString();
                                    tBGoodsDetail.detailPics.Add(detailPic);
                                }
                            }
                            else
                            {
                                // An empty array falls back to one picture: marketingMainPic, or
                                // mainPic when that is empty.
                                DetailPic detailPic = new DetailPic();
                                if (detailitem["marketingMainPic"].ToString() == "")
                                {
                                    detailPic.img = detailitem["mainPic"].ToString();
                                    tBGoodsDetail.detailPics.Add(detailPic);
                                }
                                else
                                {
                                    detailPic.img = detailitem["marketingMainPic"].ToString();
                                    tBGoodsDetail.detailPics.Add(detailPic);
                                }
                            }
                           
                        }
                       
                    }
                    else
                    {
                        // Without a detailPics key the single picture is marketingMainPic, even
                        // when it is empty.
                        DetailPic detailPic = new DetailPic();
                        detailPic.img = detailitem["marketingMainPic"].ToString();
                        tBGoodsDetail.detailPics.Add(detailPic);
                    }
                    // search and hall refresh the open detail panel; detail closes and reopens it;
                    // subsidered starts SubsidyRedGoodDetailManager's picture coroutine on this
                    // component.
                    switch (jdgetType)
                    {
                        case JDGetType.search:
                            JDGoodDetailManager.instance.SetTBGoodsInfos();
                            break;
                        case JDGetType.detail:
                            JDGoodDetailManager.instance.BackBtnClick();
                            PanelMgr.instance.OpenPanel<JDGoodDetailManager>(string.Empty);
                            break;
                        case JDGetType.hall:
                            JDGoodDetailManager.instance.SetTBGoodsInfos();
                            break;
                        case JDGetType.subsidered:
                            StartCoroutine(SubsidyRedGoodDetailManager.instance.SetGoodDetailPics());
                            break;
                    }
                }
            }
        }
    }
    #endregion
    /// <summary>
    /// 根据选择的类别查询商品列表
    /// </summary>
    public void DTKGetGoodsList(string cid,int pageID,int pageSize,int lowerCommission,int lowerSales,int lowerPrice)
    {
        int randint = UnityEngine.Random.Range(100000, 999999);
        long UT = TBConvertDateTimeToStr(System.DateTime.Now) * 1000;
        string signRan = MD5Encrypt(String.Format("appKey={0}&timer={1}&nonce={2}&key={3}", this.dtkAppKey, UT, randint, this.dtkAppSecret));
        string url = "";
        // A cid of 0 leaves the cids parameter out; any other value is sent as cids.
        if (cid == "0")
        {
             url = String.Format("https://openapi.dataoke.com/api/goods/get-goods-list?appKey={0}&nonce={1}&signRan={2}&timer={3}&version=v1.2.4&priceLowerLimit={4}&pageId={5}&pageSize={6}&commissionRateLowerLimit={7}&monthSalesLowerLimit={8}", this.dtkAppKey, randint, signRan, UT, lowerPrice, pageID, pageSize,lowerCommission, lowerSales);
        }
        else
        {
            url = String.Format("https://openapi.dataoke.com/api/goods/get-goods-list?appKey={0}&nonce={1}&signRan={2}&timer={3}&version=v1.2.4&priceLowerLimit={4}&pageId={5}&pageSize={6}&commissionRateLowerLimit={7}&monthSalesLowerLimit={8}&cids={9}", this.dtkAppKey, randint, signRan, UT, lowerPrice, pageID, pageSize, lowerCommission, lowerSales,cid);
        }
        StartCoroutine("DTKGoodsListGet", url);
    }

    IEnumerator DTKGoodsListGet(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        // The subsidy loading indicator is hidden as soon as the request finishes, before success
        // is known; other modes leave their indicators alone.
        switch (jdgetType)
        {
            case JDGetType.subsidered:
                SubsidyRedGoodsManager.instance.LoadingTran.gameObject.SetActive(false);
                break;
            case JDGetType.search:
                break;
            case JDGetType.detail:
                break;
            case JDGetType.hall:
                break;
        }

        if (webRequest.error == null)
        {

            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if (jsonData.Keys.Contains("code"))
            {
                if (!jsonData["code"].ToString().Equals("0"))
                {
                    Debug.LogError("获取商品失败 原因为：" + jsonData["msg"].ToString());
                    yield break;
                }
                else
                {
                    JsonData goodsData = jsonData["data"]["list"];
                    tbdetailsInfos = new List<TBGoodsDetail>();
                    if (goodsData.IsArray)
                    {
                        for(int i = 0; i < goodsData.Count; i++)
                        {
                            TBGoodsDetail jDGoods = new TBGoodsDetail();
                            jDGoods.dtkID = long.Parse(goodsData[i]["id"].ToString());
                            jDGoods.goodsId = goodsData[i]["goodsId"].ToString();
                            // dtitle falls back to title when the key is absent or empty.
                            if (goodsData[i].Keys.Contains("dtitle"))
                            {
                                if (goodsData[i]["dtitle"].ToString() == "")
                                {
                                    jDGoods.dtitle = goodsData[i]["title"].ToString();
                                }
                                else
                                {
                                    jDGoods.dtitle = goodsData[i]["dtitle"].ToString();
                                }
                            }
                            else
                            {
                                jDGoods.dtitle = goodsData[i]["title"].ToString();
                            }
                            jDGoods.title = goodsData[i]["title"].ToString();
                            jDGoods.itemLink = goodsData[i]["itemLink"].ToString();
                            jDGoods.desc = goodsData[i]["desc"].ToString();
                            // Missing shopName and cid become empty strings instead of failing.
                            if (goodsData[i].Keys.Contains("shopName"))
                            {
                                jDGoods.shopName = goodsData[i]["shopName"].ToString();
                            }
                            else
                            {
                                jDGoods.shopName = "";
                            }
                            jDGoods.mainPic = goodsData[i]["mainPic"].ToString();
                            jDGoods.originalPrice = float.Parse(goodsData[i]["originalPrice"].ToString());
                            // The coupon counts only while couponTotalNum minus couponReceiveNum
                            // is positive; that difference is stored as couponReceiveNum, so 1000
                            // total and 400 received store 600.
                            if ((int)goodsData[i]["couponTotalNum"] - (int)goodsData[i]["couponReceiveNum"] > 0)
                            {
                                jDGoods.couponPrice = float.Parse(goodsData[i]["couponPrice"].ToString());
                                jDGoods.couponStartTime = goodsData[i]["couponStartTime"].ToString();
                                jDGoods.couponEndTime = goodsData[i]["couponEndTime"].ToString();
                                jDGoods.couponTotalNum = long.Parse(goodsData[i]["couponTotalNum"].ToString());
                                jDGoods.couponReceiveNum = long.Parse(((int)goodsData[i]["couponTotalNum"] - (int)goodsData[i]["couponReceiveNum"]).ToString());
                                jDGoods.couponLink = goodsData[i]["couponLink"].ToString();
                            }
                            else
                            {
                                jDGoods.couponPrice = 0;
                            }
                            jDGoods.actualPrice = float.Parse((jDGoods.originalPrice - jDGoods.couponPrice).ToString("0.00"));
                            jDGoods.shopType = int.Parse(goodsData[i]["shopType"].ToString());
                            jDGoods.commissionRate = double.Parse(goodsData[i]["commissionRate"].ToString());
                            jDGoods.video = "";
                            jDGoods.monthSales = long.Parse(goodsData[i]["monthSales"].ToString());
                            jDGoods.sellerId = goodsData[i]["sellerId"].ToString();
                            if (goodsData[i].Keys.Contains("cid"))
                            {
                                jDGoods.cid1 = goodsData[i]["cid"].ToString();
                            }
                            else
                            {
                                jDGoods.cid1 = "";
                            }
                            jDGoods.imageUrls = new List<string>();
                            // Same image-list rule as the Taobao parsers: mainPic first, then at
                            // most 8 small images.
                            if (goodsData[i].Keys.Contains("small_images"))
                            {
                                jDGoods.imageUrls.Add(jDGoods.mainPic);
                                int count = goodsData[i]["small_images"]["string"].Count;
                                if (count > 8)
                                {
                                    count = 8;
                                }
                                for (int j = 0; j < count; j++)
                                {
                                    string imgUrl = goodsData[i]["small_images"]["string"][j].ToString();
                                    jDGoods.imageUrls.Add(imgUrl);
                                }
                            }
                            else
                            {
                                for (int j = 0; j < 1; j++)
                                {
                                    string imgUrl = jDGoods.mainPic;
                                    jDGoods.imageUrls.Add(imgUrl);
                                }
                            }
                            // Same subsidy filter as TaoBaoDGOptimusMaterialGet: actualPrice above
                            // 2 and commissionRate of at least 20.
                            if (jdgetType == JDGetType.subsidered)
                            {
                                if (jDGoods.actualPrice > 2&&jDGoods.commissionRate>=20)
                                {
                                    tbdetailsInfos.Add(jDGoods);
                                }
                            }
                            else
                            {
                                tbdetailsInfos.Add(jDGoods);
                            }
                        }
                    }
                    // Same routing by screen counter as TaoBaoDGOptimusMaterialGet.
                    switch (jdgetType)
                    {
                        case JDGetType.search:
                            break;
                        case JDGetType.detail:
                            break;
                        case JDGetType.hall:
                            if (SHLiveMainManager.instance.Recommendoffset == 1)
                            {
                                SHLiveMainManager.instance.AddRecommendGoodsItem(tbdetailsInfos);
                            }
                            else
                            {
                                SHLiveMainManager.instance.AddRecommendSingleItem(tbdetailsInfos);
                            }
                            SHLiveMainManager.instance.Recommendoffset = SHLiveMainManager.instance.Recommendoffset + 1;
                            break;
                        case JDGetType.subsidered:
                            if (SubsidyRedGoodsManager.instance.OffsetPage == 1)
                            {
                                SubsidyRedGoodsManager.instance.AddSubsidyGoodsItem(tbdetailsInfos);
                            }
                            else
                            {
                                SubsidyRedGoodsManager.instance.AddSubsidyGoodSingleItem(tbdetailsInfos);
                            }
                            SubsidyRedGoodsManager.instance.OffsetPage =SubsidyRedGoodsManager.instance.OffsetPage+1;
                            break;
                    }
                }
            }
        }
    }

    #region  转链商品
    /// <summary>
    /// 转链商品
    /// </summary>
    public void DTKPrivilegeLink(string goodsID, string pid, string relationId)
    {
        int randint = UnityEngine.Random.Range(100000, 999999);
        long UT = TBConvertDateTimeToStr(System.DateTime.Now) * 1000;
        string signRan = MD5Encrypt(String.Format("appKey={0}&timer={1}&nonce={2}&key={3}", this.dtkAppKey, UT, randint, this.dtkAppSecret));
        // pid and relationId are sent as pid and channelId; as in the other dataoke calls, they
        // are not part of signRan.
        string url = String.Format("https://openapi.dataoke.com/api/tb-service/get-privilege-link?appKey={0}&nonce={1}&signRan={2}&timer={3}&version=v1.3.0&goodsId={4}&pid={5}&channelId={6}", this.dtkAppKey, randint, signRan, UT, goodsID, pid, relationId);
        StartCoroutine("DTKPrivilegeLinkGet", url);
    }

    IEnumerator DTKPrivilegeLinkGet(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        if (webRequest.error != null)
        {
            Debug.Log("Get失败  " + webRequest.error);
        }
        else
        {
            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if (jsonData.Keys.Contains("code"))
            {
                if (!jsonData["code"].ToString().Equals("0"))
                {
                    Debug.LogError("转链失败 原因为：" + jsonData["msg"].ToString());
                }
                else
                {
                    JsonData TaoBaoUrls = jsonData["data"];
                    tBPromotionUrl = new TBPromotionUrl();
                    tBPromotionUrl.couponClickUrl = TaoBaoUrls["couponClickUrl"].ToString();
                    tBPromotionUrl.tpwd = TaoBaoUrls["tpwd"].ToString();
                    tBPromotionUrl.longTpwd = TaoBaoUrls["longTpwd"].ToString();
                    tBPromotionUrl.shortUrl = TaoBaoUrls["shortUrl"].ToString();
                    // buy, freeact and newfreeGoods open shortUrl in the Taobao app.
                    switch (jdzhuanlianType)
                    {
                        case JDZhuanLianType.buy:
                            //提示跳转到淘宝
                            OpenTaoBaoApp("", tBPromotionUrl.shortUrl);
                            break;
                        case JDZhuanLianType.share:
                            // For sharing, each ￥ in the tpwd becomes ₲ before
                            // JDGoodShareManager.SetShareText is called.
                            JDShortUrl = tBPromotionUrl.tpwd.Replace("￥", "₲");
                            JDGoodShareManager.instance.SetShareText();
                            break;
                        case JDZhuanLianType.freeact:
                            OpenTaoBaoApp("", tBPromotionUrl.shortUrl);
                            break;
                        case JDZhuanLianType.newfreeGoods:
                            //提示跳转
                            OpenTaoBaoApp("", tBPromotionUrl.shortUrl);
                            break;
                    }
                }
            }
        }
    }
    #endregion

    #region 商品淘口令缓存查询
    public void GoodSeachLXCLink(string keyword)
    {
        int randint = UnityEngine.Random.Range(100000, 999999);
        long UT = TBConvertDateTimeToStr(System.DateTime.Now) * 1000;
        // The suggestion type is fixed at 1 for every query.
        int type = 1;
        string signRan = MD5Encrypt(String.Format("appKey={0}&timer={1}&nonce={2}&key={3}", this.dtkAppKey, UT, randint, this.dtkAppSecret));
        string url = String.Format("https://openapi.dataoke.com/api/goods/search-suggestion?appKey={0}&nonce={1}&signRan={2}&timer={3}&version=v1.0.2&keyWords={4}&type={5}", this.dtkAppKey, randint, signRan, UT, keyword,type);
        StartCoroutine("DTKSeachLXCLinkGet", url);
    }

    IEnumerator DTKSeachLXCLinkGet(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        if (webRequest.error != null)
        {
            Debug.Log("Get失败  " + webRequest.error);
        }
        else
        {
            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if (jsonData.Keys.Contains("code"))
            {
                if (!jsonData["code"].ToString().Equals("0"))
                {
                    Debug.LogError("转链失败 原因为：" + jsonData["msg"].ToString());
                }
                else
                {
                    JsonData SeachLXCInfo = jsonData["data"];
                    GoodsSeachLXCList = new List<GoodsSeachLXCInfo>();
                    if (SeachLXCInfo.IsArray)
                    {
                        for(int i = 0; i < SeachLXCInfo.Count;i++)
                        {
                            GoodsSeachLXCInfo tempInfo = new GoodsSeachLXCInfo();
                            tempInfo.kword =SeachLXCInfo[i]["kw"].ToString();
                            tempInfo.total = (int)SeachLXCInfo[i]["total"];
                            GoodsSeachLXCList.Add(tempInfo);
                        }
                        // The list is stored every time, but passed to GoodSearchManager only
                        // while SeachLXCKey is non-empty.
                        if (SeachLXCKey != "")
                        {
                            GoodSearchManager.instance.AddSeachLXCItem(GoodsSeachLXCList);
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region 淘宝授权与跳转
    public void TaoBaoReletionLogin(int uid)
    {
        // state carries the uid as decimal text, and WSManager.isLocalServer chooses between the
        // two redirect targets.
        string state = uid.ToString();
        string url = "";
        if (WSManager.instance.isLocalServer)
        {
            url = string.Format("https://oauth.taobao.com/authorize?response_type=code&client_id={0}&redirect_uri={1}&state={2}&view=wap", "YOUR_TAOBAO_APP_KEY", "http://debug.shsj.example:1234/webTaoBaoCallBack", state);
        }
        else
        {
            url = string.Format("https://oauth.taobao.com/authorize?response_type=code&client_id={0}&redirect_uri={1}&state={2}&view=wap", "YOUR_TAOBAO_APP_KEY", "http://release.shsj.example:1234/webTaoBaoCallBack", state);
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _LoginTaoBaoAPP(url);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            jo.Call("LoginTaoBaoAPP", url);
        }
    }

    /// <summary>
    /// pid reaches only the Android activity; iOS receives just the url.
    /// </summary>
    public void OpenTaoBaoApp(string pid, string url)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _OpenTaoBaoAPP(url);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            jo.Call("OpenTaoBaoAPP", url, pid);
        }
    }

    [DllImport("__Internal", EntryPoint = "_LoginTaoBaoAPP")]
    private static extern void _LoginTaoBaoAPP(string url);
    [DllImport("__Internal", EntryPoint = "_OpenTaoBaoAPP")]
    private static extern void _OpenTaoBaoAPP(string url);
    #endregion
    #endregion

    #region 京东API

    public void JFGoodsQuery(int eliteId, int pageIndex, string sortName, string sort)
    {
        // The variable named app_key holds the pid sent in the body, while access_token holds the
        // value sent as app_key.
        string app_key = "YOUR_JD_PID";
        string secret = "YOUR_JD_APP_SECRET";
        string access_token = "YOUR_JD_APP_KEY";
        string timestamp = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        string method = "jd.union.open.goods.jingfen.query";
        JFReq qequest = new JFReq();
        qequest.goodsReq = new JFGoodsReq();
        qequest.goodsReq.eliteId = eliteId;
        qequest.goodsReq.pageIndex = pageIndex;
        // Page size is fixed at 10, whatever the caller's screen shows.
        qequest.goodsReq.pageSize = 10;
        qequest.goodsReq.pid = app_key;
        qequest.goodsReq.sortName = sortName;
        qequest.goodsReq.sort = sort;

        string json = JsonMapper.ToJson(qequest);
        // JD router signature: the secret, then each signed name followed by its value in
        // alphabetical order (app_key, format, method, param_json, sign_method, timestamp, v),
        // then the secret again, hashed by MD5Encrypt to uppercase hex. The empty access_token in
        // the URL is not signed.
        string sign = MD5Encrypt(String.Format("{0}app_key{1}formatjsonmethod{2}param_json{3}sign_methodmd5timestamp{4}v1.0{5}",
         secret, access_token, method, json, timestamp, secret));
        string url = String.Format("https://router.jd.com/api?v=1.0&method={0}&access_token=&app_key={1}&sign_method=md5&format=json&timestamp={2}&sign={3}&param_json={4}",
             method, access_token, timestamp, sign, json);
        StartCoroutine("JFGetGoodsQuery", url);
    }

    /// <summary>
    /// 查询商品购买just
    /// </summary>
    /// <returns></returns>
    IEnumerator JFGetGoodsQuery(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        // The loading panel is hidden as soon as the request completes, success or not.
        SHLiveMainManager.instance.LoadingPanelTran.gameObject.SetActive(false);
        if (webRequest.error != null)
        {
            Debug.Log("error is :" + webRequest.error);
        }
        else
        {
            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if (jsonData.Keys.Contains("jd_union_open_goods_jingfen_query_response"))
            {
                // result holds a JSON document as a string, so it is parsed again before code is
                // read; only code 200 is handled as success.
                JsonData data = JsonMapper.ToObject(jsonData["jd_union_open_goods_jingfen_query_response"]["result"].ToString());
                if (data.Keys.Contains("code"))
                {
                    if (int.Parse(data["code"].ToString()) == 200)
                    {
                        JsonData jdInfo = data["data"];
                        // An empty page shows a no-more-data tip and stops without calling any
                        // screen, leaving jFGoodsInfos as it was.
                        if (jdInfo.Count < 1)
                        {
                            PanelMgr.instance.OpenPanel<ShowTips>(string.Empty, "没有更多数据了");
                            yield break;
                        }
                        if (jdInfo.IsArray)
                        {
                            jFGoodsInfos = new List<JFGoodsInfo>();
                            for (int i = 0; i < jdInfo.Count; i++)
                            {
                                JFGoodsInfo goodsInfo = new JFGoodsInfo();
                                // skuId is passed through SetLongType so LitJson retypes it to Int
                                // or Long, then its text is parsed as a long.
                                goodsInfo.skuId = long.Parse((SetLongType(jdInfo[i]["skuId"])).ToString());
                                goodsInfo.skuName = jdInfo[i]["skuName"].ToString();
                                goodsInfo.shopName = jdInfo[i]["shopInfo"]["shopName"].ToString();
                                goodsInfo.imageUrl = jdInfo[i]["imageInfo"]["imageList"][0]["url"].ToString();

                                // Without a coupon, the list price and the API's own commission
                                // are used and couponLink is emptied.
                                if (jdInfo[i]["couponInfo"]["couponList"].Count < 1)
                                {
                                    goodsInfo.lowestCouponPrice = (double)jdInfo[i]["priceInfo"]["lowestPrice"];
                                    goodsInfo.couponCommission = (double)jdInfo[i]["commissionInfo"]["commission"];
                                    goodsInfo.couponLink = "";
                                }
                                else
                                {
                                    // The first coupon is the default; the first one with isBest 1
                                    // replaces it. isBest presence is tested by searching the
                                    // coupon's serialized JSON for that text.
                                    goodsInfo.couponLink = jdInfo[i]["couponInfo"]["couponList"][0]["link"].ToString();
                                    goodsInfo.discount = (double)jdInfo[i]["couponInfo"]["couponList"][0]["discount"];
                                    for (int j = 0; j < jdInfo[i]["couponInfo"]["couponList"].Count; j++)
                                    {
                                        if (JsonMapper.ToJson(jdInfo[i]["couponInfo"]["couponList"][j]).Contains("isBest"))
                                        {
                                            if (jdInfo[i]["couponInfo"]["couponList"][j]["isBest"].ToString() == "1")
                                            {
                                                goodsInfo.couponLink = jdInfo[i]["couponInfo"]["couponList"][j]["link"].ToString();
                                                goodsInfo.discount = (double)jdInfo[i]["couponInfo"]["couponList"][j]["discount"];
                                                break;
                                            }
                                        }
                                    }
                                    // The coupon applies only when it is smaller than lowestPrice.
                                    // With lowestPrice 100, discount 20 and commissionShare 10,
                                    // lowestCouponPrice is 80 and couponCommission is 80 × 0.1 =
                                    // 8. A discount of 100 or more falls back to the uncouponed
                                    // values and clears couponLink.
                                    if ((double)jdInfo[i]["priceInfo"]["lowestPrice"] > goodsInfo.discount)
                                    {
                                        goodsInfo.lowestCouponPrice = (double)jdInfo[i]["priceInfo"]["lowestPrice"] - goodsInfo.discount;
                                        goodsInfo.couponCommission = (double)goodsInfo.lowestCouponPrice * ((double)jdInfo[i]["commissionInfo"]["commissionShare"] / 100d);
                                    }
                                    else
                                    {
                                        goodsInfo.lowestCouponPrice = (double)jdInfo[i]["priceInfo"]["lowestPrice"];
                                        goodsInfo.couponCommission = (double)jdInfo[i]["commissionInfo"]["commission"];
                                        goodsInfo.couponLink = "";
                                    }
                                }
                                goodsInfo.imageUrls = new List<JDGoodImage>();

                                // Up to 8 image URLs are kept, the first being the same as
                                // imageUrl.
                                int count = jdInfo[i]["imageInfo"]["imageList"].Count;
                                if (count > 8)
                                {
                                    count = 8;
                                }
                                for (int j = 0; j < count; j++)
                                {
                                    JDGoodImage imgInfo = new JDGoodImage();
                                    imgInfo.imageUrl = jdInfo[i]["imageInfo"]["imageList"][j]["url"].ToString();
                                    goodsInfo.imageUrls.Add(imgInfo);
                                }
                                // price always keeps the uncouponed lowestPrice.
                                goodsInfo.price = (double)jdInfo[i]["priceInfo"]["lowestPrice"];
                                goodsInfo.inOrderCount30Days = (int)jdInfo[i]["inOrderCount30Days"];
                                goodsInfo.materialUrl = jdInfo[i]["materialUrl"].ToString();
                                // This parser stores cid2Name; JDGetGoodsQuery stores cid3Name.
                                goodsInfo.cidName = jdInfo[i]["categoryInfo"]["cid2Name"].ToString();
                                jFGoodsInfos.Add(goodsInfo);
                            }
                        }
                        // Routing follows Global.jfgettype, not jdgetType. Recommend, nine and
                        // pingou page by their screen's counter; todaybt always calls
                        // AddRecommendGoodsItem and leaves JDModuleManager.OffsetPage unchanged.
                        switch (Global.jfgettype)
                        {
                            case JFGetType.Recommend:
                                // A page that the open shopping-guide panel waits for is its own.
                                if (GoodGruideManager.instance != null && !GoodGruideManager.instance.isRecommendGoods)
                                {
                                    if (GoodGruideManager.instance.Recommendoffset == 1)
                                    {
                                        GoodGruideManager.instance.AddRecommendGoodsItem(jFGoodsInfos);
                                    }
                                    else
                                    {
                                        GoodGruideManager.instance.AddRecommendSingleItem(jFGoodsInfos);
                                    }
                                    GoodGruideManager.instance.Recommendoffset = GoodGruideManager.instance.Recommendoffset + 1;
                                    break;
                                }
                                // When no shopping-guide panel is waiting, the page goes to
                                // SHLiveMainManager under the same first-page rule.
                                if (SHLiveMainManager.instance.Recommendoffset == 1)
                                {
                                    SHLiveMainManager.instance.AddRecommendGoodsItem(jFGoodsInfos);
                                }
                                else
                                {
                                    SHLiveMainManager.instance.AddRecommendSingleItem(jFGoodsInfos);
                                }
                                SHLiveMainManager.instance.Recommendoffset = SHLiveMainManager.instance.Recommendoffset + 1;
                                break;
                            // nine and pingou take the same JDModuleManager path.
                            case JFGetType.nine:
                                if (JDModuleManager.instance.OffsetPage == 1)
                                {
                                    JDModuleManager.instance.AddRecommendGoodsItem(jFGoodsInfos);
                                }
                                else
                                {
                                    JDModuleManager.instance.AddRecommendSingleItem(jFGoodsInfos);
                                }
                                JDModuleManager.instance.OffsetPage = JDModuleManager.instance.OffsetPage + 1;
                                break;
                            case JFGetType.pingou:
                                if (JDModuleManager.instance.OffsetPage == 1)
                                {
                                    JDModuleManager.instance.AddRecommendGoodsItem(jFGoodsInfos);
                                }
                                else
                                {
                                    JDModuleManager.instance.AddRecommendSingleItem(jFGoodsInfos);
                                }
                                JDModuleManager.instance.OffsetPage = JDModuleManager.instance.OffsetPage + 1;
                                break;
                            case JFGetType.todaybt:
                                JDModuleManager.instance.AddRecommendGoodsItem(jFGoodsInfos);
                                break;
                        }
                    }
                    else
                    {
                        // Reached for any code other than 200.
                        PanelMgr.instance.OpenPanel<ShowTips>(string.Empty, "未查询到有效商品");
                        SHLiveMainManager.instance.LoadingPanelTran.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 返回的对象的json转换为长整数为整形
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static JsonData SetLongType(JsonData data)
    {
        // Retypes data in place and returns the same object: text that fits int, such as 123,
        // makes it Int, while 12345678901 makes it Long.
        int num = 0;
        // Text that is not an integer at all also lands on Long.
        if (int.TryParse(data.ToString(), out num))
        {
            data.SetJsonType(JsonType.Int);
        }
        else
        {
            data.SetJsonType(JsonType.Long);
        }
        return data;
    }

    /// <summary>
    /// 获取京粉商品详情
    /// </summary>
    /// <param name="skuIds"></param>
    public void GoodsInfoQuery(string skuIds)
    {
        // skuIds is a comma-separated list placed verbatim in the body; its image URLs fill
        // goodsImageUrls, and the reply then refreshes the order screen chosen by
        // Global.jdordertype.
        string secret = "YOUR_JD_APP_SECRET";
        string access_token = "YOUR_JD_APP_KEY";
        string timestamp = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        string method = "jd.union.open.goods.promotiongoodsinfo.query";
        GoodsInfoReq req = new GoodsInfoReq()
        {
            skuIds = skuIds
        };
        string json = JsonMapper.ToJson(req);
        // Same signature scheme as JFGoodsQuery; the raw json and timestamp are signed, while the
        // URL carries them through UrlEncode.
        string sign = MD5Encrypt(String.Format("{0}app_key{1}formatjsonmethod{2}param_json{3}sign_methodmd5timestamp{4}v1.0{5}",
         secret, access_token, method, json, timestamp, secret));
        string url = String.Format("https://router.jd.com/api?v=1.0&method={0}&access_token=&app_key={1}&sign_method=md5&format=json&timestamp={2}&sign={3}&param_json={4}",
             method, access_token, UrlEncode(timestamp), sign, UrlEncode(json));
        StartCoroutine("GeGoodsInfoQuery", url);
    }

    /// <summary>
    /// 读取推广商品详情
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    IEnumerator GeGoodsInfoQuery(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        if (webRequest.error != null)
        {
            Debug.Log("error is :" + webRequest.error);
        }
        else
        {
            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if (jsonData.Keys.Contains("jd_union_open_goods_promotiongoodsinfo_query_response"))
            {
                JsonData data = JsonMapper.ToObject(jsonData["jd_union_open_goods_promotiongoodsinfo_query_response"]["result"].ToString());
                if (data.Keys.Contains("code"))
                {
                    if (int.Parse(data["code"].ToString()) == 200)
                    {
                        // Presence of data is tested by searching the serialized reply for the
                        // text, not by key.
                        if (JsonMapper.ToJson(data).Contains("data"))
                        {
                            JsonData goodInfos = data["data"];
                            if (goodInfos.IsArray)
                            {
                                if (goodInfos.Count > 0)
                                {
                                    for (int i = 0; i < goodInfos.Count; i++)
                                    {
                                        string skuId = goodInfos[i]["skuId"].ToString();
                                        //商品图片
                                        string imgUrl = goodInfos[i]["imgUrl"].ToString();
                                        // The first URL per sku wins; a later reply cannot change
                                        // a cached image.
                                        if (!goodsImageUrls.ContainsKey(skuId))
                                        {
                                            goodsImageUrls.Add(skuId, imgUrl);
                                        }
                                    }
                                }
                            }
                        }
                        // The order screen is refreshed after any code 200 reply, even one with no
                        // goods, from PlayerData.JDguideMyOrderList. At offset 0 AddOrderItem is
                        // called, after that AddOrderSingle, and offset then grows by orderCount,
                        // from 0 to 10 when orderCount is 10.
                        switch (Global.jdordertype)
                        {
                            case JDOrderType.my:
                                if (MyGoodsOrderManager.instance.offset == 0)
                                {
                                    MyGoodsOrderManager.instance.AddOrderItem(PlayerData.Instance.JDguideMyOrderList);
                                }
                                else
                                {
                                    MyGoodsOrderManager.instance.AddOrderSingle(PlayerData.Instance.JDguideMyOrderList);
                                }
                                MyGoodsOrderManager.instance.offset += MyGoodsOrderManager.instance.orderCount;
                                break;
                            // zulao and zuyuan drive TribeGoodsOrderManager the same way.
                            case JDOrderType.zulao:
                                if(TribeGoodsOrderManager.instance.offset == 0)
                                {
                                    TribeGoodsOrderManager.instance.AddOrderItem(PlayerData.Instance.JDguideMyOrderList);
                                }
                                else
                                {
                                    TribeGoodsOrderManager.instance.AddOrderSingle(PlayerData.Instance.JDguideMyOrderList);
                                }
                                TribeGoodsOrderManager.instance.offset += TribeGoodsOrderManager.instance.orderCount;
                                break;
                            case JDOrderType.zuyuan:
                                if (TribeGoodsOrderManager.instance.offset == 0)
                                {
                                    TribeGoodsOrderManager.instance.AddOrderItem(PlayerData.Instance.JDguideMyOrderList);
                                }
                                else
                                {
                                    TribeGoodsOrderManager.instance.AddOrderSingle(PlayerData.Instance.JDguideMyOrderList);
                                }
                                TribeGoodsOrderManager.instance.offset += TribeGoodsOrderManager.instance.orderCount;
                                break;
                        }
                    }
                }
            }
        }
    }

    #endregion

    #region 京客API

    /// <summary>
    /// 查询京客商品
    /// </summary>
    /// <param name="keyword"></param>
    /// <param name="pageIndex"></param>
    /// <param name="pageSize"></param>
    /// <param name="sort"></param>
    public void JDGoodsQuery(string keyword, int pageIndex, int pageSize, string sort, string sortName, int iscoupon, int ispg,string isJD)
    {
        // Keyword search against the JD union goods API, signed like JFGoodsQuery; iscoupon, ispg
        // and isJD go straight into the body.
        string app_key = "YOUR_JD_PID";
        string secret = "YOUR_JD_APP_SECRET";
        string access_token = "YOUR_JD_APP_KEY";
        string timestamp = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        string method = "jd.union.open.goods.query";
        ReqDTO qequest = new ReqDTO();
        qequest.goodsReqDTO = new GoodsReqDTO();
        qequest.goodsReqDTO.isCoupon = iscoupon;
        qequest.goodsReqDTO.keyword = keyword;
        qequest.goodsReqDTO.pageIndex = pageIndex;
        qequest.goodsReqDTO.pageSize = pageSize;
        qequest.goodsReqDTO.pid = app_key;
        qequest.goodsReqDTO.sort = sort;
        qequest.goodsReqDTO.sortName = sortName;
        qequest.goodsReqDTO.isPG = ispg;
        qequest.goodsReqDTO.isJD = isJD;
        string json = JsonMapper.ToJson(qequest);
        string sign = MD5Encrypt(String.Format("{0}app_key{1}formatjsonmethod{2}param_json{3}sign_methodmd5timestamp{4}v1.0{5}",
         secret, access_token, method, json, timestamp, secret));
        string url = String.Format("https://router.jd.com/api?v=1.0&method={0}&access_token=&app_key={1}&sign_method=md5&format=json&timestamp={2}&sign={3}&param_json={4}",
             method, access_token, timestamp, sign, json);
        // Recorded before the request starts, so the reply handler compares its retry keyword with
        // the latest query.
        JDkeyword = keyword;
        StartCoroutine("JDGetGoodsQuery", url);
    }

    IEnumerator JDGetGoodsQuery(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();

        if (webRequest.error != null)
        {
            Debug.Log("error is :" + webRequest.error);
        }
        else
        {
            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if (jsonData.Keys.Contains("jd_union_open_goods_query_response"))
            {
                JsonData data = JsonMapper.ToObject(jsonData["jd_union_open_goods_query_response"]["result"].ToString());
                if (data.Keys.Contains("code"))
                {
                    if (int.Parse(data["code"].ToString()) == 200)
                    {
                        // A 200 reply without data shows a no-more-goods tip and leaves
                        // jDGoodsInfos unchanged.
                        if (data.Keys.Contains("data"))
                        {
                            JsonData jdInfo = data["data"];
                            if (jdInfo.IsArray)
                            {
                                jDGoodsInfos = new List<JFGoodsInfo>();
                                for (int i = 0; i < jdInfo.Count; i++)
                                {
                                    JFGoodsInfo goodsInfo = new JFGoodsInfo();
                                    goodsInfo.skuId = long.Parse((SetLongType(jdInfo[i]["skuId"])).ToString());
                                    goodsInfo.skuName = jdInfo[i]["skuName"].ToString();
                                    goodsInfo.shopName = jdInfo[i]["shopInfo"]["shopName"].ToString();
                                    goodsInfo.imageUrl = jdInfo[i]["imageInfo"]["imageList"][0]["url"].ToString();

                                    // Coupon choice and price arithmetic follow the same rules as
                                    // JFGetGoodsQuery.
                                    if (jdInfo[i]["couponInfo"]["couponList"].Count < 1)
                                    {
                                        goodsInfo.lowestCouponPrice = (double)jdInfo[i]["priceInfo"]["lowestPrice"];
                                        goodsInfo.couponCommission = (double)jdInfo[i]["commissionInfo"]["commission"];
                                        goodsInfo.couponLink = "";
                                    }
                                    else
                                    {
                                        goodsInfo.couponLink = jdInfo[i]["couponInfo"]["couponList"][0]["link"].ToString();
                                        goodsInfo.discount = (double)jdInfo[i]["couponInfo"]["couponList"][0]["discount"];
                                        for (int j = 0; j < jdInfo[i]["couponInfo"]["couponList"].Count; j++)
                                        {
                                            if (JsonMapper.ToJson(jdInfo[i]["couponInfo"]["couponList"][j]).Contains("isBest"))
                                            {
                                                if (jdInfo[i]["couponInfo"]["couponList"][j]["isBest"].ToString() == "1")
                                                {
                                                    goodsInfo.couponLink = jdInfo[i]["couponInfo"]["couponList"][j]["link"].ToString();
                                                    goodsInfo.discount = (double)jdInfo[i]["couponInfo"]["couponList"][j]["discount"];
                                                    break;
                                                }
                                            }
                                        }
                                        if ((double)jdInfo[i]["priceInfo"]["lowestPrice"] > goodsInfo.discount)
                                        {
                                            goodsInfo.lowestCouponPrice = (double)jdInfo[i]["priceInfo"]["lowestPrice"] - goodsInfo.discount;
                                            goodsInfo.couponCommission = (double)goodsInfo.lowestCouponPrice * ((double)jdInfo[i]["commissionInfo"]["commissionShare"] / 100d);
                                        }
                                        else
                                        {
                                            goodsInfo.lowestCouponPrice = (double)jdInfo[i]["priceInfo"]["lowestPrice"];
                                            goodsInfo.couponCommission = (double)jdInfo[i]["commissionInfo"]["commission"];
                                            goodsInfo.couponLink = "";
                                        }
                                    }
                                    goodsInfo.imageUrls = new List<JDGoodImage>();
                                    int count = jdInfo[i]["imageInfo"]["imageList"].Count;
                                    if (count > 8)
                                    {
                                        count = 8;
                                    }
                                    for (int j = 0; j < count; j++)
                                    {
                                        JDGoodImage imgInfo = new JDGoodImage();
                                        imgInfo.imageUrl = jdInfo[i]["imageInfo"]["imageList"][j]["url"].ToString();
                                        goodsInfo.imageUrls.Add(imgInfo);
                                    }
                                    goodsInfo.price = (double)jdInfo[i]["priceInfo"]["lowestPrice"];
                                    goodsInfo.inOrderCount30Days = (int)jdInfo[i]["inOrderCount30Days"];
                                    goodsInfo.materialUrl = jdInfo[i]["materialUrl"].ToString();
                                    goodsInfo.cidName = jdInfo[i]["categoryInfo"]["cid3Name"].ToString();
                                    jDGoodsInfos.Add(goodsInfo);
                                }
                            }
                            // search pages by GoodSearchReturnManager.searchOffsetPage; detail
                            // passes the whole page to JDGoodDetailManager.
                            switch (jdgetType)
                            {
                                case JDGetType.search:
                                    if (GoodSearchReturnManager.instance.searchOffsetPage == 1)
                                    {
                                        GoodSearchReturnManager.instance.AddRecommendGoodsItem(jDGoodsInfos);
                                    }
                                    else
                                    {
                                        GoodSearchReturnManager.instance.AddRecommendSingleItem(jDGoodsInfos);
                                    }
                                    GoodSearchReturnManager.instance.searchOffsetPage = GoodSearchReturnManager.instance.searchOffsetPage + 1;
                                    break;
                                case JDGetType.detail:
                                    JDGoodDetailManager.instance.AddRecommendGoodsItem(jDGoodsInfos);
                                    break;
                            }
                        }
                        else
                        {
                            PanelMgr.instance.OpenPanel<ShowTips>(string.Empty, "未查询到更多商品");
                        }
                    }
                    else
                    {
                        // A non-200 code in search mode still calls AddRecommendGoodsItem with the
                        // list left from the previous successful query.
                        switch (jdgetType)
                        {
                            case JDGetType.search:

                                PanelMgr.instance.OpenPanel<ShowTips>(string.Empty, "未查询到更多商品");
                                GoodSearchReturnManager.instance.AddRecommendGoodsItem(jDGoodsInfos);
                                break;
                            case JDGetType.detail:
                                // On failure from the detail page, searches again with at most the
                                // first five characters of the current item's name, unless that
                                // keyword was the one that just failed.
                                string retryKeyword = PlayerData.Instance.JFgoodDetailInfo.skuName.Substring(0, Math.Min(5, PlayerData.Instance.JFgoodDetailInfo.skuName.Length));
                                if (JDkeyword != retryKeyword)
                                {
                                    // Page 0, size 5, coupons only. The call also sets JDkeyword
                                    // to this prefix, so a second failure with the same prefix
                                    // does not retry again.
                                    JDGoodsQuery(retryKeyword, 0, 5, "", "", 1, 0,"");
                                }
                                break;
                        }
                    }
                }
            }
        }
    }

    #endregion

    #region 通用的API
    /// <summary>
    /// 获取推广链接
    /// </summary>
    /// <param name="materialId"></param>
    /// <param name="couponUrl"></param>
    /// <param name="uid"></param>
    /// <param name="positionId"></param>
    public void JDPromotionCodeReq(string materialId, string couponUrl, int uid, long positionId, string giftCouponKey)
    {
        // Converts a material URL into a short link tied to a subUnionId of shsj followed by the
        // uid, so uid 42 gives shsj42.
        string secret = "YOUR_JD_APP_SECRET";
        string access_token = "YOUR_JD_APP_KEY";
        string timestamp = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        string method = "jd.union.open.promotion.bysubunionid.get";

        PromotionReq req = new PromotionReq();

        req.promotionCodeReq = new PromotionCodeReq();
        req.promotionCodeReq.materialId = materialId;
        req.promotionCodeReq.subUnionId = "shsj" + uid;
        req.promotionCodeReq.positionId = positionId;
        req.promotionCodeReq.couponUrl = couponUrl;
        req.promotionCodeReq.chainType = 2;
        req.promotionCodeReq.giftcouponKey = giftCouponKey;
        string json = JsonMapper.ToJson(req);
        string sign = MD5Encrypt(String.Format("{0}app_key{1}formatjsonmethod{2}param_json{3}sign_methodmd5timestamp{4}v1.0{5}",
         secret, access_token, method, json, timestamp, secret));
        // Unlike the query calls, this URL has no access_token parameter; json and timestamp are
        // signed raw and sent through UrlEncode.
        string url = String.Format("https://router.jd.com/api?v=1.0&method={0}&app_key={1}&sign_method=md5&format=json&timestamp={2}&sign={3}&param_json={4}",
             method, access_token, UrlEncode(timestamp), sign, UrlEncode(json));
        StartCoroutine("JDGetPromotionCode", url);
    }
    IEnumerator JDGetPromotionCode(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        if (webRequest.error == null)
        {
            long positionID;
            // Either of two error texts starts a new conversion with a fixed position ID for the
            // platform and mode, with the coupon URL and gift key left empty. buy and share reuse
            // PlayerData.JFgoodDetailInfo.materialUrl, while the free-activity modes use Global's
            // URL and position. Other modes, giftGoods included, just stop.
            if (webRequest.downloadHandler.text.Contains("json转换时错误") || webRequest.downloadHandler.text.Contains("优惠券已过期"))
            {
                positionID = 0;
                if (Application.platform == RuntimePlatform.Android)
                {
                    switch (jdzhuanlianType)
                    {
                        case JDZhuanLianType.buy:
                            positionID = 3002673170;//常规商品购买 安卓
                            JDPromotionCodeReq(PlayerData.Instance.JFgoodDetailInfo.materialUrl, "", PlayerData.Instance.UID, positionID, "");
                            break;
                        case JDZhuanLianType.share:
                            positionID = 2338138551;//常规商品分享  安卓
                            JDPromotionCodeReq(PlayerData.Instance.JFgoodDetailInfo.materialUrl, "", PlayerData.Instance.UID, positionID, "");
                            break;
                        case JDZhuanLianType.freeact:
                            positionID = Global.freeactivityPositionID;
                            JDPromotionCodeReq(Global.freeactivityGoodUrl, "", PlayerData.Instance.UID, positionID, "");
                            break;
                        case JDZhuanLianType.newfreeGoods:
                            positionID = Global.freeactivityPositionID;
                            JDPromotionCodeReq(Global.freeactivityGoodUrl, "", PlayerData.Instance.UID, positionID, "");
                            break;
                    }
                    yield break;
                }
                else
                {
                    // Every non-Android platform, the editor included, uses this set of position
                    // IDs.
                    switch (jdzhuanlianType)
                    {
                        case JDZhuanLianType.buy:
                            positionID = 3002678147;//常规商品购买 iOS
                            JDPromotionCodeReq(PlayerData.Instance.JFgoodDetailInfo.materialUrl, "", PlayerData.Instance.UID, positionID, "");
                            break;
                        case JDZhuanLianType.share:
                            positionID = 3002674169;//常规商品分享  iOS
                            JDPromotionCodeReq(PlayerData.Instance.JFgoodDetailInfo.materialUrl, "", PlayerData.Instance.UID, positionID, "");
                            break;
                        case JDZhuanLianType.freeact:
                            positionID = Global.freeactivityPositionID;
                            JDPromotionCodeReq(Global.freeactivityGoodUrl, "", PlayerData.Instance.UID, positionID, "");
                            break;
                        case JDZhuanLianType.newfreeGoods:
                            positionID = Global.freeactivityPositionID;
                            JDPromotionCodeReq(Global.freeactivityGoodUrl, "", PlayerData.Instance.UID, positionID, "");
                            break;
                    }
                    yield break;
                }
            }
            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if (jsonData.Keys.Contains("jd_union_open_promotion_bysubunionid_get_response"))
            {
                // result is again a JSON string, parsed a second time.
                JsonData data = JsonMapper.ToObject(jsonData["jd_union_open_promotion_bysubunionid_get_response"]["result"].ToString());
                if (data.Keys.Contains("code"))
                {
                    if (int.Parse(data["code"].ToString()) == 200)
                    {
                        JsonData vshortUrl = data["data"];
                        // Every mode except share opens the short link through OpenJDApp; share
                        // stores it in JDShortUrl and refreshes the share text.
                        switch (jdzhuanlianType)
                        {
                            case JDZhuanLianType.buy:
                                OpenJDApp(vshortUrl["shortURL"].ToString());
                                break;
                            case JDZhuanLianType.share:
                                JDShortUrl = vshortUrl["shortURL"].ToString();
                                JDGoodShareManager.instance.SetShareText();
                                break;
                            case JDZhuanLianType.freeact:
                                OpenJDApp(vshortUrl["shortURL"].ToString());
                                break;
                            case JDZhuanLianType.newfreeGoods:
                                OpenJDApp(vshortUrl["shortURL"].ToString());
                                break;
                            case  JDZhuanLianType.giftGoods:
                                OpenJDApp(vshortUrl["shortURL"].ToString());
                                break;
                        }
                    }
                }
            }
        }
    }

    #endregion
    #region 转换
    public static string UrlEncode(string str)
    {
        // Percent-escapes every UTF-8 byte, letters and digits included, in lowercase hex: ab
        // becomes %61%62, a space %20, and a Chinese character three escapes.
        StringBuilder sb = new StringBuilder();
        byte[] byStr = System.Text.Encoding.UTF8.GetBytes(str);
        for (int i = 0; i < byStr.Length; i++)
        {
            sb.Append("%" + System.Convert.ToString(byStr[i], 16));
        }
        return sb.ToString();
    }
    #endregion
    #region 订单查询API
    public void JDOrderQueryReq()
    {
        string secret = "YOUR_JD_APP_SECRET";
        string access_token = "YOUR_JD_APP_KEY";
        string timestamp = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        string method = "jd.union.open.order.query";

        OrderQueryReq req = new OrderQueryReq();
        req.orderReq = new OrderResp();
        // One page of 10 orders with type 1, signed the same way as the other JD union requests.
        req.orderReq.pageNo = 1;
        req.orderReq.pageSize = 10;
        req.orderReq.time = "202007142016";
        req.orderReq.type = 1;

        string json = JsonMapper.ToJson(req);
        string sign = MD5Encrypt(String.Format("{0}app_key{1}formatjsonmethod{2}param_json{3}sign_methodmd5timestamp{4}v1.0{5}",
         secret, access_token, method, json, timestamp, secret));
        string url = String.Format("https://router.jd.com/api?v=1.0&method={0}&access_token=&app_key={1}&sign_method=md5&format=json&timestamp={2}&sign={3}&param_json={4}",
             method, access_token, timestamp, sign, json);
        StartCoroutine("JDGetOrderQuery", url);
    }

    IEnumerator JDGetOrderQuery(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
    }

    #endregion
    #region 加密

    public static string MD5Encrypt(string strText)
    {
        // Hashes the UTF-8 bytes and returns 32 uppercase hex digits; each byte is written as two
        // lowercase digits and the whole string is uppercased at the end.
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] result = md5.ComputeHash(Encoding.UTF8.GetBytes(strText));
        string str = null;
        for (int i = 0; i < result.Length; i++)
        {

            // Concatenation starts from null, which C# string addition treats as empty.
            str += (result[i].ToString("x2"));
        }
        return str.ToUpper();
    }
    #endregion
    
    public void SetCancesScrosHeight(Transform parent,float toph,float bottomh)
    {
        // Screen height in units of a layout 1080 wide: a 720×1280 screen gives 1080 / 720 × 1280
        // = 1920.
        float height = ((1080.0f / (float)Screen.width) * Screen.height);
        // The rect's height becomes what remains after toph and bottomh, so 1920 − 200 − 150 =
        // 1570.
        parent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (height-toph-bottomh));
        // Moves the centre down by toph plus half that height, −(785 + 200) = −985, so with a top
        // anchor and centred pivot the rect starts toph below the top.
        parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -((height - toph - bottomh) / 2+toph));
    }


    #region 惊天团API
    public void GetJTTGoodsInfo(long skuID)
    {
        string appid = "YOUR_JTT_APP_ID";
        string appkey = "YOUR_JTT_APP_KEY";
        // skuID is sent as the keyword; this service gets appid and appkey in the query and no
        // computed signature.
        string url = String.Format("http://japi.jingtuitui.com/api/jd_goods_query&v=v2&appid={0}&appkey={1}&keyword={2}", appid, appkey, skuID);
        StartCoroutine("GetJTTGoodsInfoQuery", url);
    }

    /// <summary>
    /// 读取推广商品详情
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    IEnumerator GetJTTGoodsInfoQuery(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();

        if (webRequest.error != null)
        {
            Debug.Log("error is :" + webRequest.error);
        }
        else
        {
            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if (jsonData.Keys.Contains("error_response"))
            {
                yield break;
            }
            else
            {
                // Each goods entry overwrites link_content, so the last one wins, with blank-line
                // pairs collapsed to single newlines.
                JsonData goodsInfo = jsonData["result"]["goods"];
                if (goodsInfo.IsArray)
                {
                    for (int i = 0; i < goodsInfo.Count; i++)
                    {
                        PlayerData.Instance.JFgoodDetailInfo.link_content = goodsInfo[i]["link_content"].ToString().Replace("\r\n\r\n", "\n") ;
                    }
                }
            }
            // Called after any reply without error_response, even when goods is not an array.
            JDGoodDetailManager.instance.SetJDGoodsCotentInfo();
        }
    }
    #endregion
    #region 拼多多API

    #region 授权查询和授权
    /// <summary>
    /// 获取拼多多授权状态
    /// </summary>
    public void CheckPinDuoDuoAuthorityStatus(string pid,int uid)
    {
        // Every Pinduoduo gateway request follows one pattern: param holds each query parameter
        // except sign, SignTopRequest hashes it with PDD_client_secret, and the URL repeats the
        // same values.
        Custom_Parameters customParameters = new Custom_Parameters();
        customParameters.uid = uid.ToString();
        customParameters.sid = "shsj";
        IDictionary<string, string> param = new Dictionary<string, string>();
        param["data_type"] = "JSON";
        param["client_id"] = this.PDD_client_id;
        param["type"] = "pdd.ddk.member.authority.query";
        // Whole seconds since the Unix epoch, as text.
        param["timestamp"] = ConvertDateTimeToStr(DateTime.Now);
        param["custom_parameters"] = JsonMapper.ToJson(customParameters);
        param["pid"] = pid;
        string url = string.Format("https://gw-api.pinduoduo.com/api/router?type={0}&client_id={1}&data_type=JSON&timestamp={2}&sign={3}&custom_parameters={4}&pid={5}",
           param["type"], param["client_id"], param["timestamp"], SignTopRequest(param, this.PDD_client_secret), param["custom_parameters"],
           param["pid"]);
        // Started through the IEnumerator rather than by name, so pid can be passed as a second
        // argument.
        StartCoroutine(this.PinDuoDuoAuthorityStatusGet(url, pid));
    }

    IEnumerator PinDuoDuoAuthorityStatusGet(string url, string pid)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        if (webRequest.error != null)
        {
            Debug.LogError("获取拼多多检测失败  " + webRequest.error);

        }
        else
        {
            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if (jsonData.Keys.Contains("error_response"))
            {
                Debug.LogError("获取频道转链失败 原因为：" + jsonData["error_response"]["error_msg"].ToString());
                yield break;
            }
            else
            {
                JsonData jsonData1 = jsonData["authority_query_response"];
                // pid is remembered for PinDuoDuoAuthoritySet and bind becomes isPDDbeian before
                // the branch below reads it.
                pddbapid = pid;
                isPDDbeian = (int)jsonData1["bind"];
                if (isPDDbeian == 0)
                {

                    PanelMgr.instance.OpenPanel<PDDBeiAnManager>("");
                }
                else
                {
                    switch (jdgetType)
                    {
                        case JDGetType.hall:
                            SHLiveMainManager.instance.LoadingPanelTran.gameObject.SetActive(true);
                            // The offset comes from the hall's page counter: Recommendoffset 3
                            // gives (3 − 1) × 10 = 20 with limit 10. The panel shown first is
                            // hidden by PinDuoDuoTopGoodsQueryGet.
                            PinDuoDuoTopRankGoodsQuery(10, (SHLiveMainManager.instance.Recommendoffset - 1) * 10, 1, PlayerData.Instance.UID, pid);
                            break;
                        case JDGetType.search:
                            // In search mode the search button handler runs again now that the
                            // binding is confirmed.
                            GoodSearchManager.instance.OnSearchBtnClick();
                            break;
                    }
                    
                }
            }
        }
    }

    /// <summary>
    /// PDD进行设置授权
    /// </summary>
    /// <param name="pid"></param>
    /// <param name="uid"></param>
    public void PinDuoDuoAuthoritySet(string pid, int uid)
    {
        Custom_Parameters customParameters = new Custom_Parameters();
        customParameters.uid = uid.ToString();
        customParameters.sid = "shsj";
        // p_id_list is built from pddbapid, which PinDuoDuoAuthorityStatusGet sets, so that check
        // has to succeed before this call.
        string[] p_id_list = { this.pddbapid };

        IDictionary<string, string> param = new Dictionary<string, string>();
        param["data_type"] = "JSON";
        param["client_id"] = this.PDD_client_id;
        param["type"] = "pdd.ddk.rp.prom.url.generate";
        param["timestamp"] = ConvertDateTimeToStr(DateTime.Now);
        param["custom_parameters"] = JsonMapper.ToJson(customParameters);
        // JsonMapper writes the array as a JSON list holding one string.
        param["p_id_list"] = JsonMapper.ToJson(p_id_list);
        param["channel_type"] = "10";
        param["generate_schema_url"] = "true";
        param["generate_short_url"] = "true";
        string url =string.Format("https://gw-api.pinduoduo.com/api/router?type={0}&client_id={1}&data_type=JSON&timestamp={2}&sign={3}&custom_parameters={4}&p_id_list={5}&channel_type={6}&generate_schema_url=true&generate_short_url=true",
           param["type"] , param["client_id"] , param["timestamp"] , SignTopRequest(param, this.PDD_client_secret), param["custom_parameters"],
           param["p_id_list"] , param["channel_type"]);
        StartCoroutine("PinDuoDuoAuthorityGet", url);

    }

    IEnumerator PinDuoDuoAuthorityGet(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        if (webRequest.error != null)
        {
            Debug.LogError("获取拼多多备案失败  " + webRequest.error);
        }
        else
        {
            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if (jsonData.Keys.Contains("error_response"))
            {
                yield break;
            }
            else
            {
                JsonData promotionUrlInfo = jsonData["rp_promotion_url_generate_response"]["url_list"];


                PDDPromotionUrl promotionUrl = new PDDPromotionUrl();

                if (promotionUrlInfo.IsArray)
                {
                    promotionUrl.mobile_short_url = promotionUrlInfo[0]["mobile_short_url"].ToString();
                    promotionUrl.schema_url = promotionUrlInfo[0]["schema_url"].ToString();
                    promotionUrl.short_url = promotionUrlInfo[0]["short_url"].ToString();
                    promotionUrl.we_app_web_view_short_url = promotionUrlInfo[0]["we_app_web_view_short_url"].ToString();
                    pddPromUrl = promotionUrl;
                }
                // The filing panel is closed once a reply without error_response arrives, before
                // the link is used.
                PDDBeiAnManager.instance.OnCloseBtnclick();
                // On Android the choice of link waits for the answer in HaveAppCallBack; other
                // platforms act at once with schema_url, or short_url for sharing.
                if (Application.platform == RuntimePlatform.Android)
                {
                    guidePlatform = Guideplatform.pinduoduo;
                    CheckAppInstalled("com.xunmeng.pinduoduo");
                }
                else
                {
                    switch (jdzhuanlianType)
                    {
                        case JDZhuanLianType.buy:
                            Application.OpenURL(promotionUrl.schema_url);
                            break;
                        case JDZhuanLianType.share:
                            JDShortUrl = promotionUrl.short_url;
                            JDGoodShareManager.instance.SetShareText();
                            break;
                        case JDZhuanLianType.freeact:
                            Application.OpenURL(promotionUrl.schema_url);
                            break;
                        case JDZhuanLianType.newfreeGoods:
                            Application.OpenURL(promotionUrl.schema_url);
                            break;
                    }
                }
            }
        }
    }
    #endregion
    #region 通过权限表中的pid查询对应的多多进宝商品
    /// <summary>
    /// 多多进宝商品查询（通过custom_parameters的String类型自定义参数，生成商品推广二维码。先调用
    /// pdd.ddk.rp.prom.url.generate 获取customParameters之后在调用该接口。并可以据此转出推广二维码 WE_APP_WEB_VIEW
    /// 类型的URL文本中包含custom_parameters参数，需要完整保留，用于生成二维码
    /// </summary>
    public void PinDuoDuoTopRankGoodsQuery(int limit, int offset, int sort_type, int uid, string pid)
    {
        // Fetches limit goods from the top list starting at offset; the reply always goes to
        // SHLiveMainManager's recommendation list.
        Custom_Parameters customParameters = new Custom_Parameters();
        customParameters.uid = uid.ToString();
        customParameters.sid = "shsj";
        IDictionary<string, string> param = new Dictionary<string, string>();
        param["data_type"] = "JSON";
        param["client_id"] = this.PDD_client_id;
        param["type"] = "pdd.ddk.top.goods.list.query";
        param["timestamp"] = ConvertDateTimeToStr(DateTime.Now);
        param["custom_parameters"] = JsonMapper.ToJson(customParameters);
        param["offset"] = offset.ToString();
        param["limit"] = limit.ToString();
        param["sort_type"] = sort_type.ToString();
        param["pid"] = pid;
        string url = string.Format("https://gw-api.pinduoduo.com/api/router?type={0}&client_id={1}&data_type=JSON&timestamp={2}&offset={3}&limit={4}&sort_type={5}&sign={6}&custom_parameters={7}&pid={8}",
           param["type"], param["client_id"], param["timestamp"],param["offset"],param["limit"], param["sort_type"], SignTopRequest(param, this.PDD_client_secret), param["custom_parameters"], param["pid"]);
        StartCoroutine("PinDuoDuoTopGoodsQueryGet", url);
    }

    IEnumerator PinDuoDuoTopGoodsQueryGet(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        if (webRequest.error != null)
        {
            // The loading panel shown by the caller is hidden on every outcome.
            SHLiveMainManager.instance.LoadingPanelTran.gameObject.SetActive(false);
            yield break;
        }
        else
        {
            SHLiveMainManager.instance.LoadingPanelTran.gameObject.SetActive(false);
            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if (jsonData.Keys.Contains("error_response"))
            {
                yield break;
            }
            else
            {
                JsonData goodsData = jsonData["top_goods_list_get_response"]["list"];
                if (goodsData.IsArray)
                {
                    pDDGoodsInfos = new List<PDDGoodsInfo>();
                    for (int i = 0; i < goodsData.Count; i++)
                    {
                        PDDGoodsInfo pddGoodInfo = new PDDGoodsInfo();
                        pddGoodInfo.goods_id = long.Parse(goodsData[i]["goods_id"].ToString());
                        pddGoodInfo.goods_name = goodsData[i]["goods_name"].ToString();
                        pddGoodInfo.mall_name = goodsData[i]["mall_name"].ToString();
                        pddGoodInfo.goods_image_url = goodsData[i]["goods_image_url"].ToString();
                        pddGoodInfo.goods_thumbnail_url = goodsData[i]["goods_thumbnail_url"].ToString();
                        pddGoodInfo.min_group_price = long.Parse(goodsData[i]["min_group_price"].ToString());
                        pddGoodInfo.has_coupon =bool.Parse(goodsData[i]["has_coupon"].ToString());
                        pddGoodInfo.coupon_start_time = long.Parse(goodsData[i]["coupon_start_time"].ToString());
                        pddGoodInfo.coupon_discount = long.Parse(goodsData[i]["coupon_discount"].ToString());
                        pddGoodInfo.coupon_end_time = long.Parse(goodsData[i]["coupon_end_time"].ToString());
                        pddGoodInfo.coupon_remain_quantity = long.Parse(goodsData[i]["coupon_remain_quantity"].ToString());
                        pddGoodInfo.promotion_rate = long.Parse(goodsData[i]["promotion_rate"].ToString());
                        pddGoodInfo.search_id = goodsData[i]["search_id"].ToString();
                        pddGoodInfo.sales_tip = goodsData[i]["sales_tip"].ToString();
                        pDDGoodsInfos.Add(pddGoodInfo);
                    }
                }
                // Same first-page rule as the other hall requests, keyed on Recommendoffset.
                if (SHLiveMainManager.instance.Recommendoffset == 1)
                {
                    SHLiveMainManager.instance.AddRecommendGoodsItem(pDDGoodsInfos);
                }
                else
                {
                    SHLiveMainManager.instance.AddRecommendSingleItem(pDDGoodsInfos);
                }
                SHLiveMainManager.instance.Recommendoffset = SHLiveMainManager.instance.Recommendoffset + 1;
               
            }
        }
    }

    /// <summary>
    /// 多多进宝查询
    /// </summary>
    public void PinDuoDuoGoodsQuery(string keyword, int pageIndex, int pageSize, int sort, bool iscoupon, int uid, string pid)
    {
        Custom_Parameters customParameters = new Custom_Parameters();
        customParameters.uid = uid.ToString();
        customParameters.sid = "shsj";
        IDictionary<string, string> param = new Dictionary<string, string>();
        param["data_type"] = "JSON";
        param["client_id"] = this.PDD_client_id;
        param["type"] = "pdd.ddk.goods.search";
        param["timestamp"] = ConvertDateTimeToStr(DateTime.Now);
        param["custom_parameters"] = JsonMapper.ToJson(customParameters);
        param["keyword"] = keyword;
        param["page"] = pageIndex.ToString();
        param["page_size"] = pageSize.ToString();
        param["sort_type"] = sort.ToString();
        // bool.ToString sends True or False with a capital letter; the same text is signed, so
        // signature and URL agree.
        param["with_coupon"] = iscoupon.ToString();
        param["pid"] = pid;
        string url =string.Format("https://gw-api.pinduoduo.com/api/router?type={0}&client_id={1}&data_type=JSON&timestamp={2}&keyword={3}&page={4}&page_size={5}&sort_type={6}&with_coupon={7}&sign={8}&custom_parameters={9}&pid={10}",
            param["type"], param["client_id"],param["timestamp"], param["keyword"], param["page"],param["page_size"], param["sort_type"], param["with_coupon"],
            SignTopRequest(param, this.PDD_client_secret), param["custom_parameters"], param["pid"]);
        StartCoroutine("PinDuoDuoGoodsQueryGet", url);
    }

    IEnumerator PinDuoDuoGoodsQueryGet(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        if (webRequest.error != null)
        {
            Debug.LogError("获取拼多多商品访问失败  " + webRequest.error);

        }
        else
        {
            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if (jsonData.Keys.Contains("error_response"))
            {
                yield break;
            }
            else
            {
                JsonData goodsData = jsonData["goods_search_response"]["goods_list"];
                // An empty goods_list shows a tip but does not stop, so the screens still receive
                // an empty list.
                if (goodsData.Count < 1)
                {
                    switch (jdgetType)
                    {
                        case JDGetType.search:
                            PanelMgr.instance.OpenPanel<ShowTips>(string.Empty, "没有更多商品数据，换个商品搜索吧");
                            break;
                        case JDGetType.detail:
                            PanelMgr.instance.OpenPanel<ShowTips>(string.Empty, "暂未找到推荐商品");
                            break;
                    }
                    
                }
                if (goodsData.IsArray)
                {
                    pDDGoodsInfos = new List<PDDGoodsInfo>();
                    for (int i = 0; i < goodsData.Count; i++)
                    {
                        PDDGoodsInfo pddGoodInfo = new PDDGoodsInfo();
                        pddGoodInfo.goods_id = long.Parse(goodsData[i]["goods_id"].ToString());
                        pddGoodInfo.goods_name = goodsData[i]["goods_name"].ToString();
                        pddGoodInfo.mall_name = goodsData[i]["mall_name"].ToString();
                        pddGoodInfo.goods_image_url = goodsData[i]["goods_image_url"].ToString();
                        pddGoodInfo.goods_thumbnail_url = goodsData[i]["goods_thumbnail_url"].ToString();
                        pddGoodInfo.min_group_price = long.Parse(goodsData[i]["min_group_price"].ToString());
                        // When has_coupon is missing it is derived from coupon_discount: 500 gives
                        // true and 0 gives false.
                        if (goodsData[i].Keys.Contains("has_coupon"))
                        {
                            pddGoodInfo.has_coupon = bool.Parse(goodsData[i]["has_coupon"].ToString());
                        }
                        else
                        {
                            if (long.Parse(goodsData[i]["coupon_discount"].ToString()) > 0)
                            {
                                pddGoodInfo.has_coupon = true;
                            }
                            else
                            {
                                pddGoodInfo.has_coupon = false;
                            }
                        }

                        pddGoodInfo.coupon_start_time = long.Parse(goodsData[i]["coupon_start_time"].ToString());
                        pddGoodInfo.coupon_discount = long.Parse(goodsData[i]["coupon_discount"].ToString());
                        pddGoodInfo.coupon_end_time = long.Parse(goodsData[i]["coupon_end_time"].ToString());
                        pddGoodInfo.coupon_remain_quantity = long.Parse(goodsData[i]["coupon_remain_quantity"].ToString());
                        pddGoodInfo.promotion_rate = long.Parse(goodsData[i]["promotion_rate"].ToString());
                        pddGoodInfo.search_id = goodsData[i]["search_id"].ToString();
                        pddGoodInfo.sales_tip = goodsData[i]["sales_tip"].ToString();
                        pDDGoodsInfos.Add(pddGoodInfo);
                    }
                }
                // search pages by GoodSearchReturnManager.searchOffsetPage; detail passes the
                // whole page to JDGoodDetailManager.
                switch (jdgetType)
                {
                    case JDGetType.search:
                        if (GoodSearchReturnManager.instance.searchOffsetPage == 1)
                        {
                            GoodSearchReturnManager.instance.AddRecommendGoodsItem(pDDGoodsInfos);
                        }
                        else
                        {
                            GoodSearchReturnManager.instance.AddRecommendSingleItem(pDDGoodsInfos);
                        }
                        GoodSearchReturnManager.instance.searchOffsetPage = GoodSearchReturnManager.instance.searchOffsetPage + 1;
                        break;
                    case JDGetType.detail:
                        
                        JDGoodDetailManager.instance.AddRecommendGoodsItem(pDDGoodsInfos);
                        break;
                }
            }
        }
    }

    public void PinDuoDuoGoodsDetail(long goods_id, string search_id)
    {
        IDictionary<string, string> param = new Dictionary<string, string>();
        param["data_type"] = "JSON";
        param["client_id"] = this.PDD_client_id;
        param["type"] = "pdd.ddk.goods.detail";
        param["timestamp"] = ConvertDateTimeToStr(DateTime.Now);
        // goods_id_list is a JSON array text such as [123]; it is signed raw and sent through
        // UrlEncode.
        param["goods_id_list"] = "[" + goods_id + "]";
        param["search_id"] = search_id;
        string url =
            string.Format("https://gw-api.pinduoduo.com/api/router?type={0}&client_id={1}&data_type=JSON&timestamp={2}&goods_id_list={3}&search_id={4}&sign={5}",
            param["type"], param["client_id"], param["timestamp"], UrlEncode(param["goods_id_list"]), param["search_id"], SignTopRequest(param, this.PDD_client_secret));
        // Started through the IEnumerator so that search_id reaches the parser.
        StartCoroutine(this.PinDuoDuoGoodsDetailGet(url, search_id));
    }

    IEnumerator PinDuoDuoGoodsDetailGet(string url, string search_id)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        if (webRequest.error == null)
        {
            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if (jsonData.Keys.Contains("error_response"))
            {
                yield break;
            }
            else
            {
                JsonData goodsDetailInfo = jsonData["goods_detail_response"]["goods_details"];
                // With several details, pDDGoodsDetail ends up holding the last one.
                if (goodsDetailInfo.IsArray)
                {
                    for (int i = 0; i < goodsDetailInfo.Count; i++)
                    {
                        PDDGoodsDetail pddGoodInfo = new PDDGoodsDetail();
                        pddGoodInfo.goods_id = long.Parse(goodsDetailInfo[i]["goods_id"].ToString());
                        pddGoodInfo.goods_name = goodsDetailInfo[i]["goods_name"].ToString();
                        pddGoodInfo.mall_name = goodsDetailInfo[i]["mall_name"].ToString();
                        pddGoodInfo.goods_image_url = goodsDetailInfo[i]["goods_image_url"].ToString();
                        pddGoodInfo.goods_thumbnail_url = goodsDetailInfo[i]["goods_thumbnail_url"].ToString();
                        pddGoodInfo.min_group_price = long.Parse(goodsDetailInfo[i]["min_group_price"].ToString());
                        pddGoodInfo.has_coupon = bool.Parse(goodsDetailInfo[i]["has_coupon"].ToString());
                        pddGoodInfo.coupon_start_time = long.Parse(goodsDetailInfo[i]["coupon_start_time"].ToString());
                        pddGoodInfo.coupon_discount = long.Parse(goodsDetailInfo[i]["coupon_discount"].ToString());
                        pddGoodInfo.coupon_end_time = long.Parse(goodsDetailInfo[i]["coupon_end_time"].ToString());
                        pddGoodInfo.coupon_remain_quantity = long.Parse(goodsDetailInfo[i]["coupon_remain_quantity"].ToString());
                        pddGoodInfo.promotion_rate = long.Parse(goodsDetailInfo[i]["promotion_rate"].ToString());
                        if (goodsDetailInfo[i].Keys.Contains("goods_desc"))
                        {
                            pddGoodInfo.goods_desc = goodsDetailInfo[i]["goods_desc"].ToString();
                        }
                        else
                        {
                            pddGoodInfo.goods_desc = "拼多多，超值好货";
                        }
                        pddGoodInfo.sales_tip = goodsDetailInfo[i]["sales_tip"].ToString();
                        // search_id comes from the request, not from the reply.
                        pddGoodInfo.search_id = search_id;
                        pddGoodInfo.optname = goodsDetailInfo[i]["opt_name"].ToString();
                        pddGoodInfo.goods_gallery_urls = new List<string>();
                        if (goodsDetailInfo[i]["goods_gallery_urls"].IsArray)
                        {
                            // The gallery is capped at 8 URLs: 5 stay 5, and 9 or more become 8.
                            int count = goodsDetailInfo[i]["goods_gallery_urls"].Count;
                            if (count < 9)
                            {
                                count = goodsDetailInfo[i]["goods_gallery_urls"].Count;
                            }
                            else
                            {
                                count = 8;
                            }
                            for (int j = 0; j < count; j++)
                            {
                                pddGoodInfo.goods_gallery_urls.Add(goodsDetailInfo[i]["goods_gallery_urls"][j].ToString());
                            }
                        }
                        pddGoodInfo.video_urls = new List<string>();
                        if (goodsDetailInfo[i]["video_urls"].IsArray)
                        {
                            for (int j = 0; j < goodsDetailInfo[i]["video_urls"].Count; j++)
                            {
                                pddGoodInfo.video_urls.Add(goodsDetailInfo[i]["video_urls"][j].ToString());
                            }
                        }
                        pDDGoodsDetail = pddGoodInfo;
                    }
                }
                // search opens the detail panel and fills it with Pinduoduo data; detail closes
                // and reopens the panel; hall only fills it.
                switch (jdgetType)
                {
                    case JDGetType.search:
                        PanelMgr.instance.OpenPanel<JDGoodDetailManager>(string.Empty);
                        JDGoodDetailManager.instance.SetPDDGoodsInfos();
                        break;
                    case JDGetType.detail:
                        JDGoodDetailManager.instance.BackBtnClick();
                        PanelMgr.instance.OpenPanel<JDGoodDetailManager>(string.Empty);
                        break;
                    case JDGetType.hall:
                        JDGoodDetailManager.instance.SetPDDGoodsInfos();
                            break;
                }

                
            }
        }
    }

    /// <summary>
    /// 获取拼多多链接
    /// </summary>
    public void PinDuoDuoPromotionUrl(long goods_id, int uid, string search_id, string pid)
    {

        Custom_Parameters customParameters = new Custom_Parameters();
        customParameters.uid = uid.ToString();
        customParameters.sid = "shsj";

        IDictionary<string, string> param = new Dictionary<string, string>();
        param["data_type"] = "JSON";
        param["client_id"] = this.PDD_client_id;
        param["type"] = "pdd.ddk.goods.promotion.url.generate";
        param["timestamp"] = ConvertDateTimeToStr(DateTime.Now);
        param["goods_id_list"] = "[" + goods_id + "]";
        param["custom_parameters"] = JsonMapper.ToJson(customParameters);
        param["generate_schema_url"] = "true";
        param["generate_short_url"] = "true";
        // Schema, short and web-view links are requested together, since HaveAppCallBack can pick
        // any of them.
        param["generate_weapp_webview"] = "true";
        param["p_id"] = pid;
        param["generate_authority_url"] = "false";
        string url = "";
        // An empty search_id is left out of both param and URL, so the signature covers exactly
        // the parameters sent.
        if (search_id == "")
        {
            url =string.Format("https://gw-api.pinduoduo.com/api/router?type={0}&client_id={1}&data_type=JSON&timestamp={2}&goods_id_list={3}&custom_parameters={4}&generate_schema_url={5}&generate_short_url={6}&generate_weapp_webview={7}&p_id={8}&sign={9}&generate_authority_url={10}",
                param["type"], param["client_id"], param["timestamp"], UrlEncode(param["goods_id_list"]), UrlEncode(param["custom_parameters"]), param["generate_schema_url"], param["generate_short_url"], param["generate_weapp_webview"], param["p_id"], SignTopRequest(param, this.PDD_client_secret), param["generate_authority_url"]);
        }
        else
        {
            param["search_id"] = search_id;
            url =string.Format("https://gw-api.pinduoduo.com/api/router?type={0}&client_id={1}&data_type=JSON&timestamp={2}&goods_id_list={3}&search_id={4}&custom_parameters={5}&generate_schema_url={6}&generate_short_url={7}&generate_weapp_webview={8}&p_id={9}&sign={10}&generate_authority_url={11}",
                param["type"], param["client_id"], param["timestamp"], UrlEncode(param["goods_id_list"]), param["search_id"], UrlEncode(param["custom_parameters"]), param["generate_schema_url"], param["generate_short_url"], param["generate_weapp_webview"], param["p_id"], SignTopRequest(param, this.PDD_client_secret), param["generate_authority_url"]);
        }
        StartCoroutine("PinDuoDuoPromotionUrlGet",url);
    }

    IEnumerator PinDuoDuoPromotionUrlGet(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        if (webRequest.error == null)
        {
            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if (jsonData.Keys.Contains("error_response"))
            {
                yield break;
            }
            else
            {
                JsonData promotionUrlInfo = jsonData["goods_promotion_url_generate_response"]["goods_promotion_url_list"];
                

                // pddurl is filled only when the list is an array; otherwise pddPromUrl keeps its
                // previous links.
                PDDPromotionUrl pddurl = new PDDPromotionUrl();

                if (promotionUrlInfo.IsArray)
                {
                    pddurl.mobile_short_url = promotionUrlInfo[0]["mobile_short_url"].ToString();
                    pddurl.schema_url = promotionUrlInfo[0]["schema_url"].ToString();
                    pddurl.short_url = promotionUrlInfo[0]["short_url"].ToString();
                    pddurl.we_app_web_view_short_url = promotionUrlInfo[0]["we_app_web_view_short_url"].ToString();
                    pddPromUrl = pddurl;
                }
                // Same Android/other split as PinDuoDuoAuthorityGet.
                if (Application.platform == RuntimePlatform.Android)
                {
                    guidePlatform = Guideplatform.pinduoduo;
                    CheckAppInstalled("com.xunmeng.pinduoduo");
                }
                else
                {
                    switch (jdzhuanlianType)
                    {
                        case JDZhuanLianType.buy:
                            Application.OpenURL(pddurl.schema_url);
                            break;
                        case JDZhuanLianType.share:
                            JDShortUrl = pddurl.short_url;
                            JDGoodShareManager.instance.SetShareText();
                            break;
                        case JDZhuanLianType.freeact:
                            Application.OpenURL(pddurl.schema_url);
                            break;
                        case JDZhuanLianType.newfreeGoods:
                            Application.OpenURL(pddurl.schema_url);
                            break;
                    }
                }
            }
        }
    }


    /// <summary>
    /// 返回资源推广url
    /// </summary>
    public void PinDuoDuoResourcePromotionUrl(string resoucesurl, int resource_type, int uid, string pid)
    {

        Custom_Parameters customParameters = new Custom_Parameters();
        customParameters.uid = uid.ToString();
        customParameters.sid = "shsj";

        IDictionary<string, string> param = new Dictionary<string, string>();
        param["data_type"] = "JSON";
        param["client_id"] = this.PDD_client_id;
        param["type"] = "pdd.ddk.resource.url.gen";
        param["timestamp"] = ConvertDateTimeToStr(DateTime.Now);
        param["custom_parameters"] = JsonMapper.ToJson(customParameters);
        param["generate_schema_url"] = "true";
        param["pid"] = pid;
        param["resource_type"] = resource_type.ToString();
        
        // custom_parameters and timestamp are percent-encoded in the URL but signed raw.
        string url =string.Format("https://gw-api.pinduoduo.com/api/router?type={0}&data_type=JSON&client_id={1}&custom_parameters={2}&generate_schema_url={3}&pid={4}&resource_type={5}&timestamp={6}&sign={7}",
            param["type"], param["client_id"], UrlEncode(param["custom_parameters"]), param["generate_schema_url"], param["pid"],
            param["resource_type"], UrlEncode(param["timestamp"]),
            SignTopRequest(param, this.PDD_client_secret));
        StartCoroutine("PinDuoDuoResourcePromotionUrlGet",url);
    }

    IEnumerator PinDuoDuoResourcePromotionUrlGet(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        if (webRequest.error == null)
        {
            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if (jsonData.Keys.Contains("error_response"))
            {
                yield break;
            }
            else
            {
                // single_url_list is one object, not an array, so its fields are read directly.
                JsonData promotionUrlInfo = jsonData["resource_url_response"]["single_url_list"];
                

                PDDPromotionUrl pddurl = new PDDPromotionUrl();

                pddurl.mobile_short_url = promotionUrlInfo["mobile_short_url"].ToString();
                pddurl.schema_url = promotionUrlInfo["schema_url"].ToString();
                pddurl.short_url = promotionUrlInfo["short_url"].ToString();
                pddurl.we_app_web_view_short_url = promotionUrlInfo["we_app_web_view_short_url"].ToString();
                pddPromUrl = pddurl;
                if (Application.platform == RuntimePlatform.Android)
                {
                    // HaveAppCallBack acts only for guidePlatform pinduoduo.
                    guidePlatform = Guideplatform.pinduoduo;
                    CheckAppInstalled("com.xunmeng.pinduoduo");
                }
                else
                {
                    switch (jdzhuanlianType)
                    {
                        case JDZhuanLianType.buy:
                            Application.OpenURL(pddurl.schema_url);
                            break;
                        case JDZhuanLianType.share:
                            JDShortUrl = pddurl.short_url;
                            JDGoodShareManager.instance.SetShareText();
                            break;
                        case JDZhuanLianType.freeact:
                            Application.OpenURL(pddurl.schema_url);
                            break;
                        case JDZhuanLianType.newfreeGoods:
                            Application.OpenURL(pddurl.schema_url);
                            break;
                    }

                }
            }
        }
    }

    /// <summary>
    /// 获取店铺推荐二维码
    /// </summary>
    public void PinDuoDuoMallPromotionUrl(long  mall_id, int uid, string pid)
    {

        Custom_Parameters customParameters = new Custom_Parameters();
        customParameters.uid = uid.ToString();
        customParameters.sid = "shsj";

        IDictionary<string, string> param = new Dictionary<string, string>();
        param["data_type"] = "JSON";
        param["client_id"] = this.PDD_client_id;
        param["type"] = "pdd.ddk.mall.url.gen";
        param["timestamp"] = ConvertDateTimeToStr(DateTime.Now);
        param["custom_parameters"] = JsonMapper.ToJson(customParameters);
        param["generate_schema_url"] = "true";
        param["generate_short_url"] = "true";
        param["generate_weapp_webview"] = "true";
        param["pid"] = pid;
        param["mall_id"] = mall_id.ToString();

        string url =string.Format("https://gw-api.pinduoduo.com/api/router?type={0}&client_id={1}&data_type=JSON&timestamp={2}&mall_id={3}&custom_parameters={4}&generate_schema_url={5}&generate_short_url={6}&generate_weapp_webview={7}&pid={8}&sign={9}",
            param["type"], param["client_id"], UrlEncode(param["timestamp"]), param["mall_id"], UrlEncode(param["custom_parameters"]),
            param["generate_schema_url"], param["generate_short_url"], param["generate_weapp_webview"],
            param["pid"], SignTopRequest(param, this.PDD_client_secret));
        StartCoroutine("PinDuoDuoMallPromotionUrlGet",url);
    }

    IEnumerator PinDuoDuoMallPromotionUrlGet(string url)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(url);
        yield return webRequest.SendWebRequest();
        if (webRequest.error == null)
        {
            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if (jsonData.Keys.Contains("error_response"))
            {
                yield break;
            }
            else
            {
                // Only the first entry of the mall reply's list is used.
                JsonData promotionUrlInfo = jsonData["mall_coupon_generate_url_response"]["list"];
                

                PDDPromotionUrl pddurl = new PDDPromotionUrl();

                if (promotionUrlInfo.IsArray)
                {
                    pddurl.mobile_short_url = promotionUrlInfo[0]["mobile_short_url"].ToString();
                    pddurl.schema_url = promotionUrlInfo[0]["schema_url"].ToString();
                    pddurl.short_url = promotionUrlInfo[0]["short_url"].ToString();
                    pddurl.we_app_web_view_short_url = promotionUrlInfo[0]["we_app_web_view_short_url"].ToString();
                    pddPromUrl = pddurl;
                }
                if (Application.platform == RuntimePlatform.Android)
                {
                    guidePlatform = Guideplatform.pinduoduo;
                    CheckAppInstalled("com.xunmeng.pinduoduo");
                }
                else
                {
                    switch (jdzhuanlianType)
                    {
                        case JDZhuanLianType.buy:
                            Application.OpenURL(pddurl.schema_url);
                            break;
                        case JDZhuanLianType.share:
                            JDShortUrl = pddurl.short_url;
                            JDGoodShareManager.instance.SetShareText();
                            break;
                        case JDZhuanLianType.freeact:
                            Application.OpenURL(pddurl.schema_url);
                            break;
                        case JDZhuanLianType.newfreeGoods:
                            Application.OpenURL(pddurl.schema_url);
                            break;
                    }

                }
            }
        }
    }

    #region 检查拼多多是否安装
    [DllImport("__Internal", EntryPoint = "_CheckAppInstalled")]
    private static extern void _CheckAppInstalled(string url);

    /// <summary>
    /// iOS ignores apppackge and always checks the fixed Pinduoduo URL scheme; Android checks the
    /// package name it is given.
    /// </summary>
    public void CheckAppInstalled(string apppackge)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _CheckAppInstalled("pinduoduo://");
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            jo.Call("CheckAppInstalled", apppackge);
        }
    }

    /// <summary>
    /// Only msg true counts as installed. When installed, buy and the free modes open schema_url.
    /// When not installed, buy opens the web-view short link and the free modes the mobile short
    /// link. share stores short_url either way; other modes, and the jingdong and taobao platforms,
    /// do nothing.
    /// </summary>
    public void HaveAppCallBack(string msg)
    {
        switch (guidePlatform)
        {
            case Guideplatform.jingdong:
                break;
            case Guideplatform.taobao:
                break;
            case Guideplatform.pinduoduo:
                if (msg == "true")
                {
                    switch (jdzhuanlianType)
                    {
                        case JDZhuanLianType.buy:
                            Application.OpenURL(pddPromUrl.schema_url);
                            break;
                        case JDZhuanLianType.share:
                            JDShortUrl = pddPromUrl.short_url;
                            JDGoodShareManager.instance.SetShareText();
                            break;
                        case JDZhuanLianType.freeact:
                            Application.OpenURL(pddPromUrl.schema_url);
                            break;
                        case JDZhuanLianType.newfreeGoods:
                            Application.OpenURL(pddPromUrl.schema_url);
                            break;
                    }
                }
                else
                {
                    switch (jdzhuanlianType)
                    {
                        case JDZhuanLianType.buy:
                            Application.OpenURL(pddPromUrl.we_app_web_view_short_url);
                            break;
                        case JDZhuanLianType.share:
                            JDShortUrl = pddPromUrl.short_url;
                            JDGoodShareManager.instance.SetShareText();
                            break;
                        case JDZhuanLianType.freeact:
                            Application.OpenURL(pddPromUrl.mobile_short_url);
                            break;
                        case JDZhuanLianType.newfreeGoods:
                            Application.OpenURL(pddPromUrl.mobile_short_url);
                            break;
                    }
                }
                break;
        }
    }
    #endregion
    #endregion

    #endregion

    #region 辅助的方法
    //获取当前UT
    private string ConvertDateTimeToStr(DateTime time)
    {
        // The epoch is shifted to local time, so subtracting it from a local DateTime.Now gives
        // standard Unix seconds; the cast drops the fraction.
        System.DateTime startDateTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        DateTime dt = time;
        long d_time1 = (long)(dt - startDateTime).TotalSeconds;
        string str_time1 = d_time1.ToString();
        return str_time1;
    }

    //获取当前UT（数值）
    private long TBConvertDateTimeToStr(DateTime time)
    {
        // Same value as ConvertDateTimeToStr, returned as a number so callers can scale it to
        // milliseconds.
        System.DateTime startDateTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return (long)(time - startDateTime).TotalSeconds;
    }

    public static string SignTopRequest(IDictionary<string, string> parameters, string secret)
    {
        // Keys are sorted ordinally, so uppercase letters come before the underscore and lowercase
        // letters after it.
        IEnumerator<KeyValuePair<string, string>> enumerator = new SortedDictionary<string, string>(parameters, StringComparer.Ordinal).GetEnumerator();
        StringBuilder sb = new StringBuilder();
        // Signed text is the secret, then key1value1key2value2 and so on, then the secret again:
        // parameters b=2 and a=1 with secret s hash the text sa1b2s.
        sb.Append(secret);
        while (enumerator.MoveNext())
        {
            var pair = enumerator.Current;
            string key = pair.Key;
            string value = pair.Value;
            // Pairs with an empty key or value are skipped, so an empty field is never signed even
            // if the URL carries it.
            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
            {
                sb.Append(key).Append(value);
            }
        }

        sb.Append(secret);
        MD5 md5 = MD5.Create();
        byte[] bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(sb.ToString()));

        StringBuilder result = new StringBuilder();
        for(int i = 0; i < bytes.Length; i++)
        {
            // Uppercase hex, 32 characters for the 16-byte digest.
            result.Append(bytes[i].ToString("X2"));
        }
        return result.ToString();
    }

    /// <summary>
    /// Returns true when PlayerPrefs has no openpdd key for this uid (openpdd42 for uid 42); the
    /// key is not written here, so the answer stays true until it is stored.
    /// </summary>
    public bool isFirstOPenPDD(int uid)
    {
        bool flag=true;
        if (!PlayerPrefs.HasKey("openpdd" + uid))
        {
            flag = true;
        }
        else
        {
            flag = false;
        }
        return flag;
    }
    #endregion
}
