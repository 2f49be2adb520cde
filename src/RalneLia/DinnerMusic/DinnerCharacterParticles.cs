/*
 * Emits one particle at a character's position each time any character plays a note, tinted with
 * that character's voice-type color from settings. It listens to the static note-down event only
 * while this component is enabled.
 */
using UnityEngine;

namespace RalneLia.DinnerMusic
{
	public class DinnerCharacterParticles : MonoBehaviour
	{
		[SerializeField]
		DinnerGameSettings settings;

		[SerializeField]
		ParticleSystem particles;

		void OnEnable()
		{
			DinnerCharacter.OnCharacterNoteDown += CharacterInteraction;
		}

		void OnDisable()
		{
			DinnerCharacter.OnCharacterNoteDown -= CharacterInteraction;
		}

		void CharacterInteraction(DinnerCharacter character)
		{
			if (particles != null)
			{
				particles.Emit(new ParticleSystem.EmitParams {
					startColor = settings.GetVoiceTypeColor(character.VoiceType),
					position = character.transform.position
				}, 1);
			}
			else
			{
				Debug.LogError("PARTICLES MISSING IN DINNERGAME. PARTICLE REFERENCE BROKEN AGAIN. PLS FIX.");

			}
		}
	}
}
