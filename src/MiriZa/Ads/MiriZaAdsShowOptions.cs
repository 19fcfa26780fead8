/*
 * Plain carriers for a show request and its outcome. The request holds the callback and option
 * type; the result reports the outcome, ad type and option type.
 */
using System;
using UnityEngine;

namespace MiriZa.Ads
{
    public class MiriZaAdsShowOptions
    {
        public Action<MiriZaAdsShowResult> ResultCallback;
        public MiriZaAdsShowOptionsType ShowOptionsType;
    }
    public class MiriZaAdsShowResult
    {
        public MiriZaAdsShowResultType ResultType;
        public MiriZaAdsType AdsType;
        public MiriZaAdsShowOptionsType ShowOptionsType;
    }
}
