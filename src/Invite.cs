/*
 * Builds the invite-friends panel. On start it asks the server, over the shared websocket, for a
 * share URL. It turns that URL into a 256×256 QR code saved as a JPG under
 * persistentDataPath/SharePicture, and then asks for the poster list. Each poster config is stored
 * in PlayerData and passed to SDKManager to download. AddShareImgItem then builds one clickable
 * thumbnail per poster from share{ID}.jpg files. Picking one sets currentIndex, which the two
 * WeChat buttons use to choose the file to share. The message handler is added in Start and
 * removed in OnClosed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using ZXing.QrCode;
using ZXing;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.IO;
using UnityEngine.Networking;
using BestHTTP.WebSocket;


public class Invite : PanelBase
{
    /// <summary>
    /// Assigned in Start, so it points to the most recently started panel.
    /// </summary>
    public static Invite instance;

    private Button backBtn;
    private Transform TopImage;
    private Button wechatBtn;
    private Button WechatCircleBtn;
    private Text Refcode;
    private Image shareImage;
    private string url;
    private enum slideVector : int
    {
        nullVector = 0,
        up,
        down,
        left,
        right,
    }

    private RawImage codeImage;

    /// <summary>
    /// Index into InvitFriendPosterList. OnSelectImg sets it, ScrollRotary moves it, and the share
    /// buttons read it.
    /// </summary>
    private int currentIndex;
    private RawImage Rotary_1;
    private RawImage Rotary_2;
    private RawImage Rotary_3;
    /// <summary>
    /// ScrollRotary slides mainImg and otherImg as a pair and then swaps them, so after each call
    /// mainImg is the image on screen. tempImg only holds a value during the swap.
    /// </summary>
    private RawImage mainImg;
    private RawImage otherImg;
    private RawImage tempImg;
    slideVector currentVector;

    Vector2 touchFirst = new Vector2(0, 0);
    Vector2 touchSecond = new Vector2(0, 0);

    public float offsetTime = 0.1f;
    public float SlidingDistance = 80;
    private float timer = 0f;
    private bool isCanHD;

    private Transform ShareImgParent;

    private GameObject ImgItem;
    public Transform LoadingTran;
    /// <summary>
    /// Sets the prefab path and layer that the base class uses to build the skin, so this runs
    /// before OnShowing can look up children.
    /// </summary>
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/InvitePanel";
        layer = PanelLayer.Panel;
    }
    /// <summary>
    /// Children are found by path. If the prefab hierarchy changes, Find returns null and the
    /// chained GetComponent throws.
    /// </summary>
    public override void OnShowing()
    {
        base.OnShowing();

        Transform skinTrans = skin.transform;
        TopImage = skinTrans.Find("TOPImage");
        backBtn = skinTrans.Find("TOPImage/Back").GetComponent<Button>();
        backBtn.onClick.AddListener(OnBackOnClick);

        Refcode = skinTrans.Find("ID").GetComponent<Text>();
        wechatBtn = skinTrans.Find("WechatButton").GetComponent<Button>();
        wechatBtn.onClick.AddListener(OnWechatClick);
        shareImage = skinTrans.Find("Image").GetComponent<Image>();

        codeImage = skinTrans.Find("CodeImg").GetComponent<RawImage>();

        WechatCircleBtn = skinTrans.Find("WechatCircleButton").GetComponent<Button>();
        WechatCircleBtn.onClick.AddListener(OnWechatCircleClick);
        ShareImgParent = skinTrans.Find("Scroll View/Viewport/Content");
        // Template that AddShareImgItem copies once per poster.
        ImgItem = Resources.Load("Prefabs/Tribe/shareImg", typeof(GameObject)) as GameObject;
        LoadingTran = skinTrans.Find("LoadingPanel");
    }
    /// <summary>
    /// Depends on OnShowing having already set LoadingTran. GetShareUrl starts the chain URL → QR
    /// code → poster list → downloads.
    /// </summary>
    void Start()
    {
        instance = this;
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        LoadingTran.gameObject.SetActive(true);
        mainImg = Rotary_1;
        otherImg = Rotary_2;
        currentIndex = 0;
        isCanHD = false;
        GetShareUrl();
    }
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackOnClick();
            }

        }
    }
    /// <summary>
    /// The reply is handled in the GetPosterConfig branch of OnServerMessage.
    /// </summary>
    public void GetPosterList()
    {
        GetPosterConfig data = new GetPosterConfig();
        WSManager.instance.Send(JsonMapper.ToJson(data));
    }
    /// <summary>
    /// A URL of length 0 or 1 is treated as missing, and a message is shown instead of a code.
    /// </summary>
    public void CreatQrCode(string url)
    {
        Texture2D mQRcode = new Texture2D(256, 256);
        if (url.Length > 1)
        {
            Color32[] col = Encode(url, mQRcode.width, mQRcode.height);
            mQRcode.SetPixels32(col);
            mQRcode.Apply();
            // File.WriteAllBytes does not create folders, so the SharePicture directory must
            // already exist or this throws.
            File.WriteAllBytes(Application.persistentDataPath + "/SharePicture" + "/QRCode.jpg", mQRcode.EncodeToJPG());

            // The poster request is sent only after the QR image is written, which keeps the steps
            // in order.
            GetPosterList();
        }
        else
        {
            // Looks up an object named Text_1 anywhere in the scene, not under this panel's skin.
            GameObject.Find("Text_1").GetComponent<Text>().text = "没有生成信息";
        }

    }
    /// <summary>
    /// ZXing renders the code straight into a pixel array of width×height entries, for example
    /// 256×256 = 65536. That matches the texture size that SetPixels32 requires.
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
    public void GetShareUrl()
    {
        GetWechatBindingUrl data = new GetWechatBindingUrl();
        WSManager.instance.Send(JsonMapper.ToJson(data));
    }
    public void OnBackOnClick()
    {
        Close();
    }
    /// <summary>
    /// Every message on the shared socket arrives here. Only successful replies whose Whom matches
    /// one of the two requests are acted on.
    /// </summary>
    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData reslut = JsonMapper.ToObject(msg);
        if (reslut != null)
        {
            if ((bool)reslut["Result"])
            {
                if (reslut["Whom"].ToString() == "GetWechatBindingUrl")
                {
                    // The URL arrives escaped. It is unescaped and stored in Global before the QR
                    // code is built.
                    Global.shareUrl = WWW.UnEscapeURL(reslut["URL"].ToString());
                    CreatQrCode(Global.shareUrl);
                }
                else if (reslut["Whom"].ToString() == "GetPosterConfig")
                {
                    JsonData data = reslut["Configs"];
                    // The list is replaced before the IsArray check, so a Configs value that is
                    // not an array leaves an empty list.
                    PlayerData.Instance.InvitFriendPosterList = new List<PosterConfig>();
                    if (data.IsArray)
                    {
                        PlayerData.Instance.postImgIndex = 0;
                        // An empty array returns after the list is reset, so no downloads start.
                        if (data.Count < 1)
                        {
                            return;
                        }
                        for (int i = 0; i < data.Count; i++)
                        {
                            PosterConfig config = ResolveMsgTools.Instance.ResovleInvitPosterConfig(data[i]);
                            PlayerData.Instance.InvitFriendPosterList.Add(config);
                        }
                        for (int i = 0; i < PlayerData.Instance.InvitFriendPosterList.Count; i++)
                        {
                            PosterConfig cfg = PlayerData.Instance.InvitFriendPosterList[i];
                            // Downloads go to bg{ID}.jpg, along with the QR and text offsets for
                            // that poster. The thumbnails and share buttons read share{ID}.jpg
                            // instead.
                            string defaPath = Application.persistentDataPath + "/SharePicture/bg" + cfg.ID + ".jpg";
                            SDKManager._instance.DownloadImg(cfg.Url, defaPath, cfg.ID, cfg.QRCodeOffsetX, cfg.QRCodeOffsetY, cfg.FontOffsetX, cfg.FontOffsetY);
                        }
                    }
                }
            }
        }

    }
    /// <summary>
    /// Creates children in list order, so child index j matches list index j. OnSelectImg relies on
    /// this, and it holds only while Content has no other children.
    /// </summary>
    public void AddShareImgItem()
    {
        Debug.Log("创建邀请海报");
        LoadingTran.gameObject.SetActive(false);
        for (int i = 0; i < PlayerData.Instance.InvitFriendPosterList.Count; i++)
        {
            GameObject go = Instantiate(ImgItem, ShareImgParent);
            go.name = ImgItem.name + i;
            UpdateGoodsItem(go, i, PlayerData.Instance.InvitFriendPosterList);
        }
    }
    private void UpdateGoodsItem(GameObject item, int i, List<PosterConfig> data)
    {
        string defaPath = Application.persistentDataPath + "/SharePicture" + "/share";
        item.transform.GetComponent<RawImage>().texture = SDKManager._instance.GetPicture(defaPath + PlayerData.Instance.InvitFriendPosterList[i].ID + ".jpg");
        // i is a method parameter, so each listener keeps its own index rather than a shared loop
        // variable.
        item.transform.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnSelectImg(i, data);
        });
    }
    /// <summary>
    /// Gives the chosen child a cream tint (0.96, 0.96, 0.82) and turns its Toggle on. Every other
    /// child goes back to white with its Toggle off. Content must hold at least data.Count
    /// children.
    /// </summary>
    private void OnSelectImg(int i, List<PosterConfig> data)
    {
        for (int j = 0; j < data.Count; j++)
        {
            if (j == i)
            {
                ShareImgParent.GetChild(j).GetComponent<RawImage>().color = new Color(0.96f, 0.96f, 0.82f, 1f);
                ShareImgParent.GetChild(j).transform.Find("Toggle").GetComponent<Toggle>().isOn = true;
                currentIndex = i;
            }
            else
            {
                ShareImgParent.GetChild(j).GetComponent<RawImage>().color = new Color(255 / 255.0f, 255 / 255.0f, 255 / 255.0f, 255 / 255.0f);
                ShareImgParent.GetChild(j).transform.Find("Toggle").GetComponent<Toggle>().isOn = false;
            }
        }
    }
    /// <summary>
    /// mainImg gets the current poster. When currentIndex is 0, otherImg gets poster 1, which needs
    /// at least two posters. When currentID is 1, otherImg gets poster 0.
    /// </summary>
    private void UpdateRotatyShowInfo(int currentID)
    {
        string defaPath = Application.persistentDataPath + "/SharePicture" + "/share";
        mainImg.texture = SDKManager._instance.GetPicture(defaPath + PlayerData.Instance.InvitFriendPosterList[currentIndex].ID + ".jpg");
        if (currentIndex == 0)
        {
            otherImg.texture = SDKManager._instance.GetPicture(defaPath + PlayerData.Instance.InvitFriendPosterList[1].ID + ".jpg");
        }
        else if (currentID == 1)
        {
            otherImg.texture = SDKManager._instance.GetPicture(defaPath + PlayerData.Instance.InvitFriendPosterList[0].ID + ".jpg");
        }
    }
    /// <summary>
    /// Waits one second per step and calls ScrollRotary(1) every third second. The counter resets
    /// to 3 before the loop test, so the loop runs until the coroutine stops.
    /// </summary>
    IEnumerator RotatyTimer()
    {
        int rotatyTime = 3;
        while (rotatyTime > 0)
        {
            yield return new WaitForSeconds(1.0f);
            if (--rotatyTime <= 0)
            {
                rotatyTime = 3;
                ScrollRotary(1);
            }
        }
    }
    /// <summary>
    /// With exactly one UIInfoList entry, only Rotary_2 stays visible and becomes mainImg.
    /// </summary>
    void UpdateShareImgInfos()
    {
        int count = PlayerData.Instance.UIInfoList.Count;
        if (count == 1)
        {
            Rotary_1.gameObject.SetActive(false);
            Rotary_2.gameObject.SetActive(true);
            Rotary_3.gameObject.SetActive(false);
            isCanHD = false;
            mainImg = Rotary_2;
        }
    }
    /// <summary>
    /// Clamps against UIInfoList.Count. Example with count 4: from index 2 with dir 1 it moves to 3
    /// (count−1). The next call gives 4, which matches no case, so it wraps to 0. From 0 with dir
    /// −1 the result is −1, which also resets to 0.
    /// </summary>
    void ScrollRotary(int dir)
    {

        int count = PlayerData.Instance.UIInfoList.Count;
        if (currentIndex + dir > 0 && currentIndex + dir < (count - 1))
        {
            currentIndex += dir;
        }
        else
        {
            if (currentIndex + dir == 0)
            {
                currentIndex += dir;
            }
            else if (currentIndex + dir == count - 1)
            {
                currentIndex += dir;
            }
            else
            {
                currentIndex = 0;
            }
        }
        // For dir 1, otherImg starts at x=−900 and slides to 0 while mainImg leaves to +900, both
        // over 0.2 s. For dir −1 the signs flip.
        int otherSlide = dir == 1 ? 900 : -900;
        otherImg.transform.localPosition = new Vector3(-otherSlide, otherImg.transform.localPosition.y, 0);
        mainImg.transform.DOLocalMoveX(otherSlide, 0.2f);
        otherImg.transform.DOLocalMoveX(0, 0.2f).OnComplete(() =>
        {
            UpdateRotatyShowInfo(currentIndex);
        });
        // The swap happens right after the tweens start, so by the time OnComplete runs, mainImg
        // is the image that slid in.
        tempImg = mainImg;
        mainImg = otherImg;
        otherImg = tempImg;
    }
    /// <summary>
    /// Returns true as soon as any child's Toggle is on, and false when Content is empty.
    /// </summary>
    private bool isSeletPicture()
    {
        bool isCheck = false;
        int picObjCount = ShareImgParent.childCount;
        if (picObjCount > 0)
        {
            for (int i = 0; i < picObjCount; i++)
            {
                if (ShareImgParent.GetChild(i).transform.Find("Toggle").GetComponent<Toggle>().isOn)
                {
                    isCheck = true;
                    break;
                }
            }
        }
        return isCheck;
    }
    /// <summary>
    /// Shares share{ID}.jpg for the selected poster. OnWechatCircleClick does the same, differing
    /// only in passing 2 instead of 1.
    /// </summary>
    public void OnWechatClick()
    {
        if (isSeletPicture())
        {
            string defaPath = Application.persistentDataPath + "/SharePicture/share" + PlayerData.Instance.InvitFriendPosterList[currentIndex].ID + ".jpg";
            SDKManager._instance.SharePicture(1, defaPath);
        }
        else
        {
            PanelMgr.instance.OpenPanel<ShowTips>("", "请先选择一张海报");
        }
    }

    public void OnWechatCircleClick()
    {
        if (isSeletPicture())
        {
            string defaPath = Application.persistentDataPath + "/SharePicture/share" + PlayerData.Instance.InvitFriendPosterList[currentIndex].ID + ".jpg";
            SDKManager._instance.SharePicture(2, defaPath);
        }
        else
        {
            PanelMgr.instance.OpenPanel<ShowTips>("", "请先选择一张海报");
        }
    }
    /// <summary>
    /// Removes the handler so a closed panel no longer reacts to messages on the shared socket.
    /// </summary>
    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

}
