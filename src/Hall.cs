/*
 * Minimal hall panel that only points PanelBase at its prefab on the panel layer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Hall : PanelBase
{

    public override void Init(params object[] args)
    {
        base.Init(args);

        skinPath = "Prefabs/HallPanel";
        layer = PanelLayer.Panel;

    }
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skinTrans = skin.transform;
    }
}
