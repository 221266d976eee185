/*
 * Builds a store link from an app id and the chosen store, then asks Unity to open it.
 */
using System;
using UnityEngine;

namespace Assets.CommonB
{
    /// <summary>
    /// Opens an app's page in a store.
    /// </summary>
    public static class AppMarket
    {
        public enum MarketType
        {
            GooglePlay,
            AppStore,
            Samsung
        }

        public static void Open(string appId, MarketType type)
        {
            string urlFormat;
            switch (type)
            {
                case MarketType.AppStore:
                    urlFormat = "http://itunes.apple.com/app/{0}";
                    break;
                case MarketType.Samsung:
                    urlFormat = "samsungapps://ProductDetail/{0}";
                    break;
                // GooglePlay, and any value outside the enum, falls through to the market scheme.
                default:
                    urlFormat = "market://details?id={0}";
                    break;
            }
            // The id is inserted as given, without escaping; for example, appId "x" with AppStore
            // gives a URL ending in /app/x.
            Application.OpenURL(string.Format(urlFormat, appId));
        }
    }
}
