/*
 * Plays a random talk sound for an NPC, falling back to a random local clip when the sound
 * controller returns none.
 */
using UnityEngine;

public class NPCSounder : MonoBehaviour {

    public AudioSource audio;
    public AudioTypes[] talkIdleSounds;
    public AudioClip[] clips;
    public void StartTalk()
    {
        audio.clip = SoundsController.instance.GetRandomSoundClip(talkIdleSounds);
        if(audio.clip == null)
        {
            // Integer Random.Range excludes the upper bound, so the index stays inside clips; an
            // empty array makes this throw.
            audio.clip = clips[Random.Range(0, clips.Length)];
        }
        audio.volume = 1;
        audio.enabled = true;
        audio.Play();
    }

    public void StopTalk()
    {
        // Only clears looping, so the current clip still plays to its end.
        audio.loop = false;
    }
}
