/*
 * Animates validation feedback and keyboard avoidance for signup input fields.
 * UI_AnimateableInputField tracks a display state, turns validator results into legit,
 * soft-invalid or full invalid requests, and forwards them to InputFieldAnimationController, which
 * builds shake, color and alpha animators tuned by InputFieldAnimationSetup and hands them to an
 * AnimationController. The controller keeps a list of fields that are mid-animation, so a field
 * gets only one feedback animation at a time. Selecting a field makes SlideKeyboardAnimator slide
 * its panel with a coroutine, and deselecting slides it back. SetController must run on each field
 * before any reset or animation, since those read the controller's setup.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using MidaVel.Plugin;
using Facebook.Unity;
using MidaVel.Plugin.Backend;

namespace MidaVel.Plugin.SignupWizard_2_0
{
	public class InputFieldAnimationSetup : MonoBehaviour
	{
		[Header("Field validation settings")]
		public AnimationCurve animationCurve;

		[Header("Make room for touchscreen keybaord settings")]
		public AnimationCurve slideCurve;
		public float slideSpeed;


		public float speed = 2;

		/// <summary>
		/// Horizontal offset, in local units, of the shake's extreme left and right positions.
		/// </summary>
		public float magnitude = 17;
		public int bounceCount = 7;

		[Header("Colors")]
		public Color underlineColorDefault = new Color();

		[Header("Colors")]
		public Color underlineColorError = new Color();

		[Header("Colors")]
		public Color errorTextColor = new Color();

		[Header("Colors")]
		public Color checkmarkColor = new Color();

		[Header("Colors")]
		public Color crossColor = new Color();

		[Header("Colors")]
		public Color crossColorToggle = new Color();
	}


	/// <summary>
	/// Shakes a rect horizontally around the position it had when constructed.
	/// </summary>
	public class ShakeAnimator : IAnimator
	{
		RectTransform rect;
		Vector3 startPosition;
		Vector3 endPosition;
		Vector3 originalPosition;
		public AnimationCurve shakeCurve;

		public ShakeAnimator(RectTransform rect, float magnitude, int bounceCount)
		{
			this.rect = rect;
			// Curve value 0 maps to the left extreme, 1 to the right extreme and 0.5 to the
			// starting position.
			this.startPosition = rect.localPosition + Vector3.left * magnitude;
			this.endPosition = rect.localPosition + Vector3.right * magnitude;

			MakeShakeCurve(bounceCount);
		}

		public bool Animate(float time)
		{
			float x = shakeCurve.Evaluate(time);
			rect.transform.localPosition = Vector3.Lerp(startPosition, endPosition, x);
			return time >= 1;
		}

		/// <summary>
		/// Builds an alternating curve whose swings shrink linearly to zero: keys sit at time steps
		/// of 1/bounceCount, cos(k·π) flips between -1 and +1, and each swing is scaled by a weight
		/// falling from 1 to 0. With bounceCount 7 the values are 0.5 at t=0, 0 (full left) at 1/7,
		/// about 0.917 at 2/7, about 0.167 at 3/7, and finally 0.5, the starting position, at t=1.
		/// </summary>
		void MakeShakeCurve(int bounceCount)
		{
			Keyframe[] keyFrames = new Keyframe[bounceCount + 1];
			keyFrames[0] = new Keyframe(0, 0.5f);

			float max = Mathf.PI * bounceCount;
			float step = max / bounceCount;
			float x = step;

			float range = 1.0f / (bounceCount - 1);
			float factor = 0;

			float frameRange = 1.0f / bounceCount;
			float timestamp = frameRange;

			for (int i = 0; i < bounceCount; i++)
			{
				int key = i + 1;
				float frame = Mathf.Lerp(1f, 0f, factor);

				factor += range;

				float time = ((Mathf.Cos(x) * 0.5f) * frame) + 0.5f;
				x += step;

				keyFrames[key] = new Keyframe(timestamp, time);
				timestamp += frameRange;
			}

			shakeCurve = new AnimationCurve(keyFrames);
		}
	}

	/// <summary>
	/// Moves a rect in its parent's local space from start to end as the input goes from 0 to 1,
	/// and reports completion once the input reaches 1.
	/// </summary>
	public class LocalPositionAnimator : IAnimator
	{
		public RectTransform rect;
		public Vector3 startPosition;
		public Vector3 endPosition;

		public bool Animate(float time)
		{
			rect.transform.localPosition = Vector3.Lerp(startPosition, endPosition, time);
			return time >= 1;
		}
	}

	/// <summary>
	/// Same as LocalPositionAnimator, but in world space.
	/// </summary>
	public class PositionAnimator : IAnimator
	{
		public RectTransform rect;
		public Vector3 startPosition;
		public Vector3 endPosition;

		public bool Animate(float time)
		{
			rect.transform.position = Vector3.Lerp(startPosition, endPosition, time);
			return time >= 1;
		}
	}

	/// <summary>
	/// Slides the panel it sits on when an input field is selected, and returns it to its resting
	/// position on deselect.
	/// </summary>
	public class SlideKeyboardAnimator : MonoBehaviour
	{
		AnimationCurve animationCurve;
		float speed;

		RectTransform rectTransform;
		Vector3 originalPosition;
		bool animating = false;

		float slidetolocalyposition = 200;

		void Awake()
		{
			rectTransform = (RectTransform)this.transform;
			// Resting position captured once on Awake; every deselect returns here.
			originalPosition = rectTransform.localPosition;
		}

		/// <summary>
		/// Supplies the curve and speed used for every later slide, so it needs to run before the
		/// first selection.
		/// </summary>
		public void Init(AnimationCurve animationCurve, float speed)
		{
			this.animationCurve = animationCurve;
			this.speed = speed;
		}

		public void InputSelected(Vector3 originalLocalPos)
		{
			Vector3 position = originalPosition;
			// The panel moves by 200 minus the field's recorded local y: a field at y -300 gives a
			// delta of 500, while a field already at 200 leaves the panel where it is.
			float delta = slidetolocalyposition - originalLocalPos.y;
			position.y += delta;
			Slide(position);

		}

		public void InputDeselect()
		{
			Slide(originalPosition);

		}


		public void Slide(Vector3 localPosition)
		{
			// Cancelling the running slide lets the new one start from wherever the panel is now,
			// so a quick reselection does not jump.
			StopAllCoroutines();
			animating = false;

			if (animating)
				return;

			animating = true;

			AnimationData animationData = new AnimationData(animationCurve, 0, speed);
			LocalPositionAnimator animator = new LocalPositionAnimator
			{
				rect = this.rectTransform,
				startPosition = rectTransform.localPosition,
				endPosition = localPosition,
			};

			this.StartCoroutine(Animate(animationData, animator, () =>
			{
				animating = false;
			}));
		}


		/// <summary>
		/// Steps the animator once per frame. Elapsed time is added after evaluating, so the first
		/// frame samples time 0; the loop ends when the animator reports that its input reached 1,
		/// and then OnFinished runs.
		/// </summary>
		IEnumerator Animate(AnimationData animationData, IAnimator animator, Action OnFinished)
		{
			bool finished = false;
			float elapsedTime = 0;

			while (!finished)
			{
				finished = animator.Animate(animationData.Evaluate(elapsedTime));
				elapsedTime += Time.deltaTime;

				yield return null;
			}

			if (OnFinished != null)
				OnFinished();
		}
	}

	/// <summary>
	/// Each public entry first claims the field through CanAnimate and passes a callback that
	/// releases it. Every private path must therefore end by invoking OnFinished, either directly
	/// or through the AnimationController, or the field stays blocked.
	/// </summary>
	public class InputFieldAnimationController
	{
		public InputFieldAnimationSetup animationSetup;
		AnimationController animationController;
		List<UI_AnimateableInputField> animatingFields = new List<UI_AnimateableInputField>();

		public InputFieldAnimationController(AnimationController ac, InputFieldAnimationSetup setup)
		{
			this.animationController = ac;
			this.animationSetup = setup;
		}


		public void AnimateSoftInvalid(UI_AnimateableInputField animateable, string message = null)
		{
			bool animatorOk = CanAnimate(animateable);
			if (animatorOk)
				AnimateSoftInvalid(animateable, message, () => { animatingFields.Remove(animateable); });
		}

		public void AnimateInvalid(UI_AnimateableInputField animateable, string message = null)
		{
			bool animatorOk = CanAnimate(animateable);
			if (animatorOk)
				AnimateInvalid(animateable, message, () => { animatingFields.Remove(animateable); });
		}

		public void AnimateLegit(UI_AnimateableInputField animateable, string message = null)
		{
			bool animatorOk = CanAnimate(animateable);
			if (animatorOk)
				AnimateLegit(animateable, () => { animatingFields.Remove(animateable); });
		}

		/// <summary>
		/// Full error feedback: after a reset it adds one AnimationData and one animator at the
		/// same index for each part that exists, covering the shake, the underline color change,
		/// and the fade-in of the cross and error text. All of them run through a single Animate
		/// call.
		/// </summary>
		void AnimateInvalid(UI_AnimateableInputField inputField, string message, Action OnFinished)
		{
			inputField.ResetToDefault();

			List<AnimationData> animationDatas = new List<AnimationData>();
			List<IAnimator> animators = new List<IAnimator>();

			if (inputField.rectTransform)
			{
				animationDatas.Add(new AnimationData(animationSetup.animationCurve, 0, animationSetup.speed));
				animators.Add(new ShakeAnimator(inputField.rectTransform, animationSetup.magnitude, animationSetup.bounceCount));
			}
			if (inputField.underline)
			{
				inputField.underline.gameObject.SetActive(true);
				animationDatas.Add(new AnimationData(animationSetup.animationCurve, 0, animationSetup.speed));
				animators.Add(new ColorAnimator() { graphic = inputField.underline, from = animationSetup.underlineColorDefault, to = animationSetup.underlineColorError });
			}
			if (inputField.cross)
			{
				inputField.cross.gameObject.SetActive(true);
				animationDatas.Add(new AnimationData(animationSetup.animationCurve, 0, animationSetup.speed));
				animators.Add(new AlphaAnimator() { graphic = inputField.cross, from = 0, to = 1 });
			}

			if (inputField.errorText)
			{
				inputField.errorText.gameObject.SetActive(true);
				// A null message keeps whatever text the error label already has.
				if (message != null)
					inputField.errorText.text = message;

				animationDatas.Add(new AnimationData(animationSetup.animationCurve, 0, animationSetup.speed));
				animators.Add(new AlphaAnimator() { graphic = inputField.errorText, from = 0, to = 1 });
			}
			animationController.Animate(animationDatas, animators, OnFinished);
		}

		/// <summary>
		/// Soft invalid only fades in the cross, with no shake or error text; without a cross, the
		/// field is released at once.
		/// </summary>
		void AnimateSoftInvalid(UI_AnimateableInputField inputField, string message, Action OnFinished)
		{
			inputField.ResetToDefault();

			if (inputField.cross)
			{
				AnimationData animationData = new AnimationData(animationSetup.animationCurve, 0, animationSetup.speed);
				inputField.cross.gameObject.SetActive(true);

				AlphaAnimator animator = new AlphaAnimator() { graphic = inputField.cross, from = 0, to = 1 };
				animationController.Animate(animationData, animator, OnFinished);
			}
			else
			{
				OnFinished();
			}
		}

		/// <summary>
		/// Fades in the checkmark, or releases the field straight away when there is none.
		/// </summary>
		void AnimateLegit(UI_AnimateableInputField inputField, Action OnFinished)
		{
			inputField.ResetToDefault();

			if (inputField.checkmark)
			{
				inputField.checkmark.gameObject.SetActive(true);

				AnimationData animationData = new AnimationData(animationSetup.animationCurve, 0, animationSetup.speed);
				AlphaAnimator animator = new AlphaAnimator() { graphic = inputField.checkmark, from = 0, to = 1 };
				animationController.Animate(animationData, animator, OnFinished);
			}
			else
			{
				OnFinished();
			}
		}

		/// <summary>
		/// Returns false for a missing or destroyed component, through Unity's bool conversion, or
		/// for a field that is already animating. Otherwise it records the field as busy, so a
		/// second request made during an animation is dropped rather than queued.
		/// </summary>
		bool CanAnimate(UI_AnimateableInputField animateable)
		{
			if (!animateable)
				return false;

			if (animatingFields.Contains(animateable))
				return false;

			animatingFields.Add(animateable);
			return true;
		}

	}

	public class UI_AnimateableInputField : MonoBehaviour
	{
		/// <summary>
		/// DefaultOnEnable means nothing is shown yet and engagement-gated updates are ignored;
		/// DefaultOnEngaged means the field was reset after feedback; Legit and Invalid record the
		/// last feedback requested.
		/// </summary>
		public enum State
		{
			NONE,
			DefaultOnEnable,
			DefaultOnEngaged,
			Legit,
			Invalid,
		}

		[SerializeField]
		public TMPro.TextMeshProUGUI text;

		[SerializeField]
		public TMPro.TMP_InputField field;

		[SerializeField]
		public UnityEngine.UI.Toggle toggle;

		[SerializeField]
		public RectTransform rectTransform;

		[SerializeField]
		public UnityEngine.UI.Image underline;

		[SerializeField]
		public TMPro.TextMeshProUGUI errorText;

		[SerializeField]
		public UnityEngine.UI.Image checkmark;

		[SerializeField]
		public UnityEngine.UI.Image cross;

		Func<bool> fieldValidator;
		/// <summary>
		/// With no validator set, the field counts as valid.
		/// </summary>
		public bool IsValid { get { return fieldValidator != null ? fieldValidator() : true; } }

		State state = State.NONE;
		Vector3 originalLocalPos;

		InputFieldAnimationController controller;
		SlideKeyboardAnimator slideController;

		/// <summary>
		/// Must be called before anything that resets or animates the field. The reset runs while
		/// the state is still NONE, and then the state is forced to DefaultOnEnable. Each call
		/// registers the select, deselect and submit listeners again.
		/// </summary>
		public void SetController(InputFieldAnimationController controller, SlideKeyboardAnimator slideController, List<TMPro.TMP_InputField> selectionOrder = null)
		{
			this.controller = controller;
			this.slideController = slideController;

			ResetToDefault();
			this.state = State.DefaultOnEnable;

			if (this.field)
			{

				field.onSelect.AddListener((txt) =>
				{
					OnInputfieldSelected();
				});

				field.onDeselect.AddListener((txt) =>
				{
					OnInputfieldDeselected();
				});

				// Submit moves focus on to another field only when an order is given.
				if (selectionOrder != null)
				{
					field.onSubmit.AddListener((txt) =>
					{
						OnInputfieldSubmit(field, selectionOrder);
					});
				}
			}
			// rectTransform is read here, so it must be assigned; its position at this moment is
			// what InputSelected measures against.
			originalLocalPos = rectTransform.localPosition;
		}

		/// <summary>
		/// Selects the field after the first match in the list; if the field is last or absent,
		/// nothing is selected. For order [a, b, c], submitting on b selects c.
		/// </summary>
		void OnInputfieldSubmit(TMPro.TMP_InputField field, List<TMPro.TMP_InputField> selectionOrder)
		{
			var enumerator = selectionOrder.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (field == enumerator.Current)
				{
					bool ok = enumerator.MoveNext();
					if (ok)
					{
						enumerator.Current.Select();
						break;
					}
				}
			}

		}

		public void Setvalidator(Func<bool> validator)
		{
			this.fieldValidator = validator;
		}

		void OnInputfieldSelected()
		{
			slideController.InputSelected(originalLocalPos);
		}

		void OnInputfieldDeselected()
		{
			slideController.InputDeselect();
		}

		/// <summary>
		/// Picks legit or soft-invalid feedback from the validator; both do nothing while the state
		/// is still DefaultOnEnable.
		/// </summary>
		internal void UpdateField(string message = null)
		{
			if (IsValid)
			{
				this.AnimateLegitOnlyAfterEngagement(message);
			}
			else
			{
				this.AnimateInvalidOnlyAfterEngagement(message);
			}
		}



		internal void ResetToDefault()
		{
			ResetToDefault(false, this.controller.animationSetup.underlineColorDefault, this.controller.animationSetup.errorTextColor, this.controller.animationSetup.checkmarkColor, this.controller.animationSetup.crossColor);
		}

		/// <summary>
		/// Does nothing when already in a default state. Otherwise it restores colors, keeps the
		/// underline visible and hides the error text, checkmark and cross, then moves the state to
		/// DefaultOnEngaged, keeping DefaultOnEnable only if that was already set.
		/// </summary>
		void ResetToDefault(bool ignoreState, Color underlineColor, Color errorTextColor, Color checkmarkColor, Color crossColor)
		{
			if (!ignoreState)
			{
				if (state == State.DefaultOnEnable)
					return;
				else if (state == State.DefaultOnEngaged)
					return;
			}

			if (underline)
			{
				underline.color = underlineColor;
				underline.gameObject.SetActive(true);
			}
			if (errorText)
			{
				errorText.color = errorTextColor;
				errorText.gameObject.SetActive(false);
			}

			if (checkmark)
			{
				checkmark.color = checkmarkColor;
				checkmark.gameObject.SetActive(false);
			}

			if (cross)
			{
				cross.color = crossColor;
				cross.gameObject.SetActive(false);
			}

			if (state == State.DefaultOnEnable)
				this.state = State.DefaultOnEnable;
			else
				this.state = State.DefaultOnEngaged;
		}

		void OnEnable()
		{
			// ResetToDefault reads the controller's setup, so it is skipped if SetController has
			// not run yet.
			if (controller != null)
				ResetToDefault();

			// Re-enabling the field hides validation feedback until it is engaged again.
			this.state = State.DefaultOnEnable;
		}


		/// <summary>
		/// Within this class, only the direct Animate methods move the state off DefaultOnEnable,
		/// so validation feedback appears only after one of them has run.
		/// </summary>
		internal void AnimateLegitOnlyAfterEngagement(string message = null)
		{
			if (state == State.DefaultOnEnable)
				return;

			AnimateLegit(false, message);
			this.state = State.Legit;
		}

		/// <summary>
		/// Skips replaying the checkmark when the state is already Legit, unless ignoreState is
		/// set. The state is updated even if the controller drops the request because the field is
		/// still animating.
		/// </summary>
		internal void AnimateLegit(bool ignoreState, string message = null)
		{
			if (!ignoreState)
			{
				if (state == State.Legit)
					return;
			}

			controller.AnimateLegit(this, message);
			this.state = State.Legit;
		}

		internal void AnimateInvalidOnlyAfterEngagement(string message = null)
		{
			if (state == State.DefaultOnEnable)
				return;

			AnimateSoftInvalid(false, message);
			this.state = State.Invalid;
		}

		internal void AnimateSoftInvalid(bool ignoreState, string message = null)
		{
			if (!ignoreState)
			{
				if (state == State.Invalid)
					return;
			}

			controller.AnimateSoftInvalid(this, message);
			this.state = State.Invalid;
		}

		/// <summary>
		/// Full shake-and-error feedback. With ignoreState true it replays even when already
		/// Invalid, still subject to the controller's limit of one animation per field.
		/// </summary>
		internal void AnimateInvalid(bool ignoreState, string message = null)
		{
			if (!ignoreState)
			{
				if (state == State.Invalid)
					return;
			}

			controller.AnimateInvalid(this, message);
			this.state = State.Invalid;
		}




	}
}
