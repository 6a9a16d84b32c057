/*
 * Runs the game's menu overlays: messages, confirmations, loading, leaderboard, settings, help,
 * shop, subscription, name update, lucky chest, account linking and country or language choice. It
 * fills serialized UI references and flips each panel Animator's "toggle" bool. Most panels follow
 * one pattern: a Display method called with true asks Game.Manager for data behind the loading
 * overlay, builds rows from prefabs in the success callback, and only then opens the panel; called
 * with false it just closes the animator. Many failures go through Game.Manager's retry dialog,
 * whose retry callback re-enters the same method with the same arguments. Button listeners are
 * cleared and replaced each time a panel opens, so only the newest callbacks fire.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Firebase.Analytics;
using System;
using System.Collections.Generic;
using System.Linq;
using LANRAREX.Audio;
using LANRAREX.Classes;
using LANRAREX.Purchasing;
using LANRAREX.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using UniRx;
using System.Collections;

namespace LANRAREX.UI
{
    /// <summary>
    /// Its public methods are entry points for UI buttons and for Game.Manager. Two fields carry
    /// state between methods: productList links the shop to deep-link purchases, and prizeData
    /// links an event lucky-chest result to ExchangePrize.
    /// </summary>
    public class LANRAREX_UI : LANRAREX_Base
    {
        [Header("Base UI")]
        [SerializeField]
        private GameObject SharedBG = null;

        [Header("Message UI")]
        [SerializeField]
        private Animator MessagePanelAnimator = null;
        [SerializeField]
        private Button MessageReceivedButton = null;
        [SerializeField]
        private TextMeshProUGUI MessageText = null;
        [SerializeField]
        private TextMeshProUGUI MessageTitleText = null;

        [Header("Subscribe UI")]
        [SerializeField]
        private Animator SubscribePanelAnimator = null;
        [SerializeField]
        private Button SubscribeReceivedButton = null;

        [Header("Confirmation UI")]
        [SerializeField]
        private Animator ConfirmationPanelAnimator = null;
        [SerializeField]
        private Button ConfirmationAcceptButton = null;
        [SerializeField]
        private Button ConfirmationDeclineButton = null;
        [SerializeField]
        private TextMeshProUGUI ConfirmationText = null;
        [SerializeField]
        private TextMeshProUGUI ConfirmationTitleText = null;
        /// <summary>
        /// The whole decline button object, hidden for force_retry confirmations;
        /// ConfirmationDeclineButton is only its click source.
        /// </summary>
        [SerializeField]
        private GameObject DeclineButton;

        [Header("Leaderboard UI")]
        [SerializeField]
        private Animator LeaderboardPanelAnimator = null;
        [SerializeField]
        private GameObject LeaderboardEntryPrefab = null;
        [SerializeField]
        private GameObject LeaderboardSubscribeButton = null;
        [SerializeField]
        private GameObject LeaderboardUserDataUI = null;
        /// <summary>
        /// Its height acts as the minimum row height: each leaderboard entry adds at least this
        /// much to the entry holder's height.
        /// </summary>
        [SerializeField]
        private RectTransform LeaderboardSizer = null;
        [SerializeField]
        private RectTransform LeaderboardEntryHolder = null;
        [SerializeField]
        private VerticalLayoutGroup LeaderboardLayoutGroup = null;
        [SerializeField]
        private LANRAREX_UILeaderboardUserData UserData = null;

        [Header("Settings UI")]
        [SerializeField]
        private Animator SettingsPanelAnimator = null;
        [SerializeField]
        private List<LANRAREX_UIToggle> MainSettingsButtons;
        /// <summary>
        /// Maps each setting to the event that toggle widgets listen on. Setup fills it for BGM,
        /// SFX, VIBRATION and VFX only, so any other key throws KeyNotFoundException in
        /// RegisterEvent, DeregisterEvent and the Toggle methods.
        /// </summary>
        private Dictionary<SettingsType, UnityEngine.Events.UnityEvent<bool>> ToggleSettingsReference = new Dictionary<SettingsType, UnityEngine.Events.UnityEvent<bool>>();
        private LANRAREX_BooleanUnityEvent ToggleSFXEvent = new LANRAREX_BooleanUnityEvent();
        private LANRAREX_BooleanUnityEvent ToggleBGMEvent = new LANRAREX_BooleanUnityEvent();
        private LANRAREX_BooleanUnityEvent ToggleVibrationEvent = new LANRAREX_BooleanUnityEvent();
        private LANRAREX_BooleanUnityEvent ToggleVFXEvent = new LANRAREX_BooleanUnityEvent();
        private LANRAREX_BooleanUnityEvent ToggleCellShadingEvent = new LANRAREX_BooleanUnityEvent();

        [Header("Help UI")]
        [SerializeField]
        private Animator HelpPanelAnimator = null;
        [SerializeField]
        private RectTransform HelpPanelDisplayList = null;
        [SerializeField]
        private GameObject HelpScrollLeftButton = null;
        [SerializeField]
        private GameObject HelpScrollRightButton = null;
        [SerializeField]
        private ScrollRect HelpScrollRect = null;

        /// <summary>
        /// Reset to 0 whenever the help panel opens; SnappingPanelCheck gets the page index as an
        /// argument rather than reading this field.
        /// </summary>
        private int CurrentHelpPanelDisplayIndex = 0;
        private bool NavigatingHelpPanel = false;

        [Header("Shop UI")]
        [SerializeField]
        private Animator ShopPanelAnimator = null;
        [SerializeField]
        private RectTransform ShopSelectorTransform = null;
        [SerializeField]
        private RectTransform ShopTabTransform = null;
        [SerializeField]
        private GameObject ShopSelectorPrefab = null;
        [SerializeField]
        private GameObject ShopTabPrefab = null;
        [SerializeField]
        private GameObject ShopEntryPrefab = null;
        [SerializeField]
        private List<LANRAREX_UIProductInfo> ShopProductAssetList;
        /// <summary>
        /// Built in Setup from ShopProductAssetList, keyed by product ID string; when two assets
        /// share an ID, the later one in the list wins. The shop converts numeric server ids with
        /// ToString before looking them up here.
        /// </summary>
        private Dictionary<string, LANRAREX_UIProductInfo> ShopProductAssetReference = new Dictionary<string, LANRAREX_UIProductInfo>();

        /// <summary>
        /// Last package list received by GetStoreCredit. DoPurchaseCreditsFromDeeplink searches it,
        /// so the shop must have loaded at least once before a deep-link purchase.
        /// </summary>
        private List<StoreCreditEntryData> productList;
        /// <summary>
        /// Set only when an event lucky-chest result has finished loading; ExchangePrize returns
        /// early while it is null.
        /// </summary>
        public LuckyDrawData prizeData;
        [SerializeField]
        private Sprite DefaultCreditSprite;

        [Header("Update Profile UI")]
        [SerializeField]
        private Animator UpdateProfilePanelAnimator = null;
        [SerializeField]
        private TMP_InputField NameUpdateField = null;
        [SerializeField]
        private Button UpdateNameButton = null;
        [SerializeField]
        private Button CancelUpdateNameButton = null;

        [Header("Link Account UI")]
        [SerializeField]
        private Animator LinkAccountAnimator = null;
        [SerializeField]
        private Button LinkFacebookButton = null;
        [SerializeField]
        private Button LinkGoogleButton = null;
        [SerializeField]
        private Button LinkTelcoButton = null;
        [SerializeField]
        private Button UnlinkTelcoButton;
        [SerializeField]
        private GameObject LinkTelcoObject = null;
        [SerializeField]
        private GameObject UnlinkTelcoObject = null;
        [SerializeField]
        private TextMeshProUGUI FacebookLinkStatus = null;
        [SerializeField]
        private TextMeshProUGUI GoogleLinkStatus = null;
        [SerializeField]
        private TextMeshProUGUI TelcoLinkStatus = null;
        [SerializeField]
        private TextMeshProUGUI PlayerProfile = null;

        [Header("Lucky Chest UI")]
        [SerializeField]
        private Animator LuckyChestAnimator = null;
        [SerializeField]
        private Animator LuckyChestSelectorAnimator = null;
        [SerializeField]
        private Image PrizeImage = null;
        [SerializeField]
        private TextMeshProUGUI LuckyChestDescriptionText = null;
        /// <summary>
        /// Every text in this list receives the same prize name when a single-prize result loads.
        /// </summary>
        [SerializeField]
        private List<TextMeshProUGUI> LuckyChestPrizeText = null;
        [SerializeField]
        private GameObject PrizePanel = null;
        [SerializeField]
        private List<Button> LuckyChestSelectors = null;

        [Header("Lucky Chest Esport Event")]
        [SerializeField]
        private GameObject eventPrizePanel = null;
        [SerializeField]
        private Button eventPrizeLeft = null;
        [SerializeField]
        private Button eventPrizeRight = null;
        [SerializeField]
        private TextMeshProUGUI prizeLeftName;
        [SerializeField]
        private TextMeshProUGUI prizeRightName;
        [SerializeField]
        private GameObject prizePanelBorder;

        [Header("Loading UI")]
        [SerializeField]
        private GameObject LoadingPanel = null;
        [SerializeField]
        private TextMeshProUGUI LoadingText = null;

        [Header("UI Events")]
        [SerializeField]
        private UnityEngine.Events.UnityEvent CloseMenuEvent = null;

        [Header("Country and Language")]
        [SerializeField]
        private GameObject CountrySettingsSelection = null;
        [SerializeField]
        private Animator CountryPanelAnimator = null;
        [SerializeField]
        private GameObject MalaysiaButton = null;
        [SerializeField]
        private GameObject IndonesiaButton = null;
        [SerializeField]
        private GameObject SriLankaButton = null;

        [SerializeField]
        private Animator LanguaegPanelAnimator = null;
        [SerializeField]
        private GameObject LanguageEngishButton = null;
        [SerializeField]
        private GameObject LanguageIndonesianButton = null;
        [SerializeField]
        private GameObject LanguageSinhalaButton = null;
        [SerializeField]
        private GameObject LanguageTamilButton = null;

        /// <summary>
        /// Fills the product-asset lookup and the settings event map that the shop and the toggle
        /// methods depend on; ShopProductAssetList must be assigned, since it is iterated
        /// unconditionally. Always returns true.
        /// </summary>
        protected override bool Setup()
        {
            foreach(LANRAREX_UIProductInfo individual_product_asset in ShopProductAssetList)
            {
                ShopProductAssetReference[individual_product_asset.GetProductID] = individual_product_asset;
            }
            // Only these four settings get events; RegisterEvent and the Toggle methods look their
            // event up here.
            ToggleSettingsReference[SettingsType.BGM] = ToggleBGMEvent;
            ToggleSettingsReference[SettingsType.SFX] = ToggleSFXEvent;
            ToggleSettingsReference[SettingsType.VIBRATION] = ToggleVibrationEvent;
            ToggleSettingsReference[SettingsType.VFX] = ToggleVFXEvent;

            return true;
        }

        #region BASE
        /// <summary>
        /// Write-only. Runtime listeners are removed first, so the newest action replaces the
        /// previous one instead of adding to it.
        /// </summary>
        public UnityEngine.Events.UnityAction SetCloseMenuEvent
        {
            set
            {
                CloseMenuEvent.RemoveAllListeners();
                CloseMenuEvent.AddListener(value);
            }
        }

        public bool DisplaySharedBG
        {
            set
            {
                SharedBG.SetActive(value);
            }
        }
        #endregion

        #region MESSAGE
        /// <summary>
        /// With toggle true, fills the texts and rewires the OK button. With false, it only closes
        /// the animator, leaving the last texts and listener in place.
        /// </summary>
        public void DisplayMessagePanel(bool toggle, UIPosition position = UIPosition.CENTER, string message = "", string title = "", UnityEngine.Events.UnityAction received_action = null)
        {
            if (toggle)
            {
                MessageText.text = message;
                MessageTitleText.text = title;

                // Clearing first stops listeners from earlier messages piling up; otherwise one
                // tap would run every old callback.
                MessageReceivedButton.onClick.RemoveAllListeners();
                MessageReceivedButton.onClick.AddListener(() =>
                {
                    // The panel closes before the callback runs, so a callback that opens a new
                    // message is not closed again by this same tap.
                    DisplayMessagePanel(false, UIPosition.CENTER, message, title);
                    // The click sound plays only when a callback was supplied; a plain message
                    // closes silently.
                    if (received_action != null)
                    {
                        Game.Manager.PlaySFX();
                        received_action();
                    }
                });
            }

            MessagePanelAnimator.SetBool("toggle", toggle);
        }

        /// <summary>
        /// Reorders the panel on every call, including when hiding it, and fills and wires it only
        /// when toggle is true. Callers showing it must pass accept_action, and also decline_action
        /// unless force_retry is set, because both are invoked without null checks.
        /// </summary>
        public void DisplayConfirmationPanel(bool toggle, bool force_retry = false, UIPosition position = UIPosition.CENTER, string message = "", string title = "", UnityEngine.Events.UnityAction accept_action = null, UnityEngine.Events.UnityAction decline_action = null, bool foreground = false)
        {
            // foreground puts the panel last among its siblings, so it draws over everything.
            // Otherwise it is placed just before the message panel, so a message shown afterwards
            // draws over the confirmation.
            if (foreground)
                ConfirmationPanelAnimator.transform.SetAsLastSibling();
            else
                ConfirmationPanelAnimator.transform.SetSiblingIndex(MessagePanelAnimator.transform.GetSiblingIndex() - 1);

            if (toggle)
            {
                ConfirmationText.text = message;
                ConfirmationTitleText.text = title;

                // Both accept and decline close the panel before running their callback, so a
                // callback may reopen it with new text and it stays open.
                ConfirmationAcceptButton.onClick.RemoveAllListeners();
                ConfirmationAcceptButton.onClick.AddListener(() =>
                {
                    // The close call passes the original arguments but leaves foreground at false,
                    // so the panel also moves back beneath the message panel as it closes.
                    DisplayConfirmationPanel(false, force_retry, position, message, title, accept_action, decline_action);
                    Game.Manager.PlaySFX();
                    accept_action();
                });

                // force_retry hides the decline button and leaves its old listener untouched, so
                // the player can only accept.
                if (force_retry)
                {
                    DeclineButton.SetActive(false);
                }
                else
                {
                    DeclineButton.SetActive(true);
                    ConfirmationDeclineButton.onClick.RemoveAllListeners();
                    ConfirmationDeclineButton.onClick.AddListener(() =>
                    {
                        DisplayConfirmationPanel(false, force_retry, position, message, title, accept_action, decline_action);
                        Game.Manager.PlaySFX();
                        decline_action();
                    });
                }
            }

            ConfirmationPanelAnimator.SetBool("toggle", toggle);
        }

        /// <summary>
        /// loading_text is written even when hiding, so the default empty string clears the label.
        /// </summary>
        public void DisplayLoading(bool toggle, string loading_text = "", int variant = 0)
        {
            // The animator variant is the active scene's build index plus one; for example, a
            // scene at build index 2 gives variant 3.
            LoadingPanel.GetComponent<Animator>().SetInteger("variant", SceneManager.GetActiveScene().buildIndex + 1);
            LoadingPanel.SetActive(toggle);
            LoadingText.text = loading_text;
        }
        #endregion

        #region LEADERBOARD
        /// <summary>
        /// Opening clears old rows, shows loading and requests Game.Manager.Leaderboard. The panel
        /// animator opens only in the success callback, after rows and the player's own rank are
        /// filled.
        /// </summary>
        public void DisplayLeaderboardPanel(bool toggle)
        {
            Game.Manager.PlaySFX();

            if (toggle)
            {
                // Destroy takes effect at the end of the frame, so the children stay in place
                // while this loop walks the transform and none are skipped.
                foreach(Transform individual_child in LeaderboardEntryHolder.transform)
                {
                    Destroy(individual_child.gameObject);
                }

                DisplayLoading(true, LocalizationManager.GetLocalizedValue("loading_leaderboard", "Loading Leaderboard..."));

                Game.Manager.Leaderboard((LeaderboardData leaderboard_data) =>
                {
                    // A null list skips row building and resizing, but the panel still opens with
                    // the subscription and own-rank parts.
                    if (leaderboard_data.leaderboard == null)
                    {
                        print("empty board");
                        
                    }
                    else
                    {
                        // Width comes from the layout group's rect. Height starts at top plus
                        // bottom padding minus one spacing, because each row below adds one
                        // spacing and the last row has none after it. Example: padding 10 and 10
                        // with spacing 5 starts at 15.
                        Vector2 sizer_ref = new Vector2(LeaderboardLayoutGroup.GetComponent<RectTransform>().sizeDelta.x,
                        LeaderboardLayoutGroup.padding.top + LeaderboardLayoutGroup.padding.bottom - LeaderboardLayoutGroup.spacing);

                        foreach (LeaderboardRankedData individual_entry in leaderboard_data.leaderboard)
                        {
                            GameObject entry = Instantiate(LeaderboardEntryPrefab, LeaderboardEntryHolder.position, Quaternion.identity, LeaderboardEntryHolder.transform);
                            LANRAREX_UILeaderboardUserData userdata_ui = entry.GetComponent<LANRAREX_UILeaderboardUserData>();
                            userdata_ui.SetName = individual_entry.name;
                            userdata_ui.SetRank = individual_entry.rank.ToString();
                            userdata_ui.SetScore = individual_entry.total;

                            // Each row adds its min height plus spacing, raised to at least
                            // LeaderboardSizer's height. Example: min height 90, spacing 5 and
                            // sizer height 100 add 100 per row, so three rows after the starting
                            // 15 give 315.
                            sizer_ref.y += Mathf.Clamp(entry.GetComponent<LayoutElement>().minHeight + LeaderboardLayoutGroup.spacing, LeaderboardSizer.sizeDelta.y, float.PositiveInfinity);
                        }

                        LeaderboardEntryHolder.sizeDelta = sizer_ref;
                    }


                    // Subscription status "A" hides the subscribe button and shows the player's
                    // own data; any other value, including the "N" default, does the reverse.
                    LeaderboardSubscribeButton.SetActive(!ObscuredPrefs.GetString("SUBSCRIPTIONSTATUS","N").Equals("A"));
                    LeaderboardUserDataUI.SetActive(!LeaderboardSubscribeButton.activeSelf);

                    // Without my_data, the player's row shows rank 0 and score 0.
                    if(leaderboard_data.my_data == null)
                    {
                        UserData.SetRank = "0";
                        UserData.SetScore = "0";
                    }
                    else
                    {
                        UserData.SetRank = leaderboard_data.my_data.rank;
                        UserData.SetScore = leaderboard_data.my_data.total;
                    }

                    LeaderboardPanelAnimator.SetBool("toggle", true);
                    DisplayLoading(false);
                }, (Unity.Error error) =>
                {
                    // On failure, an error message is shown whose OK runs ClosePanels, which also
                    // runs the close-menu action.
                    DisplayMessagePanel(true, UIPosition.CENTER, error.error_message, LocalizationManager.GetLocalizedValue("error_title", "Error!"),()=> {
                        ClosePanels();
                    });
                    DisplayLoading(false);
                });
            }
            else
            {
                LeaderboardPanelAnimator.SetBool("toggle", false);
            }
        }
        #endregion

        #region SETTINGS
        /// <summary>
        /// Registers every toggle in the scene on open and deregisters them on close, so opening
        /// the panel repeatedly does not stack listeners on the settings events.
        /// </summary>
        public void DisplaySettingsPanel(bool toggle)
        {
            Game.Manager.PlaySFX();

            if (toggle)
            {
                // FindObjectsOfType returns only active objects, so toggles must be active at this
                // moment to be registered.
                foreach(LANRAREX_UIToggle toggle_ui in FindObjectsOfType<LANRAREX_UIToggle>())
                {
                    toggle_ui.RegisterEvent();
                }

                SettingsPanelAnimator.SetBool("toggle", true);
            }
            else
            {
                foreach (LANRAREX_UIToggle toggle_ui in FindObjectsOfType<LANRAREX_UIToggle>())
                {
                    toggle_ui.DeregisterEvent();
                }

                SettingsPanelAnimator.SetBool("toggle", false);
            }

            // Runs on both open and close: country selection is hidden while the stored
            // subscription status is "A" and shown otherwise.
            if (ObscuredPrefs.GetString("SUBSCRIPTIONSTATUS", "N").Equals("A"))
            {
                CountrySettingsSelection.SetActive(false);
            }
            else
            {
                CountrySettingsSelection.SetActive(true);
            }
        }

        /// <summary>
        /// Adds the listener and immediately calls it once with the stored value, so a newly
        /// registered toggle shows the saved state without waiting for a change. Defaults when
        /// nothing is stored are on for BGM, SFX and VIBRATION and off for VFX.
        /// </summary>
        public void RegisterEvent(SettingsType settings_type, UnityEngine.Events.UnityAction<bool> toggle_action)
        {
            ToggleSettingsReference[settings_type].AddListener(toggle_action);

            switch (settings_type)
            {
                case SettingsType.BGM:
                    toggle_action(ObscuredPrefs.GetBool("BGM", true));
                    break;
                case SettingsType.SFX:
                    toggle_action(ObscuredPrefs.GetBool("SFX", true));
                    break;
                case SettingsType.VIBRATION:
                    toggle_action(ObscuredPrefs.GetBool("VIBRATION", true));
                    break;
                case SettingsType.VFX:
                    toggle_action(ObscuredPrefs.GetBool("VFX", false));
                    break;
            }
        }

        /// <summary>
        /// Needs the same delegate instance that was registered; RemoveListener matches by
        /// delegate, so passing a fresh lambda removes nothing.
        /// </summary>
        public void DeregisterEvent(SettingsType settings_type, UnityEngine.Events.UnityAction<bool> toggle_action)
        {
            ToggleSettingsReference[settings_type].RemoveListener(toggle_action);
        }

        /// <summary>
        /// The Toggle methods only broadcast the new value to registered listeners; none of them
        /// writes ObscuredPrefs itself.
        /// </summary>
        public void ToggleSFX(bool toggle)
        {
            ToggleSettingsReference[SettingsType.SFX].Invoke(toggle);
        }

        public void ToggleBGM(bool toggle)
        {
            ToggleSettingsReference[SettingsType.BGM].Invoke(toggle);
        }

        public void ToggleVibration(bool toggle)
        {
            ToggleSettingsReference[SettingsType.VIBRATION].Invoke(toggle);
        }

        public void ToggleVFX(bool toggle)
        {
            ToggleSettingsReference[SettingsType.VFX].Invoke(toggle);
        }
        #endregion

        #region HELP
        /// <summary>
        /// Opening first closes the message and confirmation panels and runs the close-menu action,
        /// then starts at the first help page with only the right arrow shown.
        /// </summary>
        public void DisplayHelpPanel(bool toggle)
        {
            Game.Manager.PlaySFX();

            if (toggle)
            {
                ClosePanels();
                CurrentHelpPanelDisplayIndex = 0;
                HelpScrollLeftButton.SetActive(false);
                HelpScrollRightButton.SetActive(true);
                HelpPanelAnimator.SetBool("toggle", true);
            }
            else
            {
                HelpPanelAnimator.SetBool("toggle", false);
            }
        }

        /// <summary>
        /// Shows each arrow only where there is a page beyond it. With 4 pages (childCount 4),
        /// index 0 shows right only, index 1 or 2 shows both, and index 3 shows left only.
        /// </summary>
        public void SnappingPanelCheck(int new_step_index)
        {
            HelpScrollLeftButton.SetActive(new_step_index > 0);
            HelpScrollRightButton.SetActive(new_step_index < HelpPanelDisplayList.childCount - 1);
        }
        #endregion

        #region STORE
        /// <summary>
        /// Opening shows loading, removes old tabs and rebuilds the shop through GetStoreCredit.
        /// The panel animator opens only after the packages are built.
        /// </summary>
        public void DisplayShopPanel(bool toggle)
        {
            Game.Manager.PlaySFX();

            if (toggle)
            {
                DisplayLoading(true, LocalizationManager.GetLocalizedValue("loading_shop", "Loading Shop..."));

                foreach (Transform tab_child in ShopTabTransform.transform)
                {
                    Destroy(tab_child.gameObject);
                }

                GetStoreCredit(() =>
                {
                    ShopPanelAnimator.SetBool("toggle", true);
                    DisplayLoading(false);
                }, (Unity.Error error) =>
                {
                    // Code "320" closes panels without a message; any other code shows the error
                    // text, whose OK closes panels.
                    switch (error.error_code)
                    {
                        case "320":
                            ClosePanels();
                            break;
                        default:
                            DisplayMessagePanel(true, UIPosition.CENTER, error.error_message, LocalizationManager.GetLocalizedValue("error_title", "Error!"), () =>
                            {
                                ClosePanels();
                            });
                            break;
                    }

                    DisplayLoading(false);
                });
            }
            else
            {
                ShopPanelAnimator.SetBool("toggle", false);
            }
        }
        
        /// <summary>
        /// Builds one selector and one tab holding an entry per credit package, sizes the tab and
        /// then calls success_action. On failure, the retry dialog either calls this method again
        /// with the same callbacks or hands the error to fail_action; each retry builds a new
        /// selector and tab.
        /// </summary>
        private void GetStoreCredit(UnityEngine.Events.UnityAction success_action, UnityEngine.Events.UnityAction<Unity.Error> fail_action)
        {
            Game.Manager.StoreCredit((List<StoreCreditEntryData> product_reference_list) =>
            {
                productList = product_reference_list;
                GameObject selector = Instantiate(ShopSelectorPrefab, ShopSelectorTransform.transform);
                // Resetting local position and scale keeps each instance at its parent's origin at
                // unit scale, whatever transform the prefab was saved with.
                selector.transform.localPosition = Vector3.zero;
                selector.transform.localScale = Vector3.one;

                GameObject tab = Instantiate(ShopTabPrefab, ShopTabTransform.transform);
                tab.transform.localPosition = Vector3.zero;
                tab.transform.localScale = Vector3.one;

                // Content height is taken from the tab's own rect, and width starts at 0 and grows
                // per package below.
                Vector2 inventory_sizer = tab.GetComponent<LANRAREX_UIStoreTab>().GetRectTransform.sizeDelta;
                Vector2 sizer_ref = new Vector2(0, inventory_sizer.y);
                foreach (StoreCreditEntryData individual_product in product_reference_list)
                {
                    // Each iteration gets its own copy, and that copy is what the purchase closure
                    // for this entry captures.
                    StoreCreditEntryData product_data_cache = individual_product;
                    GameObject entry = Instantiate(ShopEntryPrefab, tab.GetComponent<LANRAREX_UIStoreTab>().GetScrollRect.content.transform);
                    entry.transform.localPosition = Vector3.zero;
                    entry.transform.localScale = Vector3.one;

                    LANRAREX_UIStoreEntry store_entry = entry.GetComponent<LANRAREX_UIStoreEntry>();
                    // Example: five entries with a preferred width of 220 give a content width of
                    // 1100.
                    sizer_ref.x += store_entry.GetComponent<LayoutElement>().preferredWidth;

                    LANRAREX_UIProductInfo product_asset = new LANRAREX_UIProductInfo();
                    // Packages whose id has no asset in the lookup keep the default credit sprite.
                    Sprite sprite = DefaultCreditSprite;
                    if (ShopProductAssetReference.TryGetValue(product_data_cache.id.ToString(), out product_asset))
                    {
                        sprite = product_asset.GetProductSprite;
                    }

                    // The purchase route is chosen when the button is tapped, not when the entry
                    // is built, so it uses the telco flag and country in effect at that moment.
                    switch (Game.Manager.GetOSVersion)
                    {
                        case OS_TYPE.ANDROID:
                            // The label is TextMeshPro rich text: the name, a new line, then "X"
                            // at size 20 and the top-up amount at size 25. For example, name
                            // "Pack" and top_up 50 give
                            // "Pack\n<size=20>X</size><size=25>50</size>".
                            store_entry.SetupCreditPackageEntry(sprite, product_data_cache.name + "\n<size=20>X</size><size=25>" + product_data_cache.top_up + "</size>", product_data_cache.description, product_data_cache.price, () =>
                            {
                                //MALAYSIA
                                if (Game.Manager.IsContestTelco && LocalizationManager.instance.SelectedCountry != LocalizationManager.Country.LKA)
                                {
                                    // IDN players on the contest telco are sent to the web top-up
                                    // page with the saved token, device model and package id
                                    // instead of buying in game.
                                    if (LocalizationManager.instance.SelectedCountry == LocalizationManager.Country.IDN)
                                    {
                                        UnityDeeplinks _unityDeeplinks = GameObject.Find("UnityDeeplinks").GetComponent<UnityDeeplinks>();
                                        _unityDeeplinks.OpenWeb("https://www.topup.example/in-game-aoc?type=iod&token=" + ObscuredPrefs.GetString("TOKEN") + "&device_model=" + UltimateGameManager.instance.GetDeviceModel() + "&package_id=" + product_data_cache.id);
                                    }
                                    else
                                    {
                                        // Other non-LKA countries on the contest telco are charged
                                        // through the WAP purchase.
                                        DoWAPPurchase(product_data_cache);
                                    }
                                }

                                //SRI LANKA
                                else if (Game.Manager.IsContestTelco && LocalizationManager.instance.SelectedCountry == LocalizationManager.Country.LKA)
                                {
                                    // LKA players on the contest telco also go through the WAP
                                    // purchase.
                                    DoWAPPurchase(product_data_cache);
                                }

                                //NON MOBILE DATA LINE
                                else
                                {
                                    // Players not on the contest telco go through the store
                                    // purchase, passing the package id and store_id_google.
                                    DoPurchaseCredits(product_data_cache.id, product_data_cache.store_id_google);
                                }
                            },product_data_cache.is_promo);
                            break;
                        case OS_TYPE.IOS:
                            // Same routing as the Android branch above.
                            store_entry.SetupCreditPackageEntry(sprite, product_data_cache.name + "\n<size=20>X</size><size=25>" + product_data_cache.top_up + "</size>", product_data_cache.description, product_data_cache.price, () =>
                            {
                                //MALAYSIA
                                if (Game.Manager.IsContestTelco && LocalizationManager.instance.SelectedCountry != LocalizationManager.Country.LKA)
                                {
                                    if (LocalizationManager.instance.SelectedCountry == LocalizationManager.Country.IDN)
                                    {
                                        UnityDeeplinks _unityDeeplinks = GameObject.Find("UnityDeeplinks").GetComponent<UnityDeeplinks>();
                                        _unityDeeplinks.OpenWeb("https://www.topup.example/in-game-aoc?type=iod&token=" + ObscuredPrefs.GetString("TOKEN") + "&device_model=" + UltimateGameManager.instance.GetDeviceModel() + "&package_id=" + product_data_cache.id);
                                    }
                                    else
                                    {
                                        DoWAPPurchase(product_data_cache);
                                    }
                                }

                                //SRI LANKA
                                else if (Game.Manager.IsContestTelco && LocalizationManager.instance.SelectedCountry == LocalizationManager.Country.LKA)
                                {
                                    DoWAPPurchase(product_data_cache);
                                }

                                //NON MOBILE DATA LINE
                                else
                                {
                                    DoPurchaseCredits(product_data_cache.id, product_data_cache.store_id_google);
                                }


                            }, product_data_cache.is_promo);
                            break;
                        default:
                            // Other platforms take the web or WAP route when IsContestTelco is
                            // false and the country is not LKA, and the store purchase in every
                            // other case.
                            store_entry.SetupCreditPackageEntry(sprite, product_data_cache.name + "\n<size=20>X</size><size=25>" + product_data_cache.top_up + "</size>", product_data_cache.description, product_data_cache.price, () =>
                            {
                                //MALAYSIA
                                if (!Game.Manager.IsContestTelco && LocalizationManager.instance.SelectedCountry != LocalizationManager.Country.LKA)
                                {
                                    if (LocalizationManager.instance.SelectedCountry == LocalizationManager.Country.IDN)
                                    {
                                        UnityDeeplinks _unityDeeplinks = GameObject.Find("UnityDeeplinks").GetComponent<UnityDeeplinks>();
                                        _unityDeeplinks.OpenWeb("https://www.topup.example/in-game-aoc?type=iod&token=" + ObscuredPrefs.GetString("TOKEN") + "&device_model=" + UltimateGameManager.instance.GetDeviceModel() + "&package_id=" + product_data_cache.id);
                                    }
                                    else
                                    {
                                        DoWAPPurchase(product_data_cache);
                                    }
                                }

                                //NON MOBILE DATA LINE
                                else
                                {
                                    DoPurchaseCredits(product_data_cache.id, product_data_cache.store_id_google);
                                }
                            }, product_data_cache.is_promo);
                            break;
                    }
                }

                // The summed size is applied after all entries exist, so the scroll content spans
                // every package.
                tab.GetComponentInChildren<LANRAREX_UIStoreTab>().GetRectTransform.sizeDelta = sizer_ref;

                success_action();
            }, (Unity.Error error) =>
            {
                // The error is logged before the retry dialog is shown; the error object passed to
                // fail_action is this first one.
                Game.Manager.Log(error.error_code + " - " + error.error_message);
                Game.Manager.ToggleRetryAPI(true, false, () =>
                {
                    GetStoreCredit(success_action, fail_action);
                }, () =>
                {
                    fail_action(error);
                });
            });
        }
  

    /// <summary>
    /// Charges a package through Game.Manager.WapPurchaseCredits while loading is shown, and on
    /// success stores the returned credit amount. On failure, retry opens the web top-up page for
    /// IDN or repeats this purchase for other countries; cancel shows a cancelled message.
    /// </summary>
    private void DoWAPPurchase(StoreCreditEntryData product_data_cache)
        {
            Game.Manager.PlaySFX();
            Game.Manager.ToggleLoading(true, "Processing purchase...");
            Game.Manager.WapPurchaseCredits(product_data_cache, (int credit) =>
            {
                Game.Manager.ToggleLoading(false);
                // Only the Credit entry is passed, carrying the amount the purchase call returned.
                Game.Manager.UpdateItemCount(new Dictionary<ProductIdentifier, ObscuredInt>()
                {
                    { ProductIdentifier.Credit, credit }
                });
            }, (Unity.Error error) =>
            {
                Game.Manager.Log(error.error_code + " - " + error.error_message);
                Game.Manager.ToggleLoading(false);
                Game.Manager.ToggleRetryAPI(true, false, () =>
                {
                    if (LocalizationManager.instance.SelectedCountry == LocalizationManager.Country.IDN)
                    {
                        UnityDeeplinks _unityDeeplinks = GameObject.Find("UnityDeeplinks").GetComponent<UnityDeeplinks>();
                        _unityDeeplinks.OpenWeb("https://www.topup.example/in-game-aoc?type=iod&token=" + ObscuredPrefs.GetString("TOKEN") + "&device_model=" + UltimateGameManager.instance.GetDeviceModel() + "&package_id=" + product_data_cache.id);
                    }
                    else
                    {
                        DoWAPPurchase(product_data_cache);
                    }
                }, () =>
                {
                    Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("purchase", "Purchase"), LocalizationManager.GetLocalizedValue("purchase_canceled", "Purchase cancelled."));
                });
            });
        }

        /// <summary>
        /// Looks the package up in productList and buys it with the store id for the current
        /// platform; on other platforms nothing happens. productList must be filled and contain the
        /// id, because FirstOrDefault gives null for a missing id and its store id is then read
        /// directly.
        /// </summary>
        public void DoPurchaseCreditsFromDeeplink(int id)
        {
            StoreCreditEntryData storeItem = productList.Where(x => x.id == id).FirstOrDefault();

            switch (Game.Manager.GetOSVersion)
            {
                case OS_TYPE.ANDROID:
                    DoPurchaseCredits(id, storeItem.store_id_google);
                    break;
                case OS_TYPE.IOS:
                    DoPurchaseCredits(id, storeItem.store_id_apple);
                    break;
            }
        }

        /// <summary>
        /// Store purchase with loading shown; on success, the returned amount becomes the Credit
        /// entry passed to UpdateItemCount.
        /// </summary>
        private void DoPurchaseCredits(int package_id, string product_id)
        {
            Game.Manager.PlaySFX();
            Game.Manager.ToggleLoading(true, "Processing purchase...");
            Game.Manager.PurchaseCredits(package_id, product_id, (int credit) =>
            {
                Game.Manager.ToggleLoading(false);
                Game.Manager.UpdateItemCount(new Dictionary<ProductIdentifier, ObscuredInt>()
                {
                    { ProductIdentifier.Credit, credit }
                });
            }, (Unity.Error error) =>
            {
                Game.Manager.Log(error.error_code + " - " + error.error_message);
                Game.Manager.ToggleLoading(false);
                Game.Manager.ToggleRetryAPI(true, false, () =>
                {
                    // Retry repeats the purchase with the same package and product ids, and each
                    // failure offers the dialog again.
                    DoPurchaseCredits(package_id, product_id);
                }, () =>
                {
                    Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("purchase", "Purchase"), LocalizationManager.GetLocalizedValue("purchase_canceled", "Purchase cancelled."));
                });
            });
        }

        private void GetStoreData(ProductCategory category, UnityEngine.Events.UnityAction success_action, UnityEngine.Events.UnityAction<Unity.Error> fail_action)
        {
            Game.Manager.StoreItem(category.ToString(), (StoreItemData store_item_data) =>
            {
                GameObject selector = Instantiate(ShopSelectorPrefab, ShopSelectorTransform.transform);
                selector.transform.localPosition = Vector3.zero;

                GameObject tab = Instantiate(ShopTabPrefab, ShopTabTransform.transform);
                tab.transform.localPosition = Vector3.zero;
                foreach (StoreProductData individual_product in store_item_data.store)
                {
                    StoreProductData product_data_cache = individual_product;
                    GameObject entry = Instantiate(ShopEntryPrefab, tab.transform);
                    entry.transform.localPosition = Vector3.zero;
                    bool unique_product = ShopProductAssetReference[product_data_cache.id].GetProductUniquePurchase;
                    LANRAREX_UIStoreEntry store_entry = entry.GetComponent<LANRAREX_UIStoreEntry>();

                    store_entry.SetupInGameItemEntry(ShopProductAssetReference[product_data_cache.id].GetProductSprite, product_data_cache.name, product_data_cache.description, ProductsOwned(product_data_cache.id, store_item_data), product_data_cache.gem_cost, unique_product,
                        () =>
                        {
                            Game.Manager.PurchaseInGameItem(product_data_cache.id, (AccountItem account_item) =>
                            {

                            }, (Unity.Error error) =>
                            {

                            });
                        });
                }

                success_action();
            }, (Unity.Error error) =>
            {
                Game.Manager.ToggleRetryAPI(true, false, () =>
                {
                    GetStoreData(category, success_action, fail_action);
                }, () =>
                {
                    fail_action(error);
                });
            });
        }

        private int ProductsOwned(string item_id, StoreItemData store_item_data)
        {
            int sum = 0;
            
            return sum;
        }
        #endregion

        #region SUBSCRIBE
        /// <summary>
        /// For IDN, the toggle is not consulted: it asks for the mobile number through the
        /// deeplinks component if one exists and opens the web top-up page in that callback. Other
        /// countries open or close the subscribe panel.
        /// </summary>
        public void DisplaySubscribePanel(bool toggle, UnityEngine.Events.UnityAction subscribe_action = null)
        {
            Game.Manager.PlaySFX();

            if (LocalizationManager.instance.SelectedCountry == LocalizationManager.Country.IDN)
            {
                UnityDeeplinks _unityDeeplinks =  FindObjectOfType<UnityDeeplinks>();
                if (_unityDeeplinks != null) 
                _unityDeeplinks.RequestMobileNumber(()=> {
                    UnityDeeplinks deeplinks = GameObject.Find("UnityDeeplinks").GetComponent<UnityDeeplinks>();
                    deeplinks.OpenWeb("http://www.topup.example/in-game-aoc");
                });
            }
            else if (toggle)
            {
                // The listener is replaced only when an action is supplied; without one, the
                // button keeps whatever action it had before.
                if (subscribe_action != null)
                {
                    SubscribeReceivedButton.onClick.RemoveAllListeners();
                    SubscribeReceivedButton.onClick.AddListener(subscribe_action);
                }

                SubscribePanelAnimator.SetBool("toggle", true);
            }
            else
            {
                SubscribePanelAnimator.SetBool("toggle", false);
            }
        }
        #endregion

        #region USER_UPDATE
        /// <summary>
        /// Opening clears the name field and wires both buttons. Update sends the typed name
        /// together with the currently selected country and language, and its error codes decide
        /// whether the panel comes back.
        /// </summary>
        public void DisplayUpdateName(bool toggle, UnityEngine.Events.UnityAction success_action = null, UnityEngine.Events.UnityAction cancel_action = null)
        {
            Game.Manager.PlaySFX();

            if (toggle)
            {
                NameUpdateField.text = string.Empty;

                UpdateNameButton.onClick.RemoveAllListeners();
                UpdateNameButton.onClick.AddListener(() =>
                {
                    Game.Manager.ToggleLoading(true);
                    // Country and language are sent as their enum names, so the profile update
                    // does not change them.
                    Game.Manager.UpdateProfile(NameUpdateField.text, LocalizationManager.instance.SelectedCountry.ToString(), LocalizationManager.instance.SelectedLanguage.ToString(), () =>
                    {
                        Game.Manager.ToggleLoading(false);
                        if (success_action != null)
                            success_action();

                        DisplayUpdateName(false);
                    }, (Unity.Error error) =>
                    {
                        Game.Manager.ToggleLoading(false);
                        // Every error branch closes the panel first; the message or retry dialog
                        // shown next decides whether it reopens.
                        switch (error.error_code)
                        {
                            // Codes 300 and 310 reopen the panel with the same callbacks after the
                            // player dismisses the message.
                            case "300":
                                DisplayUpdateName(false);
                                Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("profile", "Profile"), LocalizationManager.GetLocalizedValue("insert_name", "Please insert your name."), () =>
                                {
                                    Game.Manager.ToggleLoading(false);
                                    DisplayUpdateName(toggle, success_action, cancel_action);

                                });

                                break;
                            case "310":
                                DisplayUpdateName(false);
                                Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("update_name_title", "Update Name"), LocalizationManager.GetLocalizedValue("update_name_exist", "Name already exists."), () =>
                                {
                                    DisplayUpdateName(true, success_action, cancel_action);
                                });
                                break;
                            default:
                                DisplayUpdateName(false);
                                // Other codes offer a retry, which reopens the empty panel with
                                // success_action only and no cancel_action. Cancelling shows a
                                // cancelled message whose OK keeps the panel closed.
                                Game.Manager.ToggleRetryAPI(true, false, () =>
                                {
                                    DisplayUpdateName(toggle, success_action);
                                }, () =>
                                {
                                    Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("update_name", "Update Name"), LocalizationManager.GetLocalizedValue("update_name_canceled", "Update name operation cancelled."), () =>
                                    {
                                        DisplayUpdateName(false);
                                    });
                                });
                                break;
                        }
                    });
                });

                // Cancel closes the panel and then runs cancel_action if one was given.
                CancelUpdateNameButton.onClick.RemoveAllListeners();
                CancelUpdateNameButton.onClick.AddListener(() =>
                {
                    DisplayUpdateName(false);
                    if (cancel_action != null)
                        cancel_action();
                });
            }

            // Runs on both paths; closing leaves the button listeners in place until the next open
            // replaces them.
            UpdateProfilePanelAnimator.SetBool("toggle", toggle);
        }
        #endregion

        #region LUCKY_CHEST
        /// <summary>
        /// On every call, open or close, refreshes product counters and hides both prize panels.
        /// Opening also re-enables the chest buttons, resets the chest animation and shows the
        /// Credit count in the description.
        /// </summary>
        public void DisplayLuckyChest(bool toggle)
        {
            Game.Manager.PlaySFX();

            Game.Manager.UpdateProductCounters();
            PrizePanel.SetActive(false);
            eventPrizePanel.SetActive(false);

            if (toggle)
            {
                foreach(Button button in LuckyChestSelectors)
                {
                    button.interactable = true;
                }
                LuckyChestSelectorAnimator.SetBool("Open", false);
                // The description is three parts: a localized prefix, the Credit count and a
                // localized suffix. With the default texts and a count of 5 it reads "Tap on a
                // tool kit to open for 1 GEM\n(5 tries left)".
                LuckyChestDescriptionText.text = LocalizationManager.GetLocalizedValue("tap_on_tool_kit", "Tap on a tool kit to open for 1 GEM\n(") + Game.Manager.GetItemCount(ProductIdentifier.Credit) + LocalizationManager.GetLocalizedValue("tries_left", " tries left)");
                LuckyChestAnimator.SetBool("toggle", true);
            }
            else
            {
                LuckyChestAnimator.SetBool("toggle", false);
            }
        }

        /// <summary>
        /// Maps the button's value to a chest number: exactly 0 gives chest 1, exactly 0.5 gives
        /// chest 2, and anything else, such as 1, gives chest 3. The same value later drives the
        /// animator's "Select" float.
        /// </summary>
        public void ExecuteLuckyChest(float choice)
        {
            int chestNo = 1;
            if (choice == 0)
            {
                chestNo = 1;
            }
            else if(choice == 0.5)
            {
                chestNo = 2;
            }
            else
            {
                chestNo = 3;
            }
            Game.Manager.PlaySFX();
            Game.Manager.ToggleLoading(true, "Processing, please wait...");
            LuckyChestDescriptionText.text = LocalizationManager.GetLocalizedValue("processing", "Processing...");
            // On success, the Credit count is set to gem_balance, while the description shows
            // credit_lucky_draw_balance as the tries left.
            Game.Manager.LuckyDraw(chestNo, (LuckyDrawData lucky_draw_data) =>
            {
                Game.Manager.UpdateItemCount(new Dictionary<ProductIdentifier, ObscuredInt>()
                {
                    { ProductIdentifier.Credit, lucky_draw_data.gem_balance }
                });
                LuckyChestDescriptionText.text = LocalizationManager.GetLocalizedValue("tap_on_tool_kit", "Tap on a tool kit to open for 1 GEM\n(") + lucky_draw_data.credit_lucky_draw_balance + LocalizationManager.GetLocalizedValue("tries_left", " tries left)");

                // has_option "Y", in either case, means the draw offers two prizes to choose from;
                // anything else, including null or empty, is a single prize.
                if (!string.IsNullOrEmpty(lucky_draw_data.has_option) && lucky_draw_data.has_option.Equals("Y", StringComparison.OrdinalIgnoreCase))
                {
                    StartCoroutine(LoadEventLuckyChestResult(choice, lucky_draw_data));
                }
                else
                {
                    StartCoroutine(LoadLuckyChestResult(choice, lucky_draw_data.image, lucky_draw_data.prizeName));
                }
            }, (Unity.Error error) =>
            {
                // Loading is cleared here because the success path only clears it once the prize
                // image download has ended.
                Game.Manager.ToggleLoading(false);
                Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("error", "Error"), error.error_message);
            });
        }

        /// <summary>
        /// Shows the two-option result. option must hold at least two entries: index 0 fills the
        /// left button and index 1 the right.
        /// </summary>
        private IEnumerator LoadEventLuckyChestResult(float choice, LuckyDrawData luckyDrawData)
        {
            // The single-prize image is hidden and the border is turned off while the two-option
            // panel is shown.
            PrizeImage.enabled = false;
            eventPrizePanel.SetActive(true);
            prizePanelBorder.SetActive(false);

            var parallel = Observable.WhenAll(
                ObservableWWW.GetWWW(luckyDrawData.option[0].image),
                ObservableWWW.GetWWW(luckyDrawData.option[1].image));

            bool leftImageLoaded = false;
            bool rightImageLoaded = false;
            Sprite leftSprite = null;
            Sprite rightSprite = null;

            ObservableWWW.GetWWW(luckyDrawData.option[0].image).Subscribe(result =>
            {
                leftImageLoaded = true;
                // Sprites cover the whole downloaded texture with a bottom-left pivot of (0,0).
                leftSprite = Sprite.Create(result.texture, new Rect(0, 0, result.texture.width, result.texture.height), new Vector2(0, 0));
            }, error =>
            {
                leftImageLoaded = true;
            });

            ObservableWWW.GetWWW(luckyDrawData.option[1].image).Subscribe(result =>
            {
                rightImageLoaded = true;
                rightSprite = Sprite.Create(result.texture, new Rect(0, 0, result.texture.width, result.texture.height), new Vector2(0, 0));

            }, error =>
            {
                rightImageLoaded = true;
            });

            // Both downloads must finish before the chest opens. The flags are polled every two
            // seconds, so the result appears up to two seconds after the slower image arrives. The
            // loop only ends once both downloads have ended; a failed one builds no sprite.
            while (!leftImageLoaded || !rightImageLoaded)
            {
                yield return new WaitForSeconds(2);
            }

            // The chest opens only after both downloads have ended, using the same choice value
            // that picked the chest number.
            LuckyChestSelectorAnimator.SetFloat("Select", choice);
            LuckyChestSelectorAnimator.SetBool("Open", true);

            Image leftButtonImage = eventPrizeLeft.GetComponent<Image>();

            // A failed download leaves the button's current sprite in place; the prize name below
            // is still filled in.
            if (leftSprite != null)
            {
                leftButtonImage.sprite = leftSprite;
            }

            prizeLeftName.text = luckyDrawData.option[0].prizeName;

            Image rightButtonImage = eventPrizeRight.GetComponent<Image>();

            if (rightSprite != null)
            {
                rightButtonImage.sprite = rightSprite;
            }

            prizeRightName.text = luckyDrawData.option[1].prizeName;

            LuckyChestDescriptionText.text = LocalizationManager.GetLocalizedValue("check_the_prize", "Check out your prize!"); ;
            Game.Manager.ToggleLoading(false);
            // Storing the draw last means ExchangePrize can act only once both options are on
            // screen.
            this.prizeData = luckyDrawData;

            yield return null;
        }

        /// <summary>
        /// buttonId indexes prizeData.option, so 0 claims the left prize and 1 the right, matching
        /// how LoadEventLuckyChestResult filled the buttons. The fulfillment id is sent as a
        /// string.
        /// </summary>
        public void ExchangePrize(int buttonId)
        {
            if (prizeData == null)
                return;

            Game.Manager.ToggleLoading(true, "Processing, please wait...");
            Game.Manager.ExchangeEventTicket(prizeData.prize_fulfillment_id.ToString(), prizeData.option[buttonId].prize_id, (string result) =>
            {
                Game.Manager.ToggleLoading(false);
                // The server's result string is shown as the success message; its OK closes the
                // message and resets the chest through Game.Manager.
                Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("success", "Success"), result, () =>
                {
                    Game.Manager.ToggleMessage(false);
                    Game.Manager.ResetLuckyChest();
                });
            }, (Unity.Error error) =>
            {
                switch (error.error_code)
                {
                    // These four codes end the exchange: the message tells the player to contact
                    // support, and its OK resets the chest.
                    case "301":
                    case "302":
                    case "320":
                    case "321":
                        Game.Manager.ToggleLoading(false);
                        Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("error", "Error"), LocalizationManager.GetLocalizedValue("unable_exchange", "Unable to exchange your prize. Please contact our customer service."), () =>
                        {
                            Game.Manager.ToggleMessage(false);
                            Game.Manager.ResetLuckyChest();
                        });
                        break;
                    // Any other code offers a retry: dismissing the message calls ExchangePrize
                    // again for the same button, as often as the player dismisses it.
                    default:
                        Game.Manager.ToggleLoading(false);
                        Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("error", "Error"), LocalizationManager.GetLocalizedValue("failed_retry", "Connection failed, please retry."), () =>
                        {
                            Game.Manager.ToggleMessage(false);
                            ExchangePrize(buttonId);
                        });
                        break;
                }
            });
        }

        private IEnumerator LoadLuckyChestResult(float choice, string image_url, string prize_name)
        {
            // The chest opens inside the download callback, so it stays closed and loading stays
            // on until the prize image arrives; a failed download clears loading and says so. The
            // coroutine itself returns immediately.
            ObservableWWW.GetWWW(image_url).Subscribe(result =>
            {
                LuckyChestSelectorAnimator.SetFloat("Select", choice);
                LuckyChestSelectorAnimator.SetBool("Open", true);
                // Same full-texture, bottom-left-pivot sprite as the event result.
                PrizeImage.sprite = Sprite.Create(result.texture, new Rect(0, 0, result.texture.width, result.texture.height), new Vector2(0, 0));
                LuckyChestDescriptionText.text = LocalizationManager.GetLocalizedValue("check_the_prize", "Check out your prize!");
                foreach (TextMeshProUGUI prize_text in LuckyChestPrizeText)
                {
                    prize_text.text = prize_name;
                }

                Game.Manager.ToggleLoading(false);
            }, error =>
            {
                Game.Manager.ToggleLoading(false);
                Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("error", "Error"), LocalizationManager.GetLocalizedValue("server_not_responsive", "Server not responsive.\nPlease try again later."));
            });
            yield return null;
        }

        /// <summary>
        /// Performs the same reset as opening DisplayLuckyChest, without touching the panel's
        /// toggle or playing a sound. The description reads the Credit count after
        /// UpdateProductCounters has run.
        /// </summary>
        public void ResetLuckyChest()
        {
            foreach (Button button in LuckyChestSelectors)
            {
                button.interactable = true;
            }

            Game.Manager.UpdateProductCounters();
            PrizePanel.SetActive(false);
            eventPrizePanel.SetActive(false);
            LuckyChestSelectorAnimator.SetBool("Open", false);
            LuckyChestDescriptionText.text = LocalizationManager.GetLocalizedValue("tap_on_tool_kit", "Tap on a tool kit to open for 1 GEM\n(") + Game.Manager.GetItemCount(ProductIdentifier.Credit) + LocalizationManager.GetLocalizedValue("tries_left", " tries left)"); ;
        }
        #endregion

        #region LINKING
        /// <summary>
        /// Opening fills the profile text from the local name and high score, then fetches account
        /// details. The panel animator opens only after that call succeeds; retry reloads the whole
        /// panel.
        /// </summary>
        public void DisplayLinkAccount(bool toggle)
        {
            Game.Manager.PlaySFX();

            if (toggle)
            {
                PlayerProfile.text = LocalizationManager.GetLocalizedValue("name_color_size", "<size=15><color=#FFFF00>Name\n</size></color>") 
                    + Game.Manager.GetPlayerName 
                    + LocalizationManager.GetLocalizedValue("highscore_color_size", "\n<size=15><color=#FFFF00>High Score\n</size></color>") 
                    + Game.Manager.GetPlayerHiscore;

                Game.Manager.AccountDetails((AccountDetailData account_detail_data) =>
                {
                    // "N" shows Logged Out; any other value shows Connected.
                    FacebookLinkStatus.text = account_detail_data.link_facebook.Equals("N") ? LocalizationManager.GetLocalizedValue("logged_out_color","<color=#969696>Logged Out</color>") : LocalizationManager.GetLocalizedValue("connected_color","<color=#00FF00>Connected</color>");
                    GoogleLinkStatus.text = account_detail_data.link_google.Equals("N") ? LocalizationManager.GetLocalizedValue("logged_out_color","<color=#969696>Logged Out</color>") : LocalizationManager.GetLocalizedValue("connected_color", "<color=#00FF00>Connected</color>");
                    // "A" shows Subscribed, "I" shows Inactive, and any other value shows Not
                    // Subscribed.
                    TelcoLinkStatus.text = account_detail_data.telco_subscription.Equals("A") ? LocalizationManager.GetLocalizedValue("subscribed_color", "<color=#00FF00>Subscribed</color>") 
                    : account_detail_data.telco_subscription.Equals("I") ? LocalizationManager.GetLocalizedValue("inactive_color", "<color=#969696>Inactive</color>") : LocalizationManager.GetLocalizedValue("notsubscribed_color", "<color=#969696>Not\nSubscribed</color>");
                    
                    // With an active subscription the link button is hidden, and the unlink button
                    // is shown for every country except "LKA". Without one, only the link button
                    // is shown.
                    if (account_detail_data.telco_subscription.Equals("A"))
                    {
                        if(account_detail_data.country =="LKA")
                        {
                            UnlinkTelcoObject.SetActive(false);
                        }
                        else
                        {
                            UnlinkTelcoObject.SetActive(true);
                        }
                        LinkTelcoObject.SetActive(false);
                    }
                    else
                    {
                        LinkTelcoObject.SetActive(true);
                        UnlinkTelcoObject.SetActive(false);
                    }
                    LinkAccountAnimator.SetBool("toggle", true);

                }, (Unity.Error error) =>
                {
                    Game.Manager.ToggleRetryAPI(true, false, () =>
                    {
                        DisplayLinkAccount(true);
                    }, () =>
                    {
                        Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("link_account", "Link Account"), LocalizationManager.GetLocalizedValue("operation_canceled", "Operation cancelled."));
                    });
                });
            }
            else
            {
                LinkAccountAnimator.SetBool("toggle", false);
            }
        }

        /// <summary>
        /// Only the success label is specific to the provider; the request, the confirmation and
        /// the retries all run in LinkAccountRequest.
        /// </summary>
        public void LinkFacebook()
        {
            Game.Manager.PlaySFX();
            LinkAccountRequest("facebook", () => 
            {
                FacebookLinkStatus.text = LocalizationManager.GetLocalizedValue("connected_color","<color=#00FF00>Connected</color>");
            });
        }

        public void LinkGoogle()
        {
            Game.Manager.PlaySFX();
            LinkAccountRequest("google", () => 
            {
                GoogleLinkStatus.text = LocalizationManager.GetLocalizedValue("connected_color","<color=#00FF00>Connected</color>");
            });
        }

        /// <summary>
        /// Telco linking needs ValidateConnectionSettings(true) to pass; otherwise the
        /// mobile-connection message is shown and no request is sent.
        /// </summary>
        public void LinkMSISDN()
        {
            Game.Manager.PlaySFX();
            if (Game.Manager.ValidateConnectionSettings(true))
            {
                LinkAccountRequest("telco", () => 
                {
                   TelcoLinkStatus.text = LocalizationManager.GetLocalizedValue("subscribed_color","<color=#00FF00>Subscribed</color>");
                });
            }
            else
            {
                Game.Manager.ToggleMobileConnectionMessage();
            }
        }

        public void UnlinkTelcoSubscription()
        {
            Game.Manager.PlaySFX();
            // Opens the stored unsubscribe address, or a fixed fallback address when none is
            // stored.
            Application.OpenURL(ObscuredPrefs.GetString("UNSUBSCRIBEURL","www.google.com"));
        }

        /// <summary>
        /// First step of linking: the request returns a request_id and whether the provider profile
        /// already belongs to another game account. If it does, the player must confirm moving it
        /// to this account; if not, the link is confirmed straight away.
        /// </summary>
        public void LinkAccountRequest(string social_provider, UnityEngine.Events.UnityAction success_link_action)
        {
            Game.Manager.PlaySFX();
            Game.Manager.LinkAccountRequest(social_provider, (int request_id, bool account_exists) =>
            {
                Game.Manager.ToggleLoading(false);
                if (account_exists)
                {
                    // The prompt is a localized prefix, the raw provider string and a localized
                    // suffix, for example "This google profile is already linked to another game
                    // account…".
                    DisplayConfirmationPanel(true, false, UIPosition.CENTER, LocalizationManager.GetLocalizedValue("this", "This ") + social_provider + LocalizationManager.GetLocalizedValue("link_again", " profile is already linked to another game account.\nLink to this game account instead?"),
                        LocalizationManager.GetLocalizedValue("account_link", "Account Link"), () =>
                        {
                            LinkAccountConfirm(request_id, success_link_action, social_provider);
                        }, () =>
                        {
                            DisplayConfirmationPanel(false);
                            DisplayMessagePanel(true, UIPosition.CENTER, LocalizationManager.GetLocalizedValue("link_canceled", "Account linking cancelled."), LocalizationManager.GetLocalizedValue("account_link", "Account Link"));
                        });
                }
                else
                {
                    LinkAccountConfirm(request_id, success_link_action, social_provider);
                }
            }, (Unity.Error error) =>
            {
                // Retry repeats the whole request; cancel closes any confirmation and shows a
                // fixed cancelled message.
                Game.Manager.ToggleRetryAPI(true, false, () =>
                {
                    LinkAccountRequest(social_provider, success_link_action);
                }, () =>
                {
                    DisplayConfirmationPanel(false);
                    DisplayMessagePanel(true, UIPosition.CENTER, "Account linking cancelled.", "Account Link");
                });
            });
        }

        /// <summary>
        /// Second step of linking: it completes the request and, on success, updates the status
        /// label, closes the confirmation, shows a success message and logs a "Link_Account"
        /// analytics event with the provider as its source.
        /// </summary>
        public void LinkAccountConfirm(int request_id, UnityEngine.Events.UnityAction success_link_action, string provider)
        {
            Game.Manager.PlaySFX();
            Game.Manager.LinkAccount(request_id, (AccountDetailData account_detail_data) =>
            {
                success_link_action();
                DisplayConfirmationPanel(false);
                DisplayMessagePanel(true, UIPosition.CENTER, "Account linking successful.", "Account Link");

                FirebaseAnalytics.LogEvent("Link_Account", FirebaseAnalytics.ParameterSource, provider);
            }, (Unity.Error error) =>
            {
                // The confirmation is closed before the retry dialog, so the two are never open
                // together.
                DisplayConfirmationPanel(false);
                Game.Manager.ToggleRetryAPI(true, false, () =>
                {
                    LinkAccountConfirm(request_id, success_link_action, provider);
                }, () =>
                {
                    DisplayConfirmationPanel(false);
                    DisplayMessagePanel(true, UIPosition.CENTER, "Account linking cancelled.", "Account Link");
                });
            });
        }
        #endregion

        #region COUNTRY

        /// <summary>
        /// Marks the current country by showing the "Border/Image" child of its button and hiding
        /// the other two; a country other than MYS, IDN or LKA leaves all three as they were. The
        /// highlight is refreshed on both open and close.
        /// </summary>
        public void DisplayCountryPanel(bool toggle)
        {
            if (LocalizationManager.instance.SelectedCountry == LocalizationManager.Country.MYS)
            {
                MalaysiaButton.transform.FindChild("Border/Image").gameObject.SetActive(true);
                IndonesiaButton.transform.FindChild("Border/Image").gameObject.SetActive(false);
                SriLankaButton.transform.FindChild("Border/Image").gameObject.SetActive(false);
            }

            if (LocalizationManager.instance.SelectedCountry == LocalizationManager.Country.IDN)
            {
                MalaysiaButton.transform.FindChild("Border/Image").gameObject.SetActive(false);
                IndonesiaButton.transform.FindChild("Border/Image").gameObject.SetActive(true);
                SriLankaButton.transform.FindChild("Border/Image").gameObject.SetActive(false);
            }

            if (LocalizationManager.instance.SelectedCountry == LocalizationManager.Country.LKA)
            {
                MalaysiaButton.transform.FindChild("Border/Image").gameObject.SetActive(false);
                IndonesiaButton.transform.FindChild("Border/Image").gameObject.SetActive(false);
                SriLankaButton.transform.FindChild("Border/Image").gameObject.SetActive(true);
            }


            Game.Manager.PlaySFX();

            if (toggle)
            {
                CountryPanelAnimator.SetBool("toggle", true);
            }
            else
            {
                CountryPanelAnimator.SetBool("toggle", false);
            }
        }

        /// <summary>
        /// Shows only the languages offered for the selected country: English alone for MYS,
        /// English and Indonesian for IDN, and English, Sinhala and Tamil for LKA. English is never
        /// hidden here. It then highlights the selected language's button the same way the country
        /// panel does.
        /// </summary>
        public void DisplayLanguagePanel(bool toggle)
        {
            if (LocalizationManager.instance.SelectedCountry == LocalizationManager.Country.MYS)
            {
                LanguageIndonesianButton.SetActive(false);
                LanguageSinhalaButton.SetActive(false);
                LanguageTamilButton.SetActive(false);

            }

            if (LocalizationManager.instance.SelectedCountry == LocalizationManager.Country.IDN)
            {
                LanguageIndonesianButton.SetActive(true);
                LanguageSinhalaButton.SetActive(false);
                LanguageTamilButton.SetActive(false);

            }

            if (LocalizationManager.instance.SelectedCountry == LocalizationManager.Country.LKA)
            {
                LanguageIndonesianButton.SetActive(false);
                LanguageSinhalaButton.SetActive(true);
                LanguageTamilButton.SetActive(true);
            }

            if (LocalizationManager.instance.SelectedLanguage == LocalizationManager.Language.ENG)
            {
                LanguageEngishButton.transform.FindChild("Border/Image").gameObject.SetActive(true);
                LanguageIndonesianButton.transform.FindChild("Border/Image").gameObject.SetActive(false);
                LanguageSinhalaButton.transform.FindChild("Border/Image").gameObject.SetActive(false);
                LanguageTamilButton.transform.FindChild("Border/Image").gameObject.SetActive(false);
            }

            if (LocalizationManager.instance.SelectedLanguage == LocalizationManager.Language.IND)
            {
                LanguageEngishButton.transform.FindChild("Border/Image").gameObject.SetActive(false);
                LanguageIndonesianButton.transform.FindChild("Border/Image").gameObject.SetActive(true);
                LanguageSinhalaButton.transform.FindChild("Border/Image").gameObject.SetActive(false);
                LanguageTamilButton.transform.FindChild("Border/Image").gameObject.SetActive(false);
            }

            if (LocalizationManager.instance.SelectedLanguage == LocalizationManager.Language.SIN)
            {
                LanguageEngishButton.transform.FindChild("Border/Image").gameObject.SetActive(false);
                LanguageIndonesianButton.transform.FindChild("Border/Image").gameObject.SetActive(false);
                LanguageSinhalaButton.transform.FindChild("Border/Image").gameObject.SetActive(true);
                LanguageTamilButton.transform.FindChild("Border/Image").gameObject.SetActive(false);
            }

            if (LocalizationManager.instance.SelectedLanguage == LocalizationManager.Language.TAM)
            {
                LanguageEngishButton.transform.FindChild("Border/Image").gameObject.SetActive(false);
                LanguageIndonesianButton.transform.FindChild("Border/Image").gameObject.SetActive(false);
                LanguageSinhalaButton.transform.FindChild("Border/Image").gameObject.SetActive(false);
                LanguageTamilButton.transform.FindChild("Border/Image").gameObject.SetActive(true);
            }


            Game.Manager.PlaySFX();

            if (toggle)
            {
                LanguaegPanelAnimator.SetBool("toggle", true);
            }
            else
            {
                LanguaegPanelAnimator.SetBool("toggle", false);
            }
        }

        /// <summary>
        /// The int comes from the button and is cast straight to the enum. Choosing the current
        /// country does nothing; otherwise a confirmation asks before switching.
        /// </summary>
        public void ChangeCountry(int country)
        {
            LocalizationManager.Country _selectedCountry = (LocalizationManager.Country)country;
            string selectedCountryStr = string.Empty;

            switch (_selectedCountry)
            {
                case (LocalizationManager.Country.MYS):
                    selectedCountryStr = "Malaysia";
                    break;
                case (LocalizationManager.Country.IDN):
                    selectedCountryStr = "Indonesia";
                    break;
                case (LocalizationManager.Country.LKA):
                    selectedCountryStr = "Sri Lanka";
                    break;
            }

            // Values outside the three cases leave the name in the prompt empty, but the switch is
            // still offered.
            if (_selectedCountry != LocalizationManager.instance.SelectedCountry)
            {
                string message = LocalizationManager.GetLocalizedValue("change_country_description", "Are you sure you want to swtich to ") + selectedCountryStr 
                    + " ?" + LocalizationManager.GetLocalizedValue("change_country_description2", "\nGame required to re-launch to change Country.");

                Game.Manager.ToggleConfirmationPanel(true, false, LocalizationManager.GetLocalizedValue("change_country", "Switch Country"),
                     message, () =>
                     {
                         Game.Manager.ToggleLoading(true);
                         // The server profile is updated first, with the stored name and current
                         // language. The local country is saved only after that succeeds, and the
                         // game then relaunches; a failure leaves the local selection unchanged.
                         Game.Manager.UpdateProfile(ObscuredPrefs.GetString("NAME"),_selectedCountry.ToString(), LocalizationManager.instance.SelectedLanguage.ToString() ,() =>
                         {
                             Game.Manager.ToggleLoading(false);
                             LocalizationManager.instance.SelectedCountry = _selectedCountry;
                             LocalizationManager.instance.SaveCountry();
                             DisplayCountryPanel(false);
                             Game.Manager.Relaunch();
                         }, (Unity.Error error) =>
                         {
                             Game.Manager.ToggleLoading(false);
                             Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("change_country", "Switch Country"),
                                 LocalizationManager.GetLocalizedValue("change_country_failed", "Unable to switch country, please try again later."),() => 
                                 {
                                     Game.Manager.ToggleMessage(false);
                                 });
                         });
                     }, () =>
                     {
                         Game.Manager.ToggleConfirmationPanel(false);
                     });
            }
        }

        /// <summary>
        /// Same flow as ChangeCountry, but for language: the int is cast to the enum, the current
        /// language is ignored, and the server update must succeed before the choice is saved and
        /// the game relaunches.
        /// </summary>
        public void ChangeLanguage(int language)
        {
            LocalizationManager.Language _selectedLanguage = (LocalizationManager.Language)language;
            string selectedLanguage = string.Empty;

            switch (_selectedLanguage)
            {
                case (LocalizationManager.Language.ENG):
                    selectedLanguage = "English";
                    break;
                case (LocalizationManager.Language.IND):
                    selectedLanguage = "Indonesia";
                    break;
                case (LocalizationManager.Language.SIN):
                    selectedLanguage = "Sinhala";
                    break;
                case (LocalizationManager.Language.TAM):
                    selectedLanguage = "Tamil";
                    break;
            }

            if (_selectedLanguage != LocalizationManager.instance.SelectedLanguage)
            {
                string message = LocalizationManager.GetLocalizedValue("change_language_description", "Are you sure you want to swtich to ") + selectedLanguage
                    + " ?" + LocalizationManager.GetLocalizedValue("change_language_description2", "\nGame required to re-launch to change language.");

                Game.Manager.ToggleConfirmationPanel(true, false, LocalizationManager.GetLocalizedValue("change_language", "Switch Language"),
                     message, () =>
                     {
                         Game.Manager.ToggleLoading(true);
                         // The country is sent unchanged, so only the language changes on the
                         // server profile.
                         Game.Manager.UpdateProfile(ObscuredPrefs.GetString("NAME"), LocalizationManager.instance.SelectedCountry.ToString(), _selectedLanguage.ToString() ,() =>
                         {
                             Game.Manager.ToggleLoading(false);
                             LocalizationManager.instance.SelectedLanguage = _selectedLanguage;
                             LocalizationManager.instance.SaveLanguage();
                             DisplayLanguagePanel(false);
                             Game.Manager.Relaunch();
                             MelrevexSDK.instance.RefreshLanguage();
                         }, (Unity.Error error) =>
                         {
                             Game.Manager.ToggleLoading(false);
                             Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("change_language", "Switch Language"),
                                 LocalizationManager.GetLocalizedValue("change_language_failed", "Unable to switch language, please try again later."), () =>
                                 {
                                     Game.Manager.ToggleMessage(false);
                                 });
                         });
                     }, () =>
                     {
                         Game.Manager.ToggleConfirmationPanel(false);
                     });
            }
        }
        #endregion

        /// <summary>
        /// Hides the message and confirmation panels, which also moves the confirmation back
        /// beneath the message panel, then runs the close-menu action.
        /// </summary>
        public void ClosePanels()
        {
            DisplayMessagePanel(false);
            DisplayConfirmationPanel(false);
            CloseMenuEvent.Invoke();
        }
    }
}
