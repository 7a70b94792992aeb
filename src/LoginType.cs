/// <summary>
/// 登录方式
/// </summary>
public enum LoginType
{
    Account,
    Wechat,
}
