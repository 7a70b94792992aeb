/*
 * AR component that switches plane detection on and off on request. It flips the ARPlaneManager
 * found on the same GameObject, shows or hides every tracked plane to match, and updates an
 * optional label.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.XR.ARFoundation;

public class PlaneDetection : MonoBehaviour
{

    private ARPlaneManager m_ARPlaneManager;

    public Text m_TogglePlaneDetectionText;
    private void Awake()
    {
        // This is read in Awake, so the manager must sit on this GameObject before
        // TogglePlaneDetection runs.
        m_ARPlaneManager = GetComponent<ARPlaneManager>();

    }

    public void TogglePlaneDetection()
    {
        m_ARPlaneManager.enabled = !m_ARPlaneManager.enabled;

        // The label names the next action: when detection is now on it offers to disable it, and
        // when it is off it offers to enable it.
        string TogglePlaneDetectionText = "";
        if (m_ARPlaneManager.enabled)
        {
            TogglePlaneDetectionText = "禁用平面检测";
            SetAllPlanesActive(true);
        }
        else
        {
            TogglePlaneDetectionText = "启用平面检测";
            SetAllPlanesActive(false);
        }

        if (m_TogglePlaneDetectionText != null) m_TogglePlaneDetectionText.text = TogglePlaneDetectionText;
    }

    /// <summary>
    /// This hides or shows the GameObjects of tracked planes without removing them from the
    /// manager's trackables.
    /// </summary>
    void SetAllPlanesActive(bool value)
    {
        foreach (var plane in m_ARPlaneManager.trackables)
            plane.gameObject.SetActive(value);
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
