/*
 * Connects the game's product list to StoreService and turns purchase results into rewards. Awake
 * registers this instance and gives the store a storeID-to-price map. BuyItem raises PurchaseNow
 * and starts the purchase. The result callback registers a paid item with DogsController and turns
 * on unlimited energy when the id matches the energy item, then lowers PurchaseNow again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Store;
using UnityEngine;

/// <summary>
/// In-app purchases: hands the game's product list to the store, gives prices, and buys items.
/// A paid purchase unlocks a dog or unlimited energy.
/// </summary>
public class BillingController : MonoBehaviour
{
    [Serializable]
    public class Product
    {
        public string storeID;
        public string price;
    }

    public static BillingController instance;

    public static event Action<bool> OnChangePurchaisenowProperty;

    private static bool purchaseNow;

    public List<Product> products = new List<Product>();

    public static bool PurchaseNow
    {
        get { return purchaseNow; }
        private set
        {
            purchaseNow = value;
            if (OnChangePurchaisenowProperty != null)
            {
                OnChangePurchaisenowProperty(value);
            }
        }
    }

    void Awake()
    {
        instance = this;
        // ToDictionary throws on duplicate storeIDs, so each product in the list needs a unique
        // id.
        StoreService.Initialize(products.ToDictionary(p => p.storeID, p => p.price));
    }

    public static bool CanGetPrice()
    {
        return StoreService.HasPrices;
    }

    public static string GetPrice(string id)
    {
        return StoreService.GetPrice(id);
    }

    public void BuyItem(string id)
    {
        PurchaseNow = true;
        StoreService.Purchase(id, OnPurchaseResult);
    }

    private void OnPurchaseResult(string id, bool paid)
    {
        Debug.Log("Purchase " + id + (paid ? " paid" : " not paid"));
        if (paid)
        {
            DogsController.RegisterItemBuy(id);
            if (EnergyController.Instance != null && EnergyController.Instance.iapObject.storeID == id)
            {
                EnergyController.Instance.SetUnlimEnergy(true);
            }
        }
        // Cleared whether or not the purchase was paid, so listeners to the flag see the purchase
        // end either way.
        PurchaseNow = false;
    }
}
