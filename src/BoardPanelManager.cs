/*
 * Shows queued announcement strings one after another as a horizontal marquee. OpenBoardPanel
 * takes the first string from contentList, waits three seconds, activates the panel and starts a
 * DOTween move. Each finished move pulls the next string, and the panel hides once the list is
 * empty. The panel's active state and isWaitingToPlay stop a second call from starting a parallel
 * chain, so entries added meanwhile are picked up by OnTweenFinish.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//顶部通知
public class BoardPanelManager : MonoBehaviour
{

    public static BoardPanelManager Instance;

    public GameObject boardPanel; //公告面板
    public Text contentText; //内容文本
    Tweener tween;
    private bool isWaitingToPlay; //延迟播放中

    public List<string> contentList = new List<string>();
    private float speed = 150f;//单位时间移动距离
    public Image showBG;//裁剪遮罩图片
    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }
    private void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// 打开公告面板
    /// </summary>
    public void OpenBoardPanel()
    {
        if (boardPanel.activeSelf || isWaitingToPlay)
        {

            return;
        }
        if (contentList.Count > 0)
        {
            UpdateContentText();
            isWaitingToPlay = true;
            StartCoroutine(StartPlayBoard());
        }
    }

    /// <summary>
    /// The panel stays hidden for 3 seconds before the first scroll; a second call during that wait
    /// only queues its entry.
    /// </summary>
    IEnumerator StartPlayBoard()
    {
        yield return new WaitForSeconds(3); //延迟3秒
        boardPanel.SetActive(true);
        isWaitingToPlay = false;

        StartScroll();
    }

    /// <summary>
    /// 关闭公告面板
    /// </summary>
    void CloseBoardPanel()
    {
        boardPanel.SetActive(false);
    }

    /// <summary>
    /// 一轮动画结束 判断公告是否还有其他的
    /// </summary>
    void OnTweenFinish()
    {
        if (contentList.Count == 0)
        {
            CloseBoardPanel();
            return;
        }
		
        UpdateContentText();
        StartScroll();
    }

    /// <summary>
    /// 更新文本内容
    /// </summary>
    void UpdateContentText()
    {
        if (contentList.Count == 0)
        {
            return;
        }
        contentText.text = contentList[0];
        // Remove by value deletes the first matching string, which is the element at index 0 just
        // read.
        contentList.Remove(contentList[0]);
    }

    //开始滚动
    void StartScroll()
    {

        // Width is estimated as font size times character count, so a 30 px font and 10 characters
        // give 300.
        contentText.rectTransform.sizeDelta = new Vector2(contentText.fontSize * contentText.text.Length, contentText.rectTransform.sizeDelta.y);

        // Starts just past the right edge of the mask at half the text width plus half the mask
        // width plus 1, so text 300 and mask 600 give x = 451 and the text begins fully hidden.
        contentText.transform.localPosition = new Vector3(contentText.rectTransform.sizeDelta.x / 2 + showBG.rectTransform.sizeDelta.x / 2 + 1, 0, 0);

        // Duration is combined width over speed, so (300 + 600) / 150 = 6 seconds of linear
        // movement to x = -451.
        tween = contentText.transform.DOLocalMoveX(-(contentText.rectTransform.sizeDelta.x / 2 + showBG.rectTransform.sizeDelta.x / 2 + 1), (contentText.rectTransform.sizeDelta.x + showBG.rectTransform.sizeDelta.x) / speed).SetEase(Ease.Linear).SetAutoKill();
        tween.onComplete = OnTweenFinish;


    }

    /// <summary>
    /// 获取当前时间的时间戳
    /// <param name="bflag">判断返回值是否为10位数</param>
    /// </summary>
    public static long GetTimeStamp(bool bflag = true)
    {
        // Seconds or milliseconds since the Unix epoch in UTC; Convert.ToInt64 rounds the
        // fractional part instead of truncating it.
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        long ret;
        if (bflag)
            ret = Convert.ToInt64(ts.TotalSeconds);
        else
            ret = Convert.ToInt64(ts.TotalMilliseconds);
        return ret;
    }

    void Update()
    {
        // Pressing C enqueues a fixed sample message and opens the board.
        if (Input.GetKeyDown(KeyCode.C))
        {
            contentList.Add("恭喜御兽师山海小白使用幸运轮盘获得天狗-空间碎片");
            OpenBoardPanel();
        }
    }
}
