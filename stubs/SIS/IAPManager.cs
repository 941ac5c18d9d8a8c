// Stand-in for Simple IAP System's IAPManager and catalogue types: the catalogue is read from the Resources text asset "iap_catalogue" (JSON); real-money purchases go to the Billing stand-in, whose answer raises the purchase events.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace SIS
{
    public class IAPManager
    {
        const string CatalogueResource = "iap_catalogue";
        static IAPManager instance;
        public List<IAPGroup> IAPs = new List<IAPGroup>();
        public static event Action<string> purchaseSucceededEvent;
        public static event Action<string> purchaseFailedEvent;

        // A host reset is a new app start: the catalogue is read again and listeners are dropped.
        static IAPManager()
        {
            Host.OnReset += () => { instance = null; purchaseSucceededEvent = purchaseFailedEvent = null; };
        }

        public static IAPManager GetInstance()
        {
            if (instance == null)
            {
                instance = new IAPManager();
                TextAsset data = Resources.Load<TextAsset>(CatalogueResource);
                if (data != null) instance.IAPs = JsonConvert.DeserializeObject<List<IAPGroup>>(data.text);
            }
            return instance;
        }

        public static IAPObject GetIAPObject(string id)
        {
            foreach (IAPGroup group in GetInstance().IAPs)
                foreach (IAPObject obj in group.items)
                    if (obj.id == id) return obj;
            return null;
        }

        public static void PurchaseProduct(string id)
        {
            IAPObject obj = GetIAPObject(id);
            bool paid = obj != null && !obj.IsVirtual() && Billing.Pay(id);
            Debug.Log("IAPManager.PurchaseProduct " + id + (paid ? ": paid" : ": failed"));
            if (paid) purchaseSucceededEvent?.Invoke(id);
            else purchaseFailedEvent?.Invoke(id);
        }
    }

    public enum IAPType { consumable, nonConsumable, subscription, consumableVirtual, nonConsumableVirtual }

    public class IAPGroup
    {
        public string name;
        public List<IAPObject> items = new List<IAPObject>();
    }

    public class IAPObject
    {
        public string id;
        public IAPType type;
        public string title, description, realPrice;
        public List<IAPCurrency> virtualPrice = new List<IAPCurrency>();
        [JsonIgnore] public Sprite icon;
        public bool IsVirtual() { return type == IAPType.consumableVirtual || type == IAPType.nonConsumableVirtual; }
    }

    public class IAPCurrency
    {
        public string name;
        public int amount;
    }

    // Player data indexes of SIS as the game's copy of it extends them (virtual price slots).
    public class AbstractPlayerGameData
    {
        public enum IAP_TYPE { COINS, TOKEN, ADS, MISSION }
    }
}
