// The host's builder for the "Menu" scene (see Scenes.cs).
using System;
using System.Collections.Generic;
using LANRAREX.Purchasing;
using LANRAREX.Unity;
using Melrevex;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// CarNames and CarStats are read with (int)VehicleType in Menu's car loop, so both must
        /// hold an entry for every VehicleType value, in the enum's numeric order. Seven are given
        /// here; an enum value of 7 or more would throw IndexOutOfRangeException.
        /// </summary>
        static readonly string[] CarNames = { "Riviera Knight", "Contra Neo", "Pascalle X2", "Titanus Oligarch", "Optera RX3300", "Ivisio GT700", "Aerodriver Hurricane" };
        /// <summary>
        /// Each row is speed, acceleration, handling, in that order. For example, row 3 gives
        /// "Titanus Oligarch" speed 4, acceleration 4 and handling 3. Values run from 2 to 5 here,
        /// and the stats panel gets five tier sprites.
        /// </summary>
        static readonly int[,] CarStats = { { 3, 3, 3 }, { 3, 4, 2 }, { 4, 3, 2 }, { 4, 4, 3 }, { 4, 5, 3 }, { 5, 4, 4 }, { 5, 5, 5 } };

        /// <summary>"Menu": the splash, the garage (cars, paints, the hold-to-start button), gems, banners and popups.</summary>
        static void Menu()
        {
            // Templates placed under this inactive holder (the ad banner and the popup) are
            // inactive in the hierarchy because their parent is, while each keeps its own active
            // flag.
            GameObject prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            GameObject root = Build.Root("Menu");
            MenuManager menu = root.AddComponent<MenuManager>();
            // The garage, the gem counter and the popup panel are made with the flag false. The
            // splash button and the garage menu button both call menu.Garage(true).
            GameObject garage = Build.Child(root, "Garage", false);
            GameObject inventoryObject = Build.Child(garage, "Inventory");
            InventoryManager inventory = inventoryObject.AddComponent<InventoryManager>();

            Build.Set(menu, "MainMenuAnimator", Build.Add<Animator>(root, "MainMenu"));
            Build.Set(menu, "LogoAnimator", Build.Add<Animator>(root, "Logo"));
            Build.Set(menu, "GarageObject", garage);
            Build.Set(menu, "InventoryManagerShard", inventory);
            Build.Set(menu, "SplashButton", Build.Button(root, "Splash", () => menu.Garage(true), "Tap to start").gameObject);
            GameObject gems = Build.Child(root, "GemCounter", false);
            LANRAREX_UIProductCounter counter = gems.AddComponent<LANRAREX_UIProductCounter>();
            Build.Set(counter, "ProductCounter", Build.Label(gems, "Gems"));
            Build.Set(counter, "RTFSuffix", " gems");
            Build.Set(menu, "GemCounter", gems);

            // MenuButton appends to the list the menu already holds, pairing each MenuState with
            // its button in the order GARAGE, SHOP, SETTINGS, RANKING, HELP, LINK.
            List<MenuButtons> menuButtons = (List<MenuButtons>)Build.Get(menu, "MenuButtonList");
            MenuButton(menuButtons, root, MenuState.GARAGE, "GarageButton", () => menu.Garage(true));
            MenuButton(menuButtons, root, MenuState.SHOP, "ShopButton", menu.Shop);
            MenuButton(menuButtons, root, MenuState.SETTINGS, "SettingsButton", menu.Settings);
            MenuButton(menuButtons, root, MenuState.RANKING, "RankingsButton", menu.Rankings);
            MenuButton(menuButtons, root, MenuState.HELP, "HelpButton", menu.Help);
            MenuButton(menuButtons, root, MenuState.LINK, "LinkButton", menu.LinkAccount);
            // The daily-gems button gets no caption; its child label DailyGemsTime is handed to
            // the menu as its time-left text.
            Button daily = Build.Button(root, "DailyGems", menu.CheckFacebookLoginReward);
            Build.Set(menu, "DailyFreeCreditsButton", daily);
            Build.Set(menu, "DailyFreeCreditsTimeLeftUIText", Build.Label(daily.gameObject, "DailyGemsTime"));
            Button warchest = Build.Button(root, "Warchest", menu.ToggleWarchest, "War chest");
            Build.Set(menu, "WarchestButton", warchest);
            // Both buttons are hidden only after they are handed to the menu, so the menu holds
            // them while they start inactive.
            daily.gameObject.SetActive(false);
            warchest.gameObject.SetActive(false);

            // Banners rotate in the ads holder under the mask; popups page in a snapping scroll rect.
            Image mask = Build.Add<Image>(root, "AdsMask");
            Build.Set(menu, "AdsMask", mask);
            // AdsHolder is the transform of the Ads child inside the mask. The banner template
            // under the prefabs holder is an Image with a Button on the same object.
            Build.Set(menu, "AdsHolder", Build.Child(mask.gameObject, "Ads").transform);
            GameObject banner = Build.Add<Image>(prefabs, "Banner").gameObject;
            banner.AddComponent<Button>();
            Build.Set(menu, "AdsPrefab", banner);
            GameObject popups = Build.Child(root, "PopupPanel", false);
            Build.Set(menu, "PopupPanel", popups);
            // Closing the popups only deactivates the panel; no menu method is called.
            Build.Button(popups, "ClosePopup", () => popups.SetActive(false), "Close");
            SnappingScrollRect scroll = Build.Add<SnappingScrollRect>(popups, "PopupScroll");
            // The same RectTransform is both the scroll rect's content and the menu's PopupHolder.
            // Popups put under the holder are therefore what the scroll pages through and what the
            // arrows from MenuExtras move.
            RectTransform holder = Build.Child(scroll.gameObject, "PopupHolder").AddComponent<RectTransform>();
            scroll.content = holder;
            Build.Set(menu, "PopupHolder", holder);
            Build.Set(menu, "PopupPanelScrollRect", scroll);
            // The popup template carries its Button and Image on its own root object, next to the
            // PopupPanel component.
            PopupPanel popup = Build.Add<PopupPanel>(prefabs, "Popup");
            Build.Set(popup, "PopupButton", popup.gameObject.AddComponent<Button>());
            Build.Set(popup, "PopupImage", popup.gameObject.AddComponent<Image>());
            Build.Set(menu, "PopupPrefab", popup.gameObject);

            UserProfile profile = Build.Add<UserProfile>(garage, "Profile");
            Build.Set(profile, "NameEntry", Build.Label(profile.gameObject, "PlayerName"));
            Build.Set(profile, "HiscoreEntry", Build.Label(profile.gameObject, "PlayerHiscore"));

            // The viewer's animator plays the swipes; its events SwipeToVehicle and DisplayVehicleStats come by `send VehicleSelection`.
            VehicleSelectionViewerController viewer = Build.Add<VehicleSelectionViewerController>(garage, "VehicleSelection");
            // One viewer is shared: the menu and the inventory both get this same instance. Each
            // car's animator is added to its VehicleRotationAnimators in the car loop below.
            Build.Set(viewer, "VehicleSelectionAnimator", viewer.gameObject.AddComponent<Animator>());
            Build.Set(menu, "VehicleSelectionViewControllerShard", viewer);
            Build.Set(inventory, "VehicleSelectionViewerControllerShard", viewer);
            Build.Button(garage, "SwipeLeft", () => viewer.Swipe(LANRAREX_SwipeDirection.LEFT), "<");
            Build.Button(garage, "SwipeRight", () => viewer.Swipe(LANRAREX_SwipeDirection.RIGHT), ">");

            // The stats slide in by their animator; its events SwitchStats and SlideInSFX come by `send VehicleStats`.
            VehicleStatUIManager stats = Build.Add<VehicleStatUIManager>(garage, "VehicleStats");
            Build.Set(stats, "StatsAnimator", stats.gameObject.AddComponent<Animator>());
            Build.Set(stats, "Speed", Build.Add<Image>(stats.gameObject, "Speed"));
            Build.Set(stats, "Acceleration", Build.Add<Image>(stats.gameObject, "Acceleration"));
            Build.Set(stats, "Handling", Build.Add<Image>(stats.gameObject, "Handling"));
            List<Sprite> tiers = (List<Sprite>)Build.Get(stats, "TierSprites");
            // Tiers are added as Tier1 to Tier5, so list index 0 holds Tier1 and index 4 holds
            // Tier5.
            for (int tier = 1; tier <= 5; tier++)
                tiers.Add(Build.Blank<Sprite>("Tier" + tier));
            Build.Set(inventory, "VehicleStatUIManagerShard", stats);

            // The action button: hold to fill the bar, which fires it (start, apply or buy).
            GameObject action = Build.Child(garage, "ActionButton");
            // The action button starts non-interactable, and a click calls
            // inventory.ActivateButton. The StartButton on the same object gets that button, an
            // animator, an AudioSource and three ignition clips.
            Button actionButton = action.AddComponent<Button>();
            actionButton.interactable = false;
            actionButton.onClick.AddListener(inventory.ActivateButton);
            StartButton hold = action.AddComponent<StartButton>();
            Build.Set(hold, "StartButtonAnimator", action.AddComponent<Animator>());
            Build.Set(hold, "StartButtonSFX", action.AddComponent<AudioSource>());
            Build.Set(hold, "StartIgnition", Build.Blank<AudioClip>("StartIgnition"));
            Build.Set(hold, "LoopIgnition", Build.Blank<AudioClip>("LoopIgnition"));
            Build.Set(hold, "EndIgnition", Build.Blank<AudioClip>("EndIgnition"));
            Build.Set(hold, "ActionButton", actionButton);
            Image fill = Build.Add<Image>(action, "FillBar");
            // The fill bar starts empty, at 0.
            fill.fillAmount = 0f;
            Build.Set(hold, "FillBar", fill);
            // All three captions are children of the action button. APPLY and BUY are read back
            // through Build.Get and hidden, leaving START showing.
            Build.Set(inventory, "StartButtonImage", Build.Label(action, "StartImage", "START").gameObject);
            Build.Set(inventory, "ApplyButtonImage", Build.Label(action, "ApplyImage", "APPLY").gameObject);
            Build.Set(inventory, "PurchaseButtonImage", Build.Label(action, "PurchaseImage", "BUY").gameObject);
            ((GameObject)Build.Get(inventory, "ApplyButtonImage")).SetActive(false);
            ((GameObject)Build.Get(inventory, "PurchaseButtonImage")).SetActive(false);
            // The price panel is made with the flag false, and its Text is handed to the inventory
            // for the price.
            GameObject price = Build.Child(action, "PricePanel", false);
            Build.Set(inventory, "PricePanel", price);
            Build.Set(inventory, "ActionButtonPriceText", Build.Add<Text>(price, "Price"));

            // The engine sounds carry over into the race.
            GameObject engine = Build.Root("StartEngine");
            // StartEngine sits on its own root rather than under Menu. Its StartGameAction also
            // calls menu.Play(1).
            StartEngine startEngine = engine.AddComponent<StartEngine>();
            Build.Set(startEngine, "IgnitionSFX", Build.Add<AudioSource>(engine, "Ignition"));
            Build.Set(startEngine, "IdleSFX", Build.Add<AudioSource>(engine, "Idle"));
            ((UnityEngine.Events.UnityEvent)Build.Get(startEngine, "StartGameAction")).AddListener(() => menu.Play(1));

            ((List<string>)Build.Get(inventory, "DefaultItems")).AddRange(new[] { "5001", "5002", "5003" });
            ((UnityEngine.Events.UnityEvent)Build.Get(inventory, "StartGameAction")).AddListener(inventory.SaveSelection);
            ((UnityEngine.Events.UnityEvent)Build.Get(inventory, "StartGameAction")).AddListener(() => menu.Play(1));
            ((UnityEngine.Events.UnityEvent)Build.Get(inventory, "EquipAction")).AddListener(inventory.DoEquip);
            ((UnityEngine.Events.UnityEvent)Build.Get(inventory, "PurchaseAction")).AddListener(() => inventory.TogglePurchaseConfirmation(true));
            // Each VehicleType value yields one stat definition, one previewer under Cars and one
            // selection panel. All three are appended in the same pass, in enum order.
            List<VehicleSelectionUIPanel> panels = (List<VehicleSelectionUIPanel>)Build.Get(inventory, "VehicleSelectionUIPanels");
            List<VehicleStatDefinition> definitions = (List<VehicleStatDefinition>)Build.Get(stats, "VehicleStatDefinitions");
            GameObject cars = Build.Child(garage, "Cars");
            foreach (VehicleType type in Enum.GetValues(typeof(VehicleType)))
            {
                int index = (int)type;
                VehicleStatDefinition definition = new VehicleStatDefinition();
                Build.Set(definition, "vehicle_type", type);
                Build.Set(definition, "speed", CarStats[index, 0]);
                Build.Set(definition, "acceleration", CarStats[index, 1]);
                Build.Set(definition, "handling", CarStats[index, 2]);
                definitions.Add(definition);

                // The previewer's MeshRenderer and Animator sit on its own object; the animator
                // goes into the viewer's list, not the previewer's.
                VehiclePreviewer car = Build.Add<VehiclePreviewer>(cars, type.ToString());
                ((List<MeshRenderer>)Build.Get(car, "mesh_renderer")).Add(car.gameObject.AddComponent<MeshRenderer>());
                ((List<Animator>)Build.Get(viewer, "VehicleRotationAnimators")).Add(car.gameObject.AddComponent<Animator>());

                VehicleSelectionUIPanel panel = Build.Add<VehicleSelectionUIPanel>(garage, type + "Panel");
                Build.Set(panel, "ObjectVehicleType", type);
                // The paints group holds the car's name and its paint buttons; it is made with the
                // flag false and becomes the panel's PanelObject, and the indicator is made the
                // same way.
                GameObject paints = Build.Child(panel.gameObject, type + "Paints", false);
                Build.Label(paints, "CarName", CarNames[index]);
                Build.Set(panel, "PanelObject", paints);
                Build.Set(panel, "PositionalIndicator", Build.Child(panel.gameObject, type + "Indicator", false));
                // Paints(type) sets how many paint buttons a car gets. colour is both the button
                // index and the VehicleColor value: colour 1 gives button "Paint2", VehicleColor 1
                // and product id ItemId(type, 1).
                for (int colour = 0; colour < Paints(type); colour++)
                {
                    Button paint = Build.Button(paints, "Paint" + (colour + 1), null, "Paint " + (colour + 1));
                    PurchasableItem item = paint.gameObject.AddComponent<PurchasableItem>();
                    item.product_id = ItemId(type, colour).ToString();
                    item.attribute_type = type;
                    item.attribute_color = (VehicleColor)colour;
                    // Only the first paint, colour 0, is marked default_preview.
                    item.default_preview = colour == 0;
                    item.button = paint;
                    Build.Set(item, "material", Build.Blank<Material>(type + "Paint" + (colour + 1)));
                    // Only LAMBORGHINI's first paint gets a second material, under the name
                    // nonTelderiaMaterial.
                    if (type == VehicleType.LAMBORGHINI && colour == 0)
                        Build.Set(item, "nonTelderiaMaterial", Build.Blank<Material>("LAMBORGHINIPaint1Plain"));
                    Build.Set(item, "renderer_holder", car);
                    // item is declared inside the loop body, so each listener captures its own
                    // item. Paint2's button previews the colour-1 item, not the last one built.
                    paint.onClick.AddListener(() => inventory.SetPreviewedVehicle(item));
                    ((List<PurchasableItem>)Build.Get(panel, "PanelItems")).Add(item);
                }
                panels.Add(panel);
            }
            ((UnityEngine.Events.UnityEvent)Build.Get(inventory, "InsufficientCreditsEvent")).AddListener(menu.Shop);
            // These calls run after the garage is built and need root, popups and scroll.
            // Build.Activate comes last, after every object of the scene exists.
            MenuLocalized(root);
            MenuExtras(root, popups, scroll);
            SubscriberSignIn(Deeplinks(root), root);
            Build.Activate();
        }

        /// <summary>Indonesia's subscriber sign-in, which the war chest, the rankings and the shop open in the Menu.</summary>
        static void SubscriberSignIn(UnityDeeplinks deeplinks, GameObject root)
        {
            // The camera is made with the flag false and handed to the deeplinks component as a
            // GameObject.
            Build.Set(deeplinks, "XLLoginCamera", Build.Add<Camera>(root, "XLLoginCamera", false).gameObject);
            // SignInPanel returns the panel, and each panel gets its own close button that calls
            // the matching deeplinks toggle with false. The mobile panel's action stores the
            // number, and the password panel's action calls LoginXL.
            GameObject mobile = SignInPanel(deeplinks, root, "InputMobilePanel", "Mobile number", "MobileInput", "Next", deeplinks.StoreMobileNumber, "Next");
            Build.Button(mobile, "CloseMobile", () => deeplinks.ToggleLoginPanel(false), "Close");
            GameObject password = SignInPanel(deeplinks, root, "InputPasswordPanel", "Password", "PasswordInput", "Login", deeplinks.LoginXL, "Login");
            Build.Button(password, "ClosePassword", () => deeplinks.TogglePasswordPanel(false), "Close");
            // ResetPanels gets the password panel together with the reset and code-sending
            // actions.
            ResetPanels(deeplinks, root, password, deeplinks.ResetPassword, deeplinks.sendCode);
        }

        /// <summary>
        /// The button's label is its name without "Button", so "RankingsButton" shows "Rankings".
        /// ButtonObject holds whatever Build.Button returns.
        /// </summary>
        static void MenuButton(List<MenuButtons> list, GameObject parent, MenuState state, string name, UnityEngine.Events.UnityAction click)
        {
            list.Add(new MenuButtons { ButtonMenuState = state, ButtonObject = Build.Button(parent, name, click, name.Replace("Button", string.Empty)) });
        }
    }
}
