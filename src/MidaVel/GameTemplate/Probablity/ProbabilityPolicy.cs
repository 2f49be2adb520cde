/*
 * Picks one target from a list of triggers. Absolute gives each eligible trigger in turn its own
 * chance, while Weighted draws once across the summed probabilities. The constructor fixes an
 * initial order, either random or as given. Enumerate runs the configured method and stores the
 * result in CurrentSelectedItem, which is default when nothing is picked. A pick calls the
 * trigger's OnSelected and reorders the list through ShuffleOrder, which also rewinds the shared
 * weighted-strength curve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MidaVel.GameTemplate.Probablity
{
    [Serializable]
	public class ProbabilityPolicySettings
	{

		[Serializable]
		public enum OrderMethod
		{
			RandomOrder,            // the order x is selected is random
			FixedOrder,             // the order is predefined and stays fixed
			ShiftedOrder,           // the order is predefined but after every successful selection the first item is moved to the lowest priority
			RandomShiftedOrder,     // same as shifted order but the order is random at the start
		}

		[Serializable]
		public enum ProbabilityMethod
		{
			Absolute,   // the evaluated probability they selected, higher the better
			Weighted,   // all evaluted probabilites are added to each other and a random value is selcted into the range of all added together probabilities
		}

		// probability policy settings
		public OrderMethod orderMethod;
		public ProbabilityMethod probabilityMethod;
		/// <summary>
		/// Read once per Weighted draw. Its value scales how likely any item is to be picked at
		/// all.
		/// </summary>
		public ProbabilityCurve weightedProbabilty;

	}
	public class ProbabilityPolicy<T>
	{
		ProbabilityPolicySettings settings;
		List<IPolicyTrigger<T>> itemOrder;

		public ProbabilityPolicy(ProbabilityPolicySettings settings, IPolicyTrigger<T>[] itemList)
        {
			this.settings = settings;
			Initialize(itemList);
        }

        public T CurrentSelectedItem { get; private set; }

        void Initialize(IPolicyTrigger<T>[] itemList)
        {
            if (settings.orderMethod == ProbabilityPolicySettings.OrderMethod.RandomOrder ||
                settings.orderMethod == ProbabilityPolicySettings.OrderMethod.RandomShiftedOrder)
            {
                // Sorting by a fresh random key per element shuffles the initial order.
                itemOrder = itemList.OrderBy(_ => UnityEngine.Random.value).ToList();
            }
            else
            {
                itemOrder = itemList.ToList();
            }
        }

        public T Enumerate() => Enumerate(_ => true);

        public T Enumerate(Func<T, bool> requirements)
        {                         

			// The result is cleared first, so a call in which nothing is picked leaves default
			// rather than the previous pick.
			CurrentSelectedItem = default;
            if (settings.probabilityMethod == ProbabilityPolicySettings.ProbabilityMethod.Absolute)
            {
				CurrentSelectedItem = UsingAbsoluteMethod(requirements);
            }
            if (settings.probabilityMethod == ProbabilityPolicySettings.ProbabilityMethod.Weighted)
            {
				CurrentSelectedItem = UsingWeightedMethod(requirements);
            }

			return CurrentSelectedItem;
        }

        T UsingAbsoluteMethod(Func<T, bool> requirements)
        {
            // Earlier items in itemOrder get the first roll, so order acts as priority. Items
            // after a winner are not read and their curves do not advance.
            foreach (var item in itemOrder)
            {
                T target = item.GetTarget();
                
                if (requirements(target))
                {
                    float randValue = UnityEngine.Random.value;

                    // Each eligible item is rolled on its own. For example, with probabilities 0.3
                    // then 0.5, the first wins 30% of the time and the second 0.7×0.5 = 35%,
                    // leaving 35% with no pick.
                    if (randValue < item.GetProbability())
                    {    
                        item.OnSelected();
						ShuffleOrder();
						return target;
                    }
                }
            }

            return default;
        }

        T UsingWeightedMethod(Func<T, bool> requirements)
        {
            // The target is read once per item and kept with it, so requirements and the returned
            // value use the same object.
            var allPossibleItems = itemOrder.Select(item => new { item, target = item.GetTarget() })
                .Where(o => requirements(o.target)).ToArray();

            if (!allPossibleItems.Any())
                return default;

            float[] weightedProbs = new float[allPossibleItems.Length];
            float weightedRange = 0f;

            // weightedProbs holds running sums, so item i owns the slice between the previous sum
            // and its own. Every candidate's probability is read, and curves advance, on each
            // call.
            for (int i = 0; i < allPossibleItems.Length; i++)
            {
                float probabilty = allPossibleItems[i].item.GetProbability();

                weightedRange += probabilty;

                weightedProbs[i] = weightedRange;
            }

            float weightedMethodStrength = settings.weightedProbabilty.GetProbability(); // the closer to 1, the more the range get shortend which increases the probabilty to select an item

            // If the strength is zero or below, nothing is picked. For example, probabilities 0.2,
            // 0.3 and 0.5 give sums 0.2, 0.5 and 1.0. With strength 0.5 the draw spans [0, 2), so
            // each item keeps its share and half the draws select nothing.
            if (weightedMethodStrength > 0)
            {
                float weightedApproach = weightedRange * (1f / weightedMethodStrength);
                float randValue = UnityEngine.Random.Range(0f, weightedApproach);

                for (int i = 0; i < allPossibleItems.Length; i++)
                {
                    if (randValue < weightedProbs[i])
                    {                        
                        // Here the order is updated before OnSelected runs, the reverse of the
                        // Absolute path.
                        ShuffleOrder();
                        allPossibleItems[i].item.OnSelected();
                        return allPossibleItems[i].target;
                    }
                }
            }

            return default;
        }

        /// <summary>
        /// This runs only after a successful pick. Rewinding the strength curve means each no-pick
        /// call reads it at a further tick, and a pick sends it back to its start.
        /// </summary>
        void ShuffleOrder()
        {
            if(settings.probabilityMethod == ProbabilityPolicySettings.ProbabilityMethod.Weighted)
            {
                settings.weightedProbabilty.SetTick(0);
            }

            bool shiftedOrder = settings.orderMethod == ProbabilityPolicySettings.OrderMethod.ShiftedOrder ||
                settings.orderMethod == ProbabilityPolicySettings.OrderMethod.RandomShiftedOrder;
            IPolicyTrigger<T> shiftedItem = null;

            if (shiftedOrder)
            {
                // The item at the front is moved, whether or not it was the one just selected.
                shiftedItem = itemOrder[0];
                itemOrder.RemoveAt(0);
            }

            if (settings.orderMethod == ProbabilityPolicySettings.OrderMethod.RandomOrder ||
                settings.orderMethod == ProbabilityPolicySettings.OrderMethod.RandomShiftedOrder)
            {
                // The remaining items are reshuffled before the shifted item is appended, so in
                // RandomShiftedOrder it always ends up last.
                itemOrder = itemOrder.OrderBy(_ => UnityEngine.Random.value).ToList();
            }

            if (shiftedItem != null)
                itemOrder.Add(shiftedItem);         
        }
    }
}
