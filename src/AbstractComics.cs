/*
 * Base for comic scenes that freeze game time while enabled, report each showing as a "COMICS"
 * analytics event with its number, and animate with unscaled time so everything still moves at
 * timeScale 0. Subclasses run the sequence through StartComics and FinishComics. They voice frames
 * with PlaySound on the shared comics audio source, and fade image groups with FadeEnumerator.
 * tapped becomes true once that source stops playing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class AbstractComics : MonoBehaviour , IPointerClickHandler {

    public float fadeSpeed;

    public Image[] images;
    public Text subText;
    public SmartLocalization.Editor.LocalizedText subText_loc;
    public Animation skipButton;

	protected Color transparent = new Color(1,1,1,0f);
	protected Color notTransparent = new Color(1, 1, 1, 1f);

    public int indexInMetrica;
    public int indexInResourcesFolder;

    public ComicsEntry[] entries;

    protected bool tapped
    {
        get
        {
            return !ComicsController.instance.comicsSource.isPlaying;
        }
    }

    /// <summary>
    /// Game time stays paused for as long as this object is enabled. OnDisable sets timeScale back
    /// to 1 rather than to any earlier value.
    /// </summary>
    void OnEnable() {
        Time.timeScale = 0;
        var table = new System.Collections.Hashtable();
        table.Add("Number", indexInMetrica);
        GameCenterController.ReportEvent("COMICS", table);
        InterfaceController.instance.OnChangeWindows();
    }

    void OnDisable()
    {
        Time.timeScale = 1;
    }

    public abstract void StartComics();

    protected void SetSubs(string code)
    {
        subText_loc.SetKey(code, false);
    }

    void Update()
    {
        // The skip button's Animation is advanced by hand with unscaled time, because the paused
        // timeScale would otherwise hold it still.
        if (skipButton.isPlaying)
        {
            skipButton[skipButton.clip.name].time += Time.unscaledDeltaTime;
        }
    }

    /// <summary>
    /// Replaces whatever the shared source was playing and returns the clip length in seconds, so a
    /// caller can wait that long.
    /// </summary>
    protected float PlaySound(AudioClip clip)
    {
        ComicsController.instance.comicsSource.clip = clip;
        ComicsController.instance.comicsSource.Play();
        return clip.length;
    }

    private bool waitingSound;

    /// <summary>
    /// Each entry's lerp factor is t minus offset*fadeSpeed, which makes larger offsets start
    /// later. With fadeSpeed 2 and offset 0.25 the lag is 0.5 in t, or 0.25 s. Lerp clamps, so a
    /// negative factor holds the start value. The loop ends only when the smallest factor exceeds
    /// 1.
    /// </summary>
    public System.Collections.IEnumerator FadeEnumerator(ComicsImageEntry[] images, bool positiveDirection)
    {
		Vector3 minScale = Vector3.one * 0.9f;
		Vector3 maxScale = Vector3.one;
        float minT = 0;
        float t = 0f;
        while (minT <= 1f)
        {
            minT = t;
            for(int i = 0; i < images.Length; i++)
            {
                images[i].image.color = Color.Lerp(positiveDirection ? images[i].min : images[i].max, positiveDirection ? images[i].max : images[i].min, t - (images[i].offset * fadeSpeed));

				if (images[i].needChangeScale) {
					images[i].image.transform.localScale = Vector3.Lerp (positiveDirection ? minScale : maxScale, positiveDirection ? maxScale : minScale, t - (images[i].offset * fadeSpeed));
				}

                minT = Mathf.Min(t - (images[i].offset * fadeSpeed), minT);
            }
            t += Time.unscaledDeltaTime * fadeSpeed;
            yield return null;
        }
    }

    public abstract bool IsEnable();

    public abstract void FinishComics();


    public void OnPointerClick(PointerEventData eventData)
    {
    }
}
