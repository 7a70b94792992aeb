/// <summary>
/// 新手指引步骤
/// </summary>
public enum NewPlayerLevel
{
    /// <summary>
    /// Members count up from 0 in this order, so Idle is 0 and OK is 7.
    /// </summary>
    Idle,
    FirstAnimTips,
    FirstAnimExplore,
    GoodTip,
    GoodExplore,
    FoodTip,
    FoodExplore,
    OK,
}
