/*
 * Runs a loading screen. In the scene named "LoadingScene", Start begins an async load of
 * Global.nextSceneName with activation held back. Each Update eases a fill image toward the load's
 * progress and prints it as a whole percent. Activation is released once that percent reaches 100.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class Loading : MonoBehaviour
{
    public Image loadingSlider;
    public Text loadingText;
    public Image runImage;

    /// <summary>
    /// Scales Time.deltaTime in the Lerp. At 60 fps with a value of 1, each frame closes about 1.7%
    /// of the remaining gap.
    /// </summary>
    float loadingSpeed = 1;
    float targetValue;
    AsyncOperation operation;

    Vector3 runImagePos;
    float runImageLenth;

    void Start()
    {
        loadingSlider.fillAmount = 0;
        if (SceneManager.GetActiveScene().name == "LoadingScene")
        {
            StartCoroutine(AsyncLoading());
        }

        runImageLenth = loadingSlider.rectTransform.rect.width * Screen.width / 1080;
    }


    void Update()
    {
        if (operation == null) return;
        targetValue = operation.progress;
        // While allowSceneActivation is false, Unity holds progress at 0.9. That value is
        // therefore treated as full; otherwise the bar would never reach 100 and activation would
        // never be allowed.
        if (operation.progress >= 0.9f)
        {
            //operation.progress的值最大为0.9
            targetValue = 1.0f;
        }
        if (targetValue != loadingSlider.fillAmount)
        {

            loadingSlider.fillAmount = Mathf.Lerp(loadingSlider.fillAmount, targetValue, Time.deltaTime * loadingSpeed);
            // Lerp only approaches the target, so the last gap under 1% is snapped. Without this,
            // a value like 0.995 would truncate to 99 below and block activation.
            if (Mathf.Abs(loadingSlider.fillAmount - targetValue) < 0.01f)
            {
                loadingSlider.fillAmount = targetValue;
            }
        }

        //讲进度条的值赋值给text（这里比较直观）
        loadingText.text = ((int)(loadingSlider.fillAmount * 100)).ToString() + "%";

        //进度条达到指定百分比时让场景可以跳转
        if ((int)(loadingSlider.fillAmount * 100) == 100)
        {

            operation.allowSceneActivation = true;
        }
    }

    IEnumerator AsyncLoading()
    {
        operation = SceneManager.LoadSceneAsync(Global.nextSceneName);
        operation.allowSceneActivation = false;
        yield return operation;
    }

}
