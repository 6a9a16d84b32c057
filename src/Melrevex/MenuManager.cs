/*
 * Drives the main menu scene: on start it loads the account, then the inventory, then shows the
 * splash state and queues any server popups. Each panel method closes the shared panels, opens
 * one, and routes through ActivatePanel. ActivatePanel is where button visibility, animator flags,
 * the ad mask and the disabled menu button are decided. A rotating ad strip and a daily
 * free-credit countdown run beside this; the countdown lives in one coroutine handle that every
 * refresh stops before starting a new one. Most work goes through the static Manager, whose
 * callbacks decide the order of calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using static LANRAREX.Unity.Game;
using LANRAREX.Purchasing;
using LANRAREX.Classes;
using LANRAREX.Audio;
using UniRx;
using UniRx.Triggers;

namespace Melrevex {
	public class MenuManager : MonoBehaviour, IMenuManagerMessageHandler {
		/// <summary>
		/// Each entry pairs a menu button with the state it opens; ActivatePanel disables the entry
		/// whose state matches the current one.
		/// </summary>
		[SerializeField] private List<MenuButtons> MenuButtonList;

		[SerializeField] private GameObject
			GarageObject, SplashButton, GemCounter;

		[SerializeField] private Animator
			MainMenuAnimator,
			LogoAnimator;

		[SerializeField] private InventoryManager InventoryManagerShard;
		[SerializeField] private VehicleSelectionViewerController VehicleSelectionViewControllerShard;
		[SerializeField] private Image AdsMask;
		[SerializeField] private Transform AdsHolder;
		[SerializeField] private GameObject AdsPrefab;

		[SerializeField] private Button
			DailyFreeCreditsButton,
			WarchestButton;

		[SerializeField] private TextMeshProUGUI DailyFreeCreditsTimeLeftUIText;

		[SerializeField] private GameObject PopupPanel;

		[SerializeField] private GameObject PopupPrefab;
		[SerializeField] private Transform PopupHolder;
		[SerializeField] private SnappingScrollRect PopupPanelScrollRect;

		/// <summary>
		/// One cached one-second wait, reused by every tick of the credit countdown instead of
		/// allocating a new wait each second.
		/// </summary>
		private WaitForSeconds Tick;
		private MenuState CurrentMenuState;
		/// <summary>
		/// Handle of the running countdown; callers stop it before starting another, so at most one
		/// countdown writes the label.
		/// </summary>
		private Coroutine TimerRoutine;

		private void Start() {
			Manager.ToggleAudioListener(true);

			// The durability key is deleted and saved on every menu load, so no value for it
			// carries into this scene.
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteKey("VEHICLEDURABILITY");
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();

			Tick = new WaitForSeconds(1f);
			// The ad strip stays hidden until SetupAds delivers an ad.
			AdsHolder.gameObject.SetActive(false);

			// Each delivered ad becomes one child of AdsHolder; only the child at sibling index 0
			// stays visible, so the first ad shows and later ones wait hidden for the rotation
			// below.
			Manager.SetupAds(delegate(Sprite ads_image, UnityEngine.Events.UnityAction click_action) {
				AdsHolder.gameObject.SetActive(true);

				GameObject obj = Instantiate(AdsPrefab, Vector3.zero, Quaternion.identity, AdsHolder);

				Button button = obj.GetComponent<Button>();

				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				obj.GetComponent<Image>().sprite = ads_image;
				button.onClick.RemoveAllListeners();
				button.onClick.AddListener(click_action);

				if (!obj.transform.GetSiblingIndex().Equals(0)) {
					obj.SetActive(false);
				}
			});

			// At most once every five seconds while the holder exists, the last ad moves to the
			// front and becomes the only active one; with ads A, B, C the visible order is A, then
			// C, then B, then A again. With one ad or none nothing changes.
			AdsHolder
				.UpdateAsObservable()
				.Sample(System.TimeSpan.FromSeconds(5))
				.RepeatUntilDestroy(AdsHolder.gameObject)
				.Subscribe(_ => {
					if (AdsHolder.childCount > 1) {
						AdsHolder.GetChild(AdsHolder.childCount - 1).SetAsFirstSibling();

						foreach (Transform image in AdsHolder) {
							image.gameObject.SetActive(false);
						}

						AdsHolder.GetChild(0).gameObject.SetActive(true);
					}
				});

			Manager.SetBackPressable = true;

			// Restores normal time scale on entering the menu, whatever value it held before.
			Time.timeScale = 1f;
			Manager.ToggleSharedBG = false;

			// The shared close-menu event returns the menu to the garage state through
			// OnClosePanel.
			Manager.SetCloseMenuEvent = delegate {
				OnClosePanel();
			};

			// Three outcomes: on success the countdown restarts and setup runs; on error a retry
			// prompt reruns all of Start; on the third callback the countdown restarts and setup
			// runs only when updated is true, otherwise the player is first asked for a name.
			Manager.AccountDetails(delegate(AccountDetailData account_detail_data) {
				if (TimerRoutine != null) {
					StopCoroutine(TimerRoutine);
				}

				TimerRoutine = StartCoroutine(StartFreeCreditTimer(account_detail_data.login_gem_timer));
				InitialSetup();
			}, delegate(LANRAREX.Unity.Error error) {
				Manager.ToggleRetryAPI(true, true, delegate {
					Start();
				}, null);
			}, delegate(
				bool updated,
				AccountDetailData account_detail_data
			) {
				if (TimerRoutine != null) {
					StopCoroutine(TimerRoutine);
				}

				TimerRoutine = StartCoroutine(StartFreeCreditTimer(account_detail_data.login_gem_timer));

				if (updated) {
					InitialSetup();
				} else {
					UpdateName();
				}
			});
		}

		/// <summary>
		/// Chains a message, the profile editor and a success message; InitialSetup runs only after
		/// the profile update succeeds and the player dismisses the confirmation.
		/// </summary>
		private void UpdateName() {
			Manager.ToggleMessage(
				true,
				LocalizationManager.GetLocalizedValue("profile", "Profile"),
				LocalizationManager.GetLocalizedValue("insert_name", "Please insert your name."),
				delegate {
					Manager.ToggleUpdateProfile(true, delegate {
						Manager.ToggleLoading(false, string.Empty, 0);
						Manager.ToggleMessage(
							true,
							LocalizationManager.GetLocalizedValue("profile", "Profile"),
							LocalizationManager.GetLocalizedValue("update_profile_successful", "Update Profile successful"),
							delegate {
								InitialSetup();
							}
						);
					}, null);
				}
			);
		}

		/// <summary>
		/// Loading stays shown until the inventory callback, which sets the splash state, fills in
		/// missing vehicle and colour choices without overwriting saved ones, zeroes the current
		/// score, saves, and then builds the popups.
		/// </summary>
		private void InitialSetup() {
			Manager.ToggleLoading(true, string.Empty, 0);
			InventoryManagerShard.SetupInventory(delegate {
				ActivatePanel(MenuState.SPLASH);

				if (!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("VEHICLESELECTION")) {
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("VEHICLESELECTION", VehicleType.LAMBORGHINI.ToString());
				}

				if (!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("COLORSELECTION")) {
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("COLORSELECTION", VehicleColor.CHOICE_ONE.ToString());
				}

				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("CURRENTSCORE", 0);
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();

				InitializePopups();
			});
		}

		/// <summary>
		/// Hides loading, then asks for four popup kinds; each that returns data adds one page to
		/// PopupHolder, so the carousel holds between zero and four pages, in the order the
		/// callbacks arrive.
		/// </summary>
		private void InitializePopups() {
			Manager.ToggleLoading(false, string.Empty, 0);

			Manager.GetPopupData("OpenWeb", delegate(
				Sprite sprite,
				GameInfoPopupAdsData data
			) {
				if (data == null) {
					return;
				}

				GameObject Popup = Instantiate(PopupPrefab, Vector3.zero, Quaternion.identity, PopupHolder);

				Popup.transform.localPosition = Vector3.zero;
				Popup.transform.localScale = Vector3.one;

				// Width grows by 1180 per page while the height is kept; with three pages the
				// holder is 3540 wide.
				PopupHolder.GetComponent<RectTransform>().sizeDelta = (Vector2.right * ((float)PopupHolder.childCount)) * ((float)1180) + (Vector2.up * PopupHolder.GetComponent<RectTransform>().sizeDelta.y);

				// The scroll rect is reconfigured with the new page count each time a page is
				// added, starting at page 0.
				PopupPanelScrollRect.Setup(PopupHolder.childCount, 0, delegate(
					int step
				) {});

				// Clicking a page first fires the splash button, hides the whole popup panel, then
				// opens the link from the popup data.
				Popup.GetComponent<PopupPanel>().Setup(sprite, delegate {
					SplashButton.GetComponent<Button>().onClick.Invoke();

					this.PopupPanel.SetActive(false);
					Application.OpenURL(data.link);
				});

				this.PopupPanel.SetActive(true);
			});

			Manager.GetPopupData("OpenLuckyDraw", delegate(
				Sprite sprite,
				GameInfoPopupAdsData data
			) {
				if (data == null) {
					return;
				}

				GameObject Popup = Instantiate(PopupPrefab, Vector3.zero, Quaternion.identity, PopupHolder);

				Popup.transform.localPosition = Vector3.zero;
				Popup.transform.localScale = Vector3.one;

				PopupHolder.GetComponent<RectTransform>().sizeDelta = (Vector2.right * ((float)PopupHolder.childCount)) * ((float)1180) + (Vector2.up * PopupHolder.GetComponent<RectTransform>().sizeDelta.y);

				PopupPanelScrollRect.Setup(PopupHolder.childCount, 0, delegate(
					int step
				) {});

				// Same page flow as the link popup, but the click opens the lucky chest.
				Popup.GetComponent<PopupPanel>().Setup(sprite, delegate {
					SplashButton.GetComponent<Button>().onClick.Invoke();

					this.PopupPanel.SetActive(false);
					Manager.ToggleLuckyChest(true);
				});

				this.PopupPanel.SetActive(true);
			});

			Manager.GetPopupData("OpenShop", delegate(
				Sprite sprite,
				GameInfoPopupAdsData data
			) {
				if (data == null) {
					return;
				}

				GameObject Popup = Instantiate(PopupPrefab, Vector3.zero, Quaternion.identity, PopupHolder);

				Popup.transform.localPosition = Vector3.zero;
				Popup.transform.localScale = Vector3.one;

				PopupHolder.GetComponent<RectTransform>().sizeDelta = (Vector2.right * ((float)PopupHolder.childCount)) * ((float)1180) + (Vector2.up * PopupHolder.GetComponent<RectTransform>().sizeDelta.y);

				PopupPanelScrollRect.Setup(PopupHolder.childCount, 0, delegate(
					int step
				) {});

				// The click goes through Shop, so the menu ends in the shop state.
				Popup.GetComponent<PopupPanel>().Setup(sprite, delegate {
					SplashButton.GetComponent<Button>().onClick.Invoke();

					this.PopupPanel.SetActive(false);
					Shop();
				});

				this.PopupPanel.SetActive(true);
			});

			Manager.GetPopupData("OpenRegister", delegate(
				Sprite sprite,
				GameInfoPopupAdsData data
			) {
				if (data == null) {
					return;
				}

				GameObject Popup = Instantiate(PopupPrefab, Vector3.zero, Quaternion.identity, PopupHolder);

				Popup.transform.localPosition = Vector3.zero;
				Popup.transform.localScale = Vector3.one;

				PopupHolder.GetComponent<RectTransform>().sizeDelta = (Vector2.right * ((float)PopupHolder.childCount)) * ((float)1180) + (Vector2.up * PopupHolder.GetComponent<RectTransform>().sizeDelta.y);

				PopupPanelScrollRect.Setup(PopupHolder.childCount, 0, delegate(
					int step
				) {});

				Popup.GetComponent<PopupPanel>().Setup(sprite, delegate {
					SplashButton.GetComponent<Button>().onClick.Invoke();

					this.PopupPanel.SetActive(false);

					// The subscription prompt is skipped when the stored status is "A"; a missing
					// key reads as "N" and shows the prompt.
					if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("SUBSCRIPTIONSTATUS", "N").Equals("A")) {
						return;
					}

					Manager.DisplaySubscribe(true);
				});

				this.PopupPanel.SetActive(true);
			});
		}

		/// <summary>
		/// Disables the claim button, then rewrites the label once per second until the count
		/// reaches zero, when it shows the ready text and re-enables the button; a start value of
		/// zero or less goes straight to ready.
		/// </summary>
		private IEnumerator StartFreeCreditTimer(int time) {
			int time_left = time;

			DailyFreeCreditsButton.interactable = false;

			while (time_left > 0) {
				try {
					// Formats seconds as two-digit hours, minutes and seconds: 3725 gives 01
					// hours, 62 total minutes minus 60 gives 02, and 3725 minus 3720 gives 05, so
					// 01:02:05. Hours are not capped, so 100 hours shows as 100.
					DailyFreeCreditsTimeLeftUIText.text = Mathf.FloorToInt((float)time_left / 3600f).ToString("D2") + ":" + (Mathf.FloorToInt((float)time_left / 60f) - (Mathf.FloorToInt((float)time_left / 3600f) * 60)).ToString("D2") + ":" + (time_left - (Mathf.FloorToInt((float)time_left / 60f) * 60)).ToString("D2");

					time_left--;
				} catch (System.Exception e) {
					MelrevexException.ExceptionUtils.Instance.LogPrintErrorMessage(e);
				}

				yield return Tick;
			}

			try {
				DailyFreeCreditsTimeLeftUIText.text = LocalizationManager.GetLocalizedValue("freegem_checking", "READY");

				DailyFreeCreditsButton.interactable = true;
			} catch (System.Exception e) {
				MelrevexException.ExceptionUtils.Instance.LogPrintErrorMessage(e);
			}
		}

		/// <summary>
		/// The claim text reads the stored daily credit amount before the request, so it shows
		/// whatever value is saved at call time. On success the countdown restarts with the
		/// server's remaining time, and the claim message appears only when show is true.
		/// </summary>
		public void RefreshDailyCredits(bool show = true) {
			string claim_message = LocalizationManager.GetLocalizedValue("daily_login", "Daily Login reward Claimed!\n\n<size=25> Gems : <color=#FFFF00>") + CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("DAILYCREDIT").ToString() + "</color></size>";

			Manager.GetDailyFreeCreditCooldown(delegate(
				int time_left
			) {
				Manager.ToggleLoading(false, string.Empty, 0);
				if (TimerRoutine != null) {
					StopCoroutine(TimerRoutine);
				}

				TimerRoutine = StartCoroutine(StartFreeCreditTimer(time_left));

				if (show) {
					Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("login_reward", "Login Reward"), claim_message, delegate {
						Manager.ToggleMessage(false, string.Empty, string.Empty, null);
					});
				}
			}, delegate(LANRAREX.Unity.Error error) {
				Manager.ToggleLoading(false, string.Empty, 0);
				DailyFreeCreditsTimeLeftUIText.text = LocalizationManager.GetLocalizedValue("checking", "<size=20>...checking...</size>");
				DailyFreeCreditsButton.interactable = false;

				// On failure this asks again every five seconds until the server answers, keeping
				// the button disabled meanwhile.
				StartCoroutine(RefreshDailyCreditsLater());
			});
		}

		/// <summary>
		/// Retries always pass false, so a delayed refresh never shows the claim message.
		/// </summary>
		private IEnumerator RefreshDailyCreditsLater() {
			yield return new WaitForSeconds(5f);
			RefreshDailyCredits(false);
		}

		public void ToggleWarchest() {
			Manager.PlaySFX(SFX.SELECT);
			Manager.ToggleLuckyChest(true);
		}

		/// <summary>
		/// Shows loading and requests the daily credit; on success it passes the returned number as
		/// the credit entry, refreshes counters and restarts the countdown with the claim message.
		/// </summary>
		public void CheckFacebookLoginReward() {
			Manager.PlaySFX(SFX.SELECT);
			Manager.ToggleLoading(true, "Proccessing...", 0);

			Manager.DailyFreeCredit(delegate(
				int number
			) {
				Manager.UpdateItemCount(new Dictionary<ProductIdentifier, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> {
					{ProductIdentifier.Credit, number}
				});

				Manager.UpdateProductCounters();
				RefreshDailyCredits(true);
			}, delegate(LANRAREX.Unity.Error error) {
				Manager.ToggleLoading(false, string.Empty, 0);

				// Error code "310" gets the Already Claimed title plus a silent refresh, so the
				// countdown still shows the server's remaining time; any other code only shows the
				// server's message under Error.
				if (error.error_code.Equals("310")) {
					RefreshDailyCredits(false);
					Manager.ToggleMessage(
						true,
						LocalizationManager.GetLocalizedValue("claimed", "Already Claimed"),
						error.error_message, delegate {
							Manager.ToggleMessage(false, string.Empty, string.Empty, null);
						}
					);
				} else {
					Manager.ToggleMessage(
						true,
						LocalizationManager.GetLocalizedValue("error", "Error"),
						error.error_message, delegate {
							Manager.ToggleMessage(false, string.Empty, string.Empty, null);
						}
					);
				}
			});
		}

		/// <summary>
		/// Back press is turned off, and the chosen level is saved and flushed before the Game
		/// scene starts loading.
		/// </summary>
		public void Play(int level) {
			Manager.SetBackPressable = false;
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("CURRENTLEVEL", level);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();

			SceneManager.LoadSceneAsync("Game");
		}

		/// <summary>
		/// Each panel method closes the shared panels and sets all five Manager toggles, turning on
		/// only its own, so opening one panel closes the others.
		/// </summary>
		public void Shop() {
			Manager.ClosePanelsEvent();
			Manager.ToggleShop(true);
			Manager.ToggleSettings(false);
			Manager.ToggleLeaderboard(false);
			Manager.ToggleHelp(false);
			Manager.ToggleLinkAccount(false);
			ActivatePanel(MenuState.SHOP);
		}

		public void Settings() {
			Manager.ClosePanelsEvent();
			Manager.ToggleShop(false);
			Manager.ToggleSettings(true);
			Manager.ToggleLeaderboard(false);
			Manager.ToggleHelp(false);
			Manager.ToggleLinkAccount(false);
			ActivatePanel(MenuState.SETTINGS);
		}

		public void Rankings() {
			Manager.ClosePanelsEvent();
			Manager.ToggleShop(false);
			Manager.ToggleSettings(false);
			Manager.ToggleLeaderboard(true);
			Manager.ToggleHelp(false);
			Manager.ToggleLinkAccount(false);
			ActivatePanel(MenuState.RANKING);
		}

		public void Help() {
			Manager.ClosePanelsEvent();
			Manager.ToggleShop(false);
			Manager.ToggleSettings(false);
			Manager.ToggleLeaderboard(false);
			Manager.ToggleHelp(true);
			Manager.ToggleLinkAccount(false);
			ActivatePanel(MenuState.HELP);
		}

		/// <summary>
		/// The garage object is set here and again in ActivatePanel; false returns to the splash
		/// state.
		/// </summary>
		public void Garage(bool toggle) {
			GarageObject.SetActive(toggle);
			
			Manager.ClosePanelsEvent();
			Manager.ToggleShop(false);
			Manager.ToggleSettings(false);
			Manager.ToggleLeaderboard(false);
			Manager.ToggleHelp(false);
			Manager.ToggleLinkAccount(false);

			if (toggle) {
				ActivatePanel(MenuState.GARAGE);
			} else {
				ActivatePanel(MenuState.SPLASH);
			}
		}

		public void LinkAccount() {
			Manager.ClosePanelsEvent();
			Manager.ToggleShop(false);
			Manager.ToggleSettings(false);
			Manager.ToggleLeaderboard(false);
			Manager.ToggleHelp(false);
			Manager.ToggleLinkAccount(true);
			ActivatePanel(MenuState.LINK);
		}

		/// <summary>
		/// Splash shows the splash button and hides the garage and ad mask; garage shows the
		/// garage, credit button and ad mask and resets the vehicle rotation; every other state
		/// hides all three. The gem counter shows only in garage and shop.
		/// </summary>
		private void ActivatePanel(MenuState state) {
			CurrentMenuState = state;

			GemCounter.SetActive(state.Equals(MenuState.GARAGE) || state.Equals(MenuState.SHOP));
			Manager.UpdateProductCounters();

			switch (state) {
				case MenuState.SPLASH:
					SplashButton.SetActive(true);
					GarageObject.SetActive(false);
					DailyFreeCreditsButton.gameObject.SetActive(false);

					// When the selected country is LKA, the war chest button is left as it is in
					// every state.
					if (LocalizationManager.instance.SelectedCountry != LocalizationManager.Country.LKA) {
						WarchestButton.gameObject.SetActive(false);
					}

					MainMenuAnimator.SetBool("transition", false);
					LogoAnimator.SetBool("moveout", false);
					AdsMask.CrossFadeAlpha(0f, 0f, true);

					break;
				case MenuState.GARAGE:
					SplashButton.SetActive(false);
					GarageObject.SetActive(true);
					DailyFreeCreditsButton.gameObject.SetActive(true);

					if (LocalizationManager.instance.SelectedCountry != LocalizationManager.Country.LKA) {
						WarchestButton.gameObject.SetActive(true);
					}

					VehicleSelectionViewControllerShard.ResetRotation();
					MainMenuAnimator.SetBool("transition", true);
					LogoAnimator.SetBool("moveout", true);
					AdsMask.CrossFadeAlpha(1f, 0f, true);

					break;
				default:
					SplashButton.SetActive(false);
					GarageObject.SetActive(false);
					DailyFreeCreditsButton.gameObject.SetActive(false);

					if (LocalizationManager.instance.SelectedCountry != LocalizationManager.Country.LKA) {
						WarchestButton.gameObject.SetActive(false);
					}

					MainMenuAnimator.SetBool("transition", true);
					LogoAnimator.SetBool("moveout", true);
					AdsMask.CrossFadeAlpha(0f, 0f, true);

					break;
			}

			foreach (MenuButtons menu_button in MenuButtonList) {
				// Only the button for the current state is disabled, so it cannot reopen the panel
				// already shown.
				menu_button.ButtonObject.interactable = menu_button.ButtonMenuState.Equals(state) ? false : true;
			}
		}

		/// <summary>
		/// Also the shared close-menu event set in Start, so closing a panel through that event
		/// lands in the garage.
		/// </summary>
		public void OnClosePanel() {
			ActivatePanel(MenuState.GARAGE);
		}

		/// <summary>
		/// Sets rankings as the current state once they load, which disables the rankings menu
		/// button.
		/// </summary>
		public void OnRankingsLoaded() {
			ActivatePanel(MenuState.RANKING);
		}
	}
}
