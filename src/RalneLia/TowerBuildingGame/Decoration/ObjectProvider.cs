/*
 * Holds one theme's set of Element variants and hands them out at random, optionally limited by
 * width. Awake makes sure sortedElemtents holds the same elements as elements, and if not it
 * re-sorts them by the chosen size measure. MinBounds and MaxBounds read the two ends of that
 * sorted array, and Bounds covers every element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalneLia.TowerBuildingGame.Decoration
{
    public class ObjectProvider : MonoBehaviour, IDecorationBounds
    {
        [SerializeField] public Themes Theme;

        [SerializeField] SortOptions sortingMethod;

        [Serializable]
        enum SortOptions
        {
            WidthThenHeigh,
            HeightThenWidth,
            Area,
            NONE,
        }

        [SerializeField] public Element[] elements;
        [SerializeField] public Element[] sortedElemtents;

        private void Awake()
        {
            CheckSortedSprites();
        }

        private void CheckSortedSprites()
        {
            // SetEquals ignores order and duplicates, so a sorted array that is only reordered
            // counts as matching and is kept.
            var elements = new HashSet<Element>(this.elements);
            var sortedElements = new HashSet<Element>(this.sortedElemtents);

            if (!elements.SetEquals(sortedElements))
            {
                // If we use this method also for providing objects for procedurally generated decorations, 
                // this would be a major bottleneck in performance
                if (Application.isPlaying)
                {
                    Debug.Log("object provider sorted array. We should consider 'baking' this, ie.: sort the array before build");
                }
                MakeSortedArray();
            }
        }

        /// <summary>
        /// With NONE, and also with an empty element list, sortedElemtents is left unchanged.
        /// </summary>
        private void MakeSortedArray()
        {
            if(elements == null || !elements.Any())
            {
                return;
            }

            if(sortingMethod == SortOptions.WidthThenHeigh)
            {
                // The sort is ascending, so the narrowest element comes first. Equal widths are
                // ordered by height.
                sortedElemtents = elements.OrderBy(o => o.LocalBounds.size.x).ThenBy(o => o.LocalBounds.size.y).ToArray();
            }
            else if(sortingMethod == SortOptions.HeightThenWidth)
            {
                sortedElemtents = elements.OrderBy(o => o.LocalBounds.size.y).ThenBy(o => o.LocalBounds.size.x).ToArray();
            }
            else if(sortingMethod == SortOptions.Area)
            {
                sortedElemtents = elements.OrderBy(o => o.LocalBounds.size.x * o.LocalBounds.size.y).ToArray();
            }
        }

        /// <summary>
        /// Relies on the ascending sort, so the last entry is the largest by the chosen measure.
        /// </summary>
        public Bounds MaxBounds()
        {
            return sortedElemtents.Last().LocalBounds;
        }

        public Bounds MinBounds()
        {
            return sortedElemtents.First().LocalBounds;
        }

        public Bounds Bounds()
        {
            // The bounds that hold every element's local bounds.
            var bounds = elements.First().LocalBounds;
            foreach (var element in elements)
            {
                bounds.Encapsulate(element.LocalBounds);
            }
            return bounds;
        }

        internal Element GetNextItem()
        {
            return elements[UnityEngine.Random.Range(0, elements.Length)];
        }

        /// <summary>
        /// The comparison is strict. With maxWidth 2 and element widths 1.5, 2 and 3, only 1.5
        /// qualifies. When none qualifies, Range(0, 0) returns 0 and ElementAtOrDefault returns
        /// null.
        /// </summary>
        internal Element GetNextItem(float maxWidth)
        {
            var options = elements.Where(o => o.LocalBounds.size.x < maxWidth).ToArray();

            return options.ElementAtOrDefault(UnityEngine.Random.Range(0, options.Length));
        }
    }
}
