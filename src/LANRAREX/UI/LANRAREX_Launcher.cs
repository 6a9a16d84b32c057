/*
 * Runs the launch screen. It picks a splash animation for the selected country, doubles the
 * animation speed while the splash image is held down, and registers proceed and failure actions
 * on Manager. The proceed action resumes a session when a saved token exists. Otherwise it starts
 * a login path chosen by country: a confirmation dialog for most countries, or mobile and password
 * panels for IDN. Successful logins end either in GetStoreItem, which loads the Menu scene once
 * the car store data arrives, or in SetupUserInventory followed directly by a Menu scene load.
 * Panel handlers share phoneNumber, password and mResetMobile across calls, so mobile entry must
 * come before password entry, and a reset request before a code submission.
 */
using System.Collections.Generic;
using LANRAREX.Classes;
using LANRAREX.Purchasing;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using LANRAREX.Unity;
using static LANRAREX.Unity.Game;
using TMPro;
using UnityEngine.EventSystems;
using UniRx.Triggers;
using UniRx;

namespace LANRAREX.UI
{
    public class LANRAREX_Launcher : MonoBehaviour
    {
        /// <summary>
        /// Start assigns this sprite to SplashObject, so the image shown comes from here rather
        /// than from the Image component's own setting.
        /// </summary>
        [SerializeField]
        private Sprite SplashImage;

        /// <summary>
        /// Besides showing the splash sprite, this image is where Start attaches the
        /// press-and-release observers that change the animation speed.
        /// </summary>
        [SerializeField]
        private Image SplashObject;

        /// <summary>
        /// One controller per supported country. Start swaps the Animator to the matching one, and
        /// any other country keeps whatever controller the Animator already had.
        /// </summary>
        [Header("Animation Controller")]
        [SerializeField]
        private RuntimeAnimatorController CelcomAnimationController;
        [SerializeField]
        private RuntimeAnimatorController XLAnimationController;
        [SerializeField]
        private RuntimeAnimatorController DialogAnimationController;

        /// <summary>
        /// Keys that the IDN branch reads through ObscuredPrefs. A missing mobile number opens the
        /// mobile panel, and a missing password opens the password panel instead of logging in.
        /// </summary>
        public static string PrefKey_StoreMobileNumber = "SAVED_MOBILE";
        public static string Prefkey_StorePassword = "SAVED_PASSWORD";
        [Header("Indonesia Subsciption Panel")]
        [SerializeField]
        private GameObject InputPasswordPanel;
        [SerializeField]
        private TMP_InputField PasswordInputField;
        [SerializeField]
        private GameObject InputMobilePanel;
        [SerializeField]
        private TMP_InputField MobileInputField;

        [Header("Reset Panel")]
        [SerializeField]
        private GameObject ResetMobilePanel;
        [SerializeField]
        private TMP_InputField ResetMobileInputField;

        [SerializeField]
        private GameObject ResetCodePanel;
        [SerializeField]
        private TMP_InputField ResetCodeInputField;

        /// <summary>
        /// Set either from prefs in the IDN branch or by StoreMobileNumber, then read by LoginXL.
        /// If LoginXL runs before either has set it, it passes null.
        /// </summary>
        private string phoneNumber;
        private string password;
        /// <summary>
        /// True only while the splash is held. It makes each press set the speed once, and makes a
        /// release reset the speed only after a matching press.
        /// </summary>
        private bool accelerate = false;
        /// <summary>
        /// Filled by ResetPassword and reused by sendCode, so a code can only be sent for the
        /// number that requested it.
        /// </summary>
        private string mResetMobile;

        // Start is called before the first frame update
        void Start()
        {
            var animator = GetComponent<Animator>();
            // There is no default case, so unlisted countries leave the Animator's controller
            // unchanged.
            switch (LocalizationManager.instance.SelectedCountry)
            {
                case LocalizationManager.Country.MYS:
                    animator.runtimeAnimatorController = CelcomAnimationController;
                    break;
                case LocalizationManager.Country.IDN:
                    animator.runtimeAnimatorController = XLAnimationController;
                    break;
                case LocalizationManager.Country.LKA:
                    animator.runtimeAnimatorController = DialogAnimationController;
                    break;
            }

            // A press sets the Animator speed to 2, so the splash plays twice as fast. The
            // pointer-up handler below restores it to 1.
            SplashObject.OnPointerDownAsObservable().Subscribe(pointer_event_data =>
            {
                if (!accelerate)
                {
                    GetComponent<Animator>().speed = 2;
                    accelerate = true;
                }
            });
            SplashObject.OnPointerUpAsObservable().Subscribe(pointer_event_data =>
            {
                if (accelerate)
                {
                    GetComponent<Animator>().speed = 1f;
                    accelerate = false;
                }
            });

            SplashObject.sprite = SplashImage;

            Manager.ToggleSharedBG = true;
            // Each branch below turns off the loading overlay this opens, either directly or from
            // its callbacks.
            Manager.SetProceedAction = () =>
            {
                Manager.ToggleLoading(true, LocalizationManager.GetLocalizedValue("initializing", "Initializing..."));
                // A saved token skips every login prompt. If the account lookup fails, a retry
                // runs this proceed action again.
                if (ObscuredPrefs.HasKey("TOKEN"))
                {
                    // The account items are passed on to GetStoreItem, so the inventory is set up
                    // only after the car store data has loaded.
                    Manager.AccountDetails(result =>
                    {
                        Manager.ToggleLoading(false);
                        GetStoreItem(result.account_item);
                    }, failed_callback: error =>
                    {
                        Manager.ToggleRetryAPI(true, true, () => Manager.OnStartCompleted());
                    });
                }
                else
                {
                    // MYS, LKA and every other non-IDN country go to the confirmation dialog. Only
                    // IDN uses the stored mobile-and-password flow.
                    switch (LocalizationManager.instance.SelectedCountry)
                    {
                        default:
                            DirectRegisterFlow();
                            break;
                        case LocalizationManager.Country.IDN:
                            {
                                Manager.ToggleLoading(false);
                                // For example, a saved mobile with no saved password opens only
                                // the password panel. LoginXL then pairs the typed password with
                                // this saved number.
                                phoneNumber = ObscuredPrefs.GetString(PrefKey_StoreMobileNumber);
                                password = ObscuredPrefs.GetString(Prefkey_StorePassword);

                                if (string.IsNullOrEmpty(phoneNumber))
                                {
                                    InputMobilePanel.SetActive(true);
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty(password))
                                    {
                                        InputPasswordPanel.SetActive(true);
                                    }
                                    else
                                    {
                                        LoginXLAccount(phoneNumber, password);
                                    }
                                }
                            }
                            break;
                    }
                }
            };

            Manager.SetFailedAction = () =>
            {
                // Retry launches again; the actions registered above stay.
                Manager.ToggleRetryAPI(true, true, () => Launch());
            };
        }

        /// <summary>
        /// Fetches the car category. On success it sets up the store first, then the inventory when
        /// a list was given, then starts loading Menu. A null list skips the inventory step. The
        /// retry closure keeps the same list, so a retried fetch still sets up the inventory.
        /// </summary>
        void GetStoreItem(List<AccountItem> account_items = null)
        {
            Manager.StoreItem(ProductCategory.CAR.ToString(), car_store_item_data =>
            {
                Manager.ToggleLoading(false);
                Manager.SetupStore(ProductCategory.CAR, car_store_item_data);
                if (account_items != null)
                    Manager.SetupUserInventory(account_items);
                SceneManager.LoadSceneAsync("Menu");
            }, failed_callback: error =>
            {
                Manager.ToggleLoading(false);
                // A store fetch failure offers a retry of this request.
                Manager.ToggleRetryAPI(true, true, () => GetStoreItem(account_items));
            });
        }

        /// <summary>
        /// The first callback handles success and goes through GetStoreItem. The second handles
        /// login failure and falls back to a temporary account. The third receives an updated flag
        /// with account data, sets up the inventory and loads Menu without fetching the store.
        /// </summary>
        private void LoginXLAccount(string phoneNumber, string password)
        {
            Manager.ToggleLoading(true);
            Manager.LoginXLAccount(phoneNumber, password, account_detail_data =>
            {
                Manager.ToggleLoading(false);
                GetStoreItem(account_detail_data.account_item);

            }, error =>
            {
                // Loading is turned back on because the temporary-account request that follows is
                // another network call.
                Manager.ToggleLoading(true);
                Manager.RegisterTemp(account_detail_data =>
                {
                    Manager.ToggleLoading(false);
                    GetStoreItem(account_detail_data.account_item);
                }, failed_callback: guest_error =>
                {
                    Manager.ToggleLoading(false);
                    // When even the temporary account fails, the retry button calls
                    // OnStartCompleted rather than repeating this login.
                    Manager.ToggleRetryAPI(true, true, () =>
                    {
                        Manager.OnStartCompleted();
                    });
                });

            }, (bool updated, AccountDetailData account_detail_data) =>
             {
                 print($"Test name updated : {updated}");
                 Manager.ToggleLoading(false);
                 Manager.SetupUserInventory(account_detail_data.account_item);
                 SceneManager.LoadSceneAsync("Menu");
             });
        }

        /// <summary>
        /// Call this function to launch the game.
        /// </summary>
        public void Launch()
        {
            // Launch is skipped entirely while the saved IsRoot flag is true.
            if (!ObscuredPrefs.GetBool("IsRoot")) // for anti-root plugin
            {
                // The launcher object is deactivated right after Manager.Launch, so its panels and
                // splash stop showing once launching has begun.
                Manager.Launch();
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Asks whether the player is an existing subscriber. Confirming tries a telco login with a
        /// temporary-account fallback, and declining registers a temporary account directly.
        /// </summary>
        void DirectRegisterFlow()
        {
            var localized_message = LocalizationManager.GetLocalizedValue("areyou_existing_user", "Are you a XL Game Hero subscriber?");
            // Stays empty for countries outside the three listed cases, so the formatted message
            // gets an empty name.
            string telco = string.Empty;
            switch (LocalizationManager.instance.SelectedCountry)
            {
                case LocalizationManager.Country.MYS:
                    telco = "Celcom";
                    break;
                case LocalizationManager.Country.IDN:
                    telco = "XL";
                    break;
                case LocalizationManager.Country.LKA:
                    telco = "Dialog";
                    break;
            }
            Manager.ToggleLoading(false);
            // string.Format inserts the telco name at a {0} placeholder. A text with no
            // placeholder, such as the fallback here, is shown unchanged.
            Manager.ToggleConfirmationPanel(true, false, Manager.GetServiceName, string.Format(localized_message, telco), () =>
            {
                Manager.ToggleLoading(true);
                Manager.TelcoLogin(account_detail_data =>
                {
                    Manager.ToggleLoading(false);
                    GetStoreItem(account_detail_data.account_item);
                },
                    failed_callback: error =>
                    {
                        // A failed telco login does not stop the flow. It falls back to a
                        // temporary account, which has its own retry path.
                        Debug.Log("%%%%%% get Msisdn failed");
                        Manager.ToggleLoading(true);
                        Manager.RegisterTemp(account_detail_data =>
                        {
                            Manager.ToggleLoading(false);
                            GetStoreItem(account_detail_data.account_item);
                        }, failed_callback: guest_error =>
                        {
                            Manager.ToggleLoading(false);
                            Manager.ToggleRetryAPI(true, true, () =>
                            {
                                Manager.OnStartCompleted();
                            });
                        });
                    },
                    (bool updated, AccountDetailData account_detail_data) =>
                    {
                        print($"Test name updated : {updated}");
                        Manager.ToggleLoading(false);
                        Manager.SetupUserInventory(account_detail_data.account_item);
                        SceneManager.LoadSceneAsync("Menu");
                    });
            }, () =>
            {
                // On the decline path, a successful temporary account goes straight to Menu with
                // an inventory but no store setup. Loading is not turned on before this request.
                Manager.RegisterTemp(account_detail_data =>
                {
                    Manager.ToggleLoading(false);
                    Manager.SetupUserInventory(account_detail_data.account_item);
                    SceneManager.LoadSceneAsync("Menu");
                }, failed_callback: error =>
                {
                    Manager.ToggleLoading(false);
                    Manager.ToggleRetryAPI(true, true, () =>
                    {
                        Manager.OnStartCompleted();
                    });
                });
            });
        }

        /// <summary>
        /// Keeps the number only in the phoneNumber field, not in prefs, then swaps the mobile
        /// panel for the password panel. An empty entry shows a message and leaves the panels as
        /// they are.
        /// </summary>
        public void StoreMobileNumber()
        {
            string mobile = MobileInputField.text;

            if (string.IsNullOrEmpty(mobile))
            {
                Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("login", "Login"), LocalizationManager.GetLocalizedValue("mobile_empty", "Mobile number cannot be empty."));
            }
            else
            {
                phoneNumber = MobileInputField.text;
                InputMobilePanel.SetActive(false);
                InputPasswordPanel.SetActive(true);

            }
        }

        /// <summary>
        /// The local password shadows the field of the same name. The field is updated only after
        /// the empty check passes, and the login then uses the phoneNumber already held.
        /// </summary>
        public void LoginXL()
        {
            string password = PasswordInputField.text;

            if (string.IsNullOrEmpty(password))
            {
                Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("login", "Login"), LocalizationManager.GetLocalizedValue("password_empty", "Password cannot be empty."));
            }
            else
            {
                this.password = PasswordInputField.text;

                LoginXLAccount(phoneNumber, this.password);

            }
        }

        /// <summary>
        /// Requests a reset code for the typed number. Status 200 moves on to the code panel, and
        /// 401 or 402 send the player back to mobile entry. Any other status only hides the loading
        /// overlay and leaves the reset panel open.
        /// </summary>
        public void ResetPassword()
        {
            string mobile = ResetMobileInputField.text;

            if (string.IsNullOrEmpty(mobile))
            {
                Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("reset", "Reset"), LocalizationManager.GetLocalizedValue("mobile_empty", "Mobile cannot be empty."));
            }
            else
            {
                mResetMobile = mobile;

                Manager.ToggleLoading(true);
                Manager.RequestResetCode(mResetMobile, result =>
                {
                    Manager.ToggleLoading(false);
                    // Statuses are compared as strings, so only these exact texts match.
                    switch (result.status)
                    {
                        case "401":
                        case "402":
                            Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("reset", "Reset"), LocalizationManager.GetLocalizedValue("reset_account_notfound", "Account not found, please try again."), () =>
                            {
                                InputMobilePanel.SetActive(true);
                                ResetMobilePanel.SetActive(false);
                            });
                            break;
                        case "200":
                            Manager.ToggleLoading(false);

                            ResetMobilePanel.SetActive(false);
                            ResetCodePanel.SetActive(true);
                            break;
                    }
                }, error =>
                {
                    Manager.ToggleLoading(false);

                    // Codes 401, 402 and 311 are reported as a missing account, and any other code
                    // as a connection failure. Both messages return the player to the mobile input
                    // panel once dismissed.
                    switch (error.error_code)
                    {
                        case "401":
                        case "402":
                        case "311":
                            Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("reset", "Reset"), LocalizationManager.GetLocalizedValue("reset_account_notfound", "Account not found, please try again."), () =>
                            {
                                InputMobilePanel.SetActive(true);
                                ResetMobilePanel.SetActive(false);
                            });
                            break;
                        default:
                            Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("reset", "Reset"), LocalizationManager.GetLocalizedValue("failed_retry", "Connection failed, please retry."), () =>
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
        /// Submits the typed code together with mResetMobile, which must have been set by
        /// ResetPassword. An empty code only shows a message and makes no request.
        /// </summary>
        public void sendCode()
        {
            string code = ResetCodeInputField.text;

            if (string.IsNullOrEmpty(code))
            {
                Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("reset", "Reset"), LocalizationManager.GetLocalizedValue("mobile_empty", "Mobile cannot be empty."));
            }
            else
            {
                Manager.ToggleLoading(true);

                // On success, dismissing the message closes the code panel and reopens mobile
                // entry, so the player logs in again from the start.
                Manager.ResetPassword(mResetMobile, code, () =>
                {
                    Manager.ToggleLoading(false);
                    Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("reset", "Reset"), LocalizationManager.GetLocalizedValue("reset_successful", "Invalid TAC"), () =>
                    {
                        InputMobilePanel.SetActive(true);
                        ResetCodePanel.SetActive(false);
                    });
                }, error =>
                {
                    Manager.ToggleLoading(false);

                    // Only 401, an invalid code, and 402, an expired code, reopen the code panel.
                    // Other error codes say the request failed.
                    switch (error.error_code)
                    {
                        case "401":
                            {
                                Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("reset", "Reset"), LocalizationManager.GetLocalizedValue("invalid_tac", "Invalid code, Please try again"), () =>
                                {
                                    ResetCodePanel.SetActive(true);
                                });
                            }
                            break;
                        case "402":
                            {
                                Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("reset", "Reset"), LocalizationManager.GetLocalizedValue("expired_code", "Expired code, Please try again"), () =>
                                {
                                    ResetCodePanel.SetActive(true);
                                });
                            }
                            break;
                        default:
                            Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("reset", "Reset"), LocalizationManager.GetLocalizedValue("failed_retry", "Connection failed, please retry."));
                            break;
                    }
                });

            }
        }

        /// <summary>
        /// Public entry for a direct temporary account. Unlike the decline path in
        /// DirectRegisterFlow, it shows loading first. On success it sets up the inventory and
        /// loads Menu without a store fetch, and on failure its retry calls OnStartCompleted.
        /// </summary>
        public void RegisterTemporaryAccount()
        {
            Manager.ToggleLoading(true);
            Manager.RegisterTemp(account_detail_data =>
            {
                Manager.ToggleLoading(false);
                Manager.SetupUserInventory(account_detail_data.account_item);
                SceneManager.LoadSceneAsync("Menu");
            }, failed_callback: guest_error =>
            {
                Manager.ToggleLoading(false);
                Manager.ToggleRetryAPI(true, true, () =>
                {
                    Manager.OnStartCompleted();
                });
            });
        }
    }
}
