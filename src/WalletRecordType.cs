/// <summary>
/// 钱包记录类型
/// </summary>
public enum WalletRecordType
{
    cash,
    wallet,
    Tribe,
}
