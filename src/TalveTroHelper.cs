/*
 * Lists help videos fetched from the server and plays them in an overlay. Start subscribes to
 * socket messages and sends a GetHelperConfig request with Type 1, and the matching reply rebuilds
 * the helpers list and the row views. Each HelperItem fills one cloned row and, when clicked,
 * passes its video URL to OnPlayVideo, which CreateHelperItem points at PlayVideoByUrl. While
 * isPlaying is true, Update copies the player's texture into the RawImage every frame.
 */
using System;
using System.Collections.Generic;
using BestHTTP.WebSocket;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

public class TalveTroHelper : PanelBase
{
    private Button backBtn;

    private Transform parentTrans;
    private GameObject itemPrefab;
    
    private Transform playVideoBox;
    
    private RawImage rawImage;
    private VideoPlayer videoPlayer;
    private Button playVideoBackBtn;
    private bool isPlaying;

    /// <summary>
    /// Replaced by a fresh list on each GetHelperConfig reply rather than cleared.
    /// </summary>
    private List<Helper> helpers = new List<Helper>();
    public class HelperItem
    {
        public Text titleText;
        public Image thumbImg;
        /// <summary>
        /// The click lambda invokes this directly, so CreateHelperItem assigns it right after
        /// construction and before the row is activated.
        /// </summary>
        public UnityAction<string> OnPlayVideo;
        
        public HelperItem(Transform go,Helper info)
        {

            titleText = go.Find("TitleText").GetComponent<Text>();
            thumbImg = go.Find("ThumbImg").GetComponent<Image>();

            titleText.text = info.Title;
            
            SDKManager._instance.SetHeadImg(info.ThumbUrl,thumbImg);

            go.GetComponent<Button>().onClick.AddListener(()=>
            {
                OnPlayVideo.Invoke(info.VideoUrl);
            });
        }
    }

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/TalveTroHelperPanel";
        //皮肤打开后的层级
        layer = PanelLayer.Panel;
    }
    public override void OnShowing()
    {
        base.OnShowing();
        
        Transform skinTrans = skin.transform;
        backBtn = skinTrans.Find("TOPImage/Back").GetComponent<Button>();
        backBtn.onClick.AddListener(OnBackOnClick);

        parentTrans = skinTrans.Find("Scroll View/Viewport/Content");
        // The row template sits outside Content, so ClearItems never destroys it; each clone is
        // set up before it is activated.
        itemPrefab = skinTrans.Find("Scroll View/SHHelpItem").gameObject;
        
        playVideoBox = skinTrans.Find("PlayerVideoBox");
        rawImage = playVideoBox.Find("RawImage").GetComponent<RawImage>();
        videoPlayer = playVideoBox.Find("RawImage").GetComponent<VideoPlayer>();
        playVideoBackBtn = playVideoBox.Find("BackBtn").GetComponent<Button>();
        playVideoBackBtn.onClick.AddListener(StopPlayVideo);

        // Only an initial copy; Update keeps re-copying the texture while a video plays.
        rawImage.texture = videoPlayer.texture;
    }

    private void Start()
    {
        //监听服务器请求
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        
        GetHelperConfig getHelper = new GetHelperConfig();
        getHelper.Type = 1;     //山海小助手
        WSManager.instance.Send(JsonMapper.ToJson(getHelper));
    }

    private void Update()
    {
        if(isPlaying)
            rawImage.texture = videoPlayer.texture;
    }

    public void OnBackOnClick()
    {
        Close();
    }

    public override void OnClosed()
    {
        base.OnClosed();
        //监听服务器请求
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }
    
    void CreateHelperItem()
    {
        ClearItems();
        foreach (var helper in helpers)
        {
            var go = Instantiate(itemPrefab, parentTrans);
            
            HelperItem item = new HelperItem(go.transform, helper);
            item.OnPlayVideo = PlayVideoByUrl;

            go.SetActive(true);
        }
    }

    void ClearItems()
    {
        // Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
        // and each index still points to an old row.
        for (int i = 0; i < parentTrans.childCount; i++)
        {
            Destroy(parentTrans.GetChild(i).gameObject);
        }
    }
    
    public void PlayVideoByUrl(string url)
    {
        // A null or empty URL is ignored and leaves the overlay closed.
        if(string.IsNullOrEmpty(url))
            return;
        
        isPlaying = true;
        playVideoBox.gameObject.SetActive(true);
        
        videoPlayer.url = url;
        videoPlayer.Play();
    }

    private void StopPlayVideo()
    {
        videoPlayer.Stop();
        isPlaying = false;
        playVideoBox.gameObject.SetActive(false);
    }
    
    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData jd = JsonMapper.ToObject(msg);
        if (jd != null)
        {
            if ((bool)jd["Result"] == true)
            {
                if (jd["Whom"].ToString() == "GetHelperConfig")
                {
                    // For example, a Configs array with three entries yields three Helper objects
                    // and three rows. If Configs is not an array, the list stays empty and
                    // CreateHelperItem only clears the old rows.
                    helpers = new List<Helper>();

                    JsonData codetype = jd["Configs"];
                    if (codetype.IsArray)
                    {
                        for (int i = 0; i < codetype.Count; i++)
                        {

                            Helper helper = new Helper();

                            // The cast requires ID to be an integer in the JSON.
                            helper.ID = (int)codetype[i]["ID"];
                            helper.Title = codetype[i]["Title"].ToString();
                            helper.ThumbUrl = codetype[i]["ThumbUrl"].ToString();
                            helper.VideoUrl = codetype[i]["VideoUrl"].ToString();

                            helpers.Add(helper);
                        }
                    }
                    CreateHelperItem();
                }
            }
        }
    }
}
