/*
 * Base for UI panels: Init stores the creation arguments, subclasses set skinPath and layer and
 * override the showing and closing hooks, and Close asks PanelMgr to close the panel registered
 * under the runtime class name.
 */
using UnityEngine;


/// <summary>
/// 面板基类
/// </summary>
public class PanelBase : MonoBehaviour
{
    public string skinPath;
    //面板皮肤
    //UI皮肤
    public GameObject skin;

    public PanelLayer layer;

    //面板的创建参数
    public object[] args;

    public virtual void Init(params object[] args)
    {
        this.args = args;
    }

    public virtual void OnShowing()
    {
    }

    //显示完毕之后调用
    public virtual void OnShowed()
    {

    }

    //关闭前之前调用
    public virtual void OnClosing()
    {

    }


    //关闭完毕之后调用
    public virtual void OnClosed()
    {

    }

    public virtual void Update()
    {

    }

    protected virtual void Close()
    {
        string name = GetType().ToString();
        PanelMgr.instance.ClosePanel(name);
    }
}
