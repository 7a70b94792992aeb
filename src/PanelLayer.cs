/// <summary>
/// 面板层级
/// </summary>
public enum PanelLayer
{
    Panel,
    Tips,
}
