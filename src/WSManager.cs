/*
 * Keeps one WebSocket connection to the game server alive across scene loads and routes every
 * server reply into the shared game state and UI. Init builds the socket, wires the four callbacks
 * and opens it. OnOpen starts the heartbeat coroutine and, on the welcome scene, asks for
 * configuration. OnMessageReceived dispatches each JSON reply on its "Whom" field and "Result"
 * flag: it fills PlayerData, moves between scenes or answers with a follow-up request. Errors
 * rebuild the socket through AntiInit then Init. connectCount and isReConnect let Update notice a
 * second successful open and replay the login with the stored session key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BestHTTP.WebSocket;
using BestHTTP;
using System;
using LitJson;
using System.Net;
using System.Net.Sockets;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
public class WSManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, after Init has already begun opening the socket, so other scripts can
    /// only use it from their own Start onward or later.
    /// </summary>
    public static WSManager instance;//定义一个WebSocket的实例
    /// <summary>
    /// Used only when isLocalServer is set, because Awake replaces this static value otherwise.
    /// Awake runs before Start, so Init always sees the final URL.
    /// </summary>
    public static string serverUrl = "ws://203.0.113.10:1234/";//本地服务器服务器

    public WebSocket webSocket;
    /// <summary>
    /// Raised by OnOpen once connectCount passes 1, and polled by Update, which does the re-login
    /// and clears it again. Close also clears it.
    /// </summary>
    public bool isReConnect = false;
    /// <summary>
    /// Counts successful opens. Close resets it to 0, and the Update re-login sets it to 1, so the
    /// next open again counts as a reconnect (1 + 1 = 2 &gt; 1).
    /// </summary>
    int connectCount = 0;
    public bool isConnect = false;
    public static   bool isHave = false;
    /// <summary>
    /// Heartbeats sent without a reply. HeartBeatTimer increments it, and a "HeartBeat" reply in
    /// OnMessageReceived resets it to 0.
    /// </summary>
    int heartCount = 0;
    /// <summary>
    /// Gates the request and reply logging in Send and OnMessageReceived. Heartbeat traffic is
    /// never logged even when this is set.
    /// </summary>
    public bool showLog = false;

    /// <summary>
    /// When false, Awake overwrites the static serverUrl with the release address before Init reads
    /// it.
    /// </summary>
    public bool isLocalServer = false;

    void Awake()
    {
        if (!isLocalServer)
        {
            serverUrl = "ws://app.release.game.example:1234/";
        }
        // Keeps this object through scene loads, so the socket, the counters and the heartbeat
        // survive the login-to-home transitions triggered below.
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        // Init must run before instance is set, which means the reference is already non-null by
        // the time any callback can fire.
        Init();
        instance = this;
    }

    /// <summary>
    /// 分离-唯一不同的地方就是发行模式
    /// </summary>
    public void Init()
    {
        // Builds a new socket object each time. Together with AntiInit, this is how OnError
        // recreates the connection from scratch.
        webSocket = new WebSocket(new Uri(serverUrl));
        webSocket.StartPingThread = true;//开启Ping
        webSocket.PingFrequency = 3000; //3秒1次
        // Copies any global proxy onto this socket's handshake request, so the connection goes
        // through the same proxy as other HTTP traffic.
        if (HTTPManager.Proxy != null)
        {
            webSocket.InternalRequest.Proxy = new HTTPProxy(HTTPManager.Proxy.Address, HTTPManager.Proxy.Credentials, false);
        }

        // All four handlers are attached here and detached in AntiInit. Keeping them paired stops
        // a discarded socket from calling into this component.
        webSocket.OnOpen += OnOpen;//开启连接
        webSocket.OnMessage += OnMessageReceived;//接受信息
        webSocket.OnError += OnError;//错误
        webSocket.OnClosed += OnClosed;//关闭

        Debug.Log(webSocket.IsOpen.ToString());
        // Open is asynchronous, so success arrives later through OnOpen and failure through
        // OnError.
        Connect();
    }

    public static string getIP(string domain)
    { 
        // Strips the scheme so that only a host name reaches DNS. A path or port left in the
        // string would still be passed on and fail to resolve.
        domain = domain.Replace("http://", "").Replace("https://", "");
        // Blocks the caller while resolving. An unresolvable name makes GetHostEntry throw a
        // SocketException.
        var host = Dns.GetHostEntry(domain);
        // Takes the first resolved address, whatever its family. An empty list would throw here.
        IPAddress ip = host.AddressList[0];
        // The endpoint with port 0 exists only to format the address; the method returns just the
        // address text.
        IPEndPoint ipe = new IPEndPoint(ip, 0);
        return ipe.Address.ToString();
    }

    #region 发法外
    public void CheckNetType()
    {
        IPAddress[] addressList = Dns.GetHostAddresses("www.game.example");
        foreach (IPAddress ips in addressList)
        {
            Debug.Log(ips);
        }

        // Only the first resolved address decides the branch. An IPv6 first entry leads to a fresh
        // socket being assigned, while IPv4 leaves the current one untouched.
        if (addressList[0].AddressFamily == AddressFamily.InterNetworkV6)
        {
            Debug.Log("Connect InterNetworkV6");
            // The new socket gets no handlers and is not opened here.
            webSocket = new WebSocket(new Uri(serverUrl));
        }
        else
        {
            Debug.Log("Connect InterNetwork");
        }

        Debug.Log("Connect Success");
    }

    #endregion

    /// <summary>
    /// 断开链接
    /// </summary>
    void AntiInit()
    {
        // Detaches every handler before dropping the reference, so late events from the old socket
        // cannot reach OnMessageReceived or OnError again.
        webSocket.OnOpen = null;
        webSocket.OnMessage = null;
        webSocket.OnError = null;
        webSocket.OnClosed = null;
        // From here until the next Init, webSocket is null. Any path that reads it without a null
        // check, such as Close or Update, needs Init to have run first.
        webSocket = null;
    }
    /// <summary>
    /// 连接
    /// </summary>
    public void Connect()
    {
        // Expects Init to have created the socket, because there is no null check.
        webSocket.Open();//连接
    }

    /// <summary>
    /// 发送
    /// </summary>
    /// <param name="str"></param>
    public void Send( string str)
    {
        // Messages sent while the socket is missing or not open are silently dropped and not
        // queued. Callers such as HeartBeatTimer still count them as sent.
        if (webSocket != null && webSocket.IsOpen)
        {
            webSocket.Send(str);//发送
        }
        // Logging runs whether or not the message was actually sent. Heartbeats are filtered out
        // by a substring match on the raw text.
        if (!str.Contains("HeartBeat")&& showLog)
        {
            Debug.Log("【向服务端请求】     " + str);
        }
    }

    /// <summary>
    /// 主动关闭连接
    /// </summary>
    public void Close()
    {
        // Resets the counters after closing, so the next successful open counts as the first one
        // and does not trigger the Update re-login.
        webSocket.Close();//连接
        isReConnect = false;
        connectCount = 0;
        isConnect = false;
    }

    /// <summary>
    /// 连接到服务器的时候
    /// </summary>
    /// <param name="ws"></param>
    void OnOpen(WebSocket ws)
    {
        // Example: the first open gives 1 and leaves isReConnect alone. An open after OnError
        // rebuilt the socket gives 2, which sets isReConnect for Update to handle.
        connectCount += 1;
        Debug.Log("连接服务器成功,链接次数：" + connectCount);
        if (connectCount > 1)
        {
            isReConnect = true;
        }
        // Clears any disconnect prompt already on screen once the link is back.
        if (Tips.Instance != null)
        {
            Tips.Instance.ClosePanel();
        }
        // Stopping before starting keeps at most one heartbeat loop running, even after repeated
        // opens.
        StopCoroutine("HeartBeatTimer");
        StartCoroutine("HeartBeatTimer");
        // On the welcome scene, the config reply drives the first scene change, so the request
        // goes out right after connecting.
        if (SceneManager.GetActiveScene().name == "WelcomeScene")
        {
            GetConfigMsg();
        }
        // Set last, after the heartbeat and config request are under way. Close clears it again.
        isConnect = true;
    }

    /// <summary>
    /// 心跳-发送间隔为2秒，如果超过8个间隔内未收到回执，就主动断开
    /// </summary>
    /// <returns></returns>
    IEnumerator HeartBeatTimer()
    {
        // Starts each run from zero, so misses left over from a previous connection do not count
        // against this one.
        heartCount = 0;
        while (true)
        {
            // Each round is 2 seconds, and the server reply resets heartCount through
            // OnMessageReceived.
            yield return new WaitForSeconds(2.0f);
            Send("{\"MessageName\": \"HeartBeat\"}");
            heartCount += 1;
            // Leaves the loop on the 9th unanswered heartbeat. Example: with no replies,
            // heartCount reaches 9 about 18 seconds after the coroutine starts, and 9 > 8 ends the
            // loop.
            if(heartCount > 8)
            {
                break;
            }
        }
        //服务器交互失败
        PanelMgr.instance.OpenPanel<Tips>("", "服务器断开连接,请重新登陆", new UnityAction(() =>
        {
            if (webSocket.IsOpen)
            {
                Debug.Log("连接存在");
            }
            // The user's confirmation closes the socket and marks an account change, which also
            // keeps OnClosed from raising a second prompt, before returning to the login scene.
            Close();
            PlayerData.Instance.IsChangeAcount = true ;
            PlayerPrefs.SetString("loginway", "change");
            SceneManager.LoadScene("LoginScene");

        }));
        // Runs right after the prompt is opened, not after the user confirms.
        heartCount = 0;
    }

    /// <summary>获取配置项</summary>
    public void GetConfigMsg()
    {
        Send("{\"MessageName\": \"GetConfig\"}");
    }


    /// <summary>
    /// 接收到消息的时候
    /// </summary>
    /// <param name="ws"></param>
    /// <param name="message"></param>
    void OnMessageReceived(WebSocket ws, string message)
    {
        // Every message must be JSON whose "Whom" names the request it answers and whose "Result"
        // is a boolean. Both fields are read unguarded below.
        JsonData agreeResponse = JsonMapper.ToObject(message);
        if (agreeResponse["Whom"].ToString() != "HeartBeat" && showLog)
        {
            Debug.Log("服务器返回消息"+ message);
        }

        // Failed replies are handled entirely in this block and end with return, so none of the
        // success handlers below ever run for them.
        if ((bool)agreeResponse["Result"] == false)
        {
            //弹出错误提示框
            if (agreeResponse["Whom"].ToString() == "Login")
            {
                // A login failure during an automatic re-login has no login screen behind it, so
                // the only way out is a prompt that closes the socket and loads the login scene.
                if (isReConnect)
                {
                    //服务器交互失败
                    PanelMgr.instance.OpenPanel<Tips>("", agreeResponse["Description"].ToString(), new UnityAction(() =>
                    {
                        if (webSocket.IsOpen)
                        {
                            Debug.Log("连接存在");
                        }
                        Close();
                        PlayerData.Instance.IsChangeAcount = true;
                        SceneManager.LoadScene("LoginScene");
                    }));
                }
                else
                {
                    // These four fixed descriptions only bring back the Login panel, and only if
                    // the login scene is active. Any other text is also shown in a Tips prompt
                    // first.
                    if (agreeResponse["Description"].ToString() == "请关闭客户端后重新登录")
                    {
                        if (SceneManager.GetActiveScene().name == "LoginScene")
                        {
                            PanelMgr.instance.OpenPanel<Login>("");
                        }

                    }else
                        if (agreeResponse["Description"].ToString() == "您的账号已被删除")
                    {
                        if (SceneManager.GetActiveScene().name == "LoginScene")
                        {
                            PanelMgr.instance.OpenPanel<Login>("");
                        }

                    }
                    else
                        if (agreeResponse["Description"].ToString() == "账号尚未注册")
                    {
                        if (SceneManager.GetActiveScene().name == "LoginScene")
                        {
                            PanelMgr.instance.OpenPanel<Login>("");
                        }
                    }
                    else
                        if (agreeResponse["Description"].ToString() == "系统繁忙，请重试")
                    {
                        if (SceneManager.GetActiveScene().name == "LoginScene")
                        {
                            PanelMgr.instance.OpenPanel<Login>("");
                        }

                    }
                    else
                    {
                        PanelMgr.instance.OpenPanel<Tips>("", agreeResponse["Description"].ToString());
                        if (SceneManager.GetActiveScene().name == "LoginScene")
                        {
                            PanelMgr.instance.OpenPanel<Login>("");
                        }
                    }
                    // Any non-reconnect login failure drops the saved session key, so the next
                    // launch cannot reuse it.
                    PlayerPrefs.DeleteKey("SessionKey");
                }
            }
            else if (agreeResponse["Whom"].ToString() == "LoginWechat" && agreeResponse["Description"].ToString().Contains("需注册"))
            {
                // A failed "LoginWechat" whose description contains the registration marker starts
                // registration. The "RegAccountWechat" success reply later calls SendWechatLogin,
                // which closes that loop.
                SDKManager._instance.RegAccountWechat();
            }
            else if (agreeResponse["Whom"].ToString() == "AddGrowth")
            {
                PanelMgr.instance.OpenPanel<Tips>("", agreeResponse["Description"].ToString());
            }
            else if (agreeResponse["Whom"].ToString() == "AnimEvolve")
            {
                PanelMgr.instance.OpenPanel<Tips>("", agreeResponse["Description"].ToString());
            }
            else if (agreeResponse["Whom"].ToString() == "BuyDog")
            {
                PanelMgr.instance.OpenPanel<Tips>("", "惊慌地跑掉了！");
            }
            else if (agreeResponse["Whom"].ToString() != "ParkourGameOver")
            {
                // The generic ShowTips handles every failure not matched above, except
                // "ParkourGameOver", whose failures are dropped without any UI.
                PanelMgr.instance.OpenPanel<ShowTips>("", agreeResponse["Description"].ToString());
            }

            // Ends handling for every failed reply, whatever its "Whom".
            return;
        }

        // The full player snapshot is requested by GetPlayerInfoMsg after a successful login or a
        // "PushTaoBaoSaveInfo". It replaces the player data, then refreshes whatever screen is
        // currently active.
        if (agreeResponse["Whom"].ToString() == "GetSessionInfo")
        {
            JsonData user = agreeResponse["Player"];
            PlayerData playerData = ResolveMsgTools.Instance.ResolvePlayerInfo(user);
            PlayerData.Instance.UpdatePlayerData(playerData);

            JsonData dogArray = agreeResponse["Dogs"];
            // Each list is rebuilt only when its field is a JSON array. A missing or non-array
            // field leaves the previous list in place.
            if (dogArray.IsArray)
            {
                PlayerData.Instance.AnimInfos = new List<AnimData>();
                for (int i = 0; i < dogArray.Count; i++)
                {
                    AnimData animData = ResolveMsgTools.Instance.ResolvePlayerDogInfo(dogArray[i]);
                    PlayerData.Instance.AnimInfos.Add(animData);
                }
            }

            JsonData bagArray = agreeResponse["Goods"];
            if (bagArray.IsArray)
            {
                PlayerData.Instance.BagDatas = new List<BagConfig>();
                for (int i = 0; i < bagArray.Count; i++)
                {
                    BagConfig animData = ResolveMsgTools.Instance.ResolveBagCfg(bagArray[i]);
                    PlayerData.Instance.BagDatas.Add(animData);
                }
            }

            JsonData debrisArray = agreeResponse["Debris"];
            if (debrisArray.IsArray)
            {
                PlayerData.Instance.DebrisData = new List<DebrisConfig>();
                for (int i = 0; i < debrisArray.Count; i++)
                {
                    DebrisConfig debrisData = ResolveMsgTools.Instance.ResolveDebrisCfg(debrisArray[i]);
                    PlayerData.Instance.DebrisData.Add(debrisData);
                }
            }
             
            // The refresh depends on the active scene. On the login scene, this reply is what
            // completes the login and loads HomeScene.
            switch (SceneManager.GetActiveScene().name)
            {
                case "HomeScene":
                    // Only iPhone builds compare SbunldCode, which a "GetConfig" reply sets
                    // earlier, against Global.BunldID. When the server's code is lower, the Home
                    // panel is used; otherwise, and on every other platform, SHLiveMainManager's
                    // panel decides the refresh.
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        if (PlayerData.Instance.SbunldCode < Global.BunldID)
                        {
                            switch (Home.instance.currentPanel)
                            {
                                case Home.CurentPanel.Hall:
                                    break;
                                case Home.CurentPanel.Person:
                                    break;
                                case Home.CurentPanel.Wallet:
                                    Wallet.instance.UpdateDataInfo();
                                    break;
                                case Home.CurentPanel.Forest:
                                    SHForstManager.instance.UpdateForstInfos();
                                    break;
                                case Home.CurentPanel.ForestSteal:
                                    ForestTQManager.instance.GetOtherPlayerInfo();
                                    break;
                                case Home.CurentPanel.Knowledge:
                                    KnowledgeManager.instance.GetKnowlegePressInfo();
                                    break;
                                case Home.CurentPanel.JYH:
                                    SHJyhManger.instance.UpdatePlayerInfo();
                                    break;
                                case Home.CurentPanel.FreeGoodActivity:
                                    FreeGoodsActivity.instance.GetFreeGoodInfo();
                                    break;
                            }                         
                        }
                        else
                        {
                            switch (SHLiveMainManager.instance.currentPanel)
                            {
                                case SHLiveMainManager.CurentPanel.Hall:
                                    break;
                                case SHLiveMainManager.CurentPanel.Person:
                                    break;
                                case SHLiveMainManager.CurentPanel.Wallet:
                                    Wallet.instance.UpdateDataInfo();
                                    break;
                                case SHLiveMainManager.CurentPanel.Forest:
                                    SHForstManager.instance.UpdateForstInfos();
                                    break;
                                case SHLiveMainManager.CurentPanel.ForestSteal:
                                    ForestTQManager.instance.GetOtherPlayerInfo();
                                    break;
                                case SHLiveMainManager.CurentPanel.Knowledge:
                                    KnowledgeManager.instance.GetKnowlegePressInfo();
                                    break;
                                case SHLiveMainManager.CurentPanel.JYH:
                                    SHJyhManger.instance.UpdatePlayerInfo();
                                    break;
                                case SHLiveMainManager.CurentPanel.FreeGoodActivity:
                                    FreeGoodsActivity.instance.GetFreeGoodInfo();
                                    break;
                                case SHLiveMainManager.CurentPanel.sign:
                                    SignInManager.instance.UpdateSignInfo();
                                    break;
                                case SHLiveMainManager.CurentPanel.AccountAQ:
                                    AccountAQManager.instance.UpdateTbBtnInfo();
                                    break;
                                case SHLiveMainManager.CurentPanel.SubsideRed:
                                    SubsidyRedGoodsManager.instance.GetSubsidyInfo();
                                    break;
                            }
                        }
                    }
                    else
                    {
                        switch (SHLiveMainManager.instance.currentPanel)
                        {
                            case SHLiveMainManager.CurentPanel.Hall:
                                break;
                            case SHLiveMainManager.CurentPanel.Person:
                                break;
                            case SHLiveMainManager.CurentPanel.Wallet:
                                Wallet.instance.UpdateDataInfo();
                                break;
                            case SHLiveMainManager.CurentPanel.Forest:
                                SHForstManager.instance.UpdateForstInfos();
                                break;
                            case SHLiveMainManager.CurentPanel.ForestSteal:
                                ForestTQManager.instance.GetOtherPlayerInfo();
                                break;
                            case SHLiveMainManager.CurentPanel.Knowledge:
                                KnowledgeManager.instance.GetKnowlegePressInfo();
                                break;
                            case SHLiveMainManager.CurentPanel.JYH:
                                SHJyhManger.instance.UpdatePlayerInfo();
                                break;
                            case SHLiveMainManager.CurentPanel.FreeGoodActivity:
                                FreeGoodsActivity.instance.GetFreeGoodInfo();
                                break;
                            case SHLiveMainManager.CurentPanel.sign:
                                SignInManager.instance.UpdateSignInfo();
                                break;
                            case SHLiveMainManager.CurentPanel.AccountAQ:
                                AccountAQManager.instance.UpdateTbBtnInfo();
                                break;
                            case SHLiveMainManager.CurentPanel.SubsideRed:
                                SubsidyRedGoodsManager.instance.GetSubsidyInfo();
                                break;
                        }
                    }
                    break;
                case "TalveTroScene":
                case "TalveTroScene2":
                case "QuanSheScene":
                    // These three scene names share TalveTroManager, so the refresh follows its
                    // current panel.
                    switch (TalveTroManager.instance.currentPanel)
                    {
                        case TalveTroManager.CurentPanel.AnimCote:
                            TalveTroRoot.instance.UpdateAnimCoteState();
                            break;
                        case TalveTroManager.CurentPanel.AnimUpSpeed:
                            // Either upgrade mode refreshes the debris info and then redraws the
                            // animal at the same index, so the view stays on the selected entry.
                            switch (AnimCote.instance.animupType)
                            {
                                case AnimUpType.UpSpeed:
                                    AnimUpSpeed.instance.UpdateDebrisInfo();
                                    AnimCote.instance.ShowAnim(AnimCote.instance.currentIndex);
                                    break;
                                case AnimUpType.AnimEvolve:
                                    AnimUpSpeed.instance.EvoUpdateDebrisInfo();
                                    AnimCote.instance.ShowAnim(AnimCote.instance.currentIndex);
                                    break;
                            }
                            break;
                        case TalveTroManager.CurentPanel.Turntable:
                            TurntableManager.instance.OnCloseAdsPanelBtnClick();
                            break;
                        case TalveTroManager.CurentPanel.JYH:
                            SHJyhManger.instance.UpdatePlayerInfo();
                            break;
                        case TalveTroManager.CurentPanel.Forest:
                            SHForstManager.instance.UpdateForstInfos();
                            break;
                        case TalveTroManager.CurentPanel.ForestSteal:
                            ForestTQManager.instance.GetOtherPlayerInfo();
                            break;
                        case TalveTroManager.CurentPanel.knowledge:
                            KnowledgeManager.instance.GetKnowlegePressInfo();
                            break;                      
                    }
                    break;
                case "LoginScene":
                    // Stores the credentials for the login type used, so the login scene can
                    // restore them on the next launch.
                    if (Global.loginType == LoginType.Account)
                    {
                        PlayerPrefs.SetString("account", PlayerData.Instance.PhoneNum.ToString());
                    }
                    else
                    {
                        if (Global.loginType == LoginType.Wechat)
                        {
                            PlayerPrefs.SetString("wechat", Global.wechatInfoStr);
                            PlayerPrefs.SetString("loginway", "wechat");
                        }
                    }
                    // The flag is written on each successful login through this path.
                    PlayerPrefs.SetString("yinsixieyi", "OK");
                    Global.lastSceneName = "LoginScene";
                    // lastSceneName is set before the load, so HomeScene can tell that it was
                    // entered from login.
                    SceneManager.LoadScene("HomeScene");
                    break;
                case "DomesticationScene":
                    // "Ready", "Fail" and "Succesful" all re-fetch the info, and only the "Game"
                    // state asks for the game-over result.
                    switch (DomesticationManager.instance.domStatus)
                    {
                        case DomesticationManager.DomesticatioStatus.Ready:
                            DomesticationManager.instance.GetDomesticationInfo();
                            break;
                        case DomesticationManager.DomesticatioStatus.Game:
                            DomesticationManager.instance.GameOverInfo();
                            break;
                        case DomesticationManager.DomesticatioStatus.Fail:
                            DomesticationManager.instance.GetDomesticationInfo();
                            break;
                        case DomesticationManager.DomesticatioStatus.Succesful:
                            DomesticationManager.instance.GetDomesticationInfo();
                            break;
                    }
                    break;

            }

        }
        else if (agreeResponse["Whom"].ToString() == "GetConfig")
        {
            //各平台的最新版本等信息
            if (Application.platform == RuntimePlatform.Android)
            {
                // Reads the Android fields. Both int.Parse calls throw if the server sends a
                // non-numeric code, which skips everything after them in this reply.
                PlayerData.Instance.ServerVerSion = agreeResponse["AppVersionRequredAndroid"].ToString();
                PlayerData.Instance.UpdateUrl = agreeResponse["AppDownloadURLAndroid"].ToString();
                PlayerData.Instance.UpdateTime = agreeResponse["AppUpdateTimeAndroid"].ToString();
                PlayerData.Instance.VersionDes = agreeResponse["AppUpdateDescriptionAndroid"].ToString();
                PlayerData.Instance.AppUpdateType = agreeResponse["AppUpdateTypeAndroid"].ToString();
                PlayerData.Instance.SbunldCode = int.Parse(agreeResponse["AppBunldCodeAndroid"].ToString());
                PlayerData.Instance.SminCode = int.Parse(agreeResponse["APPMinLoginVersionAndroid"].ToString());

                //判断是正式服审核使用的版本，是马甲包还是正式的版本
                if (PlayerData.Instance.SbunldCode < Global.BunldID)
                {
                  
                    // Example: if Global.BunldID is 20 and the server sends 19, then 19 < 20. On
                    // the HuaWei channel, the welcome scene then always goes straight to login,
                    // with no splash ad.
                    if (Global.appchannel == AppChannel.HuaWei)
                    {
                        switch (SceneManager.GetActiveScene().name)
                        {
                            case "WelcomeScene":
                                SceneManager.LoadSceneAsync("LoginScene");
                                break;
                        }
                    }
                    else
                    {
                        // The first launch is detected by the missing "isfirstlogin" key. It goes
                        // to login from the welcome scene, and every later launch shows the splash
                        // ad instead.
                        if (!PlayerPrefs.HasKey("isfirstlogin"))
                        {
                            PlayerPrefs.SetString("isfirstlogin", "1");
                            switch (SceneManager.GetActiveScene().name)
                            {
                                case "WelcomeScene":
                                    SceneManager.LoadSceneAsync("LoginScene");
                                    break;
                            }

                        }
                        else
                        {
                            // Rewriting the key on later launches changes nothing, because only
                            // its presence is checked.
                            PlayerPrefs.SetString("isfirstlogin", "1");
                            SDKManager._instance.LoadSplashAd();

                        }
                    }
                }
                else
                {
                    // With the server's code at or above Global.BunldID, Android uses the same
                    // first-launch rule for every channel.
                    if (!PlayerPrefs.HasKey("isfirstlogin"))
                    {
                        PlayerPrefs.SetString("isfirstlogin", "1");
                        switch (SceneManager.GetActiveScene().name)
                        {
                            case "WelcomeScene":
                                SceneManager.LoadSceneAsync("LoginScene");
                                break;
                        }

                    }
                    else
                    {
                        PlayerPrefs.SetString("isfirstlogin", "1");
                        SDKManager._instance.LoadSplashAd();

                    }
                }
            }
            else
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    // Reads the iOS fields. As on Android, a non-numeric code makes int.Parse
                    // throw.
                    PlayerData.Instance.ServerVerSion = agreeResponse["AppVersionRequrediOS"].ToString();
                    PlayerData.Instance.UpdateUrl = agreeResponse["AppDownloadURLiOS"].ToString();
                    PlayerData.Instance.UpdateTime = agreeResponse["AppUpdateTimeiOS"].ToString();
                    PlayerData.Instance.VersionDes = agreeResponse["AppUpdateDescriptioniOS"].ToString();
                    PlayerData.Instance.AppUpdateType = agreeResponse["AppUpdateTypeiOS"].ToString();
                    PlayerData.Instance.SbunldCode = int.Parse(agreeResponse["AppBunldCodeiOS"].ToString());
                    PlayerData.Instance.SminCode = int.Parse(agreeResponse["APPMinLoginVersioniOS"].ToString());
                    // iOS applies the first-launch and splash-ad rule only when the server's code
                    // is at least Global.BunldID. A lower server code goes straight to login.
                    if (PlayerData.Instance.SbunldCode >= Global.BunldID)
                    {
                        if (!PlayerPrefs.HasKey("isfirstlogin")) 
                        {
                            PlayerPrefs.SetString("isfirstlogin", "1");
                            switch (SceneManager.GetActiveScene().name)
                            {
                                case "WelcomeScene":
                                    SceneManager.LoadSceneAsync("LoginScene");
                                    break;
                            }

                        }
                        else
                        {
                            PlayerPrefs.SetString("isfirstlogin", "1");
                            SDKManager._instance.LoadSplashAd();

                        }
                    }
                    else
                    {
                        switch (SceneManager.GetActiveScene().name)
                        {
                            case "WelcomeScene":
                                SceneManager.LoadSceneAsync("LoginScene");
                                break;
                        }
                    }

                }
                else
                {
                    // Platforms other than Android and iOS reuse the Android fields and always go
                    // from the welcome scene to login.
                    PlayerData.Instance.ServerVerSion = agreeResponse["AppVersionRequredAndroid"].ToString();
                    PlayerData.Instance.UpdateUrl = agreeResponse["AppDownloadURLAndroid"].ToString();
                    PlayerData.Instance.UpdateTime = agreeResponse["AppUpdateTimeAndroid"].ToString();
                    PlayerData.Instance.VersionDes = agreeResponse["AppUpdateDescriptionAndroid"].ToString();
                    PlayerData.Instance.AppUpdateType = agreeResponse["AppUpdateTypeAndroid"].ToString();
                    PlayerData.Instance.SbunldCode = int.Parse(agreeResponse["AppBunldCodeAndroid"].ToString());
                    PlayerData.Instance.SminCode = int.Parse(agreeResponse["APPMinLoginVersionAndroid"].ToString());
                    switch (SceneManager.GetActiveScene().name)
                    {
                        case "WelcomeScene":
                            SceneManager.LoadSceneAsync("LoginScene");
                            break;
                    }
                }
            }
            //是否启用功能类模块-启用棋牌游戏
            Global.isEnbleDomes = (bool)agreeResponse["EnableFuncGames"];

            // The function-module flag is set on every platform, and the turntable ad end time is
            // reset to "0" on each config reply.
            Global.turntableADSEndTime = "0";
        }
        else if (agreeResponse["Whom"].ToString() == "RegAccountWechat")
        {
            // Registration succeeded, so the login is retried through SDKManager.
            SDKManager._instance.SendWechatLogin();
        }
        else if (agreeResponse["Whom"].ToString() == "RequestSessionKey")
        {
            // The server hands out a session key first, and the login request echoes it back.
            // Global.isReconnect tells the server whether this is a fresh login or a resumed one.
            var msg = new RequestLogin();
            msg.SessionKey = agreeResponse["SessionKey"].ToString();
            msg.Version = "1.6.2";
            msg.Device = SDKManager._instance.GetDevice();
            if (Application.platform == RuntimePlatform.Android)
            {
                msg.Platform = "android";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                msg.Platform = "ios";
            }
            else
            {
                msg.Platform = "pc";
            }
            // Global.isReconnect is set to 1 by the Update re-login, and nothing here resets it.
            msg.IsReconnect        = Global.isReconnect ;
            var json = JsonMapper.ToJson(msg);
            Send(json);
            // The key is kept in Global for the Update re-login and in PlayerPrefs across
            // launches. A non-reconnect login failure deletes the stored copy.
            Global.sessionKey = agreeResponse["SessionKey"].ToString();
            PlayerPrefs.SetString("SessionKey", agreeResponse["SessionKey"].ToString());
        }
        else if (agreeResponse["Whom"].ToString() == "Login" || agreeResponse["Whom"].ToString() == "LoginWechat")
        {
            // A successful login, by either route, is followed by the player snapshot request,
            // which is answered as "GetSessionInfo".
            GetPlayerInfoMsg();
        }else if (agreeResponse["Whom"].ToString()== "GetDogsConfig")
        {
            // Replaces the cached animal type table only when "Configs" is an array. The same
            // pattern follows for goods and debris configs.
            JsonData cfgArray = agreeResponse["Configs"];
            if (cfgArray.IsArray)
            {
                PlayerData.Instance.AnimTypes = new List<AnimTypeInfo>();
                for (int i = 0; i < cfgArray.Count; i++)
                {
                    AnimTypeInfo animData = ResolveMsgTools.Instance.ResolveDogCfg(cfgArray[i]);
                    PlayerData.Instance.AnimTypes.Add(animData);
                }
            }
        }
        else if (agreeResponse["Whom"].ToString() == "GetGoodsConfig")
        {
            JsonData cfgArray = agreeResponse["Configs"];
            if (cfgArray.IsArray)
            {
                PlayerData.Instance.shopDataList = new List<GoodsConfig>();
                for (int i = 0; i < cfgArray.Count; i++)
                {
                    GoodsConfig bagCfgs = ResolveMsgTools.Instance.ResolveGoodsCfg(cfgArray[i]);
                    PlayerData.Instance.shopDataList.Add(bagCfgs);
                 
                }
            }
        }
        else if (agreeResponse["Whom"].ToString() == "GetDebrisConfig")
        {
            JsonData cfgArray = agreeResponse["Configs"];
            if (cfgArray.IsArray)
            {
                PlayerData.Instance.GoodsDebriList = new List<GoodsDebrisConfig>();
                for (int i = 0; i < cfgArray.Count; i++)
                {
                    GoodsDebrisConfig gdebris = ResolveMsgTools.Instance.ResolveGDebrisCfg(cfgArray[i]);
                    PlayerData.Instance.GoodsDebriList.Add(gdebris);
                }
            }
        }else if (agreeResponse["Whom"].ToString() == "GetGuidanceInfo")
        {
            // The guidance object is rebuilt from four booleans, so all four fields must be
            // present as booleans in "Info".
            JsonData cfgArray = agreeResponse["Info"];
            PlayerData.Instance.GuidanceConfig = new GuidanceInfo();
            PlayerData.Instance.GuidanceConfig.IsFirstCatch = (bool)cfgArray["IsFirstCatch"];
            PlayerData.Instance.GuidanceConfig.IsFirstEnterScene = (bool)cfgArray["IsFirstEnterScene"];
            PlayerData.Instance.GuidanceConfig.IsFirstGetFood = (bool)cfgArray["IsFirstGetFood"];
            PlayerData.Instance.GuidanceConfig.IsFirstFeed = (bool)cfgArray["IsFirstFeed"];
        }
        else if (agreeResponse["Whom"].ToString() == "GetDailyTaskInfo")
        {
            JsonData cfgArray = agreeResponse["Infos"];
            // The list is cleared before the empty check, so an empty "Infos" leaves an empty list
            // and skips the dispatch below.
            PlayerData.Instance.SignDailyTaskList = new List<DailyTask>();
            if (cfgArray.Count<1)
            {
                return;
            }
            for (int i = 0; i < cfgArray.Count; i++)
            {
                DailyTask ds = ResolveMsgTools.Instance.ResovleSignDailyTaskConfig(cfgArray[i]);
                PlayerData.Instance.SignDailyTaskList.Add(ds);
            }
            // cuttentSignID picks the consumer. Case 2 reads entry 2 and case 3 reads entry 3, so
            // those cases need at least three and four tasks respectively. Other IDs only store
            // the list.
            switch(PlayerData.Instance.cuttentSignID)
            {
                case 1:
                    SignInManager.instance.AddTaskItem(PlayerData.Instance.SignDailyTaskList);
                    break;
                case 2:
                    NewFreeActivitiesManager.instance.UpdateSignTaskInfo(PlayerData.Instance.SignDailyTaskList[2]);
                    break;
                case 3:
                    UpdateSignTaskInfo(PlayerData.Instance.SignDailyTaskList[3]);
                    break;
            }
          
        }else if (agreeResponse["Whom"].ToString() == "GetDailyTaskReward")
        {
            // After showing the reward description, the task list is requested again, so the
            // screen picks up the new finished states.
            PanelMgr.instance.OpenPanel<Tips>("", agreeResponse["Description"]);
            //获得金币  然后重拍
            GetSignTaskInfos();
        }
        else if(agreeResponse["Whom"].ToString() == "LogoutAccount")
        {
            // Only an exact match with this description text logs out. Any other text in a
            // successful "LogoutAccount" reply is ignored.
            if(agreeResponse["Description"].ToString()== "注销成功")
            {
                Close();
                PlayerData.Instance.IsChangeAcount = true;
                PlayerPrefs.SetString("loginway", "change");
                SceneManager.LoadScene("LoginScene");
            } 
        }else if(agreeResponse["Whom"].ToString() == "PushTaoBaoSaveInfo")
        {
            // Re-fetches the player snapshot so the saved change shows up, and also shows the
            // server's description.
            GetPlayerInfoMsg();
            PanelMgr.instance.OpenPanel<ShowTips>("", agreeResponse["Description"].ToString());
        }
        else if (agreeResponse["Whom"].ToString() == "HeartBeat")
        {
            // Any heartbeat reply clears the miss counter, which keeps HeartBeatTimer looping.
            heartCount = 0;
        }
        else if (agreeResponse["Whom"].ToString() == "OtherDeviceLoginPush")  //异地登录顶下线
        {
            // Being logged in elsewhere closes the socket and sets IsChangeAcount, which stops
            // OnClosed from raising its own disconnect prompt, before switching to the login scene
            // with the server's message.
            Close();
            PlayerData.Instance.IsChangeAcount = true;
            PlayerPrefs.SetString("loginway", "change");
            SceneManager.LoadScene("LoginScene");
            PanelMgr.instance.OpenPanel<Tips>("", agreeResponse["Description"].ToString());
        }
    }

    /// <summary>
    /// 在断开连接的时候
    /// </summary>
    /// <param name="ws"></param>
    /// <param name="code"></param>
    /// <param name="message"></param>
    void OnClosed(WebSocket ws, UInt16 code, String message)
    {
        Debug.Log("断开连接");
        // IsChangeAcount is true on every deliberate exit path (logout, login elsewhere, heartbeat
        // timeout). Only an unexpected close shows this prompt.
        if (PlayerData.Instance.IsChangeAcount == false)
        {
            PanelMgr.instance.OpenPanel<Tips>("", "服务器断开连接，请重新登陆", new UnityAction(() =>
            {
                if (webSocket.IsOpen)
                {
                    Debug.Log("连接存在");
                }
                Close();
                PlayerData.Instance.IsChangeAcount = true;
                PlayerPrefs.SetString("loginway", "change");
                SceneManager.LoadScene("LoginScene");
            }));
        }

        // The heartbeat is stopped whether or not a prompt was shown, so no more heartbeats are
        // counted against a closed link.
        StopCoroutine("HeartBeatTimer");
        // On the welcome scene, a config request is issued again, although Send only transmits
        // when the socket reports open.
        if (SceneManager.GetActiveScene().name == "WelcomeScene")
        {
            GetConfigMsg();
        }
    }

    /// <summary>
    /// 在脚本销毁的时候。要断开连接关闭socket
    /// </summary>
    void OnDestroy()
    {
        // Only an open socket is closed and detached here. Otherwise the reference and handlers
        // are left as they are.
        if (webSocket != null && webSocket.IsOpen)
        {
            webSocket.Close();//断开连接
            AntiInit();
        }
    }

    void OnApplicationQuit()
    {
        // Closes and detaches unconditionally. This expects webSocket to be non-null when the
        // application quits.
        webSocket.Close();
        AntiInit();

    }
    /// <summary>
    /// 错误
    /// </summary>
    /// <param name="ws"></param>
    /// <param name="ex"></param>
    void OnError(WebSocket ws, Exception ex)// 错误，包括网络异常
    {
        string errorMsg = string.Empty;

        // The HTTP status is logged only when the handshake got a response. Errors with no
        // response log an empty string.
        if (ws.InternalRequest.Response != null)
        {
            errorMsg = string.Format("错误代码为:{0}and Message:{1}", ws.InternalRequest.Response.StatusCode, ws.InternalRequest.Response.Message);
        }
        Debug.Log(errorMsg);

          // Every error discards the socket and builds a new one, which opens again at once. When
          // that open succeeds, connectCount passes 1 and the Update re-login follows.
          AntiInit();
          Init();

    }

    #region 发送玩家数据包
    //所有的创建信息方法都在此处，提供给其余脚本调用，降低耦合

    /// <summary>
    /// 获取玩家信息
    /// </summary>
    public void GetPlayerInfoMsg()
    {  
        // The reply is "GetSessionInfo", handled in OnMessageReceived, which refreshes all player
        // data.
        var msg = new GetSessionInfo();
        var json = JsonMapper.ToJson(msg);
        Send(json);
    }
    #endregion

    #region 签到任务
    public void GetSignTaskInfos()
    {
        var msg = new GetDailyTaskInfo();
        // The reply is "GetDailyTaskInfo", which rebuilds SignDailyTaskList and hands it to the
        // sign-in consumer.
        instance.Send(JsonMapper.ToJson(msg));
    }

    public void UpdateSignTaskInfo(DailyTask data)
    {
        SDKManager._instance.signtaskInfo.ID = data.ID;
        SDKManager._instance.signtaskInfo.type = data.TaskType;
        // HasFinished maps 0 to not done, and any other value to done.
        if (data.HasFinished == 0)
        {
            SDKManager._instance.signtaskInfo.HasDone = false;
        }
        else
        {
            SDKManager._instance.signtaskInfo.HasDone = true;
        }

    }
    #endregion

    public void GetOtherPlayerInfoMsg(int uid)
    {  
    }

    /// <summary>
    /// 获取公告信息
    /// </summary>
    public void GetNoticeMsg()
    {
        // The reply to "GetNotices" has no branch in OnMessageReceived, so only its failure is
        // handled there, through the generic prompt.
        Send("{\"MessageName\": \"GetNotices\"}");
    }

    private void Update()
    {
        // Nothing runs per frame unless OnOpen has flagged a reconnect, so the webSocket reads
        // below only happen after a successful reopen.
        if (!isReConnect)
        {
            return;
        }
        if (webSocket.IsOpen)
        {
            // On the login scene, the flag is left set and this check repeats every frame until
            // another scene is active.
            if (SceneManager.GetActiveScene().name != "LoginScene")
            {
                // Only panels registered in PanelMgr.dict get their listeners re-attached through
                // ReconnectAddListener.
                if (PanelMgr.instance.dict.ContainsKey("Home"))
                {
                    Home.instance.ReconnectAddListener();
                }
                if (PanelMgr.instance.dict.ContainsKey("SHLiveMainManager"))
                {
                    SHLiveMainManager.instance.ReconnectAddListener();
                }
                if (PanelMgr.instance.dict.ContainsKey("TalveTroManager"))
                {
                    TalveTroManager.instance.ReconnectAddListener();
                }
                if (PanelMgr.instance.dict.ContainsKey("DomesticationManager"))
                {
                    DomesticationManager.instance.ReconnectAddListener();
                }
                if (PanelMgr.instance.dict.ContainsKey("TurntableManager"))
                {
                    TurntableManager.instance.ReconnectAddListener();
                }
                if (PanelMgr.instance.dict.ContainsKey("SHForstManager"))
                {
                    SHForstManager.instance.ReconnectAddListener();
                }
                if (PanelMgr.instance.dict.ContainsKey("KnowledgeManager"))
                {
                    KnowledgeManager.instance.ReconnectAddListener();
                }
                if (PanelMgr.instance.dict.ContainsKey("FreeGoodsActivity"))
                {
                    FreeGoodsActivity.instance.ReconnectAddListener();
                }
                if (PanelMgr.instance.dict.ContainsKey("SignInManager"))
                {
                    SignInManager.instance.ReconnectAddListener();
                }
                if (PanelMgr.instance.dict.ContainsKey("SubsidyRedGoodsManager"))
                {
                    SubsidyRedGoodsManager.instance.ReconnectAddListener();
                }
                // Cleared before sending, so the re-login below goes out once per reconnect.
                isReConnect = false;
                // Marks later logins as reconnects. The same value is read when a
                // "RequestSessionKey" reply builds its login request.
                Global.isReconnect = 1;
                // Repeats the login with the session key saved from the last "RequestSessionKey"
                // reply. Its success reply leads to GetPlayerInfoMsg, which refreshes the screens.
                var msg = new RequestLogin();
                msg.SessionKey = Global.sessionKey;
                msg.Version    = "1.6.2";
                msg.Device     = SDKManager._instance.GetDevice();
                if (Application.platform == RuntimePlatform.Android)
                {
                    msg.Platform = "android";
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    msg.Platform = "ios";
                }
                else
                {
                    msg.Platform = "pc";
                }
                msg.IsReconnect = Global.isReconnect;
                var json = JsonMapper.ToJson(msg);
                Send(json);
                // Set to 1, not 0, so the very next successful open counts as 2 and is treated as
                // a reconnect again.
                connectCount = 1;
            }
        }
    }

}
