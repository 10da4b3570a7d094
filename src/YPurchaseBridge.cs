/*
 * Provides the game's static entry point for in-app purchases: Init creates a persistent
 * GameObject carrying this component, then creates the purchase core, which starts store setup.
 * Product IDs are the enum member names, built in the constructor into three arrays whose
 * positions match the enum values, and purchases are requested by that index. Store results come
 * back through the static On methods, which log and, for matching IDs, call Slot.OnPurchages or
 * ScenesManager's SetAdsHide. Every static method reads mc_this, so Init must run first.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using CyraTo.Billing;

public partial class YPurchaseBridge : MonoBehaviour
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    // Добавьте здесь новые типы если нужно
    public enum Consumable { moneylow, moneymedium, moneyhigh }
    public enum NonConsumable { disableads }
    public enum Subscription { }



    public static YPurchaseBridge mc_this;

    private static YPurchaseCore mc_purchaseCore;

    private static int m_version = 3;
    /// <summary>
    /// This inspector flag is read by LogMessage; when it is false, all messages from the billing
    /// classes are dropped.
    /// </summary>
    [SerializeField] bool m_isLog;

    public string[] mm_productIDConsumable;
    public string[] mm_productIDNonConsumable;
    public string[] mm_productIDSubscription;

    /// <summary>
    /// Fills each ID array from its enum, so with the current enums mm_productIDConsumable is
    /// {moneylow, moneymedium, moneyhigh}, mm_productIDNonConsumable is {disableads} and
    /// mm_productIDSubscription is empty. Adding an enum member adds a product ID with the same
    /// name.
    /// </summary>
    public YPurchaseBridge()
    {
        mm_productIDConsumable = new string[Enum.GetNames(typeof(Consumable)).Length];
        mm_productIDNonConsumable = new string[Enum.GetNames(typeof(NonConsumable)).Length];
        mm_productIDSubscription = new string[Enum.GetNames(typeof(Subscription)).Length];
        for (int i = 0; i < mm_productIDConsumable.Length; i++)
        {
            mm_productIDConsumable[i] = ((Consumable)i).ToString();
        }
        for (int i = 0; i < mm_productIDNonConsumable.Length; i++)
        {
            mm_productIDNonConsumable[i] = ((NonConsumable)i).ToString();
        }
        for (int i = 0; i < mm_productIDSubscription.Length; i++)
        {
            mm_productIDSubscription[i] = ((Subscription)i).ToString();
        }
    }

    public static void Init()
    {
        if (mc_this == null)
        {
            GameObject _go = new GameObject("YPurchase");
            // The object is kept across scene loads, so this component and the purchase state
            // survive scene changes.
            DontDestroyOnLoad(_go);
            // mc_this must be set before the core is created, because the core's setup reads the
            // ID arrays through it and LogMessage reads m_isLog through it.
            mc_this = _go.AddComponent<YPurchaseBridge>();
            mc_purchaseCore = new YPurchaseCore();

            LogMessage("Create YUnity Purchase - version = " + m_version.ToString());
        }

    }

    public static void OnCheckConsumable(int _index, bool _isOpen)
    {
        // Only logs the receipt state; no consumable state is changed here.
        LogMessage("You need to make a product c idProduct = " + mc_this.mm_productIDConsumable[_index] + " " + (_isOpen ? "Open" : "Closed"));

        
    }

    public static void OnCheckNonConsumable(int _index, bool _isOpen)
    {
        
        LogMessage("You need to make a product c idProduct = " + mc_this.mm_productIDNonConsumable[_index] + " " + (_isOpen ? "Open" : "Closed"));

        // A receipt for disableads triggers the same SetAdsHide call that OnPurchaseNonConsumable
        // makes, here at store setup on every launch.
        if (mc_this.mm_productIDNonConsumable[_index] == NonConsumable.disableads.ToString() && _isOpen)
        {
            ScenesManager.mc_this.SetAdsHide();
        }
    }

    public static void OnCheckSubscription(int _index)
    {
        LogMessage("You need to open a subscription for idProduct = " + mc_this.mm_productIDSubscription[_index]);
    }

    public static void BuyConsumable(int _idProductConsumable)
    {
        // The ID is taken from the same array the loop searches, so the core is called once for
        // any valid index, and an index outside the array throws before the loop. For example,
        // index 1 buys moneymedium.
        string _value = mc_this.mm_productIDConsumable[_idProductConsumable].ToString();
        for (int i = 0; i < mc_this.mm_productIDConsumable.Length; i++)
        {
            if (_value == mc_this.mm_productIDConsumable[i])
            {
                mc_purchaseCore.BuyConsumable(_value);
                break;
            }
        }
    }

    public static void BuyNonConsumable(int _idProductNonConsumable)
    {
        string _value = mc_this.mm_productIDNonConsumable[_idProductNonConsumable].ToString();
        for (int i = 0; i < mc_this.mm_productIDNonConsumable.Length; i++)
        {
            if (_value == mc_this.mm_productIDNonConsumable[i])
            {
                mc_purchaseCore.BuyNonConsumable(_value);
                break;
            }
        }
    }

    public static void BuySubscription(int _idProductSubscription)
    {
        string _value = mc_this.mm_productIDSubscription[_idProductSubscription].ToString();
        for (int i = 0; i < mc_this.mm_productIDSubscription.Length; i++)
        {
            if (_value == mc_this.mm_productIDSubscription[i])
            {
                mc_purchaseCore.BuySubscription(_value);
                break;
            }
        }
    }

    public static void OnPurchaseConsumable(string _idProduct)
    {
        


        LogMessage("You purchase a product type \"Consumable\" c idProduct = " + _idProduct);

        // Every consumable ID leads to the same Slot.OnPurchages call, and the ID itself is not
        // passed on.
        for (int i = 0; i < mc_this.mm_productIDConsumable.Length; i++)
        {
            if (_idProduct == mc_this.mm_productIDConsumable[i])
            {
                
                Slot.OnPurchages();
                break;
            }
        }
    }

    public static void OnPurchaseNonConsumable(string _idProduct)
    {
        LogMessage("You purchase a product type \"NonConsumable\" c idProduct = " + _idProduct);

        // Every non-consumable ID leads to SetAdsHide; with only disableads in the enum, that is
        // the one case.
        for (int i = 0; i < mc_this.mm_productIDNonConsumable.Length; i++)
        {
            if (_idProduct == mc_this.mm_productIDNonConsumable[i])
            {
                ScenesManager.mc_this.SetAdsHide();
                break;
            }
        }
    }

    public static void OnPurchaseSubscription(string _idProduct)
    {
        LogMessage("You purchase a product type \"Subscription\" c idProduct = " + _idProduct);

        // Only logs: the loop compares against the non-consumable IDs and takes no action on a
        // match.
        for (int i = 0; i < mc_this.mm_productIDNonConsumable.Length; i++)
        {
            if (_idProduct == mc_this.mm_productIDNonConsumable[i])
            {
                break;
            }
        }
    }

    public static void LogMessage(string _message)
    {
        // Requires Init to have run, since the flag is read through mc_this.
        if (mc_this.m_isLog)
        {
            Debug.Log("yUnityPurchage ->   " + _message);
        }
    }
}
