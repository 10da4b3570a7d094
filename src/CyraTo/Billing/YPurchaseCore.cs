/*
 * Connects the bridge's three product-ID lists to a store listener and passes the listener's
 * results back to static YPurchaseBridge methods. Creating an instance makes a new listener,
 * attaches this object's handlers to its five events and starts store setup with the bridge's ID
 * arrays, so YPurchaseBridge.mc_this must already be set. When setup succeeds, each consumable and
 * non-consumable ID is checked for a receipt and reported by index, and each subscription with a
 * receipt is reported. When setup fails, the handlers are detached. Buy and restore calls go
 * straight through to the listener.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace CyraTo.Billing
{
    public class YPurchaseCore
    {
        /// <summary>
        /// Holds the most recently constructed core; it is set in Init before any listener call.
        /// </summary>
        private static YPurchaseCore mc_this = null;
        private static YPurchaseListener mc_purchaseListener;
        private static bool m_isInit;

        public YPurchaseCore()
        {
            // The shared static listener is replaced on every construction, and handlers attached
            // to an earlier listener stay on that one.
            mc_purchaseListener = new YPurchaseListener();
            Init();
        }

        private void Init()
        {
            mc_this = this;
            // Because m_isInit is static, subscription and store setup are skipped once an earlier
            // setup has succeeded. After a failure the flag is false again, so a new core retries.
            if (!m_isInit)
            {
                mc_purchaseListener.EventPurchaseConsumable += OnPurchaseConsumable;
                mc_purchaseListener.EventPurchaseNonConsumable += OnPurchaseNonConsumable;
                mc_purchaseListener.EventPurchaseSubscription += OnPurchaseSubscription;
                mc_purchaseListener.EventPurchaseFailed += OnPurchaseFailed;
                mc_purchaseListener.EventPurchaseInit += OnInit;

                // The arrays are read by position, and CheckStatusPurchases reports each result
                // with the same index, so the bridge can map index 0 of mm_productIDConsumable
                // back to moneylow.
                mc_purchaseListener.Init(YPurchaseBridge.mc_this.mm_productIDConsumable, YPurchaseBridge.mc_this.mm_productIDNonConsumable, YPurchaseBridge.mc_this.mm_productIDSubscription);
            }
        }

        public void OnInit(bool _isInit)
        {
            m_isInit = _isInit;
            // On false the handlers are detached, so this listener raises nothing further to this
            // core.
            if (!m_isInit)
            {
                mc_purchaseListener.EventPurchaseConsumable -= OnPurchaseConsumable;
                mc_purchaseListener.EventPurchaseNonConsumable -= OnPurchaseNonConsumable;
                mc_purchaseListener.EventPurchaseSubscription -= OnPurchaseSubscription;
                mc_purchaseListener.EventPurchaseFailed -= OnPurchaseFailed;
                mc_purchaseListener.EventPurchaseInit -= OnInit;
            }
            else
            {
                // This runs only after the store reported success, because the listener's receipt
                // lookups need the controller it stores in OnInitialized.
                CheckStatusPurchases();
            }
        }

        private void CheckStatusPurchases()
        {
            // Each result is reported by index with a receipt flag; with the three consumable
            // names this calls OnCheckConsumable for indexes 0, 1 and 2.
            for (int i = 0; i < YPurchaseBridge.mc_this.mm_productIDConsumable.Length; i++)
            {
                YPurchaseBridge.OnCheckConsumable(i, mc_purchaseListener.CheckStatusPurchases(YPurchaseBridge.mc_this.mm_productIDConsumable[i]) == true ? true : false);
            }
            for (int i = 0; i < YPurchaseBridge.mc_this.mm_productIDNonConsumable.Length; i++)
            {
                YPurchaseBridge.OnCheckNonConsumable(i,mc_purchaseListener.CheckStatusPurchases(YPurchaseBridge.mc_this.mm_productIDNonConsumable[i]) == true ? true : false);
            }
            // Subscriptions are reported only when a receipt exists. With the empty Subscription
            // enum the array has length 0, so this loop does nothing.
            for (int i = 0; i < YPurchaseBridge.mc_this.mm_productIDSubscription.Length; i++)
            {
                if(mc_purchaseListener.CheckStatusPurchases(YPurchaseBridge.mc_this.mm_productIDSubscription[i]))
                    YPurchaseBridge.OnCheckSubscription(i);
            }

        }

        public void RestorePurchases()
        {
            mc_purchaseListener.RestorePurchases();
        }

        public void BuyConsumable(string _idProduct)
        {
            mc_purchaseListener.BuyConsumable(_idProduct);
        }

        public void BuyNonConsumable(string _idProduct)
        {
            mc_purchaseListener.BuyNonConsumable(_idProduct);
        }

        public void BuySubscription(string _idProduct)
        {
            mc_purchaseListener.BuySubscription(_idProduct);
        }

        public void OnPurchaseConsumable(PurchaseEventArgs _args)
        {
            // Logs both the generic ID and the store-specific ID, then passes only the generic ID
            // to the bridge.
            YPurchaseBridge.LogMessage("OnPurchaseConsumable -> " + _args.purchasedProduct.definition.id + "  >> " + _args.purchasedProduct.definition.storeSpecificId);

            YPurchaseBridge.OnPurchaseConsumable(_args.purchasedProduct.definition.id);
        }

        public void OnPurchaseNonConsumable(PurchaseEventArgs _args)
        {
            YPurchaseBridge.LogMessage("OnPurchaseNonConsumable -> " + _args.purchasedProduct.definition.id + "  >> " + _args.purchasedProduct.definition.storeSpecificId);
            YPurchaseBridge.OnPurchaseNonConsumable(_args.purchasedProduct.definition.id);
        }

        public void OnPurchaseSubscription(PurchaseEventArgs _args)
        {
            YPurchaseBridge.LogMessage("OnPurchaseSubscription -> " + _args.purchasedProduct.definition.id + "  >> " + _args.purchasedProduct.definition.storeSpecificId);
            YPurchaseBridge.OnPurchaseSubscription(_args.purchasedProduct.definition.id);
        }

        /// <summary>
        /// Failures are only logged and are not reported back to the bridge.
        /// </summary>
        public void OnPurchaseFailed(Product _product, PurchaseFailureReason _failureReason)
        {
            YPurchaseBridge.LogMessage("OnPurchaseFailed_" + _product.definition.id);
        }
    }
}
