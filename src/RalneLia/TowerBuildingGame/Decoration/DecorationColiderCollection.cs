/*
 * Holds decoration colliders sorted into three lists: wall colliders, side colliders and
 * facilitators.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalneLia.TowerBuildingGame.Decoration
{
    public class DecorationColiderCollection
    {
        public List<DecorationCollider> wallColliders = new List<DecorationCollider>();
        public List<DecorationCollider> sideColliders = new List<DecorationCollider>();
        public List<DecorationCollider> facilitators = new List<DecorationCollider>();
    }
}
