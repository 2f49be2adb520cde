/*
 * Holds the world map's minigame buttons and, while enabled, makes each button's click play a
 * sound and load its minigame. SetScrollToGame finds the button whose save name matches and sets
 * the parallax scroll so that button comes into view.
 */
using MidaVel.Plugin.Backend;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class WorldMapButtons : MonoBehaviour
{
	[SerializeField]
	private ParallaxController parallaxController;

	[SerializeField]
	private WorldmapMinigameButton[] minigameButtons;

	private bool isLoading = false;

	public void SetScrollToGame(string lastGamePlayed)
	{
		// No match gives null, leaving the scroll unchanged.
		WorldmapMinigameButton lastPlayedButton = minigameButtons.FirstOrDefault(button => button.MinigameIdentity.SaveDataName == lastGamePlayed);
		if(lastPlayedButton != null)
		{
			ParallaxLayer scrollLayer = parallaxController.layers[parallaxController.draggableLayer];
			// Example: extents.x 10, button x 4, scroll.x 0.5 gives scrollX 9, so the new
			// horizontal scroll is 1 - 0.9 = 0.1; vertical scroll is fixed at 0.5.
			float scrollX = lastPlayedButton.transform.position.x + parallaxController.scroll.x * scrollLayer.extents.x;
			float lerpedValue = Mathf.Clamp01(1f - scrollX / scrollLayer.extents.x);
			parallaxController.SetScroll(new Vector2(lerpedValue, 0.5f));
		}
		
	}
	private void OnEnable()
	{
		foreach(WorldmapMinigameButton button in minigameButtons)
		{
			// Each foreach iteration has its own button, so every listener loads its own minigame.
			button.Click.AddListener(() => MinigameClicked(button.MinigameIdentity));
		}
	}

	private void OnDisable()
	{
		foreach(WorldmapMinigameButton button in minigameButtons)
		{
			// RemoveAllListeners drops only listeners added at runtime, leaving inspector-set ones
			// in place.
			button.Click.RemoveAllListeners();
		}
	}

	public void MinigameClicked(MiniGameIdentity identity)
	{
		SoundManager.Instance.PlaySound("ButtonClick");
		RalneLia.MiniGameBase.MiniGameController.LoadMinigame(identity);
	}

	IEnumerator LoadSceneDelayed(string scene)
	{
		// The first call sets isLoading, so later calls exit at once.
		if (isLoading)
			yield break;

		isLoading = true;

		//Wait for click animation before loading
		yield return new WaitForSeconds(0.1f);

		LoadManager.Instance.GetScene(scene);
	}
}
