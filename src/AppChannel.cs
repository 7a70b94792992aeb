/// <summary>
/// 应用发布渠道
/// </summary>
public enum AppChannel
{
    Apple,
    Other,
    HuaWei,
    Mi,
    OPPO,
    QQ,
    VIVO,
    SanLiuLing,
}
