/*
 * Draws three labelled GUI buttons every frame; their click results are discarded, so pressing
 * them does nothing.
 */
using UnityEngine;
using Umeng;

public class Entry : MonoBehaviour {


    void OnGUI()
    {
        GUI.Button(new Rect(150, 100, 500, 100), "AnalyticsEntry");
        GUI.Button(new Rect(150, 300, 500, 100), "Push");
        GUI.Button(new Rect(150, 500, 500, 100), "Social");
    }
}
