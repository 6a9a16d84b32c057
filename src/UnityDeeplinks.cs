/*
 * Drives a phone-number login and password-reset flow through UI panels, and turns incoming
 * deep-link strings into subscription or purchase messages. Entering a number in StoreMobileNumber
 * checks its subscription status before the password panel appears; LoginXL then calls
 * LoginXLAccount, which on success saves both credentials in ObscuredPrefs, and
 * AlreadyRegisteredAccount reads them back to skip the prompts. The reset flow must start with
 * ResetPassword, which stores the number in mResetMobile that sendCode later submits with the
 * code. onDeeplink parses key=value pairs after a fixed scheme prefix, and after successful
 * outcomes reloads account and store data through RefreshAccount and GetStoreItem. OpenWeb and
 * CloseBrowser create and tear down an embedded web view that shares the webViewObject field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.IO;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;
using static LANRAREX.Unity.Game;
using Error = LANRAREX.Unity.Error;
using LANRAREX_Launcher = LANRAREX.UI.LANRAREX_Launcher;
using Classes = LANRAREX.Classes;
using Purchasing = LANRAREX.Purchasing;

public class UnityDeeplinks : MonoBehaviour
{
    /// <summary>
    /// Turned on together with each login or password panel, and turned off again only by
    /// ToggleLoginPanel(false).
    /// </summary>
    [SerializeField] private GameObject XLLoginCamera;
    [Header("Indonesia Subsciption Panel")]
    [SerializeField] private UnityEngine.GameObject InputPasswordPanel;
    [SerializeField] private TMP_InputField PasswordInputField;
    [SerializeField] private UnityEngine.GameObject InputMobilePanel;
    [SerializeField] private TMP_InputField MobileInputField;

    [Header("Reset Panel")]
    [SerializeField] private UnityEngine.GameObject ResetMobilePanel;
    [SerializeField] private TMP_InputField ResetMobileInputField;

    [SerializeField] private UnityEngine.GameObject ResetCodePanel;
    [SerializeField] private TMP_InputField ResetCodeInputField;

    [Header("Web Browser")]
    [SerializeField] private UnityEngine.GameObject WebBrowser;
    [SerializeField] private UnityEngine.GameObject WebBrowserArea;

    /// <summary>
    /// Credentials shared across the two entry steps: StoreMobileNumber fills phoneNumber, LoginXL
    /// fills password, and AlreadyRegisteredAccount loads both from saved prefs.
    /// </summary>
    string phoneNumber  = "";
    string password     = "";
    /// <summary>
    /// Set by ResetPassword and read by sendCode, so the code step only works after a reset request
    /// on the same instance.
    /// </summary>
    string mResetMobile = "";

    /// <summary>
    /// One-shot failure hook supplied through RequestMobileNumber; it is set to null after
    /// invoking, so a later failure does not fire it a second time.
    /// </summary>
    UnityAction loginFaildCallback     = null;


    

    /* ------------------------------------ */
    // 
    // Life cycle
    // 
    /* ------------------------------------ */

    void Start()
    {
    }

    /// <summary>
    /// Resumes login at the first missing step, and only when the selected country is IDN: with no
    /// saved number it opens the mobile panel, with no saved password it opens the password panel,
    /// and with both saved it logs in directly.
    /// </summary>
    void AlreadyRegisteredAccount()
    {
        Manager.ToggleLoading(true, LocalizationManager.GetLocalizedValue("initializing", "Initializing..."), 0);
        switch (LocalizationManager.instance.SelectedCountry)
        {
            case LocalizationManager.Country.IDN:
                Manager.ToggleLoading(false, "", 0);

                // The empty-string default stands for "nothing saved", so a first run lands in the
                // mobile-number branch.
                phoneNumber = ObscuredPrefs.GetString(LANRAREX_Launcher.PrefKey_StoreMobileNumber, "");
                password    = ObscuredPrefs.GetString(LANRAREX_Launcher.Prefkey_StorePassword, "");

                if(string.IsNullOrEmpty(phoneNumber))
                {
                    XLLoginCamera.SetActive(true);
                    InputMobilePanel.SetActive(true);
                }
                else if(string.IsNullOrEmpty(password))
                {
                    XLLoginCamera.SetActive(true);
                    InputPasswordPanel.SetActive(true);
                }
                else LoginXLAccount(phoneNumber, password);
                break;
        }
    }

    /// <summary>
    /// Closing hides the camera and the mobile panel and fires the shared close-panels event.
    /// Opening only enables the camera, so the caller has to show a panel itself.
    /// </summary>
    public void ToggleLoginPanel(bool toggle)
    {
        if(!toggle)
        {
            XLLoginCamera.SetActive(false);
            InputMobilePanel.SetActive(false);
            Manager.ClosePanelsEvent();
        }
        else
        {
            XLLoginCamera.SetActive(true);
        }
    }

    /// <summary>
    /// Unlike ToggleLoginPanel, closing here leaves the camera on and hides only the password
    /// panel.
    /// </summary>
    public void TogglePasswordPanel(bool toggle)
    {
        if(!toggle)
        {
            InputPasswordPanel.SetActive(false);
            Manager.ClosePanelsEvent();
        }
        else
        {
            XLLoginCamera.SetActive(true);
        }
    }
     /* ------------------------------------ */
     /* Login */

    void LoginXLAccount(string phoneNumber, string password)
    {
        // Hands Manager.LoginXLAccount three callbacks: success, error, and a profile callback
        // whose updated flag chooses between a subscription message and a prompt for the player's
        // name.
        Manager.ToggleLoading(true, string.Empty, 0);
        Manager.LoginXLAccount(phoneNumber,
            password,
            (Classes.AccountDetailData account_detail_data) =>
            {
                Manager.ToggleLoading(false, string.Empty, 0);
                // The store is reloaded with the account's items before the credentials are
                // written. Because they are stored only after the server accepts them, a failed
                // login never overwrites a saved pair, and Save flushes them at once.
                GetStoreItem(account_detail_data.account_item);

                ObscuredPrefs.SetString(LANRAREX_Launcher.PrefKey_StoreMobileNumber, phoneNumber);
                ObscuredPrefs.SetString(LANRAREX_Launcher.Prefkey_StorePassword, password);
                ObscuredPrefs.Save();
            },
            (Error error) =>
            {
                Manager.ToggleLoading(false, string.Empty, 0);
                // The selected country picks the service prefix for the message title. Countries
                // outside the three cases leave it empty, so the title then starts with a space.
                string serviceName = string.Empty;
                switch (LocalizationManager.instance.SelectedCountry)
                {
                    case LocalizationManager.Country.MYS:
                        serviceName = "Celcom";
                        break;
                    case LocalizationManager.Country.IDN:
                        serviceName = "XL";
                        break;
                    case LocalizationManager.Country.LKA:
                        serviceName = "Dialog";
                        break;
                }

                string errorMessage = string.Empty;
                // Error code 310 gets the localized login-failed text, and any other code shows
                // the server's error_message unchanged.
                switch (error.error_code)
                {
                    case "310":
                        errorMessage = LocalizationManager.GetLocalizedValue("login_failed", "Login Failed");
                        break;
                    default:
                        errorMessage = error.error_message;
                        break;
                }
                Manager.ToggleMessage(true, serviceName + " " + Manager.GetServiceName, errorMessage, delegate
                    {
                        Manager.ToggleMessage(false, string.Empty, string.Empty);
                        Manager.ClosePanelsEvent();
                    });
            },
            (bool updated, Classes.AccountDetailData account_detail_data) =>
            {
                // Refreshes whichever profile, menu and game-over components exist in the scene.
                // FindObjectOfType returns null when none is loaded, which is why each call is
                // checked first.
                print("Name Updated : " + updated);
                if (FindObjectOfType<Melrevex.UserProfile>() != null)
                {
                    FindObjectOfType<Melrevex.UserProfile>().UpdateProfile();
                }
                if (FindObjectOfType<Melrevex.MenuManager>() != null)
                {
                    FindObjectOfType<Melrevex.MenuManager>().RefreshDailyCredits(false);
                }
                if (FindObjectOfType<Melrevex.GameOverManager>() != null)
                {
                    FindObjectOfType<Melrevex.GameOverManager>().TriggerGameOver(true);
                }
                // When updated is true, a subscription-success message is shown. When it is false,
                // the player is asked for a name, the profile editor opens, and both of its
                // handlers then report the state found in telco_subscription.
                if(updated)
                {
                    Manager.ToggleLoading(false, string.Empty, 0);
                    
                            Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), LocalizationManager.GetLocalizedValue("subscribe_success", "Subscription successful."),
                                delegate
                                {
                                    Manager.ClosePanelsEvent();
                                });
                    // The catch ignores any exception here, such as a NullReferenceException when
                    // no UserProfile exists in the scene.
                    try
                    {
                        FindObjectOfType<Melrevex.UserProfile>().UpdateProfile();
                    }
                    catch(Exception e)
                    {
                        
                    }
                }
                else
                {
                    Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("profile", "Profile"), LocalizationManager.GetLocalizedValue("insert_name", "Please insert your name."),
                        delegate
                        {
                            // Both handlers report the same subscription state. They differ only
                            // in whether ClosePanelsEvent runs after the message (first handler)
                            // or before it (second handler).
                            Manager.ToggleUpdateProfile(true,
                                delegate
                                {
                                    Manager.ToggleLoading(false, string.Empty, 0);
                                    try
                                    {
                                        FindObjectOfType<Melrevex.UserProfile>().UpdateProfile();
                                    }
                                    catch(Exception e)
                                    {

                                    }
                                    // A value of "A" maps to success, "I" to inactive and anything
                                    // else to failed. telco_subscription must be non-null, since
                                    // Equals is called on it.
                                    if (account_detail_data.telco_subscription.Equals("A"))
                                    {
                                        Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), LocalizationManager.GetLocalizedValue("subscribe_success", "Subscription successful."));
                                    }
                                    else if (account_detail_data.telco_subscription.Equals("I"))
                                    {
                                        Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), LocalizationManager.GetLocalizedValue("subscribe_inactive", "Subscription inactive."));
                                    }
                                    else
                                    {
                                        Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), LocalizationManager.GetLocalizedValue("subscribe_failed", "Subscription failed."));
                                    }
                                    Manager.ClosePanelsEvent();
                                   
                                },
                                delegate
                                {
                                    Manager.ToggleLoading(false, string.Empty, 0);
                                    try
                                    {
                                        FindObjectOfType<Melrevex.UserProfile>().UpdateProfile();
                                    }
                                    catch(Exception e)
                                    {
                                        
                                    }
                                    Manager.ClosePanelsEvent();
                                    if (account_detail_data.telco_subscription.Equals("A"))
                                    {
                                        Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), LocalizationManager.GetLocalizedValue("subscribe_success", "Subscription successful."));
                                    }
                                    else if (account_detail_data.telco_subscription.Equals("I"))
                                    {
                                        Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), LocalizationManager.GetLocalizedValue("subscribe_inactive", "Subscription inactive."));
                                    }
                                    else
                                    {
                                        Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), LocalizationManager.GetLocalizedValue("subscribe_failed", "Subscription failed."));
                                    }
                                });
                        });
                }
            });
    }

    /// <summary>
    /// Loads the CAR store category and, when account items are given, applies them to the
    /// inventory after the store is set up. On error it offers a retry that calls GetStoreItem
    /// again with the same list.
    /// </summary>
    void GetStoreItem(List<Classes.AccountItem> account_itme = null)
    {
        Manager.StoreItem(Purchasing.ProductCategory.CAR.ToString(), (Classes.StoreItemData car_store_item_data) =>
        {
            Manager.ToggleLoading(false, string.Empty, 0);
            Manager.SetupStore(Purchasing.ProductCategory.CAR, car_store_item_data);
            // Null, the default, skips the inventory step, so callers without account data only
            // refresh the store.
            if (account_itme != null)
            {
                Manager.SetupUserInventory(account_itme);
            }
        },
        (Error error) =>
        {
            Manager.ToggleLoading(false, string.Empty, 0);

            //Retry Action
            Manager.ToggleRetryAPI(true, true, 
            delegate
            {
                GetStoreItem(account_itme);
            },
            null);
        });    
    }
    
    /// <summary>
    /// Empty input only shows a message. Otherwise the number is saved and checked: status "A"
    /// moves on to the password panel, while any other status or a failed request fires the failure
    /// hook once, if one is set.
    /// </summary>
    public void StoreMobileNumber()
    {
        string mobile = MobileInputField.text;

        if(string.IsNullOrEmpty(mobile))
        {
            Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("login", "Login"),
                LocalizationManager.GetLocalizedValue("mobile_empty", "Mobile number cannot be empty."));
        }
        else
        {
            phoneNumber = MobileInputField.text;
            Manager.CheckStatus(phoneNumber, 
            delegate(Classes.CheckXLAccountStatus result)
            {
                if(result.subscription_status.Equals("A"))
                {
                    InputMobilePanel.SetActive(false);
                    InputPasswordPanel.SetActive(true);
                }
                else
                {
                    if(loginFaildCallback != null)
                    {
                        loginFaildCallback.Invoke();
                        loginFaildCallback = null;
                    }
                }
            },
            delegate
            {
                if(loginFaildCallback != null)
                {
                    loginFaildCallback.Invoke();
                    loginFaildCallback = null;
                }
            });
        }   
    }

    /// <summary>
    /// Relies on phoneNumber having already been set by StoreMobileNumber or
    /// AlreadyRegisteredAccount. The local variable shadows the field, hence the this.password.
    /// </summary>
    public void LoginXL()
    {
        string password = PasswordInputField.text;

        if(string.IsNullOrEmpty(password))
        {
            Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("login", "Login"),
                LocalizationManager.GetLocalizedValue("password_empty", "Password cannot be empty."));
        }
        else
        {
            this.password = PasswordInputField.text;

            InputPasswordPanel.SetActive(false);
            LoginXLAccount(phoneNumber, this.password);
        }
    }

    /// <summary>
    /// Records the number in mResetMobile before the request so that sendCode can reuse it. A
    /// result status of 200 opens the code panel. Codes 401, 402 and 311, from either the result or
    /// the error, return to the mobile panel once the message is dismissed. Any other code only
    /// hides the loading overlay.
    /// </summary>
    public void ResetPassword()
    {
        string resetNumber = ResetMobileInputField.text;

        if(string.IsNullOrEmpty(resetNumber))
        {
            Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("reset", "Reset"),
                LocalizationManager.GetLocalizedValue("mobile_empty", "Mobile cannot be empty."));
        }
        else
        {
            mResetMobile = resetNumber;

            Manager.ToggleLoading(true, string.Empty, 0);
            Manager.RequestResetCode(mResetMobile,
                delegate(Classes.GenericJSON result)
                {
                    Manager.ToggleLoading(false, string.Empty, 0);

                    switch(result.status)
                    {
                        case "401":
                        case "402":
                        case "311":
                            Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("reset", "Reset"),
                                LocalizationManager.GetLocalizedValue("reset_account_notfound", "Account not found, please try again."), 
                                delegate
                                {
                                    InputMobilePanel.SetActive(true);
                                    ResetMobilePanel.SetActive(false);
                                });
                            break;
                        case "200":
                            Manager.ToggleLoading(false, string.Empty, 0);
                            ResetMobilePanel.SetActive(false);
                            ResetCodePanel.SetActive(true);                 
                            break;
                    }
                },
                delegate( Error error )
                {
                    Manager.ToggleLoading(false, string.Empty, 0);

                    switch(error.error_code)
                    {
                        case "401":
                        case "402":
                        case "311":
                            Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("reset", "Reset"),
                                LocalizationManager.GetLocalizedValue("reset_account_notfound", "Account not found, please try again."), 
                                delegate
                                {
                                    InputMobilePanel.SetActive(true);
                                    ResetMobilePanel.SetActive(false);
                                });
                            break;
                    }
                });
        }
    }

    /// <summary>
    /// Submits mResetMobile together with the entered code. Success returns to the mobile panel
    /// after the message is dismissed. Errors 401 and 402 each show their own message and keep the
    /// code panel open, and other codes only hide the loading overlay.
    /// </summary>
    public void sendCode()
    {
        string code = ResetCodeInputField.text;

        if(string.IsNullOrEmpty(code))
        {
            Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("reset", "Reset"),
                LocalizationManager.GetLocalizedValue("mobile_empty", "Mobile cannot be empty."));
        }
        else
        {
            Manager.ToggleLoading(true, string.Empty, 0);
            Manager.ResetPassword(mResetMobile, code,
                delegate
                {
                    Manager.ToggleLoading(false, string.Empty, 0);

                    Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("reset", "Reset"),
                        LocalizationManager.GetLocalizedValue("reset_successful", "Invalid TAC"), 
                        delegate
                        {
                            InputMobilePanel.SetActive(true);
                            ResetCodePanel.SetActive(false);
                        });
                },
                delegate( Error error )
                {
                    Manager.ToggleLoading(false, string.Empty, 0);

                    switch(error.error_code)
                    {
                        case "401":
                            Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("reset", "Reset"),
                                LocalizationManager.GetLocalizedValue("invalid_tac", "Invalid code, Please try again"), 
                                    delegate
                                    {
                                        ResetCodePanel.SetActive(true);
                                    });
                            break;
                        case "402":
                            Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("reset", "Reset"),
                                LocalizationManager.GetLocalizedValue("expired_code", "Expired code, Please try again"), 
                                    delegate
                                    {
                                        ResetCodePanel.SetActive(true);
                                    });
                            break;
                    }
                });
        }
    }

    /// <summary>
    /// Replaces any earlier hook with this one, for StoreMobileNumber to fire on failure, then
    /// shows the camera and the mobile panel.
    /// </summary>
    public void RequestMobileNumber(UnityAction loginFaildCallback)
    {
        this.loginFaildCallback = loginFaildCallback;
        XLLoginCamera.SetActive(true);
        InputMobilePanel.SetActive(true);
    }

    /// <summary>
    /// Expects the prefix followed by key=value pairs joined by &amp;. For example, prefix +
    /// "method=IOD&amp;status=failed&amp;packageid=3" yields method IOD, status failed and
    /// packageid 3.
    /// </summary>
    public void onDeeplink(string deeplink)
    {
        if(Debug.isDebugBuild) Manager.Log("%%%%%% onDeepLink called = " + deeplink);

        // HTML-escaped ampersands are turned back into plain & so that the split below sees
        // separate pairs.
        if(deeplink.Contains("&amp;"))
        {
            string additionalChar = "&amp;";
            deeplink = deeplink.Replace(additionalChar, "&");
        }

        string brand        = "sevengearxl://";
        // The prefix is removed by its length alone, so the input must start with it; a shorter
        // string makes Substring throw ArgumentOutOfRangeException.
        string parseGemsUrl = deeplink.Substring(brand.Length, deeplink.Length - brand.Length);
        string[] dataset    = parseGemsUrl.Split('&');

        Dictionary<string, string> deeplinkMethod = new Dictionary<string, string>();
        foreach(string str in dataset)
        {
            string[] keyMethods = str.Split('=');
            // Each pair needs an = and a key not used before. A pair without = makes keyMethods[1]
            // throw IndexOutOfRangeException, and a repeated key makes Add throw. For "a=b=c" the
            // split gives three parts, so the value kept is "b".
            deeplinkMethod.Add(keyMethods[0], keyMethods[1]);
        }

        string message = string.Empty;
        string title   = string.Empty;

        // Both method and status must be present, or the indexer throws KeyNotFoundException. An
        // unknown method or status shows nothing, and the code still falls through to the browser
        // check.
        switch(deeplinkMethod["method"])
        {
            case "Subscribe":
                title = Manager.GetContestTelcoName + " " + Manager.GetContestData().GetServiceName;

                switch(deeplinkMethod["status"])
                {
                    case "successful":
                        Debug.Log("%%%%%% DeepLink successful");
                        message = LocalizationManager.GetLocalizedValue("subscribe_success", "Subscription successful.");

                        // TelcoLogin runs only once this message is dismissed. Only its success
                        // path records the sign-up analytics event and refreshes the account; an
                        // error shows the server message under the same title.
                        Manager.ToggleMessage(true, title, message,
                            delegate
                            {
                                Debug.Log("%%%%%% DeepLink TelcoLogin 1");
                                Manager.TelcoLogin(
                                (Classes.AccountDetailData result)=>
                                {
                                    Debug.Log("%%%%%% DeepLink TelcoLogin 2");
                                    Dictionary<string, string> eventValues = new Dictionary<string, string>();
                                    AppsFlyer.trackRichEvent("af_signUp", eventValues);

                                    RefreshAccount();
                                },
                                delegate(Error error)
                                {
                                    Manager.ToggleMessage(true, title, error.error_message);
                                });
                            });
                        break;
                    case "failed":
                        Debug.Log("%%%%%% DeepLink failed");
                        message = LocalizationManager.GetLocalizedValue("subscribe_failed", "Subscription failed.") + ", " + LocalizationManager.GetLocalizedValue("tryagain", "Please try again later."); 
                        Manager.ToggleMessage(true, title, message,
                            delegate
                            {
                                Manager.ToggleMessage(false, string.Empty, string.Empty);
                            });
                        break;
                    case "registered":
                        Debug.Log("%%%%%% DeepLink registered");
                        message = LocalizationManager.GetLocalizedValue("subscription_activated", "Subscription failed.");
                        Manager.ToggleMessage(true, title, message,
                            delegate
                            {
                                Manager.ToggleMessage(false, string.Empty, string.Empty);
                            });
                        break;
                }
                break;
            // On success the purchase analytics event is recorded and the account refreshed once
            // the message is dismissed. On failure packageid is read only at dismissal, so a
            // missing key throws then rather than during parsing, and Convert.ToInt32 throws
            // FormatException on non-numeric text.
            case "IOD":
                Debug.Log("%%Deep link called");
                title = Manager.GetContestTelcoName + " " + Manager.GetContestData().GetServiceName;
                switch(deeplinkMethod["status"])
                {
                    case "successful":
                        message = LocalizationManager.GetLocalizedValue("purchase_success", "Purchase success!");
                        Manager.ToggleMessage(true, title, message,
                            delegate
                            {
                                Dictionary<string, string> eventValues = new Dictionary<string, string>();
                                AppsFlyer.trackRichEvent("af_wap", eventValues);

                                RefreshAccount();
                            });
                        break;
                    case "failed":
                        message = LocalizationManager.GetLocalizedValue("purchase_failed", "Purchase Gems failed.");
                        Manager.ToggleMessage(true, title, message,
                            delegate
                            {
                                string package = deeplinkMethod["packageid"];
                                Manager.PurchaseGemsWithStore( Convert.ToInt32(package) );
                            });
                        break;
                }
                break;
        }

        // Runs after every method, whether matched or not, so any deep link closes an open
        // browser.
        if(WebBrowser.activeSelf)
        {
            CloseBrowser();
        }
    }

    /// <summary>
    /// Needs webViewObject to exist already; InitWebView creates it before its first yield. Destroy
    /// removes the GameObject at the end of the frame, after which Unity's overloaded == treats the
    /// field as null, so the next InitWebView builds a new one.
    /// </summary>
    public void CloseBrowser()
    {
        WebBrowser.SetActive(false);
        webViewObject.SetVisibility(false);
        Destroy(webViewObject.gameObject);
        showWebBroswer = false;
    }

    /// <summary>
    /// Fetches account details, sets the credit count from gem_balance, then reloads the store with
    /// the account items. On failure the message's dismiss handler calls RefreshAccount again, so
    /// it retries every time the user dismisses the message.
    /// </summary>
    void RefreshAccount()
    {
        Manager.ToggleLoading(true, string.Empty, 0);
        Manager.AccountDetails(
        (Classes.AccountDetailData json_object) =>
        {
            Debug.Log("%%%%%% Refresh Account");
            Manager.ToggleLoading(false, string.Empty, 0);

            Manager.UpdateItemCount(new Dictionary<Purchasing.ProductIdentifier, ObscuredInt>
            {
                {Purchasing.ProductIdentifier.Credit, json_object.gem_balance},
            });

            GetStoreItem(json_object.account_item);
        },
        (Error error) =>
        {
            Manager.ToggleLoading(false, string.Empty, 0);
            Manager.ToggleMessage(true, Manager.GetContestTelcoName + " " + Manager.GetContestData().GetServiceName,
                LocalizationManager.GetLocalizedValue("failed_retry", "Connection failed, please retry."),
                delegate
                {
                    Manager.ToggleMessage(false, string.Empty, string.Empty);
                    RefreshAccount();
                });
        });
    }

    /* ------------------------------------ */
    /* Web Browser Controller */
    public void OpenWeb(string url)
    {
        // Shows the browser container first, then sizes the web view from WebBrowserArea's
        // RectTransform inside the coroutine.
        WebBrowser.SetActive(true);
        StartCoroutine(InitWebView(WebBrowserArea.GetComponent<RectTransform>(), url));
    }

    /// <summary>
    /// Created on first use and reused across OpenWeb calls until CloseBrowser destroys it.
    /// </summary>
    WebViewObject webViewObject;
    bool showWebBroswer;
    /// <summary>
    /// Runs as a coroutine so that a streaming-assets read through WWW can yield. For URLs starting
    /// with http it never yields.
    /// </summary>
    private IEnumerator InitWebView(RectTransform rect, string Url)
    {
        if (webViewObject == null)
        {
            webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
        }
        showWebBroswer = true;
        // The ld handler runs JavaScript that sends the user agent back through Unity.call; that
        // message arrives in cb and is logged.
        webViewObject.Init(
            cb: (msg) =>
            {
                Debug.Log(string.Format("CallFromJS[{0}]", msg));
            },
            err: (msg) =>
            {
                Debug.Log(string.Format("CallOnError[{0}]", msg));
            },
            ld: (msg) =>
            {
                Debug.Log(string.Format("CallOnLoaded[{0}]", msg));
                webViewObject.EvaluateJS(@"Unity.call('ua=' + navigator.userAgent)");
            },
            enableWKWebView: true);

        // Margins come from the rect's offsets as left=|offsetMin.x|, top=|offsetMax.y|,
        // right=|offsetMax.x|, bottom=|offsetMin.y|. For example, offsetMin (20,-40) and offsetMax
        // (-20,60) give 20, 60, 20, 40.
        webViewObject.SetMargins(Math.Abs((int)rect.offsetMin.x), Math.Abs((int)rect.offsetMax.y), Math.Abs((int)rect.offsetMax.x), Math.Abs((int)rect.offsetMin.y));
        webViewObject.SetVisibility(true);

        // Anything starting with http is loaded directly, with spaces encoded as %20. Everything
        // else is treated as a path under streaming assets.
        if (Url.StartsWith("http"))
        {
            webViewObject.LoadURL(Url.Replace(" ", "%20"));
        }
        else
        {
            // Copies the page's companion files from streaming assets to persistent data before
            // the page itself. For "page.html" it copies page.jpg, page.js, then page.html, and
            // loads that last one; .html must stay last because the break ends the loop. A path
            // without .html is copied unchanged three times and is still loaded on the last pass.
            var exts = new string[] { ".jpg", ".js", ".html" };  // should be last
            foreach (var ext in exts)
            {
                var url = Url.Replace(".html", ext);
                var src = System.IO.Path.Combine(Application.streamingAssetsPath, url);
                var dst = System.IO.Path.Combine(Application.persistentDataPath, url);
                byte[] result = null;
                // Paths with a scheme, such as the jar: path on Android, cannot be read with File,
                // so they go through WWW while the coroutine waits.
                if (src.Contains("://"))
                {
                    var www = new UnityEngine.WWW(src);
                    yield return www;
                    result = www.bytes;
                }
                else
                {
                    result = System.IO.File.ReadAllBytes(src);
                }
                // Overwrites any copy left by an earlier call, so each open uses the current
                // streaming-assets content.
                System.IO.File.WriteAllBytes(dst, result);
                if (ext == ".html")
                {
                    webViewObject.LoadURL("file://" + dst.Replace(" ", "%20"));
                    break;
                }
            }
        }
        yield break;
    }

    void OnGUI()
    {
    }
}
