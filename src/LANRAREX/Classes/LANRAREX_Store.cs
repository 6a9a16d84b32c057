/*
 * Sets up in-app purchasing with consumable products built from store entry data, keeps
 * per-product counts, and passes purchase results back to callers. ConstructStore registers each
 * entry under the current platform's store id, saves whether the cash shop is enabled, seeds the
 * credit count from saved prefs, and then starts initialization. The purchasing system answers
 * through OnInitialized or OnInitializeFailed, which run the caller's callbacks. BuyItem fails
 * with code 002 until OnInitialized has stored the controller. BuyItem also installs the
 * validation listener and failure handler that ProcessPurchase and OnPurchaseFailed later call.
 */
using System.Collections.Generic;
using System;
using LANRAREX.Unity;
using LANRAREX.Purchasing;
using TMPro;
using LANRAREX.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LANRAREX.Classes
{
    public class LANRAREX_Store : LANRAREX_Base, IStoreListener
    {
        private UnityAction OnInitializedAction;
        private UnityAction<Error> OnInitializedFailedAction;

        /// <summary>
        /// Holds at most one listener, which BuyItem replaces on every call. It reads receipt_cache
        /// when invoked.
        /// </summary>
        private UnityEngine.Events.UnityEvent ValidatePurchase = new UnityEngine.Events.UnityEvent();
        private PurchaseEventArgs receipt_cache = null;
        private IStoreController store_controller = null;
        private IExtensionProvider extension_provider = null;

        /// <summary>
        /// Maps each reference's package_id to its reference. A later entry with the same
        /// package_id replaces the earlier one.
        /// </summary>
        private Dictionary<string, ProductReference> PackageReference = new Dictionary<string, ProductReference>();
        private Action<Error> failedPurchaseAction;

        private Dictionary<ProductIdentifier, ObscuredInt> UserInventory = new Dictionary<ProductIdentifier, ObscuredInt>();

        public void ConstructStore(OS_TYPE current_os_type, List<StoreCreditEntryData> game_store_data, UnityAction successful_callback, UnityAction<Error> failed_callback)
        {
            Game.Manager.Log("Constructing Store");
            StandardPurchasingModule purchasingModule = StandardPurchasingModule.Instance();
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(purchasingModule);
            List<ProductReference> ProductList = new List<ProductReference>();

            // A null or empty list disables the cash shop flag. The loop below then registers no
            // products, but initialization still starts.
            if (game_store_data == null || game_store_data.Count.Equals(0))
            {
                ObscuredPrefs.SetBool("CASHSHOPENABLED", false);
            }
            else
            {
                ObscuredPrefs.SetBool("CASHSHOPENABLED", true);
            }
            ObscuredPrefs.Save();

            // Only the credit count is seeded here, from saved prefs, with 0 when nothing is
            // saved. Other identifiers stay absent until UpdateItemCount adds them.
            UserInventory[ProductIdentifier.Credit] = ObscuredPrefs.GetInt("GAMECREDIT", 0);

            ProductReference product_ref = null;

            foreach (StoreCreditEntryData entry in game_store_data ?? new List<StoreCreditEntryData>())
            {
                switch (current_os_type)
                {
                    case OS_TYPE.ANDROID:
                        builder.AddProduct(entry.store_id_google, ProductType.Consumable );
                        // int.Parse throws FormatException if top_up is not a whole number, and
                        // that stops construction before initialization starts.
                        product_ref = new ProductReference(entry.name, entry.description, entry.id.ToString(), entry.store_id_google, entry.telco_keword, entry.price, int.Parse(entry.top_up), entry.store_id_google, entry.store_id_apple);
                        ProductList.Add(product_ref);
                        PackageReference[product_ref.package_id] = product_ref;
                        break;
                    case OS_TYPE.IOS:
                        builder.AddProduct(entry.store_id_apple, ProductType.Consumable);
                        product_ref = new ProductReference(entry.name, entry.description, entry.id.ToString(), entry.store_id_apple, entry.telco_keword, entry.price, int.Parse(entry.top_up), entry.store_id_google, entry.store_id_apple);
                        ProductList.Add(product_ref);
                        PackageReference[product_ref.package_id] = product_ref;
                        break;
                    // Any platform other than Android or iOS uses the Google store id, the same as
                    // Android.
                    default:
                        // DEFAULT ASSUME ANDROID
                        builder.AddProduct(entry.store_id_google, ProductType.Consumable);
                        product_ref = new ProductReference(entry.name, entry.description, entry.id.ToString(), entry.store_id_google, entry.telco_keword, entry.price, int.Parse(entry.top_up), entry.store_id_google, entry.store_id_apple);
                        ProductList.Add(product_ref);
                        PackageReference[product_ref.package_id] = product_ref;
                        break;
                }
            }

            // The callbacks are stored before Initialize runs, because the store later reaches
            // them only through OnInitialized and OnInitializeFailed.
            OnInitializedAction = delegate ()
            {
                successful_callback();
            };
            OnInitializedFailedAction = delegate (Error e)
            {
                failed_callback(e);
            };

            UnityPurchasing.Initialize(this, builder);
        }

        public ProductReference GetPackageInfo(string package_id)
        {
            // Throws KeyNotFoundException for an id that ConstructStore did not register.
            return PackageReference[package_id];
        }

        public void OnInitialized(IStoreController _controller, IExtensionProvider _extensions)
        {
            store_controller = _controller;
            extension_provider = _extensions;
            OnInitializedAction();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Every failure reason is reported as the same localized "try again" error with code
            // 001.
            OnInitializedFailedAction(new Error("001", LocalizationManager.GetLocalizedValue("tryagain", "Please try again later."), null));
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // The receipt is cached before the listener runs, because the validation delegate set
            // in BuyItem reads it from this field. If no BuyItem call has installed a listener,
            // Invoke does nothing.
            receipt_cache = e;

            ValidatePurchase.Invoke();

            Game.Manager.Log(string.Format("Purchase complete! Receipt [{0}]", e.purchasedProduct.receipt));

            // Complete is returned right after the listener has been invoked, so the purchase is
            // marked finished without waiting for the validation callback.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(UnityEngine.Purchasing.Product i, PurchaseFailureReason p)
        {
            failedPurchaseAction(new Error("778", "Transaction cancelled.", null));
        }

        /// <summary>
        /// Merges the update into the stored counts: the given keys are overwritten and all other
        /// keys are kept.
        /// </summary>
        public void UpdateItemCount(Dictionary<ProductIdentifier, ObscuredInt> user_inventory_update)
        {
            foreach (KeyValuePair<ProductIdentifier, ObscuredInt> entry in user_inventory_update)
            {
                UserInventory[entry.Key] = entry.Value;
            }
        }

        public Dictionary<ProductIdentifier, ObscuredInt> GetUserInventory()
        {
            // Returns the live dictionary, so changes made by the caller change the store's counts
            // too.
            return UserInventory;
        }

        public void BuyItem(int package_id, string item_id, Action<string> validation_action, Action<Error> failedAction)
        {
            Game.Manager.Log(string.Format("Purchasing...{0}", ValidatePurchase.ToString()));

            failedPurchaseAction = failedAction;

            // Clearing first means a purchase only ever reports its receipt to the most recent
            // caller's validation action.
            ValidatePurchase.RemoveAllListeners();
            ValidatePurchase.AddListener(delegate ()
            {
                validation_action(receipt_cache.purchasedProduct.receipt);
            });

            if (store_controller != null)
                store_controller.InitiatePurchase(item_id, package_id.ToString());
            else
                failedAction(new Error("002", "Please make sure billing is enabled in your device settings.", null));
        }

        public void IncreaseItemCount(ProductIdentifier id, ObscuredInt quantity)
        {
            // The id must already be present, or the lookup throws. For example, a stored 50 plus
            // a quantity of 20 gives 70.
            UserInventory[id] = (int)UserInventory[id] + quantity;
        }
    }

    public class LANRAREX_StoreModule : LANRAREX_Store
    {
    }
}
