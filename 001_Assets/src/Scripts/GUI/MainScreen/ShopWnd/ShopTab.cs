/// <summary>
/// 商店的貨幣種類 (ShopObj.Create 的 CurrencyType)
/// </summary>
public static class ShopTab
{
    public const byte PVE_SHOP = 6;     // PvE點數
}
