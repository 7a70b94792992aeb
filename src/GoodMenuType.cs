/// <summary>
/// 导购菜单入口
/// </summary>
public enum GoodMenuType
{
    home,
    persen,
    shsj,
}
