/*
 * Exposes the last-woken instance and its comics AudioSource through a static field.
 */
using UnityEngine;

public class ComicsController : MonoBehaviour
{
    public static ComicsController instance;

    public AudioSource comicsSource;

    void Awake()
    {
        instance = this;
    }
}
