/*
 * Keeps the dinner minigame's shared state. Pick-up and drop notifications from dinner items
 * maintain a static list of finger IDs that are dragging food, and characters check this list to
 * ignore touches during a drag. Selecting a dinner shop entry replaces the placed items, and
 * opening the reward popup posts the finish voice-over. Each game start clears the finger list and
 * restarts a one-off 90-second timer that suggests a new pack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DinnerGameController : GameControllerBase
{
	/// <summary>
	/// Static so characters can read it without a reference; BeginGame replaces it, and a finger ID
	/// is added only if it isn't already present.
	/// </summary>
	public static List<int> OccupiedFingers = new List<int>();

	[Header("References")]
	[SerializeField]
	ItemPlacer itemPlacer;
	[SerializeField]
	BackButton backButton;

	[Header("Sound events")]
	[SerializeField]
	SoundEvent dinnerNewPackSuggesetion;
	[SerializeField]
	SoundEvent gameFinishedVO;

	protected override void OnEnable()
	{
		base.OnEnable();
		MidaVel.Plugin.Backend.Notifications.Instance.Register("DinnerGame.ItemPickedUp", OnItemPickedUp);
		MidaVel.Plugin.Backend.Notifications.Instance.Register("DinnerGame.ItemDropped", OnItemDropped);
		MidaVel.Plugin.Backend.Notifications.Instance.Register("SelectedItem", ItemSelected);

		MidaVel.Plugin.Backend.Notifications.Instance.Register("BunRewards.OnBunRewardPopopOpened", BunPopupOpened);

	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		// Every registration from OnEnable is removed with the same key and handler, so a disabled
		// controller gets no notifications.
		MidaVel.Plugin.Backend.Notifications.Instance.Unregister("DinnerGame.ItemPickedUp", OnItemPickedUp);
		MidaVel.Plugin.Backend.Notifications.Instance.Unregister("DinnerGame.ItemDropped", OnItemDropped);
		MidaVel.Plugin.Backend.Notifications.Instance.Unregister("SelectedItem", ItemSelected);
		MidaVel.Plugin.Backend.Notifications.Instance.Unregister("BunRewards.OnBunRewardPopopOpened", BunPopupOpened);
	}

	void BunPopupOpened(object payload = null)
	{
		gameFinishedVO.Post();
	}
	
	public override void BeginGame()
	{
		base.BeginGame();
		OccupiedFingers = new List<int>();
		// Stopping by name first keeps only one suggestion timer running when the game restarts.
		StopCoroutine("SuggestNewPack");
		StartCoroutine("SuggestNewPack");
	}

	void OnItemPickedUp(object payload)
	{
		var data = payload as DinnerItem.DinnerItemPickedUpData;
		if(!OccupiedFingers.Contains(data.TouchData.FingerID))
		{
			OccupiedFingers.Add(data.TouchData.FingerID);
		}
	}

	void OnItemDropped(object payload)
	{
		var data = payload as DinnerItem.DinnerItemPickedUpData;
		// Only the dropping finger's ID is removed, so other fingers still dragging keep the
		// characters silent.
		if(OccupiedFingers.Contains(data.TouchData.FingerID))
		{
			OccupiedFingers.Remove(data.TouchData.FingerID);
		}
	}

	void ItemSelected(object payload)
	{
		// Selected payloads of any other type are ignored.
		if(payload is DinnerShopItemData)
		{
			DinnerShopItemData dinnerShopItem = payload as DinnerShopItemData;
			itemPlacer.SpawnItems(dinnerShopItem.items);
		}
	}

	IEnumerator SuggestNewPack()
	{
		yield return new WaitForSeconds(90f);
		dinnerNewPackSuggesetion.Post();
	}
}
