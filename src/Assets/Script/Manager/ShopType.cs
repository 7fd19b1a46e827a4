//商城页签，与 ShopContents/ShopPages 的序号一致
public enum ShopType
{
    Diamond,
    Coin,
    Manual
}
