/*
 * Supplies product data as a dictionary of IAPProduct values keyed by product type.
 */
using MidaVel.IAP;
using System.Collections.Generic;

public interface IIAPProductData
{
    Dictionary<PVIAPProducts.ProductType, IAPProduct> GetProductData();
}
