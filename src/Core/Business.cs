/*
 * Runs in-app purchasing for one consumable support product and sends custom analytics events.
 * Start registers the product and starts purchasing initialization with this object as listener;
 * the store answers through OnInitialized or OnInitializeFailed, which set the flag BuySupportUs
 * checks. Purchase outcomes arrive through ProcessPurchase or OnPurchaseFailed, which call the
 * actions saved by the latest BuySupportUs. Every event carries the device identifier and the
 * current UTC time, and level events add the level name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;
using Obdevia.Games.My90s.Game;

namespace Obdevia.Games.My90s.Core
{
    public class Business : ISingleton<Business>, IStoreListener
    {
        private const string PRODUCT_SUPPORT_US = "my90s.iap.supportus";

        private IStoreController _storeController;
        private IExtensionProvider _storeExtensionProvider;
        private bool _initialied = false;

        private Action _onPurchaseSuccess = null;
        private Action _onPurchaseFailed = null;

        public enum BIEvent
        {
            OnStartGame,
            OnContinueGame,
            OnOpenSettingsMenu,
            OnOpenShop,
            OnPurchaseEraser,
            OnPurchaseMemoryBread,
            OnStartLevel,
            OnFailLevel,
            OnCompleteLevel,
            OnUseEraser,
            OnUseMemoryBread,
            OnWatchAd,
            OnPurchaseSupport,
            OnRunOutOfMoney,
        }

        public bool IAPInitialised { get { return _initialied; } }

        private string UniqueUserId
        {
            get
            {
                return SystemInfo.deviceUniqueIdentifier;
            }
        }

        private string CurrentTimeString
        {
            get
            {
                // ToLongTimeString gives only the time of day in the current culture's format,
                // with no date.
                return DateTime.UtcNow.ToLongTimeString();
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            _initialied = false;
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            // Each pair maps the product to its ID on one store; the same ID string is used for
            // Google Play and the Mac App Store.
            builder.AddProduct(PRODUCT_SUPPORT_US, UnityEngine.Purchasing.ProductType.Consumable, new IDs()
            {
                {PRODUCT_SUPPORT_US, GooglePlay.Name},
                {PRODUCT_SUPPORT_US, MacAppStore.Name}
            });

            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _initialied = true;
            _storeController = controller;
            _storeExtensionProvider = extensions;

            foreach (Product item in _storeController.products.all)
            {
                Debug.Log("price: " + item.metadata.localizedPriceString + ", " + item.metadata.localizedTitle + ", " + item.metadata.localizedDescription);
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            _initialied = false;
            Debug.LogError("IAP Initialisation Failed: " + error);
        }

        /// <summary>
        /// Any purchase reaching here runs the success action; returning Complete tells the store
        /// the purchase has been handled so it is not delivered again.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Debug.Log("Purchase completed.");
            Business.Instance.SendGenericEvent(BIEvent.OnPurchaseSupport);
            if (_onPurchaseSuccess != null)
            {
                _onPurchaseSuccess();
            }
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            if (_onPurchaseFailed != null)
            {
                _onPurchaseFailed();
            }
            Debug.LogError(string.Format("Product [{0}], Purchase failed: {1}", i.definition.id, p));
        }

        /// <summary>
        /// The actions are stored before the initialization check, so when purchasing is not ready
        /// the fail action runs at once and nothing reaches the store.
        /// </summary>
        public void BuySupportUs(Action onSuccess = null, Action onFail = null)
        {
            _onPurchaseSuccess = onSuccess;
            _onPurchaseFailed = onFail;
            if (!IAPInitialised)
            {
                if (_onPurchaseFailed != null)
                {
                    _onPurchaseFailed();
                }
                return;
            }
            Business.Instance.SendGenericEvent(BIEvent.OnPurchaseSupport);
            _storeController.InitiatePurchase(PRODUCT_SUPPORT_US);
        }

        public void SendGenericEvent(BIEvent eventName)
        {
            // The enum member name becomes the event name, e.g. BIEvent.OnWatchAd is sent as
            // "OnWatchAd".
            string name = eventName.ToString();
            Dictionary<string, object> paramters = new Dictionary<string, object>()
            {
                { "UserId", UniqueUserId },
                { "Time", CurrentTimeString },
            };

            AnalyticsEvent.Custom(name, paramters);
        }

        public void SendLevelDependentEvent(BIEvent eventName, int level)
        {
            // Fetches the level's settings only to attach its name; the index is passed on to
            // GamePlayController as given.
            Data.GameLevelObjectItem currentLevelData = GamePlayController.Instance.GetLevelSettingsFromLevelIndex(level);

            string name = eventName.ToString();
            Dictionary<string, object> paramters = new Dictionary<string, object>()
            {
                { "UserId", UniqueUserId },
                { "Time", CurrentTimeString },
                { "LevelName", currentLevelData.LevelName },
            };

            AnalyticsEvent.Custom(name, paramters);
        }
    }
}
