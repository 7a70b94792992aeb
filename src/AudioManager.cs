/*
 * Holds two AudioSources: one plays a background track chosen from bgClips, and the other plays
 * short effects from clips. Other code reaches it through the static Instance that Awake sets. The
 * named effect helpers play only when the stored "openSound" preference equals 1, and background
 * music is switched off by muting rather than stopping.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;//实例
    public AudioSource bgAudio = null;//音乐播放器
    public AudioSource soundAudio = null;//音效播放器
    /// <summary>
    /// Indices used below are 0 close panel, 1 coin, 2 open panel and 3 pay, so the list needs at
    /// least four entries or PlayPaySounds throws an out-of-range exception.
    /// </summary>
    public List<AudioClip> clips = new List<AudioClip>();//音效list 0关闭面板音效 1获得金币音效2打开面板音效
    public List<AudioClip> bgClips = new List<AudioClip>();//背景音乐list 0登录背景音乐1非游戏背景2游戏背景
    private void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// 播放背景
    /// </summary>
    public void PlayBgMusic(int id)
    {
        bgAudio.clip = bgClips[id];
        bgAudio.Play();
}
    /// <summary>
    /// 设置背景音乐开关
    /// </summary>
    public void SetBgMusic(bool isOpening)
    {
        // Muting leaves the clip playing, so switching music back on continues from the current
        // position instead of restarting.
        bgAudio.mute = !isOpening;
    }
    /// <summary>
    /// 停止播放背景音乐
    /// </summary>
    public void CloseBgMusic(int id)
    {
        bgAudio.clip = bgClips[id];
        bgAudio.Stop();
    }


    /// <summary>
    /// 播放一次音效
    /// </summary>
    /// <param name="index">clip索引</param>
    public void PlayOneSound(int index)
    {
        // Plays whatever the "openSound" preference says, unlike the named helpers below.
        soundAudio.PlayOneShot(clips[index]);
    }

    /// <summary>
    /// 播放关闭面板音效
    /// </summary>
    public void PlayCloseBtnSound()
    {
        // GetInt returns 0 for a key that was never saved, so effects stay silent until something
        // stores 1.
        if (PlayerPrefs.GetInt("openSound") == 1)
        {
            soundAudio.PlayOneShot(clips[0]);
        }
    }

    /// <summary>
    ///播放打开面板音效
    /// </summary>
    public void PlayOpenBtnSound()
    {
        if (PlayerPrefs.GetInt("openSound") == 1)
        {
            soundAudio.PlayOneShot(clips[2]);
        }
    }
    /// <summary>
    ///播放支付面板音效
    /// </summary>
    public void PlayPaySounds()
    {
        if (PlayerPrefs.GetInt("openSound") == 1)
        {
            soundAudio.PlayOneShot(clips[3]);
        }
    }
    /// <summary>
    ///播放获取金币音效
    /// </summary>
    public void PlayGetCoinSounds()
    {
        if (PlayerPrefs.GetInt("openSound") == 1)
        {
            soundAudio.PlayOneShot(clips[1]);
        }
    }
}
