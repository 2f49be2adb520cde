/*
 * ElementDelay walks elementDict and steps count once per entry. At zero it removes the
 * currentElement key and sets count back to one.
 */
using System.Collections.Generic;
using UnityEngine;
namespace RalneLia.TowerBuildingGame.Decoration
{
	public class RegisterForPlacedBlocks

	{
		private Element currentElement = new Element();
		private Dictionary<Element, int> elementDict = new Dictionary<Element, int>();
		private int count = 1;
		
		
		public void ElementDelay(Element elements)
		{
			foreach(var key in elementDict)
            {
				if (count != 0)
				{
					count--;
				}
				else if (count == 0)
				{
					elementDict.Remove(currentElement);
					count++;
				}
			}	
		}
	}
}
