using UnityEngine;

/// <summary>
/// One int per first-time milestone; the comments give the feature each flag belongs to.
/// </summary>
public class PlayerFirstActionInfo
{
    /// <summary>
    /// 感谢遇见
    /// </summary>
    public int Login { get; set; }
    /// <summary>
    /// 探索山海场景
    /// </summary>
    public int TalveTroScene { get; set; }
    /// <summary>
    /// 幸运轮盘
    /// </summary>
    public int LuckyWheel { get; set; }
    /// <summary>
    /// 探索山海瑶池
    /// </summary>
    public int TalveTroForest { get; set; }
    /// <summary>
    /// 探索山海灵境
    /// </summary>
    public int TalveTroKnowledge { get; set; }
    /// <summary>
    /// 获得守岚
    /// </summary>
    public int ShouLan { get; set; }
    /// <summary>
    /// 制作符篆
    /// </summary>
    public int ToolKit { get; set; }
    /// <summary>
    /// 探索山海部族
    /// </summary>
    public int TalveTroTribe { get; set; }
    /// <summary>
    /// 解锁小试身手
    /// </summary>
    public int TaskCenter { get; set; }
    /// <summary>
    /// 进入山海易购
    /// </summary>
    public int TalveTroShop { get; set; }
}
