/*
 * Editor-created asset that groups shop package entries under a title. Each entry pairs display
 * text and an image with a ProductType, the shop items it grants and a buns amount, which
 * IAPJsonCompiler turns into rewards.
 */
using System;
using System.Collections.Generic;
using MidaVel.Plugin.Backend;
using UnityEngine;
using MidaVel.IAP;
using static MidaVel.IAP.PVIAPProducts;

[CreateAssetMenu(menuName = "IAPPackage/New Package")]
[Serializable]
public class IAPPackageDataObject : ScriptableObject
{
	[Serializable]
	public class Package
	{
		public string packageTitleText;
		public List<PackageItem> packageItems;
	}

    [Serializable]
    public class PackageItem
    {
        public string packageNameText;

        [TextArea]
        public string packageDescription;

        public Sprite packageImage;
        public ProductType productType;

        public List<IngameShopItemData> items;
        public int bunsReward;
    }

    public Package package;
}
