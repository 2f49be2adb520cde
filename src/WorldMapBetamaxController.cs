/*
 * Sets one sorting layer on every Renderer under the betaMax object, as cached in Awake including
 * inactive children.
 */
using UnityEngine;

public class WorldMapBetamaxController : MonoBehaviour
{
	[SerializeField]
	GameObject betaMax;

	Renderer[] renderers;

	private void Awake()
	{
		renderers = betaMax.GetComponentsInChildren<Renderer>(true);
	}

	public void SetLayer(string layer)
	{
		foreach (Renderer renderer in renderers)
		{
			renderer.sortingLayerName = layer;
		}
	}
}
