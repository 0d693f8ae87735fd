/*
 * Drives one store entry. On enable it fills the price and title text from the IAP manager;
 * Initialize can also set it up from code; BuyMarketItem starts a purchase by product id.
 * Initialize raises the static sbhInit event with its own GameObject, which StoreVirtualGood uses
 * to refresh the matching balance. Non-consumables are bought only while their stored balance is
 * zero; every other IAP type is sent to the store each time.
 */
using UnityEngine;
using UnityEngine.UI;
using RalraTo;
using UnityEngine.Purchasing;

namespace VELTEREL.Store
{
    public class StoreBuyHelper : MonoBehaviour,IResetToDefaults
    {
        public string prod_id;

        public Text priceField;

        public Text descriptionField;

        public Image icon;

        public delegate void SBHInit(GameObject obj);
        public static event SBHInit sbhInit;


        void OnEnable()
        {
            UpdatePriceDetails();
            UpdateDetails();

        }

        void UpdateDetails()
        {
            var data = VELTEREL_DR_Singleton<UnityIAPManager>.Instance.GetIAPDataFor(prod_id);
            if (data != null && descriptionField != null)
            {
                descriptionField.text = data.title;
            }
        }

        void UpdatePriceDetails()
        {
            if (VELTEREL_DR_Singleton<Store>.Instance.storeInitialized && priceField != null)
            {
                // The price is written only once the store is initialized; before that the field
                // keeps its existing text.
                priceField.text = GetPrice(prod_id);
            }
        }

        public void Initialize(string id, string priceText, string description)
        {
            // Later purchases and StoreVirtualGood's balance lookup both use the id set here.
            this.prod_id = id;
            if (icon != null)
            icon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor(id);
            priceField.text = priceText;
            if (descriptionField != null)
            {
                descriptionField.text = description;
            }
            // Raised after the fields are set, so listeners read the new prod_id.
            if (sbhInit != null)
            {
                sbhInit(gameObject);
            }

        }

        // This method inits the buy process. 
        // The key to buying is its ID.
        public void BuyMarketItem()
        {
            var data = VELTEREL_DR_Singleton<UnityIAPManager>.Instance.GetIAPDataFor(prod_id);
            // For non-consumables the stored balance stands for ownership: a balance of 0 means
            // not yet bought.
            if (data.iapType == VELTEREL_IAPData.IAPType.NonConsumable)
            {
                if (VirtualStorage.GetItemBalance(prod_id) == 0)
                {
                    Debug.Log("Buying Market Item: " + prod_id);
                    VELTEREL_DR_Singleton<Store>.Instance.BuyMarketItemWithID(prod_id);
                }
                else
                {
                    Debug.Log("Market Item already purchased: " + prod_id);
                }
            }
            else
            {
                VELTEREL_DR_Singleton<Store>.Instance.BuyMarketItemWithID(prod_id);
            }
        }

        public void BuyVirtualItem()
        {
        }

        public string GetPrice(string productId)
        {
            ProductMetadata metadata = VELTEREL_DR_Singleton<UnityIAPManager>.Instance.GetProductMetadata(productId);
            if (metadata != null)
            {
                // A localized price of exactly 0.00 or 0.01 shows the BUY label instead of a price
                // string, as does missing metadata.
                if (metadata.localizedPrice == 0.01M || metadata.localizedPrice == 0.0M)
                {
                    return VELTEREL_DR_Strings.BUY;
                }
                else
                {
                    return metadata.localizedPriceString;
                }
            }
            return VELTEREL_DR_Strings.BUY;
        }

        public void ResetToDefaults()
        {
            // Putting back the empty sprite keeps a reused entry from showing a stale icon.
            if (icon != null)
            {
                icon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetEmptySprite();
            }
         }
    }
}
