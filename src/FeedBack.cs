/*
 * Chat panel for sending feedback and reading the message history over the shared websocket. Start
 * subscribes OnServerMessage, adjusts the scroll view height through SDKManager and requests the
 * first 20 messages. OnClosed removes the subscription. History replies rebuild the list when
 * customOffset is 0 and append otherwise, and customOffset then grows by the page size. Pulling
 * past the top requests another page, and a confirmed send resets customOffset and reloads the
 * history from the start.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FeedBack : PanelBase {
    public static FeedBack instance;

    // topImage
    private Button backBtn;

    // messeg panel
    private ScrollRect scrollViewRect;
    private Transform scrollViewTrans;
    private int customOffset; // 客服聊天消息位置
    /// <summary>
    /// Replaced by each history reply, so it holds only the latest page, which is what the add
    /// methods render.
    /// </summary>
    private List<PersonalChatData> customChatList; // 客服聊天数据
    private bool getCustomMsg; // 是否可以获取消息

    // input panel
    private InputField contentInput;
    private Button submitBtn;

    // chat item
    private GameObject playerItem, serverItem; // chat item

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/FeedBackPanel";
        layer = PanelLayer.Panel;
    }

    public override void OnShowing()
    {
        base.OnShowing();
        Transform tra = skin.transform;

        // topImage
        backBtn = tra.Find("TOPImage/Back").GetComponent<Button>(); backBtn.onClick.AddListener(OnBackOnClick);

        // inputpanel
        contentInput = tra.Find("InputPanel/MessegeInputField").GetComponent<InputField>();
        submitBtn = tra.Find("InputPanel/SendButton").GetComponent<Button>(); submitBtn.onClick.AddListener(OnSubmitBtnClick);

        // pre chatitem
        playerItem = Resources.Load("Prefabs/Item/chatItem", typeof(GameObject)) as GameObject;
        serverItem = Resources.Load("Prefabs/Item/ServerItem", typeof(GameObject)) as GameObject;


        // messegepanel
        scrollViewRect = tra.Find("MessegePanel/Scroll View").GetComponent<ScrollRect>();
        scrollViewTrans = tra.Find("MessegePanel/Scroll View/Viewport/Content");
        scrollViewRect.onValueChanged.AddListener(CheckChatScrollPos);
        // Each showing starts from the first page, and paging stays off until rows arrive.
        customOffset = 0;
        getCustomMsg = false;
    }

    private void Start()
    {
        WSManager.instance.webSocket.OnMessage += OnServerMessage;

        // 适配
        SDKManager._instance.SetCancesScrosHeight(scrollViewRect.transform, 190f, 150f);


        GetCustomInfo();
    }


    private void GetCustomInfo()
    {
        // UID and MID are sent as 0. Offset is the number of messages already loaded, and 20 are
        // requested per page.
        GetChatsHistory msg = new GetChatsHistory
        {
            UID = 0,
            Offset = customOffset,
            Count = 20,
            MID = 0,
        };
        WSManager.instance.Send(JsonMapper.ToJson(msg));
    }

    // 提交按钮点击事件
    private void OnSubmitBtnClick()
    {
        // Input that is empty or only whitespace is not sent. The field is cleared only once the
        // server confirms the send.
        string temp = contentInput.text.Trim();

        if (temp.Trim() == "")
        {
            return;
        }

        SendChatsMessage msg = new SendChatsMessage
        {
            FUID = 0,
            Content = temp,
        };

        WSManager.instance.Send(JsonMapper.ToJson(msg));
    }

    /// <summary>
    /// 检查客服聊天滑动区域
    /// </summary>
    /// 监视拖拽
    private void CheckChatScrollPos(Vector2 pos)
    {
        var count = scrollViewTrans.childCount;
        // Chat rows are anchored at the bottom, so a y above 1 means the list was pulled past its
        // top, and 1.03 needs a small overscroll. Paging stops at 60 rows, for example after three
        // pages of 20.
        if (pos.y > 1.03 && getCustomMsg && count < 60)
        {

            // Cleared before the request so that a continuing drag sends it only once. The next
            // added page sets it again.
            getCustomMsg = false;
            GetCustomInfo();
        }
    }

    private void Update()
    {
        // On Android, the Escape key (the device back button) closes the panel.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackOnClick();
            }
        }
    }

    public void OnBackOnClick()
    {
        Close();
    }

    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;
    }

    /// <summary>
    /// server消息处理
    /// </summary>
    /// <param name="ws"></param>
    /// <param name="msg"></param>
    private void OnServerMessage(BestHTTP.WebSocket.WebSocket ws, string msg)
    {
        JsonData temp = JsonMapper.ToObject(msg);
        if (temp == null)
        {
            return;
        }
        bool result = (bool)temp["Result"];
        if (result)
        {
            // Only successful GetChatsHistory and SendChatsMessage replies are handled. Everything
            // else is ignored.
            if (temp["Whom"].ToString() == "GetChatsHistory")
            {
                JsonData temp2 = temp["Chats"];
                if (temp2.IsArray)
                {
                    customChatList = new List<PersonalChatData>();
                    for (int i = 0; i < temp2.Count; i++)
                    {
                        PersonalChatData data = ResolveMsgTools.Instance.ResolveChatPersonalMsgCfg(temp2[i]);
                        customChatList.Add(data);
                    }
                    // The first page rebuilds the list, and later pages are appended.
                    if (customOffset == 0)
                    {
                        AddChatItem();
                    }
                    else
                    {
                        AddChatItemSingle();
                    }
                    customOffset += temp2.Count;
                    return;
                }
            }
            else if (temp["Whom"].ToString() == "SendChatsMessage")
            {
                // After a confirmed send, the history is reloaded from the first page. The new
                // message therefore appears through the GetChatsHistory reply rather than being
                // added locally.
                customOffset = 0;
                contentInput.text = "";
                GetCustomInfo(); // 重新获取数据
            }
        }
    }


    /// <summary>
    /// 添加chatitem的
    /// </summary>
    private void AddChatItem()
    {
        // Bottom-anchored layout plus a scroll position of 0 keep the view at the bottom of the
        // list.
        scrollViewTrans.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.LowerLeft;
        scrollViewTrans.GetComponent<RectTransform>().pivot = new Vector2(0f, 0f);
        int count = scrollViewTrans.childCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                Destroy(scrollViewTrans.GetChild(i).gameObject);
            }
        }

        AddChatItemSingle();
        scrollViewRect.verticalNormalizedPosition = 0f;
    }

    /// <summary>
    /// 添加chatitem的
    /// </summary>
    private void AddChatItemSingle()
    {
        if (customChatList == null || customChatList.Count < 1)
        {
            return;
        }
        for (int i = 0; i < customChatList.Count; i++)
        {
            GameObject pre = playerItem;
            // Rows with Direction R use the ServerItem prefab. Every other value uses chatItem.
            if (customChatList[i].Direction == "R")
            {
                pre = serverItem;
            }
            GameObject itemObj = Instantiate(pre
                , scrollViewTrans);
            itemObj.name = "chatItem_" + i.ToString();
            UpdateChatPersonalItem(itemObj, customChatList[i]);
        }
        getCustomMsg = true;
    }

    /// <summary>
    /// 更新私聊item
    /// </summary>
    /// <param name="item"></param>
    /// <param name="data"></param>
    private void UpdateChatPersonalItem(GameObject item, PersonalChatData data)
    {
        Image img = item.transform.Find("HeadImage").GetComponent<Image>();
        img.gameObject.SetActive(true);
        // R rows get the fixed service icon and name, and S rows get the player's own avatar and
        // nickname. Any other value keeps the prefab's head sprite and name.
        if (data.Direction == "R")
        {
            img.sprite = Resources.Load("TextureUI/HeadIcon/Kefu", typeof(Sprite)) as Sprite;
            item.transform.Find("PlayerNameText").GetComponent<Text>().text = "山海小泽";
        }
        else if (data.Direction == "S")
        {
            // Avatars of 6 or more characters are loaded through SDKManager.SetHeadImg. Shorter
            // ones get the default head sprite.
            if (PlayerData.Instance.Avatar.Length >= 6)
            {
                SDKManager._instance.SetHeadImg(PlayerData.Instance.Avatar, img);
            }
            else
            {
                img.sprite = Resources.Load("TextureUI/HeadIcon/sh_juese05", typeof(Sprite)) as Sprite;
            }
            item.transform.Find("PlayerNameText").GetComponent<Text>().text = PlayerData.Instance.NickName;
        }
        item.transform.Find("PlayerMessageText").GetComponent<Text>().text = data.Content;
        item.transform.Find("TimeText").GetComponent<Text>().text = data.Time;
    }
}
