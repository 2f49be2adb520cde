/*
 * Animates a number counting up on TextMeshPro text. The rate starts at speed per second and grows
 * by accel each second. At the end it triggers a "Bounce" animation and stops the optional
 * particle effect, which plays only during a count. One path writes to this object's own text with
 * default-culture grouping. The other writes to any given text with Danish grouping, can play a
 * sound at intervals with rising pitch, and runs a callback when done. Both do nothing while the
 * object is inactive in the hierarchy.
 */
using System.Collections;
using System.Globalization;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(Animator), typeof(TextMeshProUGUI))]
public class TextAnimation : MonoBehaviour 
{
    [SerializeField] private ParticleSystem particleSys;

    private IEnumerator animationRoutine;
    private Animator anim;
    private Animator Anim
    {
        get
        {
            if (anim == null)
            {
                anim = GetComponent<Animator>();
            }
            return anim;
        }
    }

    private TextMeshProUGUI text;
    private TextMeshProUGUI Txt
    {
        get
        {
            if (text == null)
            {
                text = GetComponent<TextMeshProUGUI>();
            }
            return text;
        }
    }

    public float speed = 50f;
    public float accel = 100f;

    private void OnEnable()
    {
        if (particleSys != null)
        {
            particleSys.Stop();
        }
    }

    public void Set(int vouchers)
	{
		Txt.text = vouchers.ToString();
	}

    /// <summary>
    /// Overwrites the shared speed and accel fields, which also affects later PlayAnimation calls.
    /// Example: endValue 1000 over time 2 gives speed 500 and accel 250.
    /// </summary>
    public void PlayAnimationFixedTime(float time, TextMeshProUGUI textToFormat, int endValue, int startValue = 0, string sound = null, int soundInterval = 1000, float pitchIncrease = 0.001f, System.Action callback = null, bool bounceOnDone = true)
    {
        speed = endValue / time;
        accel = speed / 2f;
        PlayAnimation(textToFormat, endValue, startValue, sound, soundInterval, pitchIncrease, callback, bounceOnDone);
    }

	/// <summary>
	/// If vouchers is not above fromValue, the loop is skipped and Bounce still fires, but the text
	/// is left unchanged.
	/// </summary>
	public void PlayAnimation(int vouchers, int fromValue = 0)
    {
        if (!gameObject.activeInHierarchy) return;
        StartCoroutine(_CountUp(fromValue, vouchers));
    }

    public void PlayAnimation(TextMeshProUGUI textToFormat, int endValue, int startValue = 0, string sound = null, int soundInterval = 1000, float pitchIncrease = 0.001f, System.Action callback = null, bool bounceOnDone = true)
    {
        if (!gameObject.activeInHierarchy) return;
        // When there is nothing to count, the final value is written and the callback runs at
        // once.
        if (endValue <= startValue)
        {
            // Danish formatting groups thousands with a period, for example 12.345.
            var culture = new CultureInfo("da-DK");
            textToFormat.text = endValue.ToString("N0", culture);
            if (callback != null)
            {
                callback();
            }
            return;
        }

        StartCoroutine(CountUpTextFormat(textToFormat, endValue, startValue, soundInterval, sound, pitchIncrease, callback, bounceOnDone));
    }

    IEnumerator _CountUp(int startCount, int endCount)
    {
        var countSpeed = speed;
        var rest = 0f;
        var currCount = startCount;

        if (particleSys != null)
        {
            particleSys.Play();
        }

        while (currCount < endCount)
        {
            // Fractional progress builds up in rest, and only whole counts are added. Example: at
            // speed 50 and 60 fps, rest is about 0.83 after one frame and 1.67 after two, adding 1
            // and keeping 0.67.
            rest += countSpeed * Time.deltaTime;
            if (rest > 1)
            {
                var consumed = Mathf.FloorToInt(rest);
                rest -= consumed;
                currCount += consumed;
            }
            if (currCount > endCount)
                currCount = endCount;

            countSpeed += accel * Time.deltaTime;
            Txt.text = $"{currCount:n0}";

            yield return null;
        }
        Anim.SetTrigger("Bounce");

        if (particleSys != null)
        {
            particleSys.Stop();
        }
    }

    IEnumerator CountUpTextFormat(TextMeshProUGUI textToFormat, int endValue, int startValue, int soundInterval, string sound = null, float pitchIncrease = 0.005f, System.Action callback = null, bool bounceOnDone = true)
    {
        var countSpeed = speed;
        var currCount = startValue;
        var rest = 0f;
        var lastCount = 0;
        float pitch = 1f;

        if (particleSys != null)
        {
            particleSys.Play();
        }

        while (currCount < endValue)
        {
            // lastCount starts at 0 rather than startValue, so a count that starts above
            // soundInterval plays its first sound on the first frame. Each sound raises the pitch
            // by pitchIncrease.
            if (currCount > lastCount + soundInterval && sound != null)
            {
                SoundManager.Instance.PlaySound(sound, pitch);
                pitch += pitchIncrease;
                lastCount = currCount;
            }

            rest += countSpeed * Time.deltaTime;
            if (rest > 1)
            {
                var consumed = Mathf.FloorToInt(rest);
                rest -= consumed;
                currCount += consumed;
            }
            if (currCount > endValue)
                currCount = endValue;

            countSpeed += accel * Time.deltaTime;
            var culture = new CultureInfo("da-DK");
            textToFormat.text = currCount.ToString("N0", culture);

            yield return new WaitForEndOfFrame();
        }

        if (bounceOnDone)
        {
            Anim.SetTrigger("Bounce");
        }

        if (callback != null)
        {
            callback();
        }

        if (particleSys != null)
        {
            particleSys.Stop();
        }
    }
}
