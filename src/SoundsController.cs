using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the game's sounds: clips by sound type on the main, secondary and UI sources, and the
/// dog's run sound.
/// </summary>
public class SoundsController : MonoBehaviour
{
    [Serializable]
    public class SoundEntry
    {
        public AudioTypes type;
        public AudioClip[] clips;
    }

    public static SoundsController instance;

    public List<SoundEntry> sounds = new List<SoundEntry>();
    public AudioSource mainSource;
    public AudioSource secondarySource;
    public AudioSource uiSource;
    public AudioSource runSource;
    public AudioSource musicSource;

    void Awake()
    {
        instance = this;
    }

    public void PlaySound(AudioClip clip, bool loop = false)
    {
        Play(mainSource, clip, loop);
    }

    public void PlaySound(AudioTypes type)
    {
        Play(mainSource, GetSoundClip(type), false);
    }

    public void PlaySoundSecondary(AudioTypes type)
    {
        Play(secondarySource, GetSoundClip(type), false);
    }

    public void PlaySoundUI(AudioTypes type, float delay = 0)
    {
        if (delay > 0)
        {
            StartCoroutine(PlayLater(type, delay));
            return;
        }
        Play(uiSource, GetSoundClip(type), false);
    }

    private IEnumerator PlayLater(AudioTypes type, float delay)
    {
        yield return new WaitForSeconds(delay);
        Play(uiSource, GetSoundClip(type), false);
    }

    private void Play(AudioSource source, AudioClip clip, bool loop)
    {
        if (clip == null)
        {
            return;
        }
        Debug.Log("Sound: " + clip.name);
        source.clip = clip;
        source.loop = loop;
        source.Play();
    }

    /// <summary>
    /// Stops whichever source is playing a clip of that type.
    /// </summary>
    public void StopSound(AudioTypes type)
    {
        var entry = sounds.FirstOrDefault(s => s.type == type);
        foreach (var source in new[] { mainSource, secondarySource, uiSource })
        {
            if (entry != null && entry.clips.Contains(source.clip))
            {
                source.Stop();
            }
        }
    }

    public void StopRunSound()
    {
        runSource.Stop();
    }

    /// <summary>
    /// Music is turned down while a window or the pause is open.
    /// </summary>
    public void OnWindowOrPauseOpen(bool b)
    {
        musicSource.volume = 0.5f;
    }

    public void OnWindoworPauseClose(bool b)
    {
        musicSource.volume = 1f;
    }

    public AudioClip GetSoundClip(AudioTypes type)
    {
        var entry = sounds.FirstOrDefault(s => s.type == type);
        return entry == null || entry.clips.Length == 0 ? null : entry.clips[0];
    }

    /// <summary>
    /// A random clip among all clips of the given types, or null when there is none.
    /// </summary>
    public AudioClip GetRandomSoundClip(AudioTypes[] types)
    {
        var clips = sounds.Where(s => types.Contains(s.type)).SelectMany(s => s.clips).ToList();
        return clips.Count == 0 ? null : clips[UnityEngine.Random.Range(0, clips.Count)];
    }
}
