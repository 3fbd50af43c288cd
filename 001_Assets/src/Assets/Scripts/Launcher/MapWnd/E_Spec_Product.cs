/// <summary>
/// 特殊商品編號 (PlayerParams.GetSpecialProduct)
/// </summary>
public enum E_Spec_Product : uint
{
    SPEC_PRODUCT_PVP_PICH = 9003,     // 購買PvP挑戰次數
}
