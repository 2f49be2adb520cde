/*
 * Serializable per-clip settings; pitchRandomness sets how far a random pitch may stray from 1.
 */
using UnityEngine;

[System.Serializable]
public class SoundData {
	public string soundName;
	public AudioClip audio;
	[Range(0.0f, 1.0f)]
	public float volume = 1.0f;
	[Range(0.0f, 1.0f)]
	public float pitchRandomness;
}
