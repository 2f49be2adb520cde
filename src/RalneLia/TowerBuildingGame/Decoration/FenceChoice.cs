/*
 * Holds one fence decision: how many fences, which prefab and mirroring each uses, and the edge
 * that placement starts from.
 */
namespace RalneLia.TowerBuildingGame.Decoration {

    public class FenceChoice {

        public enum Count {NONE, One, Two }
        public enum Fences { NONE, Left, Right, LeftFlipped, RightFlipped }
        public enum Placement { NONE, FromLeft, FromRight }

        public Count count;
        public Placement placement;
        public Fences fence1;
        public Fences fence2;
    }
}
