/*
 * Debug component that reports its own transform: Update logs the world matrix and Euler angles
 * every frame, and OnGUI draws the matrix, angles and both rotations as labels.
 */
using UnityEngine;

public class CameraDebug : MonoBehaviour
{

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        Debug.Log("matrix:" + transform.localToWorldMatrix);
        Debug.Log("localEulerAngles:" + transform.localEulerAngles);
        Debug.Log("EulerAngles:" + transform.eulerAngles);
        Debug.Log("localEulerAngles:" + transform.localEulerAngles);
    }

    protected void OnGUI()
    {
        // Label size follows screen width, e.g. 1080 px wide gives 27; it is set on the shared
        // skin, so other labels drawn with it change too.
        GUI.skin.label.fontSize = Screen.width / 40;
        GUILayout.Label("matrix:" + transform.localToWorldMatrix);
        GUILayout.Label("localEulerAngles:" + transform.localEulerAngles);
        GUILayout.Label("EulerAngles:" + transform.eulerAngles);
        GUILayout.Label("rotation: " + transform.rotation);
        GUILayout.Label("lacolrotation: " + transform.localRotation);
    }
}
