/*
 * Starts the assigned VideoPlayer on the first frame via Start.
 */
using UnityEngine;
using UnityEngine.Video;

public class VideoTest : MonoBehaviour
{
    [SerializeField]
    private VideoPlayer videoPlayer;

    void Start()
    {
        videoPlayer.Play();
    }
}
