/*
 * A character that acts as one key of a musical keyboard and as a target for dragged food.
 * Touching it plays its note, with a clip picked from settings by voice type and note, and raises
 * a static note-down event. Leaving it or a click-up fades the note out and raises note-up.
 * Feeding it a dinner item switches its voice type, which changes its clip and animation, and
 * consumes the item. Touches are ignored while any finger is dragging food, per the controller's
 * shared finger list.
 */
using System.Collections;
using UnityEngine;

namespace RalneLia.DinnerMusic
{
	public class DinnerCharacter : MonoBehaviour, IClickable, IHoldable, IDraggableItemReceiver<DinnerItem>, IDraggableItemHoverReceiver<DinnerItem>
	{
		public bool blocksRaycasts;
		public bool BlocksRaycasts { get { return blocksRaycasts; } }

		enum Note
		{
			C,
			CSharp,
			D,
			Eb,
			E,
			F,
			FSharp,
			G,
			Ab,
			A,
			Bb,
			B
		}

		/// <summary>
		/// pressed stops repeated enter events from restarting the note; muted is read once in
		/// Awake from the player's sound setting.
		/// </summary>
		bool pressed;
		bool muted;

		[SerializeField]
		Note note;

		[Header("Object Links")]
		[SerializeField]
		DinnerGameSettings settings;
		[SerializeField]
		Animator animator;
		[SerializeField]
		AudioSource audioSource;

		[ConstStringPicker(typeof(SoundNames.Sounds))]
		[SerializeField]
		string chewSound = "Chew";

		readonly int CHARACTER_BURP_HASH = Animator.StringToHash("Burp");
		readonly int CHARACTER_FART_HASH = Animator.StringToHash("Fart");
		readonly int CHARACTER_HOVERED_HASH = Animator.StringToHash("Hovered");

		public DinnerItem.CharacterVoiceType VoiceType;

		string noteString;
		IEnumerator soundFadeRoutine;

		void Awake()
		{
			// The enum name, such as CSharp, is the key used to pick the clip from the voice
			// type's sound container.
			noteString = note.ToString();
			SetSoundFromType();
			muted = !BackendAdapter.Instance.GetPlayerData<bool>("sound");
		}

		void SetSoundFromType()
		{
			AudioClip clip = settings.GetSoundContainer(VoiceType).GetSoundForNote(noteString);
			audioSource.clip = clip;
		}

		void PlaySound()
		{
			// With a zero fade, the fade coroutine reaches audioSource.Stop without yielding, so
			// any earlier note and fade end immediately; volume is reset because a fade leaves it
			// near 0.
			StopSound(0f);
			if(!muted)
			{
				audioSource.volume = 1f;
				audioSource.Play();
			}
		}

		void StopSound(float fadeTime = 0.5f)
		{
			if(audioSource.isPlaying)
			{
				if(soundFadeRoutine != null)
				{
					StopCoroutine(soundFadeRoutine);
				}
				soundFadeRoutine = FadeSound(fadeTime);
				StartCoroutine(soundFadeRoutine);
			}
		}

		IEnumerator FadeSound(float fadeTime)
		{
			if(fadeTime > 0f)
			{
				float startVolume = audioSource.volume;
				// Volume falls linearly from its current level; with the 0.5 s default at 60 fps
				// it reaches zero in about 30 frames.
				for(float t = 0f; t < 1f; t += Time.deltaTime / fadeTime)
				{
					audioSource.volume = Mathf.Lerp(startVolume, 0f, t);
					yield return null;
				}
			}
			audioSource.Stop();
		}

		void PlayAnimation()
		{
			// Fart voices use the Fart trigger; Voice, Burp and LongBurp all use Burp.
			animator.SetTrigger(VoiceType == DinnerItem.CharacterVoiceType.Fart ? CHARACTER_FART_HASH : CHARACTER_BURP_HASH);
		}

		public void OnReceiveItem(DraggableItem<DinnerItem> item)
		{
			// Called from DraggableItem.OnDragStop; the item is destroyed here, and because a
			// receiver was found the dropped item doesn't fly back.
			var dinnerItem = item as DinnerItem;
			VoiceType = dinnerItem.VoiceType;
			SetSoundFromType();
			animator.SetBool(CHARACTER_HOVERED_HASH, false);
			SoundManager.Instance.PlaySound(dinnerItem.UseCustomConsumeSound ? dinnerItem.CustomConsumeSound : chewSound);
			Destroy(item.gameObject);
		}

		public void OnItemHoverEnter(DraggableItem<DinnerItem> item)
		{
			animator.SetBool(CHARACTER_HOVERED_HASH, true);
		}

		public void OnItemHoverExit(DraggableItem<DinnerItem> item)
		{
			animator.SetBool(CHARACTER_HOVERED_HASH, false);
		}

        public delegate void CharacterInteractionEvent(DinnerCharacter character);
		/// <summary>
		/// Static, so subscribers hear every character; playback calls NoteDown and NoteUp, so
		/// these events also fire during replay.
		/// </summary>
		public static event CharacterInteractionEvent OnCharacterNoteDown;
		public static event CharacterInteractionEvent OnCharacterNoteUp;

		public void NoteDown()
		{
			if(OnCharacterNoteDown != null)
			{
				OnCharacterNoteDown(this);
			}
			PlayAnimation();
			PlaySound();
		}

		public void NoteUp()
		{
			if (OnCharacterNoteUp != null) {
				OnCharacterNoteUp(this);
			}
			StopSound();
		}

		#region Input
		public void OnClickDown(TouchData touchData)
		{

		}

		public void OnClickUp(TouchData touchData)
		{
			// A click-up ends a press started in OnTouchEnter and, unlike the touch handlers,
			// isn't blocked by dragging fingers.
			if(pressed)
			{
				KeyUp();
			}

			pressed = false;
		}

		public void OnClicked(TouchData touchData)
		{

		}

		void KeyDown()
		{
			NoteDown();
		}

		void KeyUp()
		{
			NoteUp();
		}

		public void OnTouchEnter(TouchData touchData)
		{
			// While food is being dragged anywhere, entering a character plays nothing, so
			// dragging food across characters stays silent.
			if (DinnerGameController.OccupiedFingers.Count != 0)
			{
				return;
			}

			if(!pressed)
			{
				KeyDown();
			}
			pressed = true;
		}

		public void OnTouchExit(TouchData touchData)
		{
			// The same guard blocks release, so a key pressed before a drag began stays pressed
			// until a click-up or a later exit with no drag.
			if (DinnerGameController.OccupiedFingers.Count != 0)
			{
				return;
			}

			if(pressed)
			{
				KeyUp();
			}
			pressed = false;
		}
		#endregion
	}
}
