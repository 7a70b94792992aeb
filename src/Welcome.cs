/*
 * In the scene named "WelcomeScene" only, starts a coroutine that waits one second and then ends.
 * The other fields and Update are never read or run any logic here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Welcome : MonoBehaviour
{
    public Image loadingSlider;
    public Text loadingText;
    public Transform runobj;
    public Image runImage;
    private float targetValue;
    private AsyncOperation operation;
    private Vector3 runImagePos;
    private float runImageLenth;
    // Start is called before the first frame update
    void Start()
    {
        if (SceneManager.GetActiveScene().name== "WelcomeScene")
        {
            StartCoroutine(AsyncLoading());
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Waits one second of scaled time, then finishes with nothing else done.
    /// </summary>
    IEnumerator AsyncLoading()
    {
        yield return new WaitForSeconds(1.0f);
    }
    
    float loadingSpeed = 1;
}
