/*
 * Implements the Unity Purchasing store listener: it registers products by type, starts the store,
 * performs purchases and restores, and turns store callbacks into C# events for its owner. The
 * store controller and extension provider are static and set only in OnInitialized, so all
 * instances share one store, and IsInitialized gates buying and restoring on it. Purchases are
 * routed through m_product: BuyProductID records the requested ID, and ProcessPurchase raises a
 * typed event only when the delivered product's type matches and its ID equals that record, then
 * resets the record. Setup success or failure is reported through EventPurchaseInit.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;


namespace CyraTo.Billing
{
    public class YPurchaseListener : IStoreListener
    {
        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
        /// <summary>
        /// These store-specific IDs are attached to every subscription product in Init, so each one
        /// maps onto the same Apple App Store and Google Play IDs.
        /// </summary>
        private static string m_productNameAppleSubscription = "com.unity3d.subscription.new";
        private static string m_productNameGooglePlaySubscription = "com.unity3d.subscription.original";

        /// <summary>
        /// Holds the ID of the purchase currently expected. It is static, so it is shared by all
        /// instances, and it is emptied after a refused request.
        /// </summary>
        private static string m_product;

        private static Action<bool> bd;

        public event Action<PurchaseEventArgs> EventPurchaseConsumable;
        public event Action<PurchaseEventArgs> EventPurchaseNonConsumable;
        public event Action<PurchaseEventArgs> EventPurchaseSubscription;
        public event Action<Product, PurchaseFailureReason> EventPurchaseFailed;
        public event Action<bool> EventPurchaseInit;

        public void Init(string[] _productIDConsumable, string[] _productIDNonConsumable, string[] _productIDSubscription)
        {
            // Setup runs only while no controller has been stored, so a later call after success
            // does nothing, even from a new listener instance.
            if (m_StoreController == null)
            {
                if (IsInitialized())
                {
                    return;
                }

                // Each ID is added with the product type of the array it comes from, and
                // ProcessPurchase later compares that type to route the purchase to the matching
                // event.
                var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

                for (int i = 0; i < _productIDConsumable.Length; i++)
                {
                    builder.AddProduct(_productIDConsumable[i], ProductType.Consumable);
                }
                for (int i = 0; i < _productIDNonConsumable.Length; i++)
                {
                    builder.AddProduct(_productIDNonConsumable[i], ProductType.NonConsumable);
                }
                for (int i = 0; i < _productIDSubscription.Length; i++)
                {
                    builder.AddProduct(_productIDSubscription[i], ProductType.Subscription, new IDs
                    {
                        {m_productNameAppleSubscription, AppleAppStore.Name},
                        {m_productNameGooglePlaySubscription, GooglePlay.Name},
                    });
                }
                // This instance is passed as the listener, so store callbacks reach its methods
                // and raise its events, even though other instances share the static fields.
                UnityPurchasing.Initialize(this, builder);
            }
        }


        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            YPurchaseBridge.LogMessage("OnInitialized: PASS");
            // Storing both values here is what makes IsInitialized true and lets
            // CheckStatusPurchases and BuyProductID reach the product catalog.
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;

            // The null check skips raising the event when no handler is attached, for example
            // after the core has detached its handlers.
            if (EventPurchaseInit != null)
            {
                EventPurchaseInit(true);
            }
        }


        public void OnInitializeFailed(InitializationFailureReason error)
        {
            YPurchaseBridge.LogMessage("OnInitializeFailed :" + error);
            if (EventPurchaseInit != null)
            {
                EventPurchaseInit(false);
            }
        }


        private bool IsInitialized()
        {
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        public bool CheckStatusPurchases(string _id)
        {
            // Looks up the product in the controller's catalog and reports whether it has a
            // receipt. It reads m_StoreController without checking it, so OnInitialized must have
            // run.
            Product product = m_StoreController.products.WithID(_id);
            if (product.hasReceipt)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// All three buy methods share one path, because the store already knows each product's
        /// type from Init.
        /// </summary>
        public void BuyConsumable(string _idProduct)
        {
            BuyProductID(_idProduct);
        }

        public void BuyNonConsumable(string _idProduct)
        {
            BuyProductID(_idProduct);
        }

        public void BuySubscription(string _idProduct)
        {
            BuyProductID(_idProduct);
        }

        void BuyProductID(string _idProduct)
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(_idProduct);

                // For a missing or unavailable product, m_product is cleared, so the earlier
                // request's ID is no longer the one ProcessPurchase matches against.
                if (product != null && product.availableToPurchase)
                {
                    // The ID is recorded before InitiatePurchase because ProcessPurchase compares
                    // the delivered ID with this value.
                    m_product = _idProduct;
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    m_product = string.Empty;
                    YPurchaseBridge.LogMessage("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                m_product = string.Empty;
                YPurchaseBridge.LogMessage("BuyProductID FAIL. Not initialized.");
            }
        }

        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                return;
            }

            // Restoring runs only on iOS and macOS players, through the Apple extension; other
            // platforms only log.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                YPurchaseBridge.LogMessage("RestorePurchases started ...");

                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

                // The callback only logs the result flag; restored transactions reach the app
                // through ProcessPurchase.
                apple.RestoreTransactions((result) =>
                {
                    YPurchaseBridge.LogMessage("RestorePurchases continuing: " + result +
                        ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                YPurchaseBridge.LogMessage("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs _args)
        {

            // Routing needs both a matching type and an ordinal match with m_product. For example,
            // after BuyConsumable("moneylow"), a delivered consumable moneylow raises
            // EventPurchaseConsumable. A delivery for an ID not requested in this session falls to
            // the last branch and is only logged.
            if (_args.purchasedProduct.definition.type == ProductType.Consumable && string.Equals(_args.purchasedProduct.definition.id, m_product, StringComparison.Ordinal))
            {
                if (EventPurchaseConsumable != null)
                {
                    EventPurchaseConsumable(_args);
                }
            }
            else if (_args.purchasedProduct.definition.type == ProductType.NonConsumable && string.Equals(_args.purchasedProduct.definition.id, m_product, StringComparison.Ordinal))
            {
                if (EventPurchaseNonConsumable != null)
                {
                    EventPurchaseNonConsumable(_args);
                }
            }
            else if (_args.purchasedProduct.definition.type == ProductType.Subscription && string.Equals(_args.purchasedProduct.definition.id, m_product, StringComparison.Ordinal))
            {
                if (EventPurchaseSubscription != null)
                {
                    EventPurchaseSubscription(_args);
                }
            }
            else
            {
                YPurchaseBridge.LogMessage(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", _args.purchasedProduct.definition.id));
            }
            // Return a flag indicating whether this product has completely been received, or if the application needs 
            // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
            // saving purchased products to the cloud, and when that save is delayed. 
            m_product = "prostoLevoeZnacheni";
            // The pending ID has just been replaced with a fixed marker string, so a repeat
            // delivery is not routed again until BuyProductID records a new request. Complete is
            // returned on every path, including the unrecognized one.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // Forwards every failure with its reason and leaves m_product unchanged.
            if (EventPurchaseFailed != null)
            {
                EventPurchaseFailed(product, failureReason);
            }
        }
    }
}
