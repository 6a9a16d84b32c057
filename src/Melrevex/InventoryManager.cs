/*
 * Loads the player's vehicle items into the garage screen and drives the single action button that
 * starts the game, equips an item or buys it. SetupInventory indexes every PurchasableItem from
 * the panels, then a chain of callbacks runs: owned quantities from Manager.SetupPlayerInventory,
 * then prices from Manager.StoreItem, and finally OnGetPlayerInventory, which restores the saved
 * selection and calls the caller's completion action. EquippedItemMatrix keeps the item last shown
 * for each vehicle type, and CurrentSelection is the item the action button acts on. The preview
 * methods, ActivateButton, DoPurchase, DoEquip and SaveSelection all read this shared state, so
 * none of them should run before setup completes.
 */
using System.Collections.Generic;
using LANRAREX.Audio;
using LANRAREX.Purchasing;
using static LANRAREX.Unity.Game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using MelrevexException;
using TMPro;

namespace Melrevex
{
    public class InventoryManager : MonoBehaviour
    {
        [SerializeField] VehicleSelectionViewerController VehicleSelectionViewerControllerShard;
        [SerializeField] VehicleStatUIManager VehicleStatUIManagerShard;

        [SerializeField] GameObject StartButtonImage;
        [SerializeField] GameObject ApplyButtonImage;
        [SerializeField] GameObject PurchaseButtonImage;

        [SerializeField] GameObject PurchaseConfirmPanel;

        /// <summary>
        /// Product ids that OnGetPlayerInventory marks purchased and equipped whatever the
        /// inventory service returned; each must be an id found in the panels, or the dictionary
        /// lookup throws.
        /// </summary>
        [SerializeField] List<string> DefaultItems;

        [SerializeField] GameObject PricePanel;

        [SerializeField] UnityEvent InsufficientCreditsEvent;

        [SerializeField] List<VehicleSelectionUIPanel> VehicleSelectionUIPanels;

        [SerializeField] Text ActionButtonPriceText;
        [SerializeField] TextMeshProUGUI ConfirmationText;

        /// <summary>
        /// Panel for each vehicle type; if two panels report the same type, the later one in
        /// VehicleSelectionUIPanels wins.
        /// </summary>
        Dictionary<VehicleType, VehicleSelectionUIPanel> VehicleSelectionUIPanelReference = new Dictionary<VehicleType, VehicleSelectionUIPanel>();
        /// <summary>
        /// Keeps every item in panel order, while PurchasableItemsReference maps product_id to item
        /// for the inventory and price callbacks; a duplicate id appears twice here but only the
        /// last one is reachable by id.
        /// </summary>
        List<PurchasableItem> PurchasableItems = new List<PurchasableItem>();
        Dictionary<string, PurchasableItem> PurchasableItemsReference = new Dictionary<string, PurchasableItem>();

        /// <summary>
        /// Holds the item currently shown for each vehicle type. It is seeded from default_preview
        /// items, then overwritten by the restored favourite and by each later preview, so
        /// switching back to a type shows the colour last chosen for it.
        /// </summary>
        Dictionary<VehicleType, PurchasableItem> EquippedItemMatrix = new Dictionary<VehicleType, PurchasableItem>();

        VehicleType PreviewedVehicle = VehicleType.LAMBORGHINI;
        /// <summary>
        /// Assigned only in SetPreviewedVehicleAction; OnGetPlayerInventory previews the favourite
        /// without setting it, so it stays null until the first preview call.
        /// </summary>
        PurchasableItem CurrentSelection;

        [SerializeField] UnityEvent StartGameAction;
        [SerializeField] UnityEvent EquipAction;
        [SerializeField] UnityEvent PurchaseAction;

        /// <summary>
        /// Must run once before the other public methods. It indexes the panels and items, then
        /// starts the asynchronous load; on_setup_complete is called only after both inventory and
        /// prices have arrived. Calling it again re-adds every item to PurchasableItems.
        /// </summary>
        public void SetupInventory(UnityAction on_setup_complete)
        {
            foreach (var e in VehicleSelectionUIPanels)
            {
                //PLAYER INVENTORY SETUP
                VehicleSelectionUIPanelReference[e.GetPanelType()] = e;

                foreach (var pi in e.GetPurchasableItems())
                {
                    PurchasableItemsReference[pi.product_id] = pi;

                    PurchasableItems.Add(pi);
                }
            }

            GetPlayerInventory(on_setup_complete, ProductCategory.CAR);
        }

        private void GetPlayerInventory(UnityAction on_setup_complete, ProductCategory product_category)
        {
            // The first callback runs once for each item the service reports, and an id not
            // present in the panels throws KeyNotFoundException inside it. The second runs after
            // all items have been reported and moves on to the price fetch.
            Manager.SetupPlayerInventory(delegate (string item_id, int item_account_quantity)
            {
                Manager.Log("Check : " + item_id + " : " + item_account_quantity);

                // Any positive quantity counts as owned; zero or a negative quantity marks the
                // item unpurchased, which also resets an item that was already set purchased.
                if (item_account_quantity > 0)
                {
                    Manager.Log("set purchased : " + item_id);
                    PurchasableItemsReference[item_id].Setup(true);
                }
                else
                {
                    Manager.Log("set unpurchased : " + item_id);
                    PurchasableItemsReference[item_id].Setup(false);
                }

            }, delegate ()
            {
                UpdateData(on_setup_complete);
            });
        }

        /// <summary>
        /// Fetches the car store prices and writes them onto the matching items before setup
        /// finishes. On error it shows the retry prompt, whose retry action calls UpdateData again,
        /// so setup completes only once prices have loaded.
        /// </summary>
        private void UpdateData(UnityAction on_setup_complete)
        {
            Manager.StoreItem(ProductCategory.CAR.ToString(), delegate (LANRAREX.Classes.StoreItemData store_item_data)
            {
                int cost = 0;

                foreach (var e in store_item_data.store)
                {
                    // gem_cost arrives as a string, so "1200" stores 1200, while a value that
                    // fails int.TryParse stores 777. Every store id must exist in
                    // PurchasableItemsReference.
                    PurchasableItemsReference[e.id].price = (int.TryParse(e.gem_cost, out cost)) ? cost : 777;
                }

                OnGetPlayerInventory(on_setup_complete);
            },
            delegate (LANRAREX.Unity.Error error)
            {
                Manager.ToggleRetryAPI(true, true, delegate ()
                {
                    UpdateData(on_setup_complete);
                }, null);
            });
        }

        /// <summary>
        /// Final setup step: applies the default items, restores the saved vehicle and colour as
        /// the favourite, builds EquippedItemMatrix, wires the viewer and then reports completion.
        /// </summary>
        private void OnGetPlayerInventory(UnityAction on_setup_complete)
        {
            // Runs after the service results, so default items end up purchased and equipped even
            // if the service reported them unowned.
            foreach (string di in DefaultItems)
            {
                PurchasableItemsReference[di].Setup(true);
                PurchasableItemsReference[di].Equip(true);
            }

            // Saved values are compared case-insensitively to enum names; the defaults apply when
            // nothing has been saved yet.
            string PlayerVehicleSelection = ObscuredPrefs.GetString("VEHICLESELECTION", VehicleType.LAMBORGHINI.ToString());
            string PlayerColorSelection = ObscuredPrefs.GetString("COLORSELECTION", VehicleColor.CHOICE_ONE.ToString());

            PurchasableItem favourite = null;

            foreach (PurchasableItem pi in PurchasableItems)
            {
                // If several items match, the last one in PurchasableItems becomes the favourite,
                // and its panel's equip flags are reset again on each match.
                if (pi.attribute_type.ToString().ToLowerInvariant().Equals(PlayerVehicleSelection.ToLowerInvariant())
                    && pi.attribute_color.ToString().ToLowerInvariant().Equals(PlayerColorSelection.ToLowerInvariant()))
                {
                    favourite = pi;

                    // Equips the matching item and unequips every other item in its panel, so
                    // within the favourite's panel only it stays EQUIPPED, overriding any default
                    // item there.
                    foreach (PurchasableItem sel in VehicleSelectionUIPanelReference[favourite.attribute_type].GetPurchasableItems())
                    {
                        if (sel.product_id.Equals(favourite.product_id))
                        {
                            sel.Equip(true);
                        }
                        else
                        {
                            sel.Equip(false);
                        }
                    }
                }

                // Items flagged default_preview seed the matrix; if a type has more than one, the
                // last one listed wins.
                if (pi.default_preview)
                {
                    EquippedItemMatrix[pi.attribute_type] = pi;
                }
            }

            // If no item matched the saved vehicle and colour, the LAMBORGHINI's default preview
            // is shown.
            if (favourite == null)
            {
                // Throws KeyNotFoundException if no item of that type has default_preview set.
                favourite = EquippedItemMatrix[VehicleType.LAMBORGHINI];
            }
            favourite.PreviewProduct();
            // The favourite replaces the default entry for its type, so the viewer opens on it.
            EquippedItemMatrix[favourite.attribute_type] = favourite;

            // Disables the button of the item shown for each type, because that item is already
            // selected; SetPreviewedVehicleAction keeps the same rule afterwards.
            foreach (var e in EquippedItemMatrix)
            {
                e.Value.button.interactable = false;
            }

            // The first callback switches the preview when the viewer changes vehicle; the second
            // only updates the stat display for that type.
            VehicleSelectionViewerControllerShard.Setup(delegate (VehicleType vehicle_type)
            {
                SetPreviewedVehicle(vehicle_type);
            }, delegate (VehicleType vehicle_type)
            {
                VehicleStatUIManagerShard.Trigger(vehicle_type);
            });

            ObscuredPrefs.Save();
            on_setup_complete();
        }

        /// <summary>
        /// Used when browsing vehicle types: shows whatever item EquippedItemMatrix holds for the
        /// type, without the select sound. Throws KeyNotFoundException for a type with no entry.
        /// </summary>
        public void SetPreviewedVehicle(VehicleType vehicle_type)
        {
            SetPreviewedVehicleAction(vehicle_type, EquippedItemMatrix[vehicle_type], false);
        }

        /// <summary>
        /// Used when the player picks a specific colour item; the type comes from the item, and the
        /// select sound plays.
        /// </summary>
        public void SetPreviewedVehicle(PurchasableItem item)
        {
            SetPreviewedVehicleAction(item.attribute_type, item, true);
        }

        /// <summary>
        /// Shared path for both previews. It updates panel visibility, button states, the matrix
        /// entry and CurrentSelection, then refreshes the price text and the action button; every
        /// later action reads the CurrentSelection set here.
        /// </summary>
        void SetPreviewedVehicleAction(VehicleType vehicle_type, PurchasableItem item, bool user_selected)
        {
            //TOGGLE UI
            foreach(VehicleSelectionUIPanel e in VehicleSelectionUIPanels)
            {
                e.ToggleSelectionUI(vehicle_type);
            }

            // Within the previewed type, only the shown item's button is disabled. For example,
            // picking the third colour re-enables the other colours and disables the third; items
            // of other types keep their states.
            foreach (PurchasableItem e in PurchasableItems)
            {
                if(e.attribute_type.Equals(vehicle_type))
                {
                    e.button.interactable = (e.Equals(item)) ? false : true;
                }
            }

            if(user_selected) Manager.PlaySFX(SFX.SELECT);

            PreviewedVehicle = vehicle_type;
            // Recording the item here is what makes SetPreviewedVehicle(VehicleType) return to
            // this colour later.
            EquippedItemMatrix[vehicle_type] = item;

            CurrentSelection = EquippedItemMatrix[vehicle_type];
            CurrentSelection.PreviewProduct();

            // The price text is set even for owned items; UpdateActionButton hides the price panel
            // unless the item is unpurchased.
            ActionButtonPriceText.text = CurrentSelection.price.ToString();
            UpdateActionButton();
        }

        public void CurrentSelectionDebug(string debug_tag)
        {
            foreach(var e in EquippedItemMatrix)
            {
                print("Tag : " + debug_tag);
                print("Key [VehicleType] : " + e.Key + ", Value [PurchasableItem Color] : " + e.Value.attribute_color);
            }
        }

        /// <summary>
        /// Shows exactly one of the start, apply and purchase images for the current status, and
        /// shows the price panel only for UNPURCHASED; any other status leaves the UI as it was.
        /// </summary>
        void UpdateActionButton()
        {
            ProductStatus product_status = CurrentSelection.GetProductStatus();

            switch (product_status)
            {
                case ProductStatus.EQUIPPED:
                    PricePanel.SetActive(false);
                    StartButtonImage.SetActive(true);
                    ApplyButtonImage.SetActive(false);
                    PurchaseButtonImage.SetActive(false);
                    break;
                case ProductStatus.PURCHASED:
                    PricePanel.SetActive(false);
                    StartButtonImage.SetActive(false);
                    ApplyButtonImage.SetActive(true);
                    PurchaseButtonImage.SetActive(false);
                    break;
                case ProductStatus.UNPURCHASED:
                    PricePanel.SetActive(true);
                    StartButtonImage.SetActive(false);
                    ApplyButtonImage.SetActive(false);
                    PurchaseButtonImage.SetActive(true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Action button handler that mirrors UpdateActionButton: EQUIPPED starts the game,
        /// PURCHASED equips, and UNPURCHASED begins the purchase flow, each through events wired in
        /// the inspector.
        /// </summary>
        public void ActivateButton()
        {
            try
            {
                ProductStatus product_status = CurrentSelection.GetProductStatus();

                switch (product_status)
                {
                    case ProductStatus.EQUIPPED:
                        StartGameAction.Invoke();
                        break;
                    case ProductStatus.PURCHASED:
                        EquipAction.Invoke();
                        break;
                    case ProductStatus.UNPURCHASED:
                        PurchaseAction.Invoke();
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception e)
            {
                // Any exception, including the NullReferenceException raised while
                // CurrentSelection is still null, is logged instead of propagating to the UI
                // event.
                ExceptionUtils.Instance.LogPrintErrorMessage(e);
            }
        }

        /// <summary>
        /// Builds rich text for the purchase panel from the current item and opens or closes the
        /// panel according to toggle. The model name is white at size 35. Colours two to four
        /// append a new line with the localized paint scheme label and its number, while CHOICE_ONE
        /// adds none. For CHOICE_THREE priced 500, the text ends with Paint Scheme 3, then " : "
        /// and 500 Gem(s) in yellow at size 30.
        /// </summary>
        public void TogglePurchaseConfirmation(bool toggle)
        {
            string product_description = "<size=35><color=#FFFFFF>";

            switch (CurrentSelection.attribute_type)
            {
                case VehicleType.FERRARI:
                    product_description += "Riviera Knight";
                    break;
                case VehicleType.MCLAREN:
                    product_description += "Contra Neo";
                    break;
                case VehicleType.LAMBORGHINI:
                    product_description += "Pascalle X2";
                    break;
                case VehicleType.DODGE:
                    product_description += "Titanus Oligarch";
                    break;
                case VehicleType.LAMBORGHINIGT:
                    product_description += "Optera RX3300";
                    break;
                case VehicleType.MCLARENGT:
                    product_description += "Ivisio GT700";
                    break;
                case VehicleType.KOENIGSEGGCCGT:
                    product_description += "Aerodriver Hurricane";
                    break;
                default:
                    break;
            }

            product_description += "</size></color>";

            switch (CurrentSelection.attribute_color)
            {
                case VehicleColor.CHOICE_TWO:
                    product_description += "\n" + LocalizationManager.GetLocalizedValue("colorscheme", "Paint Scheme") + " 2";
                    break;
                case VehicleColor.CHOICE_THREE:
                    product_description += "\n" + LocalizationManager.GetLocalizedValue("colorscheme", "Paint Scheme") + " 3";
                    break;
                case VehicleColor.CHOICE_FOUR:
                    product_description += "\n" + LocalizationManager.GetLocalizedValue("colorscheme", "Paint Scheme") + " 4";
                    break;
                default:
                    break;
            }

            product_description += " : <size=30><color=#FFFF00>" + CurrentSelection.price + " Gem(s)</size></color>";

            // Confirming runs DoPurchase; cancelling closes the panel with empty text and no
            // callbacks.
            Manager.TogglePurchasePanel(toggle, false, product_description, delegate ()
            {
                DoPurchase();
            }, 
            delegate ()
            {
                Manager.TogglePurchasePanel(false, false, string.Empty, null, null);
            });
        }

        /// <summary>
        /// Buys CurrentSelection through the service behind a loading overlay. CurrentSelection is
        /// read again inside the callbacks, so it should stay unchanged until the request returns.
        /// </summary>
        public void DoPurchase()
        {
            Manager.ToggleLoading(true, "Processing purchase...", 0);
            Manager.PurchaseInGameItem(CurrentSelection.product_id, delegate (LANRAREX.Classes.AccountItem store_item_data)
            {
                Manager.ToggleLoading(false);
                Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("purchase", "Purchase"), LocalizationManager.GetLocalizedValue("purchase_success", "Purchase success!"));

                // Marks the item owned, which sets PURCHASED or EQUIPPED according to its type and
                // fires its OnPurchase event.
                CurrentSelection.Setup(true);

                // Only default_preview items are equipped right after purchase; other items stay
                // as Setup left them.
                if(CurrentSelection.default_preview) DoEquip();

                TogglePurchaseConfirmation(false);

                // Deducts the price from the local credit count: a price of 250.7 floors to 250
                // and is added as -250, then the counters refresh.
                Manager.IncreaseItemCount(ProductIdentifier.Credit, -Mathf.FloorToInt(CurrentSelection.price));
                Manager.UpdateProductCounters();
                UpdateActionButton();
            },
            delegate (LANRAREX.Unity.Error error)
            {
                Manager.ToggleLoading(false);

                // Code "310" is handled as not enough gems: the confirmation closes, and
                // InsufficientCreditsEvent fires when the message is dismissed. Other errors show
                // the service's message and leave the confirmation panel as it is.
                switch (error.error_code)
                {
                    case "310":
                        TogglePurchaseConfirmation(false);
                        Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("purchase", "Purchase"), LocalizationManager.GetLocalizedValue("not_enough_gems", "Not enough gems!"), delegate ()
                        {
                            InsufficientCreditsEvent.Invoke();
                        });
                        break;
                    default:
                        Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("error", "Error"), error.error_message);
                        break;
                }
            });
        }

        /// <summary>
        /// Makes CurrentSelection the only equipped item in its type's panel. Every item there is
        /// unequipped first, which returns each one to PURCHASED or UNPURCHASED according to its
        /// owned flag. Nothing is saved here; SaveSelection persists the choice.
        /// </summary>
        public void DoEquip()
        {
            print("equip complete");

            foreach(PurchasableItem e in VehicleSelectionUIPanelReference[CurrentSelection.attribute_type].GetPurchasableItems())
            {
                e.Equip(false);
            }

            CurrentSelection.Equip(true);
            UpdateActionButton();
        }

        /// <summary>
        /// Persists the current type, colour and product id and flushes them; on the next setup,
        /// OnGetPlayerInventory reads the type and colour back under the same keys.
        /// </summary>
        public void SaveSelection()
        {
            ObscuredPrefs.SetString("VEHICLESELECTION", CurrentSelection.attribute_type.ToString());
            ObscuredPrefs.SetString("COLORSELECTION", CurrentSelection.attribute_color.ToString());
            ObscuredPrefs.SetString("VEHICLESELECTIONID", CurrentSelection.product_id);
            ObscuredPrefs.Save();
        }
    }
}
