using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.ARFoundation;
using UnityEngine.UI;

/// <summary>
/// 控制plane的显示与隐藏
/// </summary>
public class PlaneDisplay : MonoBehaviour
{

    private ARPlaneManager m_ARPlaneManager;
    private bool isShow = true;//默认显示

    public Text m_PlaneDectionText;

    private List<ARPlane> mPlanes;

    void Start()
    {
        // ARPlaneManager must be on the same GameObject, or Start throws.
        m_ARPlaneManager = GetComponent<ARPlaneManager>();

        mPlanes = new List<ARPlane>();

        //listen to new plane event
        m_ARPlaneManager.planesChanged += OnPlaneChanged;
    }

    private void OnDisable()
    {
        //stop listening to new plane event
        m_ARPlaneManager.planesChanged -= OnPlaneChanged;
    }

    public void TogglePlaneDisPlay()
    {
        // Flipped first, so the planes take the new state and the label names what the next tap will do.
        isShow = !isShow;
        string toggleText = "";
        if (isShow)
            toggleText = "隐藏平面";
        else
            toggleText = "显示平面";

        // Walks from the end so removing a destroyed plane does not skip the entry after it.
        for (int i = mPlanes.Count - 1; i >= 0; i--)
        {
            // Planes the manager has destroyed stay in the list until a toggle finds and removes
            // them.
            if (mPlanes[i] == null || mPlanes[i].gameObject == null)
            {
                mPlanes.Remove(mPlanes[i]);
            }
            else
            {
                mPlanes[i].gameObject.SetActive(isShow);
            }
        }

        if (m_PlaneDectionText != null) m_PlaneDectionText.text = toggleText;
    }

    /// <summary>
    /// listen to event of new plane
    /// </summary>
    /// <param name="arg"></param>
    private void OnPlaneChanged(ARPlanesChangedEventArgs arg)
    {
        for (int i = 0; i < arg.added.Count; i++)
        {
            // Every added plane is kept so later toggles can reach it.
            mPlanes.Add(arg.added[i]);
            arg.added[i].gameObject.SetActive(isShow);
        }
    }

    void Update()
    {
    }
}
