// Stand-in for SIS's IAPItem (a shop entry's views) and ShopManager.GetIAPItem: an item shows its catalogue product's title and price; ShopManager finds the scene's item by product id.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SIS
{
    public class IAPItem : MonoBehaviour
    {
        public string productId;
        public GameObject buyButton;
        public Text title;
        public Text[] price;
        internal static readonly List<IAPItem> all = new List<IAPItem>();

        static IAPItem() { Host.OnReset += all.Clear; }

        void Awake() { all.Add(this); }
        void OnDestroy() { all.Remove(this); }
        void Start() { Init(IAPManager.GetIAPObject(productId)); }

        public void Init(IAPObject obj)
        {
            if (obj == null) return;
            if (title != null) title.text = obj.title;
            if (price == null) return;
            for (int i = 0; i < price.Length; i++)
                if (price[i] != null) price[i].text = obj.IsVirtual() ? (i < obj.virtualPrice.Count ? obj.virtualPrice[i].amount.ToString() : "") : obj.realPrice;
        }
    }

    public static class ShopManager
    {
        public static IAPItem GetIAPItem(string id)
        {
            IAPItem.all.RemoveAll(i => i == null);
            IAPItem item = IAPItem.all.Find(i => i.productId == id);
            if (item == null) item = System.Array.Find(Object.FindObjectsOfType<IAPItem>(), i => i.productId == id);
            if (item != null) item.Init(IAPManager.GetIAPObject(id));
            return item;
        }
    }
}
