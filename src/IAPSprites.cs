/*
 * Holds one large sprite per pack product and returns the one matching a product type. Fields are
 * set in the Inspector and looked up by an explicit switch, not by name.
 */
using UnityEngine;
using MidaVel.IAP;

public class IAPSprites : MonoBehaviour
{
    /// <summary>
    /// The header applies only to the field directly below it, so in the Inspector it appears above
    /// BuildPackTier1 and does not group the remaining fields.
    /// </summary>
    [Header("Large Sprites")]
    [SerializeField]
    public Sprite BuildPackTier1;
    public Sprite BuildPackTier2;
    public Sprite BuildPackTier3;
    public Sprite CakePackTier1;
    public Sprite CakePackTier2;
    public Sprite CakePackTier3;
    public Sprite CakePackTier4;
    public Sprite CakePackTier5;
    public Sprite CakePackTier6;
    public Sprite CakePackTier7;
    public Sprite DinnerPackTier1;
    public Sprite DinnerPackTier2;
    public Sprite DinnerPackTier3;
    public Sprite DinnerPackTier4;
    public Sprite DinnerPackTier5;
    public Sprite DinnerPackTier6;
    public Sprite DinnerPackTier7;
    public Sprite SortingPackTier1;
    public Sprite SortingPackTier2;
    public Sprite SortingPackTier3;
    public Sprite FlipPackTier1;
    public Sprite FlipPackTier2;
    public Sprite FlipPackTier3;
    public Sprite FlipPackTier4;

    /// <summary>
    /// Covers 24 product types: Build tiers 1–3, Cake 1–7, Dinner 1–7, Sorting 1–3 and Flip 1–4.
    /// Each returns the field with the same name, for example SortingPackTier2 returns
    /// SortingPackTier2. The field's current value is returned even if it was never assigned in the
    /// Inspector. Adding a product type needs both a new field and a new case here.
    /// </summary>
    public Sprite GetLargeSprite(PVIAPProducts.ProductType product)
    {
        switch (product)
        {
            case PVIAPProducts.ProductType.BuildPackTier1:
                return BuildPackTier1;
            case PVIAPProducts.ProductType.BuildPackTier2:
                return BuildPackTier2;
            case PVIAPProducts.ProductType.BuildPackTier3:
                return BuildPackTier3;
            case PVIAPProducts.ProductType.CakePackTier1:
                return CakePackTier1;
            case PVIAPProducts.ProductType.CakePackTier2:
                return CakePackTier2;
            case PVIAPProducts.ProductType.CakePackTier3:
                return CakePackTier3;
            case PVIAPProducts.ProductType.CakePackTier4:
                return CakePackTier4;
            case PVIAPProducts.ProductType.CakePackTier5:
                return CakePackTier5;
            case PVIAPProducts.ProductType.CakePackTier6:
                return CakePackTier6;
            case PVIAPProducts.ProductType.CakePackTier7:
                return CakePackTier7;
            case PVIAPProducts.ProductType.DinnerPackTier1:
                return DinnerPackTier1;
            case PVIAPProducts.ProductType.DinnerPackTier2:
                return DinnerPackTier2;
            case PVIAPProducts.ProductType.DinnerPackTier3:
                return DinnerPackTier3;
            case PVIAPProducts.ProductType.DinnerPackTier4:
                return DinnerPackTier4;
            case PVIAPProducts.ProductType.DinnerPackTier5:
                return DinnerPackTier5;
            case PVIAPProducts.ProductType.DinnerPackTier6:
                return DinnerPackTier6;
            case PVIAPProducts.ProductType.DinnerPackTier7:
                return DinnerPackTier7;
            case PVIAPProducts.ProductType.SortingPackTier1:
                return SortingPackTier1;
            case PVIAPProducts.ProductType.SortingPackTier2:
                return SortingPackTier2;
            case PVIAPProducts.ProductType.SortingPackTier3:
                return SortingPackTier3;
            case PVIAPProducts.ProductType.FlipPackTier1:
                return FlipPackTier1;
            case PVIAPProducts.ProductType.FlipPackTier2:
                return FlipPackTier2;
            case PVIAPProducts.ProductType.FlipPackTier3:
                return FlipPackTier3;
            case PVIAPProducts.ProductType.FlipPackTier4:
                return FlipPackTier4;
        }

        // Reached only for a product type that has no case above; the exception message includes
        // the type's name.
        throw new System.NotSupportedException("get sprite failed: this product is not supported yet " + product);
    }
}
