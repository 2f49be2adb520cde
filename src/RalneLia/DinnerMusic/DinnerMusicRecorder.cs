/*
 * Records and replays note sequences played on the characters. While recording, it listens to the
 * characters' static note-down and note-up events. For each event it appends the delay since the
 * previous event, followed by that character's NoteDown or NoteUp. Starting playback ends any
 * recording and starting a recording ends any playback, so replayed notes are never recorded
 * again. The toggle methods also swap the button sprites.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RalneLia.DinnerMusic
{
	public class DinnerMusicRecorder : MonoBehaviour
	{
		[Space]
		[SerializeField]
		Image recordButtonImage;
		[SerializeField]
		Sprite recordSprite;
		[SerializeField]
		Sprite recordStopSprite;

		[Space]
		[SerializeField]
		Image playbackButtonImage;
		[SerializeField]
		Sprite playSprite;
		[SerializeField]
		Sprite stopPlaybackSprite;

		[Header("Sound events")]
		[SerializeField]
		SoundEvent dinnerRecordingFinished;

		bool isRecording;
		bool isPlaying;
		float lastActionTime;

		[Header("Settings")]
		[SerializeField]
		int maximumActions = 999;

		/// <summary>
		/// Replaced by a fresh sequence at each StartRecording, so only the latest take is kept.
		/// </summary>
		ActionSequence recording = new ActionSequence(null);

		public void ToggleRecording()
		{
			if(isRecording)
			{
				StopRecording();
			}
			else
			{
				StartRecording();
			}
			UpdateGraphics();
		}

		public void TogglePlayback()
		{
			if(isPlaying)
			{
				StopPlayback();
			}
			else
			{
				StartPlayback();
			}
			UpdateGraphics();
		}

		public void StartRecording()
		{
			if(isPlaying)
			{
				StopPlayback();
			}
			// Timing starts here, so the first recorded delay is the gap between pressing record
			// and the first note.
			SetLastActionTime();
			isRecording = true;
			recording = new ActionSequence(null);
			DinnerCharacter.OnCharacterNoteDown += RecordCharacterClicked;
			DinnerCharacter.OnCharacterNoteUp += RecordCharacterNoteUp;
		}

		public void StopRecording()
		{
			dinnerRecordingFinished.Post();
			// The trailing delay keeps the silence before stopping: a last note at 2 s and a stop
			// at 5 s add a 3 s delay.
			recording.AddDelay(GetTimeSinceLastAction());
			isRecording = false;
			DinnerCharacter.OnCharacterNoteDown -= RecordCharacterClicked;
			DinnerCharacter.OnCharacterNoteUp -= RecordCharacterNoteUp;
		}

		public void StartPlayback()
		{
			if(isRecording)
			{
				StopRecording();
			}
			if(recording.ElementCount > 0)
			{
				recording.Execute(true);
				// isPlaying stays false when the sequence is empty, so the button keeps its play
				// sprite.
				isPlaying = true;
			}
		}

		public void StopPlayback()
		{
			recording.Stop();
			isPlaying = false;
		}

		void RecordCharacterClicked(DinnerCharacter character)
		{
			recording.AddDelay(GetTimeSinceLastAction());
			recording.AddAction(character.NoteDown);
			SetLastActionTime();
			// Recording stops by itself once the sequence reaches maximumActions elements.
			if(recording.ElementCount >= maximumActions)
			{
				StopRecording();
			}
		}

		void RecordCharacterNoteUp(DinnerCharacter character)
		{
			recording.AddDelay(GetTimeSinceLastAction());
			recording.AddAction(character.NoteUp);
			SetLastActionTime();
			if(recording.ElementCount >= maximumActions)
			{
				StopRecording();
			}
		}

		void SetLastActionTime()
		{
			// Delays are differences of level time in seconds, so they follow Time.timeScale.
			lastActionTime = Time.timeSinceLevelLoad;
		}

		float GetTimeSinceLastAction()
		{
			return Time.timeSinceLevelLoad - lastActionTime;
		}

		void UpdateGraphics()
		{
			recordButtonImage.sprite = isRecording ? recordStopSprite : recordSprite;
			playbackButtonImage.sprite = isPlaying ? stopPlaybackSprite : playSprite;
		}
	}
}
