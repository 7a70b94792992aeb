/// <summary>
/// 导购平台
/// </summary>
public enum Guideplatform
{
    jingdong,
    pinduoduo,
    taobao,
}
