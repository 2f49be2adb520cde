/*
 * Plays an intro video into a RawImage on a canvas that stays hidden until Play. Play shows the
 * canvas, hides the skip button images, stores a finish callback and routes the video's end
 * through the same path as a skip. A coroutine waits for the video texture before sizing the
 * image. A click on the video enables skip and fades the buttons in, holds them two seconds, fades
 * them out and disables skip again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;

public class IntroVideoPlayer : MonoBehaviour
{
	[SerializeField]
	VideoPlayer introVideo;

	[SerializeField]
	RawImage renderTarget;

	[SerializeField]
	Canvas canvas;

	[SerializeField]
	ClickListener clickListener;

	[SerializeField]
	private Image[] buttonImages;

	[SerializeField]
	private Button skipButton;

	Action onVideoFinished;
	/// <summary>
	/// The running fade, kept so a new fade can stop it first; null until the first fade starts.
	/// </summary>
	IEnumerator fadeRoutine = null;

	private void Awake()
	{
		canvas.enabled = false;
	}

	public void OnSkipClicked()
	{
		// The null check makes ending run once: whether the video end or a skip click comes first,
		// the callback fires and later calls do nothing.
		if(onVideoFinished != null)
		{
			onVideoFinished();
			onVideoFinished = null;
			introVideo.Stop();
			canvas.enabled = false;
		}
	}

	public void Prepare()
	{
		if(!introVideo.isPrepared)
		{
			introVideo.Prepare();
		}
	}

	public void Play(Action onVideoFinished = null)
	{
		clickListener.onClickDown.AddListener((o) => OnClickedVideo());

		canvas.enabled = true;
		SetButtonAlpha(0f);
		this.onVideoFinished = onVideoFinished;
		// Ends the video the same way as a skip, so the callback runs once and the canvas hides.
		introVideo.loopPointReached += (VideoPlayer o) =>
		{
			OnSkipClicked();
		};
		introVideo.Play();
		// The texture exists only once playback yields frames, so the image is sized from a
		// coroutine that polls each frame.
		StartCoroutine(WaitForRenderTarget());
	}

	private void SetButtonAlpha(float alpha)
	{
		for (int i = 0; i < buttonImages.Length; i++)
		{
			buttonImages[i].color = ColorExtensions.WithAlpha(buttonImages[i].color, alpha);
		}
	}

	private void OnClickedVideo()
	{
		skipButton.interactable = true;
		// A click during a fade restarts it from the buttons' current alpha.
		StartFadeRoutine(FadeSkip(1f));
	}

	void SetRenderTarget()
    {
        renderTarget.texture = introVideo.texture;
		// Float cast avoids integer division: 1920 by 1080 gives about 1.78 instead of 1.
		float aspectRatio = (float)introVideo.texture.width / introVideo.texture.height;
		renderTarget.GetComponent<AspectRatioFitter>().aspectRatio = aspectRatio;
		renderTarget.gameObject.SetActive(true);
    }

	void StartFadeRoutine(IEnumerator routine)
	{
		if(fadeRoutine != null)
		{
			StopCoroutine(fadeRoutine);
		}

		fadeRoutine = routine;
		StartCoroutine(fadeRoutine);
	}

	IEnumerator WaitForRenderTarget()
	{
		while (introVideo.texture == null)
		{
			yield return null;
		}

		SetRenderTarget();
	}

	IEnumerator FadeSkip(float alpha)
	{
		// The fade starts from the first image's alpha, so at least one button image must be
		// assigned.
		float startAlpha = buttonImages[0].color.a;
		float distanceToTravel = Mathf.Abs(startAlpha - alpha);

		// timeStep grows by deltaTime divided by the alpha distance, so alpha changes at about one
		// unit per second: 0 to 1 takes one second, 0.5 to 1 half a second; a zero distance clamps
		// the step to 1 and ends after one frame.
		for (float timeStep = 0; timeStep < 1; timeStep = Mathf.Clamp01(timeStep + Time.deltaTime / distanceToTravel))
		{
			SetButtonAlpha(Mathf.Lerp(startAlpha, alpha, timeStep));
			yield return null;
		}

		yield return new WaitForSeconds(2f);

		// A fade-in chains into a fade-out after the hold; only the fade-out ends by disabling the
		// skip button.
		if (alpha > 0)
			StartFadeRoutine(FadeSkip(0));
        else
			skipButton.interactable = false;
	}
}
