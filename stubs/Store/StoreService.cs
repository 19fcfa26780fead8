// Stand-in for the app store's billing service (not rebuilt): it knows the products and prices
// the game hands it, the prices arrive a moment after start, and every purchase answers unpaid.
// Only a test's own call to AllowNextPurchase lets the next purchase succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Store
{
    public static class StoreService
    {
        private static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
        private static bool pricesArrived;
        private static bool allowNext;

        public static bool HasPrices
        {
            get { return pricesArrived; }
        }

        public static void Initialize(IDictionary<string, string> products)
        {
            pricesArrived = false;
            prices.Clear();
            foreach (var product in products) prices[product.Key] = product.Value;
            Host.Later(0.5f, () => pricesArrived = true);
        }

        public static string GetPrice(string productId)
        {
            return pricesArrived && prices.TryGetValue(productId, out var price) ? price : null;
        }

        /// <summary>Answers (productId, paid) a moment later; unpaid unless a test allowed it.</summary>
        public static void Purchase(string productId, Action<string, bool> onResult)
        {
            bool paid = allowNext && prices.ContainsKey(productId);
            allowNext = false;
            Host.Later(0.2f, () => onResult(productId, paid));
        }

        /// <summary>For tests only: the next purchase succeeds.</summary>
        public static void AllowNextPurchase()
        {
            allowNext = true;
        }
    }
}
