// Stand-in for the MiriZa ads SDK (an ad service, not rebuilt): Initialize makes ads ready, Show
// "plays" the ad and answers Finished through the options' ResultCallback, and there is no
// banner. Compiled into the game (src/Game.csproj) because its calls take the game's own
// option and result classes.
namespace MiriZa.Ads
{
    public enum MiriZaAdsType
    {
        Interstitial,
        Video
    }

    public enum MiriZaAdsShowOptionsType
    {
        Default
    }

    public enum MiriZaAdsShowResultType
    {
        Finished,
        Skipped,
        Failed
    }

    public static class MiriZaAds
    {
        private static string applicationID;

        public static void Initialize(string applicationID)
        {
            MiriZaAds.applicationID = applicationID;
        }

        public static bool IsReady(MiriZaAdsType adsType)
        {
            return applicationID != null;
        }

        public static void Show(MiriZaAdsType adsType, MiriZaAdsShowOptions options)
        {
            var result = new MiriZaAdsShowResult
            {
                AdsType = adsType,
                ShowOptionsType = options.ShowOptionsType,
                ResultType = IsReady(adsType) ? MiriZaAdsShowResultType.Finished : MiriZaAdsShowResultType.Failed
            };
            if (options.ResultCallback != null) options.ResultCallback(result);
        }

        public static MiriZaAdsBannerInfo GetBannerInfo()
        {
            return null;
        }
    }
}
