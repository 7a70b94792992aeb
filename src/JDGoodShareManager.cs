/*
 * Shows a share panel for one product from the source picked by SDKManager._instance.guidePlatform
 * (jingdong, pinduoduo or taobao), lets the user pick one product image and runs the two share
 * buttons. OnShowing finds the UI and wires the buttons. Start then shows the estimated earnings,
 * fills the image strip and asks SDKManager for a promotion link. SetShareText reads
 * SDKManager._instance.JDShortUrl, builds the share text and enables sharing; for taobao it also
 * starts a chain of downloads, a QR code and SDKManager image calls that all target files under
 * persistentDataPath/SharePicture. State is shared through SDKManager._instance,
 * PlayerData.Instance and the shareImgUrl field.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using QRCode;
using ZXing;
using ZXing.QrCode;
using UnityEngine.Networking;
public class JDGoodShareManager : PanelBase
{
    /// <summary>
    /// Assigned in Start so that other code can reach the open panel.
    /// </summary>
    public static JDGoodShareManager instance;
    private Button BackBtn;
    private Text shareComm;
    private Transform ImgParent;
    private GameObject ImgItem;
    /// <summary>
    /// URL of the image the user last tapped. An empty value means nothing is chosen, and then both
    /// share handlers only show a tip. Start resets it to empty.
    /// </summary>
    private string shareImgUrl;
    private Text ShareInfoText;

    private Button WechatBtn;
    private Button WechatcireBtn;

    /// <summary>
    /// Promotion position passed to JDPromotionCodeReq. Start chooses it from the server mode and
    /// the runtime platform.
    /// </summary>
    private long positionId;
   
    public override void Init(params object[] args)
    {
        base.Init(args);
        // Resources path of the panel prefab and the layer it opens on; both are set before the
        // base class builds the skin.
        skinPath = "Prefabs/goodgruide/JDGoodSharePanel";
        layer = PanelLayer.Panel;
    }

    //当界面打开后会自动调用该方法  （Open方法也可主动调用）
    public override void OnShowing()
    {
        base.OnShowing();
        // Every Find path below must match the prefab hierarchy. If a child is missing, Find
        // returns null and the chained GetComponent call throws a NullReferenceException.
        Transform skinTrans = skin.transform;
        BackBtn = skinTrans.Find("TOPImage/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnClickBackBtnClick);
        shareComm = skinTrans.Find("TOPImage/Money").GetComponent<Text>();
        ImgParent = skinTrans.Find("Scroll View/Viewport/Content");
        // Template for the image-strip entries, loaded once here; the Add…ShareImgItem methods
        // instantiate it once per image.
        ImgItem = Resources.Load("Prefabs/goodgruide/ShareImgItem", typeof(GameObject)) as GameObject;
        ShareInfoText = skinTrans.Find("ShareTextBG/Text").GetComponent<Text>();

        WechatBtn = skinTrans.Find("Bottom/WechatButton").GetComponent<Button>();
        WechatBtn.onClick.AddListener(OnWechatClick);
        WechatcireBtn = skinTrans.Find("Bottom/WechatCircleButton").GetComponent<Button>();
        WechatcireBtn.onClick.AddListener(OnWechatCircleClick);
    }

    //当打开界面的时候，会自动调用该方法（刷新数据）
    void Start()
    {
        // Relies on OnShowing having run first, because the buttons and text fields used below are
        // assigned there.
        instance = this;
        // Both share buttons stay disabled until SetShareText has built the share text.
        WechatBtn.interactable = false;
        WechatcireBtn.interactable = false;

        //签到任务
        PlayerData.Instance.cuttentSignID = 3;
        // Reads product detail synchronously from PlayerData or SDKManager, so that detail must
        // already be filled when the panel opens.
        UpdateShareInfos();
        // Requests sign-task info again only when the cached task is not ID 3.
        if (SDKManager._instance.signtaskInfo.ID != 3)
        {
            WSManager.instance.GetSignTaskInfos();
        }
        // Cleared after the strip is built but before any tap can happen, so no image starts out
        // selected.
        shareImgUrl = "";
        SDKManager._instance.jdzhuanlianType = JDZhuanLianType.share;
        // Each branch requests a promotion link for the current product with an identifier that
        // depends on the server mode. SetShareText later reads JDShortUrl for all three platforms.
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                //测试服务器
                if (WSManager.instance.isLocalServer)
                {
                    // The local-server check wins over the platform check; the numbers are used as
                    // given.
                    positionId = 3002767053;
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    positionId = 2338138551;
                }
                else
                {
                    positionId = 3002674169;
                }
                SDKManager._instance.JDPromotionCodeReq(PlayerData.Instance.JFgoodDetailInfo.materialUrl, PlayerData.Instance.JFgoodDetailInfo.couponLink, PlayerData.Instance.UID, positionId, "");
                break;
            case Guideplatform.pinduoduo:
                string tz_pid1 = "";
                if (WSManager.instance.isLocalServer)
                {
                    tz_pid1 = "YOUR_PDD_PID_TEST";
                }
                else
                {
                    tz_pid1 = "YOUR_PDD_PID";
                }

                // Uses goods_id and search_id from pDDGoodsDetail together with the user UID.
                SDKManager._instance.PinDuoDuoPromotionUrl(SDKManager._instance.pDDGoodsDetail.goods_id, PlayerData.Instance.UID, SDKManager._instance.pDDGoodsDetail.search_id, tz_pid1);
                break;
            case Guideplatform.taobao:
                //推广位
                string pid = "";
                if (WSManager.instance.isLocalServer)
                {
                    pid = "YOUR_TAOBAO_PID_TEST";
                }
                else
                {
                    pid = "YOUR_TAOBAO_PID";
                }
                // This branch passes RelationID as a string instead of UID.
                SDKManager._instance.DTKPrivilegeLink(SDKManager._instance.tBGoodsDetail.goodsId, pid, PlayerData.Instance.RelationID.ToString());
                break;
        }
        Umeng.Analytics.Event("shhw_openshare");
    }

    private void OnClickBackBtnClick()
    {
        // Undoes the sign ID 3 that Start set, then closes the panel.
        PlayerData.Instance.cuttentSignID = 1;
        Close();
    }

    //当界面关闭后会自动调用该方法  （Close方法也可主动调用）
    public override void OnClosed()
    {
        base.OnClosed();
    }

    /// <summary>
    /// Writes the estimated earnings for the current platform into shareComm with two decimals and
    /// a currency suffix, then builds the matching image strip.
    /// </summary>
    private void UpdateShareInfos()
    {
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                //预估收益  PlayerData.Instance.JFgoodDetailInfo.couponCommission 劵后佣金
                shareComm.text = (PlayerData.Instance.JFgoodDetailInfo.couponCommission * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00") + "元";
                AddShareImgItem();
                break;
            case Guideplatform.pinduoduo:
                //预估收益 = （原价 - 优惠券面额） * 佣金%  （  min_group_price  coupon_discount promotion rate 千分比）
                float pddyugu = ((float)SDKManager._instance.pDDGoodsDetail.min_group_price - (float)SDKManager._instance.pDDGoodsDetail.coupon_discount) / 100f * ((float)SDKManager._instance.pDDGoodsDetail.promotion_rate / 1000f * 100 / 100);
                shareComm.text = (pddyugu * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00") + "元";
                AddpddShareImgItem();
                break; 
            case Guideplatform.taobao:
                // The commission rate is a percentage divided by 100. Example: originalPrice 50,
                // couponPrice 10, commissionRate 20 and CommissionSelf 0.5 give 40 × 0.2 × 0.5 =
                // 4, shown as 4.00元.
                shareComm.text = ((SDKManager._instance.tBGoodsDetail.originalPrice - SDKManager._instance.tBGoodsDetail.couponPrice)
                    * (SDKManager._instance.tBGoodsDetail.commissionRate / 100) * PlayerData.Instance.userGradeInfo.CommissionSelf).ToString("0.00") + "元";
                AddTBShareImgItem();
                break;
        }
        
    }

    /// <summary>
    /// Builds the clipboard text from product detail and JDShortUrl, then enables both share
    /// buttons. It reads the short URL as it stands, so it must be called only after that value is
    /// available.
    /// </summary>
    public void SetShareText()
    {
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                ShareInfoText.text = PlayerData.Instance.JFgoodDetailInfo.skuName + "\n【京东价】" + PlayerData.Instance.JFgoodDetailInfo.price + "元\n【券后价】" + PlayerData.Instance.JFgoodDetailInfo.lowestCouponPrice
                    + "元\n----------------------\n【抢购地址】" + SDKManager._instance.JDShortUrl + "\n----------------------\n【推荐】京东精选 大牌正品";
                Global.OnTextChange(ShareInfoText);
                WechatBtn.interactable = true;
                WechatcireBtn.interactable = true;
                break;
            case Guideplatform.pinduoduo:
                // Prices are divided by 100 here, as in UpdateShareInfos; the coupon price is
                // min_group_price minus coupon_discount.
                ShareInfoText.text = SDKManager._instance.pDDGoodsDetail.goods_name + "\n【拼多多价】" + (float)SDKManager._instance.pDDGoodsDetail.min_group_price/100f + "元\n【券后价】"
                    + ((float)SDKManager._instance.pDDGoodsDetail.min_group_price - (float)SDKManager._instance.pDDGoodsDetail.coupon_discount) / 100f
                    + "元\n----------------------\n【抢购链接】" + SDKManager._instance.JDShortUrl + "\n----------------------\n【推荐】拼多多 超值好货";
                Global.OnTextChange(ShareInfoText);
                WechatBtn.interactable = true;
                WechatcireBtn.interactable = true;
                break;
            case Guideplatform.taobao:
                ShareInfoText.text = SDKManager._instance.tBGoodsDetail.title + "\n【在售价】" + SDKManager._instance.tBGoodsDetail.originalPrice + "元\n【券后价】"
                    + SDKManager._instance.tBGoodsDetail.actualPrice
                    + "元\n----------------------\n7fu至本段内容 Http:/" + SDKManager._instance.JDShortUrl + "打開♡..寶";
                Global.OnTextChange(ShareInfoText);

                // Gathers everything the composite share image needs into
                // SDKManager._instance.goodsShareInfo, which GetShareQRImg, CreatQrCode and
                // GetImage read later.
                goodsShareQRInfo info = new goodsShareQRInfo();
                info.ShareBg = "https://assets.example/app/goodsshare/Goods_Share_bg.jpg";
                // shopType 0 picks one icon and any other value picks the other. GetShareQRImg
                // repeats the same test to choose the local file name.
                if(SDKManager._instance.tBGoodsDetail.shopType == 0)
                {
                    info.platformIConUrl = "https://assets.example/app/goodsshare/tbicon.png";
                }
                else //天猫
                {
                    info.platformIConUrl = "https://assets.example/app/goodsshare/tmicon.png";
                }

                info.GoodsName = SDKManager._instance.tBGoodsDetail.dtitle;
                // The first image URL is the default; tapping a strip entry replaces GoodsImgUrl.
                info.GoodsImgUrl = SDKManager._instance.tBGoodsDetail.imageUrls[0];
                info.SHPrice = SDKManager._instance.tBGoodsDetail.actualPrice.ToString();
                info.TBPrice = SDKManager._instance.tBGoodsDetail.originalPrice.ToString();
                info.CoupenPrice = SDKManager._instance.tBGoodsDetail.couponPrice.ToString();
                // Text encoded into the QR code; CreatQrCode encodes it only when it is longer
                // than one character.
                info.QRpath = "7fu至本段内容 Http:/ " + SDKManager._instance.JDShortUrl + "打開♡..寶";

                SDKManager._instance.goodsShareInfo = info;

                // Starts the taobao image chain with step 0, the platform icon.
                GetShareQRImg(0);

                WechatBtn.interactable = true;
                WechatcireBtn.interactable = true;
                break;
        }
    }

    //index标识图片（0 平台icon 1 二维码）
    public void GetShareQRImg(int index)
    {
        switch (index)
        {
            case 0:
                string sPath;
                if (SDKManager._instance.tBGoodsDetail.shopType == 0)
                {
                    // The local file name follows the same shopType test used for platformIConUrl,
                    // so the icon and the file always match.
                    sPath = Application.persistentDataPath + "/SharePicture/tbicon.jpg";
                }
                else //天猫
                {
                    sPath = Application.persistentDataPath + "/SharePicture/tmicon.jpg";
                }
                
                // The result is handled by GetImage under index 0.
                DownloadImg(0, SDKManager._instance.goodsShareInfo.platformIConUrl, sPath);
                break;
            case 1:
                CreatQrCode(SDKManager._instance.goodsShareInfo.QRpath, SDKManager._instance.goodsShareInfo.SHPrice);
                break;
            case 2:
                string spath = Application.persistentDataPath + "/SharePicture/sharepub.jpg";
                DownloadImg(2, "https://assets.example/app/goodsshare/sharepub.png", spath);
                break;
            case 3:
                break;
        }
    }
    /// <summary>
    /// Renders url as a 256×256 QR texture and saves it as GQRCode.jpg. It then passes that file, a
    /// label built from goodsShareInfo.SHPrice and tbshareImg.jpg to SDKManager.CaptureScreenShot
    /// as step 1.
    /// </summary>
    public void CreatQrCode(string url, string shprice)
    {
        Texture2D mQRImg = new Texture2D(256, 256);
        // A url of length 0 or 1 produces no image and no call; a null url throws.
        if (url.Length > 1)
        {
            //生成纹理
            Color32[] pixels = Encode(url, mQRImg.width, mQRImg.height);
            mQRImg.SetPixels32(pixels);
            mQRImg.Apply();

            string sPath = Application.persistentDataPath + "/SharePicture";
            // File.WriteAllBytes does not create folders, so the SharePicture folder must already
            // exist under persistentDataPath.
            File.WriteAllBytes(sPath + "/GQRCode.jpg", mQRImg.EncodeToJPG());

            string path = Application.persistentDataPath + "/SharePicture/tbshareImg.jpg";

            // The iPhone call and the call for other platforms differ in only one numeric
            // argument.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SDKManager._instance.CaptureScreenShot(1, path, "山海价:¥ " + SDKManager._instance.goodsShareInfo.SHPrice, sPath + "/GQRCode.jpg", 720, 1480, 80, 1280, 55, "#FFFF0000");
            }
            else
            {
                SDKManager._instance.CaptureScreenShot(1, path, "山海价:¥ " + SDKManager._instance.goodsShareInfo.SHPrice, sPath + "/GQRCode.jpg", 720, 1480, 80, 1330, 55, "#FFFF0000");
            }
        }
    }
    /// <summary>
    /// Configures a ZXing BarcodeWriter for QR codes at the requested size; Write returns the
    /// symbol as a Color32 pixel array.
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

    /// <summary>
    /// 获取商品图片
    /// </summary>
    public void DownloadImg(int index, string url, string savePath)
    {
        // GetImage runs as a coroutine on this MonoBehaviour, so it stops if the panel's
        // GameObject is deactivated or destroyed.
        StartCoroutine(GetImage(index, url, savePath));
    }

    IEnumerator GetImage(int index, string url, string savePath)
    {
        UnityWebRequest webRequest = new UnityWebRequest(url);
        // The raw downloaded bytes in handlerTexture.data are what gets saved, not a re-encoded
        // texture.
        DownloadHandlerTexture handlerTexture = new DownloadHandlerTexture(true);
        webRequest.downloadHandler = handlerTexture;
        yield return webRequest.SendWebRequest();
        // The file is written only when the request reports no error. The step below runs either
        // way and uses whatever is at savePath.
        if (string.IsNullOrEmpty(webRequest.error))
        {
            File.WriteAllBytes(savePath, handlerTexture.data);
        }

        // Background file used by the index 0 step.
        string bgpath = Application.persistentDataPath + "/SharePicture/tbsharebg.jpg";
        // Next step by index. Index 0 passes the background URL, the goods name and the icon file
        // to SDKManager.DownloadImg. Index 2 passes an original-price label and the downloaded
        // file to CaptureScreenShot. Index 3 passes the coupon price and the selected goods image.
        // Each call differs between iPhone and other platforms in one numeric argument; any other
        // index does nothing.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (index == 0)
            {
                SDKManager._instance.DownloadImg(0, SDKManager._instance.goodsShareInfo.ShareBg, bgpath, SDKManager._instance.goodsShareInfo.GoodsName, savePath, 40, 120, 120, 115);
            }
            else if (index == 2)
            {
                string path = Application.persistentDataPath + "/SharePicture/tbshareImg.jpg";
                SDKManager._instance.CaptureScreenShot(index, path, "原价:¥ " + SDKManager._instance.goodsShareInfo.TBPrice, savePath, 0, 0, 80, 1380, 45, "#FF000000");
            }
            else if (index == 3)
            {
                string path = Application.persistentDataPath + "/SharePicture/tbshareImg.jpg";
                SDKManager._instance.CaptureScreenShot(index, path, SDKManager._instance.goodsShareInfo.CoupenPrice, savePath, 120, 220, 670, 1255, 70, "#FFFFFFFF");
            }
        }
        else
        {
            if (index == 0)
            {
                SDKManager._instance.DownloadImg(0, SDKManager._instance.goodsShareInfo.ShareBg, bgpath, SDKManager._instance.goodsShareInfo.GoodsName, savePath, 40, 120, 120, 160);
            }
            else if (index == 2)
            {
                string path = Application.persistentDataPath + "/SharePicture/tbshareImg.jpg";
                SDKManager._instance.CaptureScreenShot(index, path, "原价:¥ " + SDKManager._instance.goodsShareInfo.TBPrice, savePath, 0, 0, 80, 1430, 45, "#FF000000");
            }
            else if(index == 3)
            {
                string path = Application.persistentDataPath + "/SharePicture/tbshareImg.jpg";
                SDKManager._instance.CaptureScreenShot(index, path, SDKManager._instance.goodsShareInfo.CoupenPrice, savePath, 120, 220, 670, 1325, 70, "#FFFFFFFF");
            }
        }
    }

    /// <summary>
    /// Creates one strip entry per taobao image URL under ImgParent, named with the template name
    /// plus the index. Selection later maps index j to ImgParent.GetChild(j), so the content must
    /// hold only these entries, in this order.
    /// </summary>
    private void AddTBShareImgItem()
    {
        for (int i = 0; i < SDKManager._instance.tBGoodsDetail.imageUrls.Count; i++)
        {
            GameObject item = Instantiate(ImgItem, ImgParent);
            item.name = ImgItem.name + i;
            UpdateTBGoodsItem(item, i);
        }
    }
    private void UpdateTBGoodsItem(GameObject item, int i)
    {
        SDKManager._instance.SetHeadImg(SDKManager._instance.tBGoodsDetail.imageUrls[i], item.transform.GetComponent<Image>());
        // The click delegate captures the parameter i, which is fresh on each call, so each entry
        // keeps its own index and not the loop's final value.
        item.transform.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            OnTBSelectImg(i);
        });
    }
    /// <summary>
    /// Highlights entry i, shows its child "Image" marker and resets all the others. For the chosen
    /// entry it also records the URL, stores it in goodsShareInfo.GoodsImgUrl and downloads it to
    /// tbimg.jpg as step 3. Example: with three entries and i = 1, entry 1 turns (0.96, 0.96, 0.82)
    /// with its marker shown, while entries 0 and 2 go white with their markers hidden.
    /// </summary>
    private void OnTBSelectImg(int i)
    {
        for (int j = 0; j < SDKManager._instance.tBGoodsDetail.imageUrls.Count; j++)
        {
            if (j == i)
            {
                ImgParent.GetChild(j).GetComponent<Image>().color = new Color(0.96f, 0.96f, 0.82f, 1f);
                ImgParent.GetChild(j).transform.Find("Image").gameObject.SetActive(true);
                shareImgUrl = SDKManager._instance.tBGoodsDetail.imageUrls[i];

                string spath = Application.persistentDataPath + "/SharePicture/tbimg.jpg";
                SDKManager._instance.goodsShareInfo.GoodsImgUrl = shareImgUrl;
                DownloadImg(3, SDKManager._instance.goodsShareInfo.GoodsImgUrl, spath);

            }
            else
            {
                ImgParent.GetChild(j).GetComponent<Image>().color = new Color(1, 1, 1, 1);
                ImgParent.GetChild(j).transform.Find("Image").gameObject.SetActive(false);
            }
        }
    }

    private void AddShareImgItem()
    {
        // The new empty list is replaced at once by the list stored in PlayerData, so the strip
        // mirrors JFgoodDetailInfo.imageUrls.
        List<JDGoodImage> jdGoodImages = new List<JDGoodImage>();
        jdGoodImages = PlayerData.Instance.JFgoodDetailInfo.imageUrls;
        for (int i = 0; i < jdGoodImages.Count; i++)
        {
            GameObject item = Instantiate(ImgItem, ImgParent);
            item.name = ImgItem.name + i;
            UpdateGoodsItem(item, i, jdGoodImages[i]);
        }
    }
    /// <summary>
    /// Entry setup for jingdong; the click delegate captures both the index and that entry's image
    /// data.
    /// </summary>
    private void UpdateGoodsItem(GameObject item, int i, JDGoodImage data)
    {
        SDKManager._instance.SetHeadImg(data.imageUrl, item.transform.GetComponent<Image>());
        item.transform.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            OnSelectImg(i, data);
        });
    }
    /// <summary>
    /// The jingdong selection only records data.imageUrl. The image itself is downloaded when a
    /// share button is pressed.
    /// </summary>
    private void OnSelectImg(int i, JDGoodImage data)
    {
        for (int j = 0; j < PlayerData.Instance.JFgoodDetailInfo.imageUrls.Count; j++)
        {
            if (j == i)
            {
                ImgParent.GetChild(j).GetComponent<Image>().color = new Color(0.96f, 0.96f, 0.82f, 1f);
                ImgParent.GetChild(j).transform.Find("Image").gameObject.SetActive(true);
                shareImgUrl = data.imageUrl;
            }
            else
            {
                ImgParent.GetChild(j).GetComponent<Image>().color = new Color(1, 1, 1, 1);
                ImgParent.GetChild(j).transform.Find("Image").gameObject.SetActive(false);
            }
        }
    }

    #region 
    /// <summary>
    /// The pinduoduo strip is built from goods_gallery_urls. UpdateGoodsItem and OnSelectImg are
    /// overloaded by their parameters: the versions without JDGoodImage serve pinduoduo, and the
    /// versions with it serve jingdong.
    /// </summary>
    private void AddpddShareImgItem()
    {
        for (int i = 0; i < SDKManager._instance.pDDGoodsDetail.goods_gallery_urls.Count; i++)
        {
            GameObject item = Instantiate(ImgItem, ImgParent);
            item.name = ImgItem.name + i;
            UpdateGoodsItem(item, i);
        }
    }
    private void UpdateGoodsItem(GameObject item, int i)
    {
        SDKManager._instance.SetHeadImg(SDKManager._instance.pDDGoodsDetail.goods_gallery_urls[i], item.transform.GetComponent<Image>());
        item.transform.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            OnSelectImg(i);
        });
    }
    /// <summary>
    /// Same highlighting as the other selectors, indexed over goods_gallery_urls; it only records
    /// the chosen URL.
    /// </summary>
    private void OnSelectImg(int i)
    {
        for (int j = 0; j < SDKManager._instance.pDDGoodsDetail.goods_gallery_urls.Count; j++)
        {
            if (j == i)
            {
                ImgParent.GetChild(j).GetComponent<Image>().color = new Color(0.96f, 0.96f, 0.82f, 1f);
                ImgParent.GetChild(j).transform.Find("Image").gameObject.SetActive(true);
                shareImgUrl = SDKManager._instance.pDDGoodsDetail.goods_gallery_urls[i];
            }
            else
            {
                ImgParent.GetChild(j).GetComponent<Image>().color = new Color(1, 1, 1, 1);
                ImgParent.GetChild(j).transform.Find("Image").gameObject.SetActive(false);
            }
        }
    }
    #endregion

    /// <summary>
    /// With no image selected, it only shows a tip. Otherwise it copies ShareInfoText to the
    /// clipboard and shows a tip. For jingdong and pinduoduo it then downloads the chosen image to
    /// a file named by skuId or goods_id through SDKManager.DownloadImg with mode 1. The analytics
    /// event is logged on every path.
    /// </summary>
    public void OnWechatClick()
    {
        string imgPath = "";
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                imgPath = Application.persistentDataPath + "/SharePicture/bgjd" + PlayerData.Instance.JFgoodDetailInfo.skuId + ".jpg";
                if (shareImgUrl == "")
                {
                    PanelMgr.instance.OpenPanel<ShowTips>("", "请选择一张图片！");
                }
                else
                {
                    GUIUtility.systemCopyBuffer = ShareInfoText.text;
                    PanelMgr.instance.OpenPanel<ShowTips>("", "分享内容已复制到剪切板");
                    SDKManager._instance.DownloadImg(shareImgUrl, imgPath, 1);
                }
                break;
            case Guideplatform.pinduoduo:
                imgPath = Application.persistentDataPath + "/SharePicture/bgpdd" + SDKManager._instance.pDDGoodsDetail.goods_id + ".jpg";
                if (shareImgUrl == "")
                {
                    PanelMgr.instance.OpenPanel<ShowTips>("", "请选择一张图片！");
                }
                else
                {
                    GUIUtility.systemCopyBuffer = ShareInfoText.text;
                    PanelMgr.instance.OpenPanel<ShowTips>("", "分享内容已复制到剪切板");
                    SDKManager._instance.DownloadImg(shareImgUrl, imgPath, 1);
                }
                break;
            case Guideplatform.taobao:
                string path = Application.persistentDataPath + "/SharePicture/tbshareImg.jpg";
                if (shareImgUrl == "")
                {
                    PanelMgr.instance.OpenPanel<ShowTips>("", "请选择一张图片！");
                }
                else
                {
                    GUIUtility.systemCopyBuffer = ShareInfoText.text;
                    PanelMgr.instance.OpenPanel<ShowTips>("", "分享内容已复制到剪切板");

                    // Taobao shares the composed tbshareImg.jpg rather than shareImgUrl itself;
                    // shareImgUrl only decides whether sharing goes ahead.
                    SDKManager._instance.SharePicture(1, path);
                }
                break;
        }
        Umeng.Analytics.Event("shhw_share_wechat");
    }
    /// <summary>
    /// Follows the same flow as OnWechatClick but passes 2 instead of 1 to SDKManager and logs a
    /// different analytics event.
    /// </summary>
    public void OnWechatCircleClick()
    {
        string imgPath = "";
        switch (SDKManager._instance.guidePlatform)
        {
            case Guideplatform.jingdong:
                imgPath = Application.persistentDataPath + "/SharePicture/bgjd" + PlayerData.Instance.JFgoodDetailInfo.skuId + ".jpg";
                if (shareImgUrl == "")
                {
                    PanelMgr.instance.OpenPanel<ShowTips>("", "请选择一张图片！");
                }
                else
                {
                    GUIUtility.systemCopyBuffer = ShareInfoText.text;
                    PanelMgr.instance.OpenPanel<ShowTips>("", "分享内容已复制到剪切板");
                    SDKManager._instance.DownloadImg(shareImgUrl, imgPath, 2);
                }
                break;
            case Guideplatform.pinduoduo:
                imgPath = Application.persistentDataPath + "/SharePicture/bgpdd" + SDKManager._instance.pDDGoodsDetail.goods_id + ".jpg";
                if (shareImgUrl == "")
                {
                    PanelMgr.instance.OpenPanel<ShowTips>("", "请选择一张图片！");
                }
                else
                {
                    GUIUtility.systemCopyBuffer = ShareInfoText.text;
                    PanelMgr.instance.OpenPanel<ShowTips>("", "分享内容已复制到剪切板");
                    SDKManager._instance.DownloadImg(shareImgUrl, imgPath, 2);
                }
                break;
            case Guideplatform.taobao:
                string path = Application.persistentDataPath + "/SharePicture/tbshareImg.jpg";
                if (shareImgUrl == "")
                {
                    PanelMgr.instance.OpenPanel<ShowTips>("", "请选择一张图片！");
                }
                else
                {
                    GUIUtility.systemCopyBuffer = ShareInfoText.text;
                    PanelMgr.instance.OpenPanel<ShowTips>("", "分享内容已复制到剪切板");

                    SDKManager._instance.SharePicture(2, path);
                }
                break;
        }
        Umeng.Analytics.Event("shhw_share_wechatcircle");
    }
}
