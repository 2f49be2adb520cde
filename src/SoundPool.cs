/*
 * Lends out AudioSource components created on this GameObject: Awake makes poolSize of them,
 * GetAudioSource lends the first idle one, and paused sources are parked in a separate list.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundPool : MonoBehaviour
{
    [SerializeField] 
    private int poolSize = 20;

    List<AudioSource> audioSources = new List<AudioSource>();
    List<AudioSource> mutedSources = new List<AudioSource>();

    

    private void Awake()
    {
        for (int i = 0; i < poolSize; i++)
        {
            audioSources.Add(gameObject.AddComponent<AudioSource>());
        }
    }

    /// <summary>
    /// Destroyed sources are skipped; when none is idle, e.g. all 20 playing, a 21st is added, so
    /// the pool has no upper limit.
    /// </summary>
    public AudioSource GetAudioSource()
    {
        foreach (AudioSource audioSource in audioSources)
        {
            if (!audioSource) continue;
            if (audioSource.isPlaying) continue;
            return audioSource;
        }
        //No free sources found, but we can safely add more
        Debug.LogWarning(audioSources.Count + " audio sources isn't enough, adding another!");
        audioSources.Add(gameObject.AddComponent<AudioSource>());
        return audioSources[audioSources.Count - 1];
    }

    public void PauseAudio(AudioSource source)
    {
        // A paused source reports isPlaying as false, so it must leave the lendable list.
        audioSources.Remove(source);
        source.Pause();
        mutedSources.Add(source);
    }

    public void UnPauseAudio(AudioSource source)
    {
        mutedSources.Remove(source);
        source.UnPause();
        audioSources.Add(source);
    }
}
