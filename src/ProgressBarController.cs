using UnityEngine;

/// <summary>
/// A progress bar over the dog; the shown fill lags delayTimeSeconds behind the value.
/// </summary>
public class ProgressBarController : MonoBehaviour
{
    public GameObject bar;
    public float delayTimeSeconds = 0.2f;
    public float waitTime = 1f;
    public float value;

    public void SetProgressBarActive(bool active)
    {
        bar.SetActive(active);
    }

    /// <summary>
    /// A time of zero or less keeps the current wait time.
    /// </summary>
    public void SetProgressBarValue(float value, float time)
    {
        if (time > 0)
        {
            waitTime = time;
        }
        this.value = Mathf.Clamp01(value);
    }
}
