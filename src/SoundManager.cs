/*
 * Plays named sound effects and looping music on sources borrowed from a SoundPool on the same
 * GameObject, and reacts to app notifications for mute toggles, popups, UI clicks and load
 * screens. Play requests resolve a name to SoundData and end in the private Play, which picks the
 * mixer bus, applies per-group cutoff rules and the mute flags, and records music in playingMusic.
 * Volume changes run as Fade coroutines, and a per-source version number lets only the newest fade
 * on a source finish.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MidaVel.Plugin.Backend;
using JalveRa;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance { get; private set; }

    /// <summary>
    /// Searched front to back by soundName; with duplicate names the first entry wins.
    /// </summary>
    public List<SoundData> soundEffectList;
    public List<SoundData> musicList;
    public AudioMixerGroup SFXBus, MusicBus;
    public string SoundNamesSavePath = "/Scripts/Sound";

    /// <summary>
    /// Maps fade progress from 0 to 1 onto the weight used to lerp volume.
    /// </summary>
    public AnimationCurve DefaultFadeCurve = AnimationCurve.Linear(0, 0, 1, 1);

    [SerializeField] private SoundPool soundPool;
    [SerializeField] private AudioMixerGroup[] mixerGroupsToDisposeOnLoad;

    /// <summary>
    /// One source per music name; Play adds it, and a stop or a fade to zero removes it.
    /// </summary>
    private Dictionary<string, AudioSource> playingMusic = new Dictionary<string, AudioSource>();
    /// <summary>
    /// Which event and source claim each mixer group for the cutoff rules; an entry is dropped when
    /// the pool hands its source out again.
    /// </summary>
    private Dictionary<AudioMixerGroup, SoundEventData> activeMixerGroups = new Dictionary<AudioMixerGroup, SoundEventData>();

	private bool soundMuted;
	private bool musicMuted;
	private bool allMuted;
	// Latest fade per source; an older fade on the same source ends without touching it.
	private Dictionary<AudioSource, int> fadeVersions = new Dictionary<AudioSource, int>();

	/// <summary>
	/// A later copy destroys its own GameObject, and only a root-level object is kept across scene
	/// loads.
	/// </summary>
	private void Awake ()
    {
        soundPool = GetComponent<SoundPool>();

        if (Instance == null)
			Instance = this;
		else if (Instance != this)
			Destroy (gameObject);

		if (transform.parent == null) DontDestroyOnLoad (gameObject);			
    }

	private void OnEnable ()
	{
        // Each registration has a matching Unregister in OnDisable; two UI notifications share the
        // button-click handler.
        Notifications.Instance.Register("BeginLoadScreen", OnLoadScreen);
	    Notifications.Instance.Register("ToggleMusic", ToggleMusic);
	    Notifications.Instance.Register("ToggleSound", ToggleSound);
	    Notifications.Instance.Register("Play Button Sound", OnUIActionExecuted);
	    Notifications.Instance.Register("Opening Popup", OpeningPopup);
	    Notifications.Instance.Register("Closing Popup", ClosingPopup);
	    Notifications.Instance.Register("Execute UI Action", OnUIActionExecuted);
	    Notifications.Instance.Register("PlayerDataUpdated", PlayerUpdated);
	}

	private void OnDisable ()
	{
        Notifications.Instance.Unregister("BeginLoadScreen", OnLoadScreen);
	    Notifications.Instance.Unregister("ToggleMusic", ToggleMusic);
	    Notifications.Instance.Unregister("ToggleSound", ToggleSound);
	    Notifications.Instance.Unregister("Play Button Sound", OnUIActionExecuted);
	    Notifications.Instance.Unregister("Opening Popup", OpeningPopup);
	    Notifications.Instance.Unregister("Closing Popup", ClosingPopup);
	    Notifications.Instance.Unregister("Execute UI Action",OnUIActionExecuted);
	    Notifications.Instance.Unregister("PlayerDataUpdated", PlayerUpdated);
    }

    /// <summary>
    /// Stops the sound each listed group holds when a load screen begins.
    /// </summary>
    private void OnLoadScreen(object payload)
    {
        if (mixerGroupsToDisposeOnLoad != null)
        {
            foreach (var mixerGroup in mixerGroupsToDisposeOnLoad)
            {
                StopAllInGroup(mixerGroup);
            }
        }
    }

    /// <summary>
    /// Only sets the flags; music already playing keeps its state until a toggle or SetMute, or
    /// until a new track starts while muted.
    /// </summary>
    private void PlayerUpdated(object payload)
    {
        if (payload is Player)
        {
            var player = payload as Player;

            musicMuted = !(player.music);
            soundMuted = !(player.sound);
        }       
    }

	private void OnUIActionExecuted(object payload)
	{
	    PlaySound("ButtonClick");
	}

	/// <summary>
	/// The payload must be a boxed bool, true meaning sound on; anything else makes the cast throw.
	/// </summary>
	private void ToggleSound(object payload)
	{
	    soundMuted = !(bool) payload;

        Notifications.Instance.DispatchGameEvent(new ToggleSoundEvent()
        {
            isOn = (bool) payload
        });
	}

	/// <summary>
	/// Music stays paused while either this flag or the global mute is set.
	/// </summary>
	private void ToggleMusic(object payload)
	{   
    	musicMuted = !(bool) payload;

		if (musicMuted || allMuted)
		{
			PauseMusic();
		}
		else 
		{
			UnPauseMusic();
		}

        Notifications.Instance.DispatchGameEvent(new ToggleMusicEvent()
        {
            isOn = (bool) payload
        });
    }

    private void OpeningPopup(object payload)
    {
        PlaySound("PopupIn");
    }
	private void ClosingPopup(object payload)
	{
        PlaySound("PopupOut");
    }

    /// <summary>
    /// Stops both the event and the source that claim the group, then frees the group for later
    /// cutoff checks; a group with no claim is left alone.
    /// </summary>
    public static void StopAllInGroup(AudioMixerGroup group)
    {
        if (Instance.activeMixerGroups.ContainsKey(group))
        {
            Instance.activeMixerGroups[group].Stop();
            Instance.activeMixerGroups.Remove(group);
        }
    }

	/// <summary>
	/// Unmuting resumes music only if music isn't muted on its own; sound effects check allMuted
	/// only when they start, so ones already playing go on.
	/// </summary>
	public void SetMute(bool value)
	{
		allMuted = value;

		if (value)
		{
			PauseMusic();
		}
		else if (!musicMuted)
		{
			UnPauseMusic();
		}
	}

    public void PlaySound(string sound, float? pitch = null)
    {
        SoundData sd = GetSound(sound);

        if (sd == null)
		{
            Debug.LogError("Could not play sound " + sound + ", as the identifier couldn't be found in any sound data!");
			return;
        }

		if (!sd.audio)
		{
            Debug.LogWarning("There is no audio clip defined for the sound " + sound);
            return;
		}

        PlaySound(sd, sd.volume, pitch);
    }

    public void PlaySound (string sound, float volume, float? pitch = null)
    {
        var sd = GetSound(sound);
        if (sd == null)
        {
            Debug.LogError("Could not play sound " + sound + ", as the identifier couldn't be found in any sound data!");
            return;
        }
        PlaySound(sd, volume, pitch);
    }

    /// <summary>
    /// Volume defaults to the data's volume and pitch to a random value in 1 ± pitchRandomness,
    /// e.g. 0.1 gives 0.9 to 1.1. Returns null when sound is muted or an Ignore cutoff refuses the
    /// sound.
    /// </summary>
    public AudioSource PlaySound(SoundData data, float? volume = null, float? pitch = null, SoundEventPerformParameters? performData = null)
    {
        return Play(soundPool.GetAudioSource(), data, volume ?? data.volume, pitch ?? Random.Range(1f - data.pitchRandomness, 1f + data.pitchRandomness), false, performData);
    }

    /// <summary>
    /// An empty array throws, since Random.Range(0, 0) returns 0 and sounds[0] is out of range.
    /// </summary>
    public void PlayRandomSound(string[] sounds, float? volume = null, float? pitch = null)
    {
        var randomSound = sounds[Random.Range(0, sounds.Length)];
        if (volume.HasValue)
        {
            PlaySound(randomSound, volume.Value, pitch);
        }
        else
        {
            PlaySound(randomSound, pitch);
        }
    }

    public void PlayMusic (string music)
    {
        var md = GetMusic(music);
        if (md == null)
        {
            Debug.LogError("Could not play music " + music + ", as the identifier couldn't be found in any sound data!");
            return;
        }
        PlayMusic(md, md.volume, Random.Range(1f - md.pitchRandomness, 1f + md.pitchRandomness));
    }

    public void PlayMusicWithFadeIn(string music, float fadeTime, bool stopExisting = false)
    {
		var md = GetMusic(music);
		if (md == null)
		{
			Debug.LogError("Could not play music " + music + ", as the identifier couldn't be found in any sound data!");
			return;
		}

		// Other tracks fade to zero and stop. Enumerating playingMusic lazily here holds up
		// because a fade removes its entry only after its loop, not in the first step
		// StartCoroutine runs.
		if (stopExisting)
		{
			foreach (var key in playingMusic.Keys.Where(key => key != music))
            {
                FadeMusic(key, 0, fadeTime);
            }  
		}

        FadeMusic(music, md.volume, fadeTime);
    }

    public void PlayMusic(string music, float volume)
    {
        var md = GetMusic(music);
        if (md == null)
        {
            Debug.LogError("Could not play music " + music + ", as the identifier couldn't be found in any sound data!");
            return;
        }
        PlayMusic(md, volume, Random.Range(1f - md.pitchRandomness, 1f + md.pitchRandomness));
    }

    public void PlayMusic(string music, float volume, float pitch)
    {
        var md = GetMusic(music);
        if (md == null)
        {
            Debug.LogError("Could not play music " + music + ", as the identifier couldn't be found in any sound data!");
            return;
        }
        PlayMusic(md, volume, pitch);
    }

    /// <summary>
    /// An already playing name is only faded to the new volume over one second, ignoring pitch;
    /// otherwise the clip starts as looping music on a free source.
    /// </summary>
    public void PlayMusic(SoundData data, float volume, float pitch)
    {
        bool fade = false;
        if (playingMusic.ContainsKey(data.soundName))
        {
            fade = true;
            Debug.LogWarning("Music " + data.soundName + " is already playing!");
        }
        if (fade)
        {
            StartCoroutine(Fade(playingMusic[data.soundName], data.soundName, volume, 1f));
        }
        else
        {
            Play(soundPool.GetAudioSource(), data, volume, pitch, true);
        }
    }

    /// <summary>
    /// Does nothing while music is muted. A track not yet playing starts at volume 0 and fades up,
    /// while asking to fade a silent track to 0 only logs a warning.
    /// </summary>
    public void FadeMusic(string music, float fadeTo, float fadeDuration)
	{
	    if (musicMuted || allMuted) return;

        fadeTo = Mathf.Clamp01(fadeTo);

        if (!playingMusic.ContainsKey(music))
		{
            if (fadeTo != 0)
            {
                PlayMusic(music, 0);
                StartCoroutine(Fade(playingMusic[music], music, fadeTo, fadeDuration));
            }
            else Debug.LogWarning("Couldn't fade music " + music + " to zero, as it currently isn't playing!");
        }
        else
        {
            StartCoroutine(Fade(playingMusic[music], music, fadeTo, fadeDuration));
        }
    }

	/// <summary>
	/// Hands each music source to the pool's paused list, so the pool doesn't lend it out while
	/// paused.
	/// </summary>
	public void PauseMusic()
	{
		foreach (KeyValuePair<string, AudioSource> kvp in playingMusic)
		{
			soundPool.PauseAudio(kvp.Value);
		}
	}

	public void UnPauseMusic()
	{
		foreach (var kvp in playingMusic)
		{
			soundPool.UnPauseAudio(kvp.Value);
		}
	}

    public void StopMusic (float fadeDuration = 0f)
    {
        List<string> keys = new List<string>();
        foreach (string key in playingMusic.Keys)
        {
            keys.Add(key);
        }
        if (fadeDuration == 0f)
        {
            foreach (var key in keys)
            {
                playingMusic[key].Stop();
                playingMusic.Remove(key);
            }
        }
        else
        {
            foreach (string key in keys)
            {
                StartCoroutine(Fade(playingMusic[key],key, 0f, fadeDuration));
            }
        }
    }

    public void StopMusic (string music, float fadeDuration = 0f)
    {
        if (playingMusic.ContainsKey(music))
        {
            if (fadeDuration == 0f)
            {
                playingMusic[music].Stop();
                playingMusic.Remove(music);
            }
            else
            {
                StartCoroutine(Fade(playingMusic[music], music, 0f, fadeDuration));
            }
        }
    }

    SoundData GetSound (string name)
    {     
		for (var i = 0; i < soundEffectList.Count; i++)
        {
            if (soundEffectList[i].soundName == name) return soundEffectList[i];
        }          
        return null;
    }

    SoundData GetMusic (string name)
    {
		for (int i = 0; i < musicList.Count; i++)
		{
			if (musicList[i].soundName == name) return musicList[i];
		}
        return null;
    }

    void Play (AudioSource source, SoundData data, bool isMusic)
    {
        Play(source, data, data.volume, Random.Range(1f - data.pitchRandomness, 1f + data.pitchRandomness), isMusic);
    }

    void Play (AudioSource source, SoundData data, float pitch)
    {
        Play(source, data, data.volume, pitch);
    }

    void Play (AudioSource source, SoundData data, float volume, float pitch)
    {
        Play(source, data, volume, pitch, false);
    }

    /// <summary>
    /// Shared end point of every sound and music start. The source is freed from any old group
    /// claim, then routed and claimed under the cutoff rule, and only then checked against mute.
    /// </summary>
    AudioSource Play (AudioSource source, SoundData data, float volume, float pitch, bool isMusic, SoundEventPerformParameters? performData = null)
    {
        // The pool only hands out idle sources, so a group entry still pointing at this one is
        // stale.
        if (activeMixerGroups.Any(d => d.Value.Source == source))
        {
            var group = activeMixerGroups.First(d => d.Value.Source == source);
            activeMixerGroups.Remove(group.Key);
        }
        source.outputAudioMixerGroup = isMusic ? MusicBus : SFXBus;
        if (performData.HasValue)
        {
            var param = performData.Value;
            var mixerGroup = param.AudioMixerGroup;
            // None leaves the group untracked; CancelCurrent stops the group's current sound if it
            // is still playing and takes over; Ignore refuses to play while the group is claimed.
            switch (param.Cutoff)
            {
                case SoundEventPerformParameters.CutoffType.None:
                    //no nothing
                    break;
                    case SoundEventPerformParameters.CutoffType.CancelCurrent:
                        if (activeMixerGroups.ContainsKey(mixerGroup))
                        {
                            var k = activeMixerGroups[mixerGroup];
                            if (k.Source.isPlaying) k.Stop();
                            activeMixerGroups[mixerGroup] = new SoundEventData()
                            {
                                Event = param.Event,
                                Source = source
                            };
                        }
                        else
                        {
                            activeMixerGroups.Add(mixerGroup, new SoundEventData
                            {
                                Event = param.Event,
                                Source = source
                            });
                        }
                        break;

                    // The new sound is dropped, and the existing claim stays until its source is
                    // reused or cleared.
                    case SoundEventPerformParameters.CutoffType.Ignore:
                        if (activeMixerGroups.ContainsKey(mixerGroup))
                        {
                            source.outputAudioMixerGroup = performData.Value.AudioMixerGroup;
                            return null;
                        }
                        else
                        {
                            activeMixerGroups.Add(mixerGroup, new SoundEventData
                            {
                                Event = param.Event,
                                Source = source
                            });
                        }
                        break;
            }

            source.outputAudioMixerGroup = performData.Value.AudioMixerGroup;
        }

        // Muted sound effects are skipped, but music always starts so it can be paused now and
        // resumed later.
        if ((!soundMuted && !allMuted) || isMusic)
        {
            if (isMusic) playingMusic.Add(data.soundName, source);
            // Looping keeps a music source reported as playing, so the pool won't lend it out
            // until it is stopped.
            source.loop = isMusic;
            source.volume = volume;
            source.pitch = pitch;
            source.clip = data.audio;
            source.Play();

            if (isMusic)
            {
                if (musicMuted || allMuted)
                {
                    PauseMusic();
                }
            }

            return source;
        }

        return null;
    }

	/// <summary>
	/// Moves the volume along DefaultFadeCurve from its current value to fadeTo over duration
	/// seconds; reaching 0 stops the source and drops the music entry.
	/// </summary>
	IEnumerator Fade (AudioSource source, string name, float fadeTo, float duration)
    {
        // Each fade takes the next version for its source, e.g. 2 after an earlier 1, so the older
        // fade quits after its next frame.
        int version;
        fadeVersions.TryGetValue(source, out version);
        version++;
        fadeVersions[source] = version;
	    var startVolume = source.volume;
        // t grows by each frame's share of duration: a 2 second fade at 60 frames per second adds
        // about 0.0083 a frame and ends after about 120 frames, while duration 0 ends after one
        // frame.
        for (float t = 0f; t < 1.0f; t += Time.deltaTime / duration)
        {
            var sizeLerp = DefaultFadeCurve.Evaluate(t);
            source.volume = Mathf.Lerp(startVolume, fadeTo, sizeLerp);
            yield return null;
            if (fadeVersions[source] != version) yield break;
        }

        source.volume = fadeTo;

        if (fadeTo == 0f)
        {
            source.Stop();
            playingMusic.Remove(name);
        }
    }
}
