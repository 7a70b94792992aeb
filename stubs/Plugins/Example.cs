// Stand-in for the ad SDK's Unity helper `Example` (Android ads): splash, banner and rewarded-video calls answered as the ad network would.
using UnityEngine;
using UnityEngine.Networking;

public class Example : MonoBehaviour
{
    public static Example _instance;

    void Awake()
    {
        _instance = this;
    }

    /// <summary>The splash ad is shown and closed: the native side answers SplashAdFinish.</summary>
    public void LoadSplashAd()
    {
        Engine.Print("[ad] splash");
        Phone.UnitySendMessage("SDKManager", "SplashAdFinish", "");
    }

    public void LoadExpressBannerAd() => Engine.Print("[ad] load banner");
    public void ShowExpressBannerAd() => Engine.Print("[ad] show banner");
    public void DisposeAds() => Engine.Print("[ad] dispose banner");

    string rewardUid, rewardName;

    public void LoadExpressRewardAd(string adsID, string uid, string name, string platform)
    {
        Engine.Print("[ad] load reward " + adsID + " " + name);
        rewardUid = uid;
        rewardName = name;
    }

    /// <summary>No video plays: the ad network's server-side reward callback goes to the game server with the UID and the reward name.</summary>
    public void ShowExpressRewardAd()
    {
        Engine.Print("[ad] show reward " + rewardName);
        UnityWebRequest.Get("http://app.release.game.example/adReward?uid=" + rewardUid + "&name=" + System.Uri.EscapeDataString(rewardName)).SendWebRequest();
    }
}
