/// <summary>
/// 宠物捕捉方式
/// </summary>
public enum CapturedType
{
    Location,
    Word,
}
