// The host's scene builders, in build order: what the game's scenes hold, with blank placeholder art.
using System;
using System.Collections.Generic;
using LANRAREX.Audio;
using LANRAREX.Classes;
using LANRAREX.UI;
using Melrevex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Register sets these three values and the scene builders read them whenever a scene is
        /// built, so Register must run before any scene loads, and a later Register changes every
        /// scene built after it.
        /// </summary>
        static string serverUrl;
        static string carrier;
        static string connection;

        /// <summary>
        /// Stores the settings, empties Build.Panels and maps four scene names to their builders.
        /// The connection name is matched only against "wifi" and "mobile" in Manager, so any other
        /// value leaves both connection flags false.
        /// </summary>
        public static void Register(string server_url, string carrier_name, string connection_name = "wifi")
        {
            serverUrl = server_url;
            carrier = carrier_name;
            connection = connection_name;
            // Session.Visible hides anything under an entry of Build.Panels whose animator's
            // "toggle" is off, so entries left from an earlier registration would keep affecting
            // visibility.
            Build.Panels.Clear();
            SceneManager.Register("Country", Country);
            SceneManager.Register("Launch", Launch);
            SceneManager.Register("Menu", Menu);
            SceneManager.Register("Game", Game);
        }

        /// <summary>Scene 0: the manager, then the country and language choice.</summary>
        static void Country()
        {
            // Launch does not call Manager, so the manager component and its modules are created
            // only when this builder runs.
            Manager();

            GameObject root = Build.Root("LocalizationManager");
            LocalizationManager localization = root.AddComponent<LocalizationManager>();
            GameObject canvas = Build.Root("Canvas");
            // The country, language and loading panels start hidden. The lines below hand them to
            // the LocalizationManager, which is left to show them.
            GameObject countries = Build.Child(canvas, "CountryPanel", false);
            Build.Label(countries, "CountryTitle", "Choose your country");
            // The numbers passed to SetCountry and SetLanguage follow the button order. If a
            // button is added or reordered, they must still match the numbering the
            // LocalizationManager expects.
            Build.Button(countries, "Malaysia", () => localization.SetCountry(0), "Malaysia");
            Build.Button(countries, "Indonesia", () => localization.SetCountry(1), "Indonesia");
            Build.Button(countries, "SriLanka", () => localization.SetCountry(2), "Sri Lanka");
            GameObject languages = Build.Child(canvas, "LanguagePanel", false);
            Build.Label(languages, "LanguageTitle", "Choose your language");
            Build.Button(languages, "English", () => localization.SetLanguage(0), "English");
            // These three buttons are kept so that their GameObjects can be handed to the
            // LocalizationManager below. The English button is not handed over.
            Button indonesian = Build.Button(languages, "Bahasa", () => localization.SetLanguage(1), "Bahasa Indonesia");
            Button sinhala = Build.Button(languages, "Sinhala", () => localization.SetLanguage(2), "Sinhala");
            Button tamil = Build.Button(languages, "Tamil", () => localization.SetLanguage(3), "Tamil");
            GameObject loading = Build.Child(canvas, "LoadingPanel", false);
            Build.Label(loading, "LoadingText", "Loading...");
            // Each string must be the exact name of a LocalizationManager member, because
            // Build.Set finds the member by that name.
            Build.Set(localization, "CountryPanel", countries);
            Build.Set(localization, "LanguagePanel", languages);
            Build.Set(localization, "LoadingPanel", loading);
            Build.Set(localization, "IndonesiaLanguage", indonesian.gameObject);
            Build.Set(localization, "SinhalaLanguage", sinhala.gameObject);
            Build.Set(localization, "TamilLanguage", tamil.gameObject);
            // Activate is the last step, after every object and reference is in place. The other
            // builders here end the same way.
            Build.Activate();
        }

        /// <summary>The manager that lives across scenes, with its nine modules and the shared panels.</summary>
        static void Manager()
        {
            GameObject root = Build.Root("LANRAREX");
            LANRAREX_Game manager = root.AddComponent<LANRAREX_Game>();
            Build.Set(manager, "DetectedMobileServiceProvider", carrier);
            // Exactly one connection flag is set for "wifi" or "mobile". For example, "mobile"
            // makes ConnectionWiFi false and ConnectionMobile true. The stable flag is always set.
            Build.Set(manager, "ConnectionWiFi", connection == "wifi");
            Build.Set(manager, "ConnectionMobile", connection == "mobile");
            Build.Set(manager, "ConnectionStable", true);
            manager.MsisdnLookupURL = serverUrl + "msisdn";
            manager.MsisdnLookupURLLKA = serverUrl + "msisdn";

            // Each Module call adds the component and tags its module_type. It then stores the
            // component on the manager under the same name, so each string must match a field of
            // the manager.
            Module<LANRAREX_AnalyticsModule>(manager, "Analytics", MODULE_TYPE.Analytics);
            Module<LANRAREX_APIModule>(manager, "API", MODULE_TYPE.API);
            Module<LANRAREX_CryptographyModule>(manager, "Cryptography", MODULE_TYPE.Cryptography);
            Module<LANRAREX_ProfileModule>(manager, "Profile", MODULE_TYPE.Profile);
            Module<LANRAREX_StoreModule>(manager, "Store", MODULE_TYPE.Store);
            Module<LANRAREX_UtilityModule>(manager, "Utility", MODULE_TYPE.Utility);

            LANRAREX_AudioModule audio = Module<LANRAREX_AudioModule>(manager, "Audio", MODULE_TYPE.Audio);
            // The audio module gets one BGM source and a "Channels" child holding three SFX
            // sources, SFXChannel1 to SFXChannel3, because the loop runs i = 1, 2, 3. It also gets
            // its own AudioListener.
            AudioSource bgm = Build.Add<AudioSource>(audio.gameObject, "BGMChannel");
            GameObject channels = Build.Child(audio.gameObject, "Channels");
            for (int i = 1; i <= 3; i++)
                Build.Add<AudioSource>(channels, "SFXChannel" + i);
            Build.Set(audio, "Channels", channels.transform);
            Build.Set(audio, "BGMChannel", bgm);
            Build.Set(audio, "AttachedAudioListener", audio.gameObject.AddComponent<AudioListener>());
            // The existing lists are read back and appended to, not replaced. Each BGM and SFX
            // enum value gets one entry, whose blank clip carries that value's name.
            List<LANRAREX_BGM> music = (List<LANRAREX_BGM>)Build.Get(audio, "BGM_List");
            foreach (BGM type in Enum.GetValues(typeof(BGM)))
                music.Add(new LANRAREX_BGM { type = type, asset = Build.Blank<AudioClip>(type.ToString()) });
            List<LANRAREX_SFX> sounds = (List<LANRAREX_SFX>)Build.Get(audio, "SFX_List");
            foreach (SFX type in Enum.GetValues(typeof(SFX)))
                sounds.Add(new LANRAREX_SFX { type = type, asset = Build.Blank<AudioClip>(type.ToString()) });

            LANRAREX_DataModule data = Module<LANRAREX_DataModule>(manager, "Data", MODULE_TYPE.Data);
            // One data entry per country, each paired with its own telco type and service name.
            // Country below builds every entry from the same server URL.
            List<LANRAREX_DataWrapper> countries = (List<LANRAREX_DataWrapper>)Build.Get(data, "DataList");
            countries.Add(Country(LocalizationManager.Country.MYS, TELCO_TYPE.Celcom, "Celcom Game Hero"));
            countries.Add(Country(LocalizationManager.Country.IDN, TELCO_TYPE.XL, "XL Game Hero"));
            countries.Add(Country(LocalizationManager.Country.LKA, TELCO_TYPE.Dialog, "Dialog Game Hero"));

            LANRAREX_UI ui = Module<LANRAREX_UI>(manager, "UI", MODULE_TYPE.UI);
            // The UI module's own GameObject serves as the canvas, so the shared background and
            // every shared panel become its children.
            GameObject canvas = ui.gameObject;
            Build.Set(ui, "SharedBG", Build.Child(canvas, "SharedBG"));

            // Panels built with Build.Panel come back as their Animator. Session.Visible treats
            // objects in Build.Panels as off screen while that animator's "toggle" is false.
            Animator confirmation = Build.Panel(canvas, "ConfirmationPanel");
            Build.Set(ui, "ConfirmationPanelAnimator", confirmation);
            Build.Set(ui, "ConfirmationTitleText", Build.Label(confirmation.gameObject, "ConfirmationTitle"));
            Build.Set(ui, "ConfirmationText", Build.Label(confirmation.gameObject, "ConfirmationText"));
            // The accept, decline and OK buttons are given no callback here.
            Build.Set(ui, "ConfirmationAcceptButton", Build.Button(confirmation.gameObject, "Yes", null, "Yes"));
            // The decline button is stored twice, once as its Button and once as its GameObject
            // under "DeclineButton".
            Button decline = Build.Button(confirmation.gameObject, "No", null, "No");
            Build.Set(ui, "ConfirmationDeclineButton", decline);
            Build.Set(ui, "DeclineButton", decline.gameObject);

            Animator message = Build.Panel(canvas, "MessagePanel");
            Build.Set(ui, "MessagePanelAnimator", message);
            Build.Set(ui, "MessageTitleText", Build.Label(message.gameObject, "MessageTitle"));
            Build.Set(ui, "MessageText", Build.Label(message.gameObject, "MessageText"));
            Build.Set(ui, "MessageReceivedButton", Build.Button(message.gameObject, "OK", null, "OK"));

            Panels(ui, canvas);

            GameObject loading = Build.Child(canvas, "Loading", false);
            // The loading overlay gets an Animator with no controller and is not made through
            // Build.Panel; it starts hidden.
            loading.AddComponent<Animator>();
            Build.Set(ui, "LoadingPanel", loading);
            Build.Set(ui, "LoadingText", Build.Label(loading, "LoadingMessage"));
            Build.Activate();
        }

        /// <summary>
        /// The same string names the module's object and the manager field that receives it. The
        /// constraint to LANRAREX_Base is what gives every module its module_type.
        /// </summary>
        static T Module<T>(LANRAREX_Game manager, string field, MODULE_TYPE type) where T : LANRAREX_Base
        {
            T module = Build.Add<T>(manager.gameObject, field);
            module.module_type = type;
            Build.Set(manager, field, module);
            return module;
        }

        /// <summary>One country's server data: every address is the server stand-in's.</summary>
        static LANRAREX_DataWrapper Country(LocalizationManager.Country country, TELCO_TYPE telco, string service)
        {
            // The server URL and the MSISDN server URL are both the session's URL. The enum value
            // names the country in the links; for example, MYS gives serverUrl + "tnc/MYS" and
            // serverUrl + "redirect/MYS".
            LANRAREX_DataWrapper wrapper = new LANRAREX_DataWrapper();
            wrapper.country = country;
            wrapper.ContestTelco = telco;
            Build.Set(wrapper, "ServerURL", serverUrl);
            Build.Set(wrapper, "MSISDNServerURL", serverUrl);
            Build.Set(wrapper, "GameID", "1");
            Build.Set(wrapper, "TermsAndConditionsLink", serverUrl + "tnc/" + country);
            Build.Set(wrapper, "WapChargeKeyword", "GEM");
            // TelcoAsset is a non-public nested type, so it is found with BindingFlags.NonPublic
            // and created with a non-public constructor allowed. Its List<> is built and filled
            // through reflection, because the type cannot be named here. If the type were renamed
            // or made public, GetNestedType would return null and CreateInstance would throw.
            Type assetType = typeof(LANRAREX_DataWrapper).GetNestedType("TelcoAsset", System.Reflection.BindingFlags.NonPublic);
            object asset = Activator.CreateInstance(assetType, true);
            Build.Set(asset, "TelcoType", telco);
            Build.Set(asset, "TelcoLogo", Build.Blank<Sprite>(telco + "Logo"));
            Build.Set(asset, "NonTelcoUserRedirectLink", serverUrl + "redirect/" + country);
            Build.Set(asset, "ServiceName", service);
            // Each service gets one telco asset with a two-line message built from its service
            // name.
            Build.Set(asset, "ServiceMessage", new List<string> { "Subscribe to " + service, "to race every level and climb the rankings." });
            object assets = Activator.CreateInstance(typeof(List<>).MakeGenericType(assetType));
            assets.GetType().GetMethod("Add").Invoke(assets, new[] { asset });
            Build.Set(wrapper, "TelcoAssets", assets);
            return wrapper;
        }

        /// <summary>FERRARI, MCLAREN and LAMBORGHINI come in four paints, the other cars in one.</summary>
        static int Paints(VehicleType type)
        {
            // This depends on enum order: every VehicleType whose value is at most LAMBORGHINI's
            // gets 4 paints, and every later one gets 1.
            return type <= VehicleType.LAMBORGHINI ? 4 : 1;
        }

        /// <summary>The shop's item id of a car in a paint, as the server stand-in numbers them.</summary>
        static int ItemId(VehicleType type, int paint)
        {
            // Paints step the id by 10, so a car whose type value is 2 in paint 3 gets 5001 + 2 +
            // 30 = 5033. Ids stay distinct only while type values stay below 10.
            return 5001 + (int)type + 10 * paint;
        }

        /// <summary>"Launch": the splash, the root check that launches, the Indonesian sign-in panels.</summary>
        static void Launch()
        {
            GameObject launcherObject = Build.Root("Launcher");
            // The Animator sits on the same object as the launcher. The splash Image is a separate
            // child of the canvas.
            launcherObject.AddComponent<Animator>();
            LANRAREX_Launcher launcher = launcherObject.AddComponent<LANRAREX_Launcher>();
            GameObject root = Build.Root("Canvas");
            Build.Set(launcher, "SplashImage", Build.Blank<Sprite>("Splash"));
            Build.Set(launcher, "SplashObject", Build.Add<Image>(root, "Splash"));
            // There is one splash controller for each of the three telco types used by the country
            // data in Manager.
            Build.Set(launcher, "CelcomAnimationController", Build.Blank<RuntimeAnimatorController>("CelcomSplash"));
            Build.Set(launcher, "XLAnimationController", Build.Blank<RuntimeAnimatorController>("XLSplash"));
            Build.Set(launcher, "DialogAnimationController", Build.Blank<RuntimeAnimatorController>("DialogSplash"));

            // The sign-in flow is mobile number, then password. The password panel is returned so
            // that ResetPanels can put its "Forgot password?" button on it.
            SignInPanel(launcher, root, "InputMobilePanel", "Mobile number", "MobileInput", "Next", launcher.StoreMobileNumber, "Next");
            GameObject password = SignInPanel(launcher, root, "InputPasswordPanel", "Password", "PasswordInput", "Login", launcher.LoginXL, "Login");
            ResetPanels(launcher, root, password, launcher.ResetPassword, launcher.sendCode);

            GameObject detector = Build.Root("RootDeviceDetector");
            RootDeviceDetector check = detector.AddComponent<RootDeviceDetector>();
            check.caughtPanel = Build.Child(detector, "RootedDevicePanel", false);
            Build.Label(check.caughtPanel, "RootedMessage", "This game does not run on a rooted phone.");
            // Nothing here calls launcher.Launch directly; it runs only when the detector raises
            // cleanEvent. The rooted-device panel starts hidden.
            check.cleanEvent.AddListener(launcher.Launch);

            // The returned component is not kept; the browser panel is built on this scene's
            // canvas.
            Deeplinks(root);
            Build.Activate();
        }

        /// <summary>
        /// A hidden sign-in panel with its title, its input field and the button that sends it; the
        /// panel and the field are the owner's inspector values of the same names.
        /// </summary>
        static GameObject SignInPanel(MonoBehaviour owner, GameObject root, string name, string title, string input, string button, UnityEngine.Events.UnityAction send, string text)
        {
            GameObject panel = Build.Child(root, name, false);
            // Names derive from the input name. For example, "MobileInput" gives the label
            // "MobileInputTitle" and the owner field "MobileInputField", and the panel name, such
            // as "InputMobilePanel", is also the owner field.
            Build.Label(panel, input + "Title", title);
            Build.Set(owner, input + "Field", Build.Input(panel, input));
            Build.Button(panel, button, send, text);
            Build.Set(owner, name, panel);
            return panel;
        }

        /// <summary>The password panel's "Forgot password?", the reset number's panel and the SMS code's panel.</summary>
        static void ResetPanels(MonoBehaviour owner, GameObject root, GameObject password, UnityEngine.Events.UnityAction reset, UnityEngine.Events.UnityAction sendCode)
        {
            // The reset panel is built before the button so that the button's lambda can capture
            // it. A tap hides the password panel and shows the reset panel. Nothing here opens the
            // code panel.
            GameObject resetMobile = SignInPanel(owner, root, "ResetMobilePanel", "Reset password: mobile number", "ResetMobileInput", "SendReset", reset, "Send code");
            Build.Button(password, "ForgotPassword", () =>
            {
                password.SetActive(false);
                resetMobile.SetActive(true);
            }, "Forgot password?");
            SignInPanel(owner, root, "ResetCodePanel", "Code from SMS", "ResetCodeInput", "SendCode", sendCode, "Reset");
        }

        /// <summary>The deeplink receiver and its web browser, which the code finds by the name "UnityDeeplinks".</summary>
        static UnityDeeplinks Deeplinks(GameObject root)
        {
            UnityDeeplinks deeplinks = Build.Root("UnityDeeplinks").AddComponent<UnityDeeplinks>();
            // The browser starts hidden on the given canvas, with an empty WebBrowserArea child
            // and a Close button wired to CloseBrowser.
            GameObject browser = Build.Child(root, "WebBrowser", false);
            Build.Set(deeplinks, "WebBrowser", browser);
            Build.Set(deeplinks, "WebBrowserArea", Build.Add<RectTransform>(browser, "WebBrowserArea").gameObject);
            Build.Button(browser, "CloseBrowser", deeplinks.CloseBrowser, "Close");
            return deeplinks;
        }
    }
}
