/*
 * Shows a found item's name, description and remaining ad views, and sends the claim request over
 * the websocket. The opener must fill mapID, goodID, goodClass and the coordinates before Start
 * runs, because Start looks up the item from goodClass and goodID and the get button sends those
 * values. In location mode TalveTroManager's exploreId is used for both steps instead. Start also
 * decides, by platform and build code, whether the ad button shows and preloads a reward ad. The
 * ad button enforces a 20-second gap between ads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GetGoods : PanelBase
{

    public static GetGoods instance;

    private Text nameText;
    private Text desText;
    private Text remainTimeText;
    //当前地块
    public string mapID;
    //当前物品id
    public string goodID;
    //物品类型
    public string goodClass;

    /// <summary>
    /// Sent unchanged as strings in the GetLocationItem request.
    /// </summary>
    public string Longitude, Latitude;

    private Button lookAdsBtn;

    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/GetGoodsPanel";
        layer = PanelLayer.Panel;
    }
    public override void OnShowing()
    {
        base.OnShowing();
        instance = this;
        Transform trans = skin.transform;
        nameText = trans.Find("bg/NameText").GetComponent<Text>();
        desText = trans.Find("bg/DesText").GetComponent<Text>();
        remainTimeText = trans.Find("bg/RemainTimeText").GetComponent<Text>();
        trans.Find("bg/GetBtn").GetComponent<Button>().onClick.AddListener(OnClick_GetBtn);
        lookAdsBtn = trans.Find("bg/LookAdsBtn").GetComponent<Button>();
        lookAdsBtn.onClick.AddListener(OnClick_LookAdsBtn);
        trans.Find("bg/CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            ClosePanel();
        });
    }

    public override void OnShowed()
    {
        base.OnShowed();
        
    }

    void Start()
    {
        // Location mode reads the goods config for exploreId; otherwise goodClass picks either the
        // goods table or the debris table.
        if (TalveTroRoot.instance.isLocation)
        {
            GoodsConfig goodsInfo = PlayerData.Instance.GetGoodInfoFromID(TalveTroManager.instance.exploreId);
            nameText.text = goodsInfo.Name;
            desText.text = goodsInfo.Description;
            remainTimeText.text = PlayerData.Instance.remainAdsTime.ToString();
        }
        else
        {
            if(goodClass == "2")
            {
                GoodsConfig goodsInfo = PlayerData.Instance.GetGoodInfoFromID(int.Parse(goodID));
                nameText.text = goodsInfo.Name;
                desText.text = goodsInfo.Description;
                remainTimeText.text = PlayerData.Instance.remainAdsTime.ToString();
            }
            else if(goodClass == "3")
            {
                GoodsDebrisConfig goodsInfo = PlayerData.Instance.GetDebrisInfoFromID(int.Parse(goodID));
                nameText.text = goodsInfo.Name;
                desText.text = goodsInfo.Description;
                remainTimeText.text = PlayerData.Instance.remainAdsTime.ToString();
            }
            //填入采集物品的名称，描述，和剩余次数
        }
        Global.isTurntableLoadAds = false;
        //华为渠道隐藏广告按钮
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android, below Global.BunldID the button is hidden for one channel and shown with
            // a preloaded ad for the others; at or above it the ad is preloaded without changing
            // the button's visibility.
            if (PlayerData.Instance.SbunldCode < Global.BunldID)
            {
                if (Global.appchannel == AppChannel.HuaWei)
                {
                    lookAdsBtn.gameObject.SetActive(false);
                }
                else
                {
                    lookAdsBtn.gameObject.SetActive(true);
                    SDKManager._instance.LoadRewardAd("YOUR_ANDROID_REWARD_AD_ID", PlayerData.Instance.UID.ToString(), "食物", "android");
                }
            }
            else
            {
                SDKManager._instance.LoadRewardAd("YOUR_ANDROID_REWARD_AD_ID", PlayerData.Instance.UID.ToString(), "食物", "android");
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On iOS only builds at or above BunldID load an ad, through a coroutine delayed by
            // 0.1 s; older builds hide both the button and the count.
            if (PlayerData.Instance.SbunldCode >= Global.BunldID)
            {
                StartCoroutine(LoadRewardADS());
            }
            else
            {
                lookAdsBtn.gameObject.SetActive(false);
                remainTimeText.gameObject.SetActive(false);
            }
        }
        // Runs last, so with no views left the button is hidden whatever the platform checks above
        // chose.
        if (PlayerData.Instance.remainAdsTime < 1)
        {
            lookAdsBtn.transform.gameObject.SetActive(false);
        }
    }

    IEnumerator LoadRewardADS()
    {
        yield return new WaitForSeconds(0.1f);
        if (Application.platform == RuntimePlatform.Android)
        {
            SDKManager._instance.LoadRewardAd("YOUR_ANDROID_REWARD_AD_ID", PlayerData.Instance.UID.ToString(), "食物", "android");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            SDKManager._instance.LoadRewardAd("YOUR_IOS_REWARD_AD_ID", PlayerData.Instance.UID.ToString(), "食物", "ios");
        }
    }

    void OnClick_LookAdsBtn()
    {
        // Does nothing when no views are left, matching the check that hides the button in Start.
        if (PlayerData.Instance.remainAdsTime < 1)
            return;
        // Sets SDKManager's reward kind to GetFood before any ad is shown.
        SDKManager._instance.rewardenum = SDKManager.RewardEnum.GetFood;
        // A value of "0" means no earlier ad end time is recorded, so the ad shows at once.
        if(Global.turntableADSEndTime == "0")
        {
            SDKManager._instance.ShowRewardAd();
        }
        else
        {
            DateTime nowtime = System.DateTime.Now;

            // Duration makes the gap absolute, so an end time in the future counts as well; for
            // example, 12 s since the last ad gives time 12, which is under 20, and the tip asks
            // the player to wait 8 more seconds.
            TimeSpan ts = nowtime.Subtract(DateTime.Parse(Global.turntableADSEndTime)).Duration();

            int time = (int)ts.TotalSeconds;
            if (time < 20)
            {
                PanelMgr.instance.OpenPanel<ShowTips>("", "观看广告不要这么频繁哦！\n休息" + (20 - time) + "秒后再看吧");
            }
            else
            {
                SDKManager._instance.ShowRewardAd();
            }
        }
    }

    IEnumerator LookRewardADS()
    {
        yield return new WaitForSeconds(0.1f);
        if (Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("幸运转盘观看视频广告");
            SDKManager._instance.ShowRewardAd();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            SDKManager._instance.ShowRewardAd();
        }
    }

    /// <summary>
    /// Location mode buys one unit of exploreId with BuyGoods; otherwise one item is requested from
    /// the map cell together with the stored coordinates. No reply to either request is handled in
    /// this class.
    /// </summary>
    void OnClick_GetBtn()
    {
        string str;
        if (TalveTroRoot.instance.isLocation)
        {
            BuyGoods data = new BuyGoods();
            data.GoodsID = TalveTroManager.instance.exploreId;
            data.Amount = 1;
            str = JsonMapper.ToJson(data);
            WSManager.instance.Send(str);
        }
        else
        {
            //采集物品广告观看
            GetLocationItem data = new GetLocationItem();
            data.Lid = int.Parse(mapID);
            data.Count = 1;
            data.Itemid = int.Parse(goodID);
            data.Longitude = Longitude;
            data.Latitude = Latitude;
            str = JsonMapper.ToJson(data);
            WSManager.instance.Send(str);
        }        
    }

    /// <summary>
    /// Public wrapper around PanelBase's Close, also used by the close button.
    /// </summary>
    public void ClosePanel()
    {
        Close();
    }
}
