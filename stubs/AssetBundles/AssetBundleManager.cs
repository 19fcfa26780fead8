// Stand-in for Unity's AssetBundleManager sample (with the game's LoadAssetsAsync extension):
// bundles are the prefabs the host registers under a name with a download size; the first load
// of a bundle "downloads" it over a few frames and reports the progress.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AssetBundles
{
    public abstract class AssetBundleLoadAssetsOperation
    {
        public abstract bool IsDone();

        public abstract List<T> GetList<T>() where T : Object;
    }

    public class AssetBundleLoadAssetsOperationFull : AssetBundleLoadAssetsOperation
    {
        private const int DOWNLOAD_FRAMES = 10;
        private readonly AssetBundleManager.Bundle bundle;
        private readonly int startFrame;
        private List<Object> loaded = new List<Object>();

        internal AssetBundleLoadAssetsOperationFull(AssetBundleManager.Bundle bundle)
        {
            this.bundle = bundle;
            startFrame = Time.frameCount;
        }

        public override bool IsDone()
        {
            if (bundle.downloaded) return true;
            int frames = Time.frameCount - startFrame;
            double progress = Math.Min(bundle.size, bundle.size * frames / DOWNLOAD_FRAMES);
            bundle.downloaded = progress >= bundle.size;
            AssetBundleManager.ReportProgress(progress, bundle.size, bundle.downloaded);
            return bundle.downloaded;
        }

        public IEnumerator PrepareList<T>() where T : Object
        {
            loaded = bundle.assets.Where(a => a is T).ToList();
            yield break;
        }

        public override List<T> GetList<T>()
        {
            return loaded.OfType<T>().ToList();
        }
    }

    public class AssetBundleManager
    {
        internal class Bundle
        {
            public List<Object> assets;
            public double size;
            public bool downloaded;
        }

        private static readonly Dictionary<string, Bundle> bundles = new Dictionary<string, Bundle>();

        /// <summary>Download progress of a bundle: bytes so far, bytes in all, finished.</summary>
        public static event Action<double, double, bool> DownloadProgress;

        /// <summary>Host-facing: the assets a bundle holds and its download size in bytes.</summary>
        public static void RegisterBundle(string assetBundleName, double sizeBytes, IEnumerable<Object> assets)
        {
            bundles[assetBundleName] = new Bundle { assets = assets.ToList(), size = sizeBytes };
        }

        internal static void ReportProgress(double progress, double max, bool finish)
        {
            DownloadProgress?.Invoke(progress, max, finish);
        }

        public static AssetBundleLoadAssetsOperation LoadAssetsAsync<T>(string assetBundleName) where T : Object
        {
            return new AssetBundleLoadAssetsOperationFull(bundles[assetBundleName]);
        }
    }
}
