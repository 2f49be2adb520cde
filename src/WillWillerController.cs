/*
 * Moves every sprite renderer of the red or yellow bunny onto a named sorting layer, each bunny
 * independently. Awake caches the renderers, including inactive children, so renderers added
 * afterwards keep their own layer.
 */
using UnityEngine;

public class WillWillerController : MonoBehaviour
{
	[SerializeField]
	GameObject redBunny;

	[SerializeField]
	GameObject yellowBunny;

	SpriteRenderer[] redRenderers;
	SpriteRenderer[] yellowRenderers;

	private void Awake()
	{
		redRenderers = redBunny.GetComponentsInChildren<SpriteRenderer>(true);
		yellowRenderers = yellowBunny.GetComponentsInChildren<SpriteRenderer>(true);
	}

	public void SetRedLayer(string layer)
	{
		foreach (SpriteRenderer renderer in redRenderers)
		{
			renderer.sortingLayerName = layer;
		}
	}

	public void SetYellowLayer(string layer)
	{
		foreach (SpriteRenderer renderer in yellowRenderers)
		{
			renderer.sortingLayerName = layer;
		}
	}
}
