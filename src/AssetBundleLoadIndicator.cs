/*
 * Shows asset download progress as "loaded/total" text, hiding itself once a download finishes.
 * Awake assigns the handler rather than adding it, so it is the only subscriber, and OnDestroy
 * clears it again.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class AssetBundleLoadIndicator : MonoBehaviour {
    Text text;
    // Use this for initialization
    void Awake()
    {
        text = GetComponent<Text>();
        AssetLoadingManager.OnDownloadProgressChange = OnDownloadProgressChange;
        // Starts hidden; OnDownloadProgressChange shows it while a download runs.
        gameObject.SetActive(false);
    }

    void OnDownloadProgressChange(double progress, double max, bool finish)
    {
        gameObject.SetActive(!finish);
        text.text = GetSize(progress, max);
    }

    /// <summary>
    /// Sizes are divided once by 1024 into KB, and again into MB when the total is over 500 KB. For
    /// example, 256000 of 1048576 bytes becomes 250/1024 KB, then 0.24/1.0 MB, and prints
    /// "0.24/1.0MB".
    /// </summary>
    private string GetSize(double progress, double max)
    {
        string end = "KB";

		progress /= 1024.0;
		max /= 1024.0;

        if (max > 500)
        {
			progress /= 1024.0;
			max /= 1024.0;
            end = "MB";
        }

        return string.Format("{0:F2}/{1:F1}{2}", progress, max, end);
    }

    void OnDestroy()
    {
        AssetLoadingManager.OnDownloadProgressChange = null;
    }
}
