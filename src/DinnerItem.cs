/*
 * Food item that is dragged onto characters. On pick-up and on drop it dispatches a notification
 * carrying itself and the touch, which lets DinnerGameController track busy fingers. The character
 * that receives it reads its voice type and consume sound. A drop that lands on no receiver makes
 * it fly back to where the drag began and then destroy itself.
 */
using System.Collections;
using UnityEngine;

public class DinnerItem : DraggableItem<DinnerItem>
{
	public enum CharacterVoiceType
	{
		Voice,
		Burp,
		LongBurp,
		Fart
	}

	public CharacterVoiceType VoiceType;
	public bool UseCustomConsumeSound;

	[ConstStringPicker(typeof(SoundNames.Sounds))]
	public string CustomConsumeSound;

	/// <summary>
	/// Position at drag start; FlyBack uses it as the return target.
	/// </summary>
	Vector3 dragStartPos;
	IEnumerator flyBackRoutine;

	[Header("Animation Settings")]
	float flyBackDuration = 1f;
	AnimationCurve flyBackCurve = Curves.Linear;

	public class DinnerItemPickedUpData
	{
		public DinnerItem DinnerItem;
		public TouchData TouchData;
	}

	public override void OnDragStart(TouchData touchData)
	{
		base.OnDragStart(touchData);
		dragStartPos = transform.position;
		MidaVel.Plugin.Backend.Notifications.Instance.Dispatch("DinnerGame.ItemPickedUp", new DinnerItemPickedUpData() {
			DinnerItem = this, TouchData = touchData
		});
	}

	public override void OnDrag(TouchData touchData, float deltaTime)
	{
		base.OnDrag(touchData, deltaTime);
	}

	public override void OnDragStop(TouchData touchData, float deltaTime)
	{
		base.OnDragStop(touchData, deltaTime);
		// The base OnDragStop has already found and notified any receiver under the item, so the
		// item flies back only when none was found; a flight already running is replaced by one
		// starting from the current position.
		if (hoveredItemReceiver == null)
		{
			if (flyBackRoutine != null)
			{
				StopCoroutine(flyBackRoutine);
			}
			flyBackRoutine = FlyBack();
			StartCoroutine(flyBackRoutine);
		}
		MidaVel.Plugin.Backend.Notifications.Instance.Dispatch("DinnerGame.ItemDropped", new DinnerItemPickedUpData() {
			DinnerItem = this, TouchData = touchData
		});
	}

	IEnumerator FlyBack()
	{
		// Disabling the collider stops trigger and overlap hits while the item returns.
		GetComponent<Collider2D>().enabled = false;
		Vector3 startPos = transform.position;
		// t advances by a fraction of the duration each frame, so with a 1 s duration at 60 fps
		// the return takes about 60 frames.
		for(float t = 0f; t < 1f; t += Time.deltaTime / flyBackDuration)
		{
			float s = flyBackCurve.Evaluate(t);
			transform.position = Vector3.LerpUnclamped(startPos, dragStartPos, s);
			yield return null;
		}
		Destroy(gameObject);
	}
}
