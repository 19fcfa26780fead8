using UnityEngine;

/// <summary>
/// A looping sound that gets quieter the farther the dog is.
/// </summary>
public class AudioDistanceSource : MonoBehaviour
{
    public AudioSource source;
    public float maxDistance = 6;

    public void StartPlay()
    {
        source.loop = true;
        source.Play();
    }

    public void Stop()
    {
        source.Stop();
    }

    void Update()
    {
        var distance = Vector3.Distance(transform.position, DogBehaviour.instance.transform.position);
        source.volume = Mathf.Clamp01(1 - distance / maxDistance);
    }
}
