/*
 * Plays clips from a serialized array through one AudioSource, either a chosen clip or a random
 * one.
 */
using UnityEngine;

public class AudioSourcePlayer : MonoBehaviour
{
    [SerializeField]
    private AudioClip[] audioClips;

    [SerializeField]
    private AudioSource audioSource;

    public int AudioClipCount
    {
        get
        {
            return audioClips.Length;
        }
    }

    public void PlaySound(int index = 0)
    {
        // An out-of-range index falls back to clip 0, so PlaySound(7) with three clips plays the
        // first.
        audioSource.PlayOneShot(audioClips[index >= 0 && index < audioClips.Length ? index : 0]);
    }

    public void PlayRandomSound()
    {
        int random = Random.Range(0, audioClips.Length);

        PlaySound(random);
    }
}
