/*
 * Supplies the fixed game-logic inputs that MiniGameController passes to every game model: no move
 * commands, a single price entry, and an inventory that starts with 20000 coins. Each property
 * builds new objects on every read, so separate models do not share these instances.
 */
using System.Collections.Generic;
using MidaVel.GameTemplate.Gamelogic;
using UnityEngine;

namespace RalneLia.MiniGameBase
{
	public class PrototypeLevel
	{
		public const string PRICE_TEMP = "hints";

		public static MoveCommand[] PrototypeMoveCommands
		{
			get
			{
				MoveCommand[] commands = new MoveCommand[0];
				return commands;
			}
		}

		public static IngamePrices PriceList
		{
			get
			{
				// One price entry, keyed by PRICE_TEMP, with the progression 10, 20, 30.
				int[] progression = new int[] { 10, 20, 30 };
				ItemValue value = new ItemValue(progression);
				
				Dictionary<string, ItemValue> priceMap = new Dictionary<string, ItemValue>()
				{
					{PRICE_TEMP, value}
				};

				IngamePrices result = new IngamePrices(priceMap);

				return result;
			}
		}

		public static GameEconomy PrototypeEconomy
		{
			get
			{
				var inventory = new Inventory();
				inventory.UpdateInventoryItem("coins", 20000);
				return new GameEconomy(inventory, PriceList);
			}
		}
	}
}
