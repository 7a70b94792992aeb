/*
 * Each panel is a component on the canvas object, at most one per panel type, registered under its
 * type name. OpenPanel adds the component, runs Init, instantiates the skin prefab under its
 * layer's Transform, registers it and fires the showing callbacks. ClosePanel reverses this. Awake
 * must run before any call, because it builds both maps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 面板管理器：挂在场景的画布上，每个层级一个父节点（Tips 在 Panel 之上）
/// </summary>
public class PanelMgr : MonoBehaviour
{
    public static PanelMgr instance;
    //画布
    private GameObject canvas;
    //已打开的面板，键为面板类名
    public Dictionary<string, PanelBase> dict;
    //层级
    private Dictionary<PanelLayer, Transform> layerDict;

    void Awake()
    {
        instance = this;
        canvas = gameObject;
        InitLayer();
        dict = new Dictionary<string, PanelBase>();
    }

    /// <summary>
    /// 初始化层级
    /// </summary>
    private void InitLayer()
    {
        layerDict = new Dictionary<PanelLayer, Transform>();
        foreach (PanelLayer pl in Enum.GetValues(typeof(PanelLayer)))
        {
            // Find gives null when the canvas has no child named exactly like the enum member, and
            // that null is stored.
            layerDict.Add(pl, canvas.transform.Find(pl.ToString()));
        }
    }

    /// <summary>
    /// 打开面板，已打开的面板不再打开
    /// </summary>
    public void OpenPanel<T>(string skinPath = "", params object[] args) where T : PanelBase
    {
        // The key is the type's full name, namespace included, so ClosePanel must be given that
        // same string.
        string name = typeof(T).ToString();
        if (dict.ContainsKey(name))
        {
            return;
        }
        PanelBase panel = canvas.AddComponent<T>();
        panel.Init(args);
        // The panel's own skinPath is read after Init, so Init can still set it.
        skinPath = (skinPath != "" ? skinPath : panel.skinPath);
        GameObject skin = Resources.Load<GameObject>(skinPath);
        if (skin == null)
        {
            Debug.LogError("panelMgr.OpenPanel fail, skin is null, skinPath = " + skinPath);
        }
        panel.skin = Instantiate(skin, layerDict[panel.layer]);
        dict.Add(name, panel);
        Debug.Log("[panel] open " + name);
        panel.OnShowing();
        panel.OnShowed();
    }

    /// <summary>
    /// 关闭面板，未打开的面板不做处理
    /// </summary>
    public void ClosePanel(string name)
    {
        PanelBase panel;
        if (!dict.TryGetValue(name, out panel))
        {
            return;
        }
        // OnClosing runs while the panel is still registered and OnClosed runs after removal.
        panel.OnClosing();
        dict.Remove(name);
        panel.OnClosed();
        Debug.Log("[panel] close " + name);
        Destroy(panel.skin);
        Destroy(panel);
    }
}
