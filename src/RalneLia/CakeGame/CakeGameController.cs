/*
 * Runs the cake-decorating scene through notifications. Selecting a shop item spawns its
 * decorations, each placement counts toward voice lines, a restart resets the cake, and the end of
 * the cake destruction ends the game. Every registration made in OnEnable is undone in OnDisable,
 * and OnEnable also resets the cake straight away. ResetCake also clears the static sorting
 * counter shared by all CakeItems, so new decorations start layering from zero.
 */
using UnityEngine;
using RalneLia.MiniGameBase;
using MidaVel.GameTemplate.Gamelogic;
using Random = UnityEngine.Random;

namespace RalneLia.CakeGame
{
	public class CakeGameController : GameControllerBase
	{
		[Header("References")]
		[SerializeField] private Animator cakeAnimator;
		[SerializeField] private ItemPlacer itemPlacer;
		[SerializeField] private CakeLayerSelector cakeLayerSelector;

		/// <summary>
		/// Computed once and used by ResetCake to fire the animator's "Spawn" trigger.
		/// </summary>
		private readonly int SPAWN_HASH = Animator.StringToHash("Spawn");
		
		[Header("Sound events")]
		[SerializeField] private SoundEvent cakeNewDecorationGeneric;
		[SerializeField] private SoundEvent cakeNewDecorationBirthday;
		[SerializeField] private SoundEvent cakeNewDecorationFruit;
		[SerializeField] private SoundEvent cakeNewDecorationKnight;
		[SerializeField] private SoundEvent cakeNewDecorationMonster;
		[SerializeField] private SoundEvent cakeNewDecorationNasty;
		[SerializeField] private SoundEvent cakeNewDecorationPrincess;
		[SerializeField] private SoundEvent cakeNewDecorationRainbow;
		[SerializeField] private SoundEvent cakeNewDecorationTiki;
		[SerializeField] private SoundEvent cakeGameFinishedVO;

		private CakeShopItemData currentShopData;

		private int itemsPlacedCount;
		
		protected override void OnEnable()
		{
			base.OnEnable();
			MidaVel.Plugin.Backend.Notifications.Instance.Register("CakeDestructionCompleted", OnCakeDestructionDone);
			MidaVel.Plugin.Backend.Notifications.Instance.Register("SelectedItem", ItemSelected);
			// The key has to match, letter for letter, the one CakeItem.OnDragStop dispatches,
			// spelling included.
			MidaVel.Plugin.Backend.Notifications.Instance.Register("Placed Cake Itwem", OnItemPlaced);
			MidaVel.Plugin.Backend.Notifications.Instance.Register("RestartGame", ResetCake);
			MidaVel.Plugin.Backend.Notifications.Instance.Register("BunRewards.OnBunRewardPopopOpened", OnBunPopupOpened);
			InitializeCakeScene();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			MidaVel.Plugin.Backend.Notifications.Instance.Unregister("CakeDestructionCompleted", OnCakeDestructionDone);
			MidaVel.Plugin.Backend.Notifications.Instance.Unregister("SelectedItem", ItemSelected);
			MidaVel.Plugin.Backend.Notifications.Instance.Unregister("Placed Cake Itwem", OnItemPlaced);
			MidaVel.Plugin.Backend.Notifications.Instance.Unregister("RestartGame", ResetCake);
			MidaVel.Plugin.Backend.Notifications.Instance.Unregister("BunRewards.OnBunRewardPopopOpened", OnBunPopupOpened);
		}

		private void OnBunPopupOpened(object payload = null)
		{
			cakeGameFinishedVO.Post();
		}

		private void OnCakeDestructionDone(object payload = null)
		{
			EndGame(null, false, null);
		}
		
		private void InitializeCakeScene()
		{
			ResetCake();
		}

		private void OnItemPlaced(object payload)
		{
			itemsPlacedCount++;

			// Every third placement plays a voice line, for example at counts 3, 6 and 9. This
			// happens only once an item set has been selected, and the choice between the generic
			// line and the set's own line is a coin flip.
			if (currentShopData != null && itemsPlacedCount % 3 == 0)
			{
                var playGeneric = Random.value > 0.5f;
                if (playGeneric)
                {
                    currentShopData.genericPlacementVO.Post();
                }
                else
                {
                    currentShopData.placementVO.Post();
                }
			}
		}

		public void ResetCake(object payload = null)
		{
			itemsPlacedCount = 0;
			// Resets the counter shared by all CakeItems so the next dragged decoration is sorted
			// from order 0 again.
			CakeItem.sortingOrder = 0;
			
			SoundManager.Instance.PlaySound("CakeRemove");
			cakeLayerSelector.ResetLayers();
			cakeAnimator.SetTrigger(SPAWN_HASH);
		}
		
		private void ItemSelected(object payload)
		{
			// Payloads of any other type are ignored, and currentShopData keeps the previous
			// selection.
			if (payload is CakeShopItemData)
			{
				CakeShopItemData shopData = payload as CakeShopItemData;
				itemPlacer.SpawnItems(shopData.items);
				currentShopData = shopData;
			}
		}
	}

	/// <summary>
	/// Game data for the cake game; MiniGameController pairs it with CakeLevel when the identity is
	/// exactly a CakeGameIdentity.
	/// </summary>
	public class CakeGameData : RalneLiaData
	{
		public CakeGameData(MiniGameIdentity gameIdentity) : base(gameIdentity)
		{
			
		}
	}
}
