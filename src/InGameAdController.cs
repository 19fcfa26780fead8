/*
 * Shows a rewarded video through the ads SDK; if the source is cooling down or no video is ready,
 * the callback gets false at once. A shared flag marks an ad in progress until the SDK's result
 * arrives, and only a finished view starts that source's cooldown.
 */
using System;
using System.Collections.Generic;
using MiriZa.Ads;
using UnityEngine;

/// <summary>
/// Shows rewarded ads through the ads SDK; after a finished ad its source cools down.
/// </summary>
public class InGameAdController
{
    public enum AD_SOURCES
    {
        GAMEBY_AD,
    }

    public const float COOLDOWN_SECONDS = 300;

    private static bool showing;
    private static readonly Dictionary<AD_SOURCES, float> cooldownEnd = new Dictionary<AD_SOURCES, float>();

    public static bool IsADShowing()
    {
        return showing;
    }

    public static void ShowAd(Action<bool> callback, AD_SOURCES source)
    {
        if (IsColdownActive(source) || !MiriZaAds.IsReady(MiriZaAdsType.Video))
        {
            callback(false);
            return;
        }
        showing = true;
        MiriZaAds.Show(MiriZaAdsType.Video, new MiriZaAdsShowOptions
        {
            ShowOptionsType = MiriZaAdsShowOptionsType.Default,
            ResultCallback = result =>
            {
                showing = false;
                bool finished = result.ResultType == MiriZaAdsShowResultType.Finished;
                if (finished)
                {
                    // Unscaled time keeps the cooldown running under any time scale; an ad
                    // finished at 20 s blocks that source until 320 s.
                    cooldownEnd[source] = Time.unscaledTime + COOLDOWN_SECONDS;
                }
                callback(finished);
            }
        });
    }

    public static bool IsColdownActive(AD_SOURCES source)
    {
        float end;
        return cooldownEnd.TryGetValue(source, out end) && Time.unscaledTime < end;
    }
}
