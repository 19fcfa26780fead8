/*
 * MonoBehaviour front end for the static MiriZaAds. Awake stores itself in the static Instance and
 * survives scene loads, and Start initializes MiriZaAds with the fixed application id. The public
 * methods forward readiness checks, banner lookups and show requests.
 */
using UnityEngine;

namespace MiriZa.Ads
{
    /// <summary>
    /// Scene-persistent entry point for the studio's own ads. Every call forwards to the static
    /// MiriZaAds.
    /// </summary>
    public class MiriZaAdsManager : MonoBehaviour
    {
        public static MiriZaAdsManager Instance;


        /// <summary>
        /// Passed to MiriZaAds.Initialize in Start, so it must be set before Start runs.
        /// </summary>
        string _applicationID = "4";
        
        // Use this for initialization
        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }


        void Start()
        {
            MiriZaAds.Initialize(_applicationID);
        }



        // Update is called once per frame
        void Update()
        {

        }



        /// <summary>
        /// Shows only when the ad type is ready. Otherwise the call does nothing and
        /// HandleShowResult is never called.
        /// </summary>
        public void Show(MiriZaAdsType adsType, MiriZaAdsShowOptionsType showOptionsType)
        {
            if (MiriZaAds.IsReady(adsType))
            {
                var options = new MiriZaAdsShowOptions()
                {
                    ResultCallback = HandleShowResult,
                    ShowOptionsType = showOptionsType

                };
                MiriZaAds.Show(adsType, options);
            }
        }

        /// <summary>
        /// Only logs the outcome and grants nothing. Result types other than these three produce
        /// only the first log line.
        /// </summary>
        void HandleShowResult(MiriZaAdsShowResult result)
        {
            Debug.Log("MiriZaAdsManager | HandleShowResult: " + "AdsType " + result.AdsType + ", ResultType " + result.ResultType + ", ShowOptionsType " + result.ShowOptionsType);

            switch (result.ResultType)
            {
                case MiriZaAdsShowResultType.Finished:
                    Debug.Log("The ad was successfully shown.");
                    break;
                case MiriZaAdsShowResultType.Skipped:
                    Debug.Log("The ad was skipped before reaching the end.");
                    break;
                case MiriZaAdsShowResultType.Failed:
                    Debug.LogError("The ad failed to be shown.");
                    break;
            }



        }


        public bool IsReady(MiriZaAdsType adsType)
        {
            return MiriZaAds.IsReady(adsType);
        }

        public MiriZaAdsBannerInfo GetAdsBannerInfo()
        {
            return MiriZaAds.GetBannerInfo();
        }
    }
}
