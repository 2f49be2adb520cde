/*
 * Editor tool, run from the component's context menu, that flattens the package assets into one
 * list of rewards, serializes it to JSON and stores it under a fixed key. It then logs an error if
 * any item id appears more than once, whether across rewards or within one.
 */
using RalneLia.IAP;
using Newtonsoft.Json;
using MidaVel.Plugin.Backend;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IAPJsonCompiler : MonoBehaviour
{
	public IAPPackageDataObject[] data;

	[ContextMenu("Compile Json")]
	void CompileJson()
	{
		List<IAPReward> rewards = new List<IAPReward>();
		foreach (var packages in data)
		{
			foreach (var p in packages.package.packageItems)
			{
				List<string> ids = new List<string>();
				// Null entries in an item list are logged and skipped, so the reward is still
				// built from the remaining ids.
				foreach (var item in p.items)
				{
					if(item == null)
                    {
                        Debug.LogError("item is null");
                    }
                    if (item != null)
					ids.Add(item.id);
				}
				var reward = new IAPReward();
				reward.id = p.productType.ToString();
				reward.bunsReward = p.bunsReward;
				reward.itemsReward = ids.ToArray();
				rewards.Add(reward);
			}
		}
		var c = new IAPContentRewards();
		c.iapRewards = rewards.ToArray();
		var serialized = MidaVel.Plugin.LitJson.JsonMapper.ToJson(c);
		PVStorage.SetString("prices-compiles.json", serialized);
		var allItems = (from o in c.iapRewards from item in o.itemsReward select item).ToArray();
		var dItems = allItems.Distinct().ToArray();
		if(allItems.Length != dItems.Length)
        {
			Debug.LogError("seems like you have multiple of the same id. MUST BE UNIQUE");
        }

	}
}
