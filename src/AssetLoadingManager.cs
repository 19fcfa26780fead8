using System;
using AssetBundles;

/// <summary>
/// Names the asset groups the game loads and hands the bundles' download progress on to its
/// listener.
/// </summary>
public class AssetLoadingManager
{
    public enum Assets
    {
        DOGS,
    }

    public static Action<double, double, bool> OnDownloadProgressChange;

    static AssetLoadingManager()
    {
        AssetBundleManager.DownloadProgress += (progress, max, finish) =>
        {
            if (OnDownloadProgressChange != null)
            {
                OnDownloadProgressChange(progress, max, finish);
            }
        };
    }
}
