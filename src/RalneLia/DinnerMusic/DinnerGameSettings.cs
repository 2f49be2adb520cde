/*
 * Lookup of note sound containers and particle colors per voice type, filled in the inspector.
 */
using UnityEngine;
using System.Linq;
using RalneLia.DinnerMusic;

namespace RalneLia.DinnerMusic
{
	public class DinnerGameSettings : MonoBehaviour
	{
		[System.Serializable]
		public struct VoiceTypeData
		{
			public DinnerItem.CharacterVoiceType VoiceType;
			public MusicalSoundContainer Sounds;
			public Color Color;
		}

		[SerializeField]
		VoiceTypeData[] VoiceData;

		public MusicalSoundContainer GetSoundContainer(DinnerItem.CharacterVoiceType voiceType)
		{
			// FirstOrDefault on a struct array gives a default entry with null Sounds when nothing
			// matches, which selects the first entry as a fallback; an empty array makes First
			// throw.
			MusicalSoundContainer sound = VoiceData.FirstOrDefault((v) => v.VoiceType == voiceType).Sounds;
			if(sound == null)
			{
				sound = VoiceData.First().Sounds;
			}
			return sound;
		}

		public Color GetVoiceTypeColor(DinnerItem.CharacterVoiceType voiceType)
		{
			// With no matching entry this returns default(Color), which is transparent black.
			return VoiceData.FirstOrDefault((v) => v.VoiceType == voiceType).Color;
		}
	}
}
