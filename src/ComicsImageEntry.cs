/*
 * Serializable settings for one comics image: a colour range, an offset and a scale flag.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ComicsImageEntry
{
    public Image image;
    public Color min;
    public Color max;
    public float offset;
    public bool needChangeScale;
}
