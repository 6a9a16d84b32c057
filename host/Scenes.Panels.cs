// The host's builder for the manager's menu panels (shop, settings, rankings, help, link account, name,
// lucky chest, subscribe): see Scenes.Manager().
using System.Collections.Generic;
using LANRAREX.Unity;
using LANRAREX.UI;
using Lanrarex = LANRAREX.Unity.Game;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// A call set in a button's inspector: Unity runs it before the button's runtime listeners and
        /// keeps it when code calls onClick.RemoveAllListeners().
        /// </summary>
        public class InspectorCall : MonoBehaviour, IPointerClickHandler
        {
            /// <summary>
            /// Call is created with the component, so listeners can be added right after
            /// AddComponent without any inspector setup, as Panels does for the subscribe button.
            /// </summary>
            public UnityEvent Call = new UnityEvent();

            /// <summary>
            /// The EventSystem calls this through IPointerClickHandler when this object is clicked,
            /// separately from any Button.onClick on the same object.
            /// </summary>
            public void OnPointerClick(PointerEventData eventData)
            {
                Call.Invoke();
            }
        }

        /// <summary>The chests' opening clip: when the selector animator's "Open" turns on, it shows the prize panel.</summary>
        public class ChestOpeningClip : MonoBehaviour
        {
            public GameObject PrizePanel;
            /// <summary>
            /// open holds last frame's "Open" value, so the prize panel is shown only when Open
            /// changes from false to true. If Open stays true for 30 frames, SetActive runs once. A
            /// panel closed while Open stays true is not shown again until Open goes false and then
            /// true.
            /// </summary>
            bool open;

            void Update()
            {
                // GetComponent runs every frame and needs an Animator on this object. Panels adds
                // this clip to the Chests object, which is made with Build.Add<Animator>.
                bool opening = GetComponent<Animator>().GetBool("Open");
                if (opening && !open)
                    PrizePanel.SetActive(true);
                open = opening;
            }
        }

        /// <summary>
        /// Every panel is an Animator made by Build.Panel and handed to the ui under an animator
        /// name. The ui's Display methods are passed to Close as UnityAction&lt;bool&gt;.
        /// </summary>
        static void Panels(LANRAREX_UI ui, GameObject canvas)
        {
            // Templates the code Instantiates: active roots under an inactive holder.
            GameObject prefabs = Build.Child(canvas, "PanelPrefabs", false);

            Animator name = Build.Panel(canvas, "UpdateNamePanel");
            Build.Set(ui, "UpdateProfilePanelAnimator", name);
            Build.Label(name.gameObject, "UpdateNameTitle", "Your name");
            Build.Set(ui, "NameUpdateField", Build.Input(name.gameObject, "NameInput"));
            // Save and Cancel get no click action here; they reach the ui only as buttons.
            Build.Set(ui, "UpdateNameButton", Build.Button(name.gameObject, "UpdateName", null, "Save"));
            Build.Set(ui, "CancelUpdateNameButton", Build.Button(name.gameObject, "CancelUpdateName", null, "Cancel"));

            // Shop: one tab of gem packages; each entry's buy button is set up by the code.
            Animator shop = Build.Panel(canvas, "ShopPanel");
            Build.Set(ui, "ShopPanelAnimator", shop);
            // Close takes the ui's display method as a UnityAction<bool>, so each display method
            // used with it must take a single bool.
            Close(shop, "CloseShop", ui.DisplayShopPanel);
            Build.Set(ui, "ShopSelectorTransform", Build.Add<RectTransform>(shop.gameObject, "ShopSelectors"));
            Build.Set(ui, "ShopTabTransform", Build.Add<RectTransform>(shop.gameObject, "ShopTabs"));
            // The selector, tab and entry templates all sit under the inactive prefabs holder. The
            // tab's own RectTransform is its MaskSize, and its scroll rect's content is
            // ShopEntries.
            Build.Set(ui, "ShopSelectorPrefab", Build.Child(prefabs, "ShopSelector"));
            LANRAREX_UIStoreTab tab = Build.Add<LANRAREX_UIStoreTab>(prefabs, "ShopTab");
            Build.Set(tab, "MaskSize", tab.gameObject.AddComponent<RectTransform>());
            ScrollRect tabScroll = Build.Add<ScrollRect>(tab.gameObject, "ShopScroll");
            tabScroll.content = Build.Add<RectTransform>(tabScroll.gameObject, "ShopEntries");
            Build.Set(tab, "AttachedScrollRect", tabScroll);
            Build.Set(ui, "ShopTabPrefab", tab.gameObject);
            LANRAREX_UIStoreEntry entry = Build.Add<LANRAREX_UIStoreEntry>(prefabs, "ShopEntry");
            // Each entry asks a layout for a preferred width of 200.
            entry.gameObject.AddComponent<LayoutElement>().preferredWidth = 200f;
            Build.Set(entry, "ProductImage", entry.gameObject.AddComponent<Image>());
            Build.Set(entry, "HighlightPanel", Build.Add<Image>(entry.gameObject, "Promo"));
            Build.Set(entry, "ProductName", Build.Label(entry.gameObject, "ProductName"));
            Build.Set(entry, "ProductDescription", Build.Label(entry.gameObject, "ProductDescription"));
            Build.Set(entry, "ProductOwnedQuantity", Build.Label(entry.gameObject, "ProductOwned"));
            Button buy = Build.Button(entry.gameObject, "Buy");
            Build.Set(entry, "ProductPurchaseButton", buy);
            // The price is a plain UI Text on the buy button, while the name, description and
            // owned count are TextMeshPro labels.
            Build.Set(entry, "ProductPurchaseText", Build.Add<Text>(buy.gameObject, "Price"));
            Build.Set(ui, "ShopEntryPrefab", entry.gameObject);
            Build.Set(ui, "DefaultCreditSprite", Build.Blank<Sprite>("Gems"));

            // Settings: four switches, and the country and language choices.
            Animator settings = Build.Panel(canvas, "SettingsPanel");
            Build.Set(ui, "SettingsPanelAnimator", settings);
            Close(settings, "CloseSettings", ui.DisplaySettingsPanel);
            // Each switch is made with a SettingsType and a toggle call on Lanrarex.Manager for
            // the same setting. BGM and SFX also get Settings-component buttons in MenuExtras.
            Build.Switch(settings.gameObject, "BGMSwitch", SettingsType.BGM, () => Lanrarex.Manager.ToggleBGM(), "BGM");
            Build.Switch(settings.gameObject, "SFXSwitch", SettingsType.SFX, () => Lanrarex.Manager.ToggleSFX(), "SFX");
            Build.Switch(settings.gameObject, "VibrationSwitch", SettingsType.VIBRATION, () => Lanrarex.Manager.ToggleVibration(), "Vibration");
            Build.Switch(settings.gameObject, "VFXSwitch", SettingsType.VFX, () => Lanrarex.Manager.ToggleVFX(), "VFX");
            // Only the country button sits in CountrySettings, which goes to the ui as its own
            // object, apart from the language, terms and unsubscribe buttons.
            GameObject countrySettings = Build.Child(settings.gameObject, "CountrySettings");
            Build.Set(ui, "CountrySettingsSelection", countrySettings);
            Build.Button(countrySettings, "Country", () => ui.DisplayCountryPanel(true), "Country");
            Build.Button(settings.gameObject, "Language", () => ui.DisplayLanguagePanel(true), "Language");
            Build.Button(settings.gameObject, "Terms", () => Lanrarex.Manager.ShowTNC(), "Terms and conditions");
            Build.Button(settings.gameObject, "Unsubscribe", () => Lanrarex.Manager.ToggleUnsubscribe(), "Unsubscribe");
            Animator countries = Build.Panel(canvas, "CountrySettingsPanel");
            Build.Set(ui, "CountryPanelAnimator", countries);
            // ChangeCountry takes a written-out index: 0 Malaysia, 1 Indonesia, 2 Sri Lanka.
            // Reordering these lines keeps each button's index.
            Build.Set(ui, "MalaysiaButton", Choice(countries, "SetMalaysia", "Malaysia", () => ui.ChangeCountry(0)));
            Build.Set(ui, "IndonesiaButton", Choice(countries, "SetIndonesia", "Indonesia", () => ui.ChangeCountry(1)));
            Build.Set(ui, "SriLankaButton", Choice(countries, "SetSriLanka", "Sri Lanka", () => ui.ChangeCountry(2)));
            Build.Button(countries.gameObject, "CloseCountry", () => ui.DisplayCountryPanel(false), "Back");
            Animator languages = Build.Panel(canvas, "LanguageSettingsPanel");
            Build.Set(ui, "LanguaegPanelAnimator", languages);
            // ChangeLanguage works the same way: 0 English, 1 Bahasa Indonesia, 2 Sinhala, 3
            // Tamil. The ui field names are used as spelled, LanguaegPanelAnimator and
            // LanguageEngishButton included.
            Build.Set(ui, "LanguageEngishButton", Choice(languages, "SetEnglish", "English", () => ui.ChangeLanguage(0)));
            Build.Set(ui, "LanguageIndonesianButton", Choice(languages, "SetBahasa", "Bahasa Indonesia", () => ui.ChangeLanguage(1)));
            Build.Set(ui, "LanguageSinhalaButton", Choice(languages, "SetSinhala", "Sinhala", () => ui.ChangeLanguage(2)));
            Build.Set(ui, "LanguageTamilButton", Choice(languages, "SetTamil", "Tamil", () => ui.ChangeLanguage(3)));
            Build.Button(languages.gameObject, "CloseLanguage", () => ui.DisplayLanguagePanel(false), "Back");

            // Rankings: rows made from the entry template, the player's own row or the subscribe button.
            Animator board = Build.Panel(canvas, "LeaderboardPanel");
            Build.Set(ui, "LeaderboardPanelAnimator", board);
            Close(board, "CloseLeaderboard", ui.DisplayLeaderboardPanel);
            VerticalLayoutGroup rows = Build.Add<VerticalLayoutGroup>(board.gameObject, "LeaderboardRows");
            // The layout group and the RectTransform that holds the rows share one object, which
            // reaches the ui as two fields.
            RectTransform holder = rows.gameObject.AddComponent<RectTransform>();
            Build.Set(ui, "LeaderboardLayoutGroup", rows);
            Build.Set(ui, "LeaderboardEntryHolder", holder);
            Build.Set(ui, "LeaderboardSizer", Build.Add<RectTransform>(board.gameObject, "LeaderboardSizer"));
            // The row template has an empty name and a layout minimum height of 100. MyRank is a
            // separate row built directly in the board, with the name "You".
            LANRAREX_UILeaderboardUserData row = Row(prefabs, "LeaderboardRow", "");
            row.gameObject.AddComponent<LayoutElement>().minHeight = 100f;
            Build.Set(ui, "LeaderboardEntryPrefab", row.gameObject);
            Build.Set(ui, "LeaderboardSubscribeButton", Build.Button(board.gameObject, "LeaderboardSubscribe", () => Lanrarex.Manager.DisplaySubscribe(true), "Subscribe to rank").gameObject);
            LANRAREX_UILeaderboardUserData mine = Row(board.gameObject, "MyRank", "You");
            Build.Set(ui, "LeaderboardUserDataUI", mine.gameObject);
            // The ui gets the player's row twice: as a GameObject and as its row component.
            Build.Set(ui, "UserData", mine);

            // Help: pages in a snapping scroll rect, with arrows.
            Animator help = Build.Panel(canvas, "HelpPanel");
            Build.Set(ui, "HelpPanelAnimator", help);
            Close(help, "CloseHelp", ui.DisplayHelpPanel);
            SnappingScrollRect helpScroll = Build.Add<SnappingScrollRect>(help.gameObject, "HelpScroll");
            RectTransform pages = Build.Add<RectTransform>(helpScroll.gameObject, "HelpPages");
            // The pages content is sized 3000 by 600 and holds one label per tip.
            pages.sizeDelta = new Vector2(3000f, 600f);
            helpScroll.content = pages;
            string[] tips = { "Hold START to race.", "Tilt to steer.", "Collect gems to buy cars and paints." };
            for (int page = 0; page < tips.Length; page++)
                Build.Label(pages.gameObject, "HelpPage" + (page + 1), tips[page]);
            Build.Set(ui, "HelpPanelDisplayList", pages);
            Build.Set(ui, "HelpScrollRect", helpScroll);
            SetupSnappingScrollRectPanel snapping = helpScroll.gameObject.AddComponent<SetupSnappingScrollRectPanel>();
            Build.Set(snapping, "AttachedSnappingScrollRectPanel", helpScroll);
            // steps comes from tips.Length, so adding a tip raises the step count with it.
            // StepCountAction is wired to ui.SnappingPanelCheck.
            Build.Set(snapping, "steps", tips.Length);
            ((SetupSnappingScrollRectPanel.StepCountEvent)Build.Get(snapping, "StepCountAction")).AddListener(ui.SnappingPanelCheck);
            // The left arrow passes false to step back, and the right arrow passes true to step
            // forward.
            Build.Set(ui, "HelpScrollLeftButton", Build.Button(help.gameObject, "HelpLeft", () => helpScroll.ButtonNavigate(false), "<").gameObject);
            Build.Set(ui, "HelpScrollRightButton", Build.Button(help.gameObject, "HelpRight", () => helpScroll.ButtonNavigate(true), ">").gameObject);

            // Link account: the player, and the Facebook, Google and phone-number links.
            Animator link = Build.Panel(canvas, "LinkAccountPanel");
            Build.Set(ui, "LinkAccountAnimator", link);
            Close(link, "CloseLink", ui.DisplayLinkAccount);
            Build.Set(ui, "PlayerProfile", Build.Label(link.gameObject, "PlayerProfile"));
            Build.Set(ui, "LinkFacebookButton", Build.Button(link.gameObject, "LinkFacebook", ui.LinkFacebook, "Facebook"));
            Build.Set(ui, "FacebookLinkStatus", Build.Label(link.gameObject, "FacebookStatus"));
            Build.Set(ui, "LinkGoogleButton", Build.Button(link.gameObject, "LinkGoogle", ui.LinkGoogle, "Google"));
            Build.Set(ui, "GoogleLinkStatus", Build.Label(link.gameObject, "GoogleStatus"));
            // LinkTelcoObject is active and UnlinkTelcoObject is made with the flag false, so at
            // the start the link button shows and the unlink button does not.
            GameObject linkTelco = Build.Child(link.gameObject, "LinkTelcoObject");
            Build.Set(ui, "LinkTelcoObject", linkTelco);
            Build.Set(ui, "LinkTelcoButton", Build.Button(linkTelco, "LinkTelco", ui.LinkMSISDN, "Mobile number"));
            GameObject unlinkTelco = Build.Child(link.gameObject, "UnlinkTelcoObject", false);
            Build.Set(ui, "UnlinkTelcoObject", unlinkTelco);
            Build.Set(ui, "UnlinkTelcoButton", Build.Button(unlinkTelco, "UnlinkTelco", ui.UnlinkTelcoSubscription, "Unsubscribe"));
            Build.Set(ui, "TelcoLinkStatus", Build.Label(link.gameObject, "TelcoStatus"));

            // Lucky chest (subscribers only) and the subscribe panel that others get.
            Animator chest = Build.Panel(canvas, "LuckyChestPanel");
            Build.Set(ui, "LuckyChestAnimator", chest);
            // The chest's close button calls ToggleLuckyChest(false) directly rather than through
            // Close, so ClosePanelsEvent does not run for it.
            Build.Button(chest.gameObject, "CloseChest", () => Lanrarex.Manager.ToggleLuckyChest(false), "Close");
            Animator chests = Build.Add<Animator>(chest.gameObject, "Chests");
            Build.Set(ui, "LuckyChestSelectorAnimator", chests);
            Build.Set(ui, "LuckyChestDescriptionText", Build.Label(chest.gameObject, "ChestDescription"));
            List<Button> selectors = (List<Button>)Build.Get(ui, "LuckyChestSelectors");
            // The three chests pass 0, 0.5 and 1 to SelectLuckyChest.
            float[] choices = { 0f, 0.5f, 1f };
            for (int i = 0; i < choices.Length; i++)
            {
                // choice is copied inside the loop because the for variable i is a single variable
                // for the whole loop. A lambda reading choices[i] would find i at 3 on every click
                // and throw.
                float choice = choices[i];
                selectors.Add(Build.Button(chest.gameObject, "Chest" + (i + 1), () => Lanrarex.Manager.SelectLuckyChest(choice), "Chest " + (i + 1)));
            }
            GameObject prize = Build.Child(chest.gameObject, "PrizePanel", false);
            // The prize panel is made with the flag false. ChestOpeningClip on Chests shows it,
            // and the ui is handed the same object.
            chests.gameObject.AddComponent<ChestOpeningClip>().PrizePanel = prize;
            Build.Set(ui, "PrizePanel", prize);
            Build.Set(ui, "prizePanelBorder", Build.Add<Image>(prize, "PrizeBorder").gameObject);
            Build.Set(ui, "PrizeImage", Build.Add<Image>(prize, "PrizeImage"));
            ((List<TextMeshProUGUI>)Build.Get(ui, "LuckyChestPrizeText")).Add(Build.Label(prize, "PrizeName"));
            // A prize with two options: a button for each, that exchanges the prize for it.
            GameObject options = Build.Child(prize, "EventPrizePanel", false);
            Build.Set(ui, "eventPrizePanel", options);
            string[] sides = { "Left", "Right" };
            for (int i = 0; i < sides.Length; i++)
            {
                int option = i;
                Button button = Build.Button(options, "Prize" + sides[i], () => ui.ExchangePrize(option));
                button.gameObject.AddComponent<Image>();
                // The ui field names are built from the side, for example "eventPrizeLeft" and
                // "prizeLeftName".
                Build.Set(ui, "eventPrize" + sides[i], button);
                Build.Set(ui, "prize" + sides[i] + "Name", Build.Label(button.gameObject, "Prize" + sides[i] + "Name"));
            }

            Animator subscribe = Build.Panel(canvas, "SubscribePanel");
            Build.Set(ui, "SubscribePanelAnimator", subscribe);
            Build.Label(subscribe.gameObject, "SubscribeTitle", "Subscribe to play every level and open the war chest.");
            GameObject subscribeButton = Build.Child(subscribe.gameObject, "Subscribe");
            // The subscribe action lives on InspectorCall, not on Button.onClick. The Button is
            // handed to the ui as SubscribeReceivedButton, and clearing its listeners leaves
            // ToggleSubscribe(true) in place.
            subscribeButton.AddComponent<InspectorCall>().Call.AddListener(() => Lanrarex.Manager.ToggleSubscribe(true));
            Build.Set(ui, "SubscribeReceivedButton", subscribeButton.AddComponent<Button>());
            Build.Label(subscribeButton, "SubscribeText", "Subscribe");
            // "Not now" hides the panel with DisplaySubscribe(false) and does not call
            // ClosePanelsEvent.
            Build.Button(subscribe.gameObject, "CloseSubscribe", () => Lanrarex.Manager.DisplaySubscribe(false), "Not now");
        }

        /// <summary>A panel's close button: it hides the panel, then the menu goes back to the garage.</summary>
        static void Close(Animator panel, string name, UnityAction<bool> display)
        {
            Build.Button(panel.gameObject, name, () =>
            {
                // The panel is hidden first; Lanrarex.Manager.ClosePanelsEvent runs after it.
                display(false);
                Lanrarex.Manager.ClosePanelsEvent();
            }, "Close");
        }

        /// <summary>A country or language button with the border image that marks the current one.</summary>
        static GameObject Choice(Animator panel, string name, string text, UnityAction click)
        {
            Button button = Build.Button(panel.gameObject, name, click, text);
            // The border is an Image named Image under a Border child, made with the flag false.
            // Only the button's GameObject is returned.
            Build.Add<Image>(Build.Child(button.gameObject, "Border"), "Image", false);
            return button.gameObject;
        }

        static LANRAREX_UILeaderboardUserData Row(GameObject parent, string name, string player)
        {
            // Each row gets rank, name and score labels on its own object. player fills only the
            // name; rank and score get no text here.
            LANRAREX_UILeaderboardUserData row = Build.Add<LANRAREX_UILeaderboardUserData>(parent, name);
            Build.Set(row, "RankText", Build.Label(row.gameObject, "Rank"));
            Build.Set(row, "NameText", Build.Label(row.gameObject, "Name", player));
            Build.Set(row, "ScoreText", Build.Label(row.gameObject, "Score"));
            return row;
        }
    }
}
