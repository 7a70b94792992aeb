/// <summary>
/// 场景模式
/// </summary>
public enum ScenceMode
{
    AR,
    Camera,
    Modes,
    SLAM,
    Share,
    Simple,
    build,
    Shan,
    quanshe,
}
