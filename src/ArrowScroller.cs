/*
 * Scrolls a parallax view while a control is held. StartScrolling derives a step from the first
 * layer's size and starts a coroutine that pushes the scroll toward 1, or toward 0 when negative
 * is set. The scroll speeds up each frame until StopScrolling stops the coroutine by name.
 */
using System.Collections;
using UnityEngine;

public class ArrowScroller : MonoBehaviour
{
	[SerializeField]
	ParallaxController parallax;
	[SerializeField]
	bool isHorizontal;
	[SerializeField]
	bool isVertical;
	[SerializeField]
	bool negative;
	Vector2 scrollAmount = Vector2.zero;

	public void StartScrolling()
	{
		// The step per axis is 10 divided by the first layer's bounds size, so a 20 by 5 layer
		// gives (0.5, 2).
		scrollAmount = Vector2.one / parallax.layers[0].bounds.size * 10f;
		Debug.Log("Start scroll: " + scrollAmount);
		StartCoroutine("Scroll");
	}

	public void StopScrolling()
	{
		StopCoroutine("Scroll");
	}

	IEnumerator Scroll()
	{
		float speed = 1f;
		while(true)
		{
			if(negative)
			{
				Vector2 newScroll = (parallax.scroll - scrollAmount * speed).Clamp01();
				parallax.SetScroll(newScroll);
			}

			else
			{
				Vector2 newScroll = (parallax.scroll + scrollAmount * speed).Clamp01();
				parallax.SetScroll(newScroll);
			}
			// Speed starts at 1 and grows by 2 per second, so after one second each frame's step
			// is three times larger; Clamp01 keeps the scroll within 0..1.
			speed += 2f * Time.deltaTime;
			yield return null;
		}
	}
}
