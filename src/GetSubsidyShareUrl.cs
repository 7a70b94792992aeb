/// <summary>
/// Holds the message name "GetSubsidyShareUrl" as a shared static string.
/// </summary>
public class GetSubsidyShareUrl
{
    public static string MessageName = "GetSubsidyShareUrl";
}
