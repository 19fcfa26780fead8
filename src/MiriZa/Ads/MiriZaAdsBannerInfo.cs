/*
 * Serializable record for one ad banner: id, title, web and per-platform links, an image reference
 * and the loaded texture.
 */
using System;
using UnityEngine;

namespace MiriZa.Ads
{
    [System.Serializable]
    public class MiriZaAdsBannerInfo
    {
        public int id;
        public string title;
        public string urlWeb;
        public string urlIos;
        public string urlAndroid;
        public string image;
        public Texture2D texture2d;
    }

}
