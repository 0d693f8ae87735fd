using UnityEngine;
using RalraTo;

namespace VELTEREL.Store
{
    /// <summary>
    /// Store front: fills VirtualStorage with the game's catalogue at boot and hands purchases to
    /// UnityIAPManager.
    /// </summary>
    public class Store : VELTEREL_DR_Singleton<Store>, IInitCallBack
    {
        public bool storeInitialized;

        /// <summary>
        /// ResourceManager and ProgressionManager unregister from the splash screen when the
        /// storage reports ready.
        /// </summary>
        public void Init(System.Action callBack)
        {
            VirtualStorage.Initialize(new VirtualAssets());
            VELTEREL_DR_Singleton<UnityIAPManager>.Instance.InitializePurchasing();
            storeInitialized = true;
            UISplashScreen.UnRegisterSingleton(gameObject);
            callBack();
        }

        public void BuyMarketItemWithID(string productId)
        {
            VELTEREL_DR_Singleton<UnityIAPManager>.Instance.BuyProductID(productId);
        }
    }
}
