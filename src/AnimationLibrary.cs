/// <summary>
/// Groups string constants that hold animation resource paths into nested classes by screen area;
/// the Worldmap class declares none.
/// </summary>
public class AnimationLibrary
{
	public class MemoryGame
	{
		public const string FlyingIn  = "Animations/MemoryGame/FlyingIn";
        public const string FlyingOut  = "Animations/MemoryGame/FlyingOut";
        
    }

    public class UI
    {
        public const string FlyingBunReward = "Animations/UI/FlyingBunReward";
        public const string ItemPurchased = "Animations/UI/ItemPurchased";
    }

    public class Worldmap
    {

    }
}
