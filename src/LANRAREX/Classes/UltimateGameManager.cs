using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using UniRx;

using LANRAREX.Unity;

namespace LANRAREX.Classes
{
	public class UltimateGameManager : MonoBehaviour
	{
		#region Instance
		public static LANRAREX_Game instance;
		#endregion

		private float pause_time;

		protected UnityAction ProceedAction;
		protected UnityAction FailedAction;
		public UnityAction SetProceedAction { set { ProceedAction = value; }}
		public UnityAction SetFailedAction { set { FailedAction = value; }}

		// Base
		[SerializeField] protected LANRAREX_AnalyticsModule Analytics;
		[SerializeField] protected LANRAREX_APIModule API;
		[SerializeField] protected LANRAREX_AudioModule Audio;
		[SerializeField] protected LANRAREX_CryptographyModule Cryptography;
		[SerializeField] protected LANRAREX_DataModule Data;
		[SerializeField] protected LANRAREX_ProfileModule Profile;
		[SerializeField] protected LANRAREX_StoreModule Store;
		[SerializeField] protected UI.LANRAREX_UI UI;
		[SerializeField] protected LANRAREX_UtilityModule Utility;
		[SerializeField] protected string DetectedMobileServiceProvider; // This is for Unity Editor Only.
		[SerializeField] private bool ConnectionWiFi;
		[SerializeField] private bool ConnectionMobile;
		[SerializeField] private bool ConnectionStable;
		[SerializeField] private bool ClearData;
		[SerializeField] private bool ClearAccountToken;
		[SerializeField] private bool DisableAPI;
		public bool PrintLog;
		public bool PrintLineNumber;
		public void SetBackButtonPressedAction(GameObject source, UnityAction<bool> back_button_pressed_action)
		{
			Utility.SetBackButtonPressedEvent(source, back_button_pressed_action);
		}
		public bool DisabledAPI { get { return DisableAPI; }}
		public void Log(string log_text)
		{
			if (!PrintLog)
				return;

			Utility.Log(log_text);
		}
		public static bool AssessBoolean(string assess_string)
		{
			if (instance != null)
				return instance.Utility.AssessBoolean(assess_string);

			return new LANRAREX_Utility().AssessBoolean(assess_string);
		}

		#region SDK Precaching
		protected TELCO_TYPE current_detected_telco;
		#endregion

		#region Native Methods
		#if UNITY_ANDROID || UNITY_IOS || UNITY_EDITOR
		protected AndroidJavaClass unity_class;
		protected AndroidJavaClass plugin_class;
		protected AndroidJavaObject plugin_object;
		protected AndroidJavaObject plugin_context;
		#endif
		#endregion

		protected Dictionary<MODULE_TYPE, bool> LoadedModules = new Dictionary<MODULE_TYPE, bool>();

		#region __Internal Methods
		[DllImport("__Internal", EntryPoint = "isConnectedToWiFi")]
		protected static extern bool isConnectedToWiFi();
		[DllImport("__Internal", EntryPoint = "isConnectedToMobile")]
		protected static extern bool isConnectedToMobile();
		[DllImport("__Internal", EntryPoint = "isNetworkStable")]
		protected static extern bool isNetworkStable();
		[DllImport("__Internal", EntryPoint = "GetCarrierName")]
		public static extern string GetCarrierName();
		#endregion

		#region Initialization Methods
		void Awake()
		{
            if (instance == null)
            {
				DontDestroyOnLoad(this.gameObject);
                instance = this as LANRAREX_Game;
            }
            else
            {
                Destroy(this.gameObject);
            }

			if (ClearData)
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteAll();
			if (ClearAccountToken)
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteKey("TOKEN");
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("DEADSERVER", false);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
		}	
		public void Launch()
		{
			StartCoroutine(LaunchFlow());
		}
		public void OnStartCompleted()
		{
			if (ProceedAction != null)
				ProceedAction();
		}
		protected IEnumerator LaunchFlow()
		{
            bool carrier_name_acquired = false;
            current_detected_telco = TELCO_TYPE.FREE;
            string acquired_carrier_name = TELCO_TYPE.FREE.ToString();

			switch (GetOSVersion)
			{
				case OS_TYPE.ANDROID:
				{
					#if UNITY_ANDROID
					unity_class = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
					plugin_class = new AndroidJavaClass("com.melrevex.telcomanager.MelrevexUtils");
					plugin_context = unity_class.GetStatic<AndroidJavaObject>("currentActivity");
					plugin_object = plugin_class.CallStatic<AndroidJavaObject>("instance");
					plugin_object.Call("setContext", plugin_context);
					#endif
					break;
				}
			}
				
			switch (GetOSVersion)
			{
				case OS_TYPE.ANDROID:
				{
					#if UNITY_ANDROID
					
					try
					{
						plugin_context.Call("runOnUiThread", new AndroidJavaRunnable(() =>
							{
								acquired_carrier_name = plugin_object.Call<string>("AccessCarrierName");
                                carrier_name_acquired = true;
							}
						));
					}
					catch (Exception ex)
					{
						MelrevexException.ExceptionUtils.Instance.LogPrintErrorMessage(ex, string.Empty, null, string.Empty, string.Empty, 0, true);
						carrier_name_acquired = true;
					}
					#endif
					break;
				}
				case OS_TYPE.IOS:
				{
					#if UNITY_IOS
					acquired_carrier_name = GetCarrierName();
					carrier_name_acquired = true;
					#endif
					break;
				}
				default:
				{
					acquired_carrier_name = DetectedMobileServiceProvider;
					carrier_name_acquired = true;
					break;
				}
			}
            
            while (!carrier_name_acquired)
                yield return WaitForRealSeconds(1);

			Log("getcarriername returns : " + acquired_carrier_name);
			
			acquired_carrier_name = AlphaNumericRegexToLowerInvariant(acquired_carrier_name);
			foreach (TELCO_TYPE telco in Enum.GetValues(typeof(TELCO_TYPE)))
			{
                if (acquired_carrier_name.Contains(telco.ToString().ToLowerInvariant()))
                {
                    current_detected_telco = telco;
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("APIVERSION", current_detected_telco.ToString());
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
                }
			}
			
			Log("Primary setup complete : Current API [" + current_detected_telco.ToString() + "]");

			foreach (MODULE_TYPE moduletype in Enum.GetValues(typeof(MODULE_TYPE)))
				LoadedModules[moduletype] = false;

			Analytics.StartSetup((module_type, result) => OnModuleLoaded(module_type, result));
			API.StartSetup((module_type, result) => OnModuleLoaded(module_type, result));
			Audio.StartSetup((module_type, result) => OnModuleLoaded(module_type, result));
			Cryptography.StartSetup((module_type, result) => OnModuleLoaded(module_type, result));
			Data.StartSetup((module_type, result) => OnModuleLoaded(module_type, result));
			Profile.StartSetup((module_type, result) => OnModuleLoaded(module_type, result));
			Store.StartSetup((module_type, result) => OnModuleLoaded(module_type, result));
			UI.StartSetup((module_type, result) => OnModuleLoaded(module_type, result));
			Utility.StartSetup((module_type, result) => OnModuleLoaded(module_type, result));

			MelrevexSDK.GetChecksum((s) =>
			{
				LANRAREX.Unity.Game.Manager.Log("%%% s = " + s);
			}, false);
		}
		#endregion

		public OS_TYPE GetOSVersion
		{
			get
			{
				#if UNITY_ANDROID
				return OS_TYPE.ANDROID;
				#elif UNITY_IOS
				return OS_TYPE.IOS;
				#else
				return OS_TYPE.EDITOR;
				#endif
			}
		}
		public TELCO_TYPE GetDetectedTelco { get { return current_detected_telco; }}
		public string GetContestTelcoName
		{
			get
			{
				return Data.GetData().GetContestTelconame;
			}
		}
		public Regex AlphaNumericRegex()
		{
			return new Regex(@"[^a-zA-Z0-9]");
		}
		public AndroidJavaObject GetAndroidPlugin() { return plugin_object; }
		public AndroidJavaObject GetAndroidContext() { return plugin_context; }
		public bool ValidateConnectionSettings(bool required_mobile)
		{
			bool is_eligible = false;
			switch (GetOSVersion)
			{
				case OS_TYPE.ANDROID:
				{
					#if UNITY_ANDROID
					try
					{
						if (required_mobile)
							is_eligible = GetAndroidPlugin().Call<bool>("isConnectedMobile", GetAndroidContext())
							&& GetAndroidPlugin().Call<bool>("isClientConnectionStable", GetAndroidContext())
							&& !GetAndroidPlugin().Call<bool>("isConnectedWifi", GetAndroidContext());
						else
							is_eligible = (GetAndroidPlugin().Call<bool>("isConnectedWifi", GetAndroidContext()) || GetAndroidPlugin().Call<bool>("isConnectedMobile", GetAndroidContext()))
							&& GetAndroidPlugin().Call<bool>("isClientConnectionStable", GetAndroidContext());
					}
					catch (Exception ex)
					{
						MelrevexException.ExceptionUtils.Instance.LogPrintErrorMessage(ex, string.Empty, null, string.Empty, string.Empty, 0, true);
					}
					#endif
					break;
				}
				case OS_TYPE.IOS:
				{
					#if UNITY_IOS
					bool is_wifi_connected = isConnectedToWiFi();
					bool is_mobile_connected = isConnectedToMobile();

					if (required_mobile)
						is_eligible = is_mobile_connected && !is_wifi_connected && isNetworkStable();
					else
						is_eligible = (is_mobile_connected || is_wifi_connected) && isNetworkStable();
					#endif
					break;
				}
				default:
				{
					if (required_mobile)
						is_eligible = ConnectionMobile && !ConnectionWiFi && ConnectionStable;
					else
						is_eligible = (ConnectionMobile || ConnectionWiFi) && ConnectionStable;

					break;
				}
			}

			return is_eligible;
		}

        public void LinkFirebase(bool link_firebase_token = false)
        {
			try
            {
				string token = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("TOKEN");
				string firebaseToken = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("FIREBASETOKEN");
                if (!string.IsNullOrEmpty(token) && !string.IsNullOrEmpty(firebaseToken))
                {
                    SendAPIRequest(API.Requests.LinkFirebase(token, firebaseToken, (success) =>
                    {
                        link_firebase_token = false;
                    })
                    , 
                    fail => 
                    {
                    });
                }
			}
			catch (Exception ex)
			{
				MelrevexException.ExceptionUtils.Instance.LogPrintErrorMessage(ex, string.Empty, null, string.Empty, string.Empty, 0, true);
			}
        }

        public void SetupAds(UnityAction<Sprite, UnityAction> SetupAdsAction)
        {
			foreach (GameInfoSlideAdsData sliderAds in AppVariables.CachedBannerAdsURLList)
            {
                if (sliderAds.action.Equals("TriggerRegister"))
                {
                    continue;
                }
				SetupAdObject(sliderAds.action, sliderAds.image, SetupAdsAction, sliderAds.link);
			}
        }

        public void GetPopupData(string target_function, UnityAction<Sprite, GameInfoPopupAdsData> SetupAdsAction)
        {
            GameInfoPopupAdsData retrievedData = null;
            foreach (GameInfoPopupAdsData popUpAds in AppVariables.CachedPopupAdsURLList)
            {
                if (popUpAds.action.Equals(target_function))
                {
                    retrievedData = popUpAds;
                }
            }

            if (retrievedData == null)
            {
				SetupAdsAction(null, null);
				return;
			}

			UniRx.ObservableWWW.GetWWW(retrievedData.image)
				.Subscribe(result =>
				{
					SetupAdsAction(Sprite.Create(result.texture, new Rect(0, 0, result.texture.width, result.texture.height), new Vector2(0, 0)), retrievedData);
				},
				(exception) =>
				{
					SetupAdsAction(null, null);
				});
        }

		private void SetupAdObject(string function_name, string image_url, UnityAction<Sprite, UnityAction> SetupAdsAction, string webLink = null)
		{
			UniRx.ObservableWWW.GetWWW(image_url)
				.Subscribe(result =>
			{
                UnityAction bannerButtonAction;
                switch (function_name)
                {
					case "OpenLuckyChest":
						bannerButtonAction = () => ToggleLuckyChest(true);
						break;
					case "OpenShop":
						bannerButtonAction = () => ToggleShop(true);
						break;
					case "TriggerRegister":
						bannerButtonAction = () => DisplaySubscribe(true);
						break;
					case "OpenWeb":
						bannerButtonAction = () => 
						{
							if (string.IsNullOrEmpty(webLink))
							{
								Debug.LogWarning("Weblink returned by server is empty");
								return;
							}
							OpenWeb(webLink);
						};
						break;
					default:
						bannerButtonAction = () => {};
						break;
                }
                
				SetupAdsAction(Sprite.Create(result.texture, new Rect(0, 0, result.texture.width, result.texture.height), new Vector2(0, 0)), bannerButtonAction);
			}, 
			(exception) =>
            {
                Log("<color=#FF0000>" + exception.Message + " - " + exception + "</color>");
            });
		}

		public string GetPlayerName { get { return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("NAME", string.Empty); }}
		public string GetPlayerHiscore { get { return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("HiScore", 0).ToString(); }}

		public void DispatchHit()
		{

		}	
		public void SendAPIRequest(LANRAREX_APIRequestInfo request_info, UnityAction<Error> on_failed_callback)
		{
			API.SendAPIRequest(request_info, on_failed_callback);
		}
		protected LANRAREX_APIRequests Requests { get { return API.Requests; }}
		protected T Deserialize<T>(LANRAREX_APIData result)
		where T : new()
		{
			return API.Deserialize<T>(result);
		}
		public void PlaySFX(LANRAREX.Audio.SFX sfx = LANRAREX.Audio.SFX.SELECT)
		{
			if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("SFX", true))
				Audio.PlaySFX(sfx);
		}

		// UI Actions
		public void ToggleBGM()
		{
			PlaySFX(LANRAREX.Audio.SFX.SELECT);

			Audio.ToggleBGM(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("BGM", true) == false);
			UI.ToggleBGM(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("BGM", true));
		}
		public void ToggleBGM(bool toggle)
		{
			PlaySFX(LANRAREX.Audio.SFX.SELECT);

			Audio.ToggleBGM(toggle);
			UI.ToggleBGM(toggle);
		}
		public void ToggleSFX()
		{
			PlaySFX(LANRAREX.Audio.SFX.SELECT);

			Audio.ToggleSFX(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("SFX", true) == false);
			UI.ToggleSFX(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("SFX", true));
		}
		public void ToggleSFX(bool toggle)
		{
			PlaySFX(LANRAREX.Audio.SFX.SELECT);

			Audio.ToggleSFX(toggle);
			UI.ToggleSFX(toggle);
		}
		public void ToggleVibration()
		{
			PlaySFX(LANRAREX.Audio.SFX.SELECT);

			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("VIBRATION", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("VIBRATION", true) == false);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();

			UI.ToggleVibration(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("VIBRATION", true));
		}
		public void ToggleVibration(bool toggle)
		{
			PlaySFX(LANRAREX.Audio.SFX.SELECT);

			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("VIBRATION", toggle);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();

			UI.ToggleVibration(toggle);
		}

		public void ToggleVFX()
		{
			PlaySFX(LANRAREX.Audio.SFX.SELECT);

			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("VFX", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("VFX", false) == false);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
			UI.ToggleVFX(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("VFX", false));
		}
		public void ToggleVFX(bool toggle)
		{
			PlaySFX(LANRAREX.Audio.SFX.SELECT);

			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("VFX", toggle);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
			UI.ToggleVFX(toggle);

		}
		public WWWForm GenerateEncryptedForm(WWWForm encrypt_form, string encrypt_string, string version = "")
		{
			string form_content = System.Text.Encoding.UTF8.GetString(encrypt_form.data);
			return Cryptography.EncryptForm(form_content, encrypt_string, version);
		}
		public string GetServerURL()
		{
			return Data.GetData().CurrentServerURL();
		}
		public string GetUnsecuredServerURL()
		{
			return Data.GetData().CurrentMSISDNServerURL();
		}
		public LANRAREX_DataWrapper GetContestData()
		{
			return Data.GetData();
		}
		public string GetGameID()
		{
			return Data.GetData().CurrentGameID();
		}
		public string GetDeviceModel()
		{
			return Data.CurrentDeviceModel();
		}
		public bool IsContestTelco
		{
			get { return Data.GetData().IsContestTelco(GetDetectedTelco); }
		}
		public void SetupStore(LANRAREX.Purchasing.ProductCategory product_category, StoreItemData store_item_data)
		{
			Data.GetData().SetupStore(product_category, store_item_data.store);
		}
		public void SetupUserInventory(List<AccountItem> player_inventory)
		{
			Debug.Log("%%%%%% &&& 1 ");
			Data.GetData().SetupUserInventory(player_inventory);
		}
		public List<AccountItem> GetPlayerInventory
		{
			get { return Data.GetData().GetUserInventory; }
		}
		public void SetupPlayerInventory(UnityAction<string, int> SetupAction, UnityAction SetupComplete)
		{
			int itemCount = 0;
			if (Data.GetData().GetUserInventory != null)
			{
				foreach (AccountItem playerItem in Data.GetData().GetUserInventory)
				{
					if (Int32.TryParse(playerItem.quantity_in_account, out itemCount))
						SetupAction(playerItem.id.ToString(), itemCount);
					else
						SetupAction(playerItem.id.ToString(), 0);
				}
			}

			SetupComplete();
		}

		public Sprite GetContestTelcoLogo
		{
			get { return Data.GetData().GetContestTelcoLogo; }
		}
		public string GetServiceName
		{
			get { return Data.GetData().GetServiceName; }
		}
		public List<string> GetServiceMessage
		{
			get { return Data.GetData().GetServiceMessage; }
		}
		// Purchasing
		public void UpdateItemCount(Dictionary<LANRAREX.Purchasing.ProductIdentifier, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> UserItemCount)
		{
			Store.UpdateItemCount(UserItemCount);
			UpdateProductCounters();
		}
		public void IncreaseItemCount(LANRAREX.Purchasing.ProductIdentifier id, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt count)
		{
			Store.IncreaseItemCount(id, count);
			UpdateProductCounters();
		}
		public int GetItemCount(LANRAREX.Purchasing.ProductIdentifier identifier)
		{
            if (Store.GetUserInventory().ContainsKey(identifier))
            {
                return Store.GetUserInventory()[identifier];
            }
			return 0;
		}
		private void OnValidationSuccess(LANRAREX.Purchasing.ProductReference package_info)
		{
			LANRAREX.Unity.Game.Manager.Log("Validation success!");
			IncreaseItemCount(package_info.product_id, package_info.topup_amount);
		}
		public bool VerifyUIModule { get { return UI != null; }}
		public bool ToggleSharedBG { set { UI.DisplaySharedBG = value; }}
		public void ToggleConfirmationPanel(bool toggle, bool force_retry = false, string title = "", string message = "", UnityAction accept_action = null, UnityAction decline_action = null)
		{
			if (!VerifyUIModule)
				return;

			UI.DisplayConfirmationPanel(toggle, force_retry, UIPosition.CENTER, message, title, accept_action, decline_action);
		}
		public void TogglePurchasePanel(bool toggle, bool force_retry = false, string message = "", UnityAction accept_action = null, UnityAction decline_action = null)
		{
			if (!VerifyUIModule)
				return;

			UI.DisplayConfirmationPanel(toggle, force_retry, UIPosition.CENTER, message, LocalizationManager.GetLocalizedValue("purchase", "Purchase"), accept_action, decline_action);
		}

		public void PurchaseGemsWithStore(int id)
		{
			if (!VerifyUIModule)
				return;

			UI.DoPurchaseCreditsFromDeeplink(id);
		}

		public void ToggleUpdateProfile(bool toggle, UnityAction success_action = null, UnityAction cancel_action = null)
		{
			if (!VerifyUIModule)
				return;

			UI.DisplayUpdateName(toggle, () => 
			{
				ToggleMessage(true, LocalizationManager.GetLocalizedValue("profile", "Profile"), LocalizationManager.GetLocalizedValue("profile_updated", "Profile updated."));
				if (success_action != null)
					success_action();
			}, 
			cancel_action);
		}

		public void ToggleLoading(bool toggle, string loading_text = "", int variant = 0)
		{
			if (!VerifyUIModule)
				return;

			UI.DisplayLoading(toggle, loading_text, variant);
		}

		public void ToggleMessage(bool toggle, string title = "", string message = "", UnityAction close_action = null)
		{
			if (!VerifyUIModule)
				return;

			if (toggle)
			{
				UI.DisplayMessagePanel(toggle, UIPosition.CENTER, message, title, () => 
					{
						ToggleMessage(false);
						if (close_action != null)
							close_action();
					}
				);
			}
			else
			{
				UI.DisplayMessagePanel(false, UIPosition.CENTER, string.Empty, string.Empty);
			}
		}
		public void ToggleRetryAPI(bool toggle, bool force_retry = false, UnityAction accept_action = null, UnityAction decline_action = null)
		{
			if (!VerifyUIModule)
				return;

			if (toggle)
			{
				ToggleLoading(false);
				UI.DisplayConfirmationPanel(true, force_retry, 
				UIPosition.CENTER, 
				LocalizationManager.GetLocalizedValue("reqeuest_failed", "Request failed.\nPlease check your connection.\nRetry?"), 
				LocalizationManager.GetLocalizedValue("error", "Error"),
				() => 
				{
					ToggleLoading(true, LocalizationManager.GetLocalizedValue("retry_request", "Retrying request..."));
					if (accept_action != null)
						accept_action();
				}, 
				() => 
				{
					ToggleLoading(false);
					ToggleRetryAPI(false);
					if (decline_action != null)
						decline_action();
				});
			}
			else
				UI.DisplayConfirmationPanel(false, false);
		}

		public void ToggleAudioListener(bool toggle)
		{
			Audio.ToggleListener(toggle);
		}
		public void ToggleShop(bool toggle)
		{
			if (!VerifyUIModule)
				return;

			UI.DisplayShopPanel(toggle);
		}
		public void ToggleShareReward(bool toggle, UnityAction success_action = null, UnityAction fail_action = null)
		{
			if (!VerifyUIModule)
				return;

			if (toggle)
				UI.DisplayConfirmationPanel(true, false, UIPosition.CENTER, "Share screenshot?", "Screenshot", 
					() => {
						ShareScreenshot();
						if (success_action != null)
							success_action(); 
					}, 
					() => {
						ToggleShareReward(false);
						if (fail_action != null)
							fail_action();
					});
			else
			{
				UI.DisplayConfirmationPanel(false, false);
				ClosePanelsEvent();
			}
		}
		public void ToggleHelp(bool toggle)
		{
			if (!VerifyUIModule)
				return;

			UI.DisplayHelpPanel(toggle);
		}
		public void ToggleSettings(bool toggle)
		{
			if (!VerifyUIModule)
				return;

			UI.DisplaySettingsPanel(toggle);
		}
		public void ToggleLeaderboard(bool toggle)
		{
			if (!VerifyUIModule)
				return;

			UI.DisplayLeaderboardPanel(toggle);
		}
		public void ToggleLinkTelco(bool toggle)
		{
			ToggleLinkTelco(toggle, null, null);
		}
		public void ToggleLinkTelco(bool toggle, UnityAction proceed_action = null, UnityAction cancelled_action = null)
		{
			if (!VerifyUIModule)
				return;
			if (toggle)
			{
				if (IsContestTelco)
				{
					this.ToggleLoading(true, "Processing request...");
                    LANRAREX.Unity.Game.Manager.LinkAccountRequest("telco",
                    (int request_id, bool has_old_account) => 
                        {
							LANRAREX.Unity.Game.Manager.ToggleLoading(false);
                            if (has_old_account)
                            {
								UI.DisplayConfirmationPanel(true, false, UIPosition.CENTER,
									"Old Account Override Confirm",
									"Old Account Override",
									() => 
									{
										LANRAREX.Unity.Game.Manager.ToggleLoading(true, "Processing request...");
                                        LANRAREX.Unity.Game.Manager.LinkAccount(request_id, (accountdetaildata) => 
                                            {
												LANRAREX.Unity.Game.Manager.ToggleLoading(false);
                                                if (proceed_action != null)
                                                    proceed_action();
                                            }, 
                                            (error) => 
                                            {
												LANRAREX.Unity.Game.Manager.ToggleLoading(false);
                                                LANRAREX.Unity.Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("error", "Error"), error.error_message);
												LANRAREX.Unity.Game.Manager.ToggleLinkTelco(false);
                                            }
                                        );
									}, 
									() => 
									{
										LANRAREX.Unity.Game.Manager.ToggleLoading(false);
										LANRAREX.Unity.Game.Manager.ToggleLinkTelco(false);
									});
							}
							else
							{
								LANRAREX.Unity.Game.Manager.ToggleLoading(true, "Linking account...");
                                LANRAREX.Unity.Game.Manager.LinkAccount(request_id, (accountdetaildata) => 
                                    {
										LANRAREX.Unity.Game.Manager.ToggleLoading(false);
                                        if (proceed_action != null)
                                            proceed_action();
                                    }, 
                                    (error) => 
                                    {
										LANRAREX.Unity.Game.Manager.ToggleLoading(false);
                                           LANRAREX.Unity.Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("error", "Error"), error.error_message);
                                        LANRAREX.Unity.Game.Manager.ToggleLinkTelco(false);
                                    }
                                );
							}
						}, 
						(error) => 
						{
							LANRAREX.Unity.Game.Manager.ToggleLoading(false);
							LANRAREX.Unity.Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("error", "Error"), error.error_message);
							LANRAREX.Unity.Game.Manager.ToggleLinkTelco(false);
						});
				}
				else
				{
					DisplaySubscribe(true);
				}
			}
			else
			{
				UI.DisplayConfirmationPanel(false, false);
				if (cancelled_action != null)
					cancelled_action();
			}
		}
		public void ToggleLuckyChest(bool toggle)
		{
			if (!VerifyUIModule)
				return;


			if (toggle)
			{
				if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("SUBSCRIPTIONSTATUS", "N").Equals("A"))
				{
					UI.DisplayLuckyChest(true);
				}
				else
				{
					UI.DisplayLuckyChest(false);
					UI.DisplaySubscribePanel(true, () => 
					{   
						DisplaySubscribe(true);
					});
				}
			}
			else
			{
				UI.DisplayLuckyChest(false);
			}
		}
		public void ResetLuckyChest()
		{
			if (!VerifyUIModule)
				return;

			UI.ResetLuckyChest();
		}
		public void DisplaySubscribe(bool toggle)
		{
			if (!VerifyUIModule)
				return;

			if (LocalizationManager.instance.SelectedCountry == LocalizationManager.Country.IDN)
			{
				UnityDeeplinks deeplinks = FindObjectOfType<UnityDeeplinks>();
				if (deeplinks != null)
				{
					ToggleLeaderboard(false);
					ToggleLinkAccount(false);
					ToggleSubscribe(false);
					deeplinks.RequestMobileNumber(() => 
					{
                        this.ClosePanelsEvent();
						UnityDeeplinks localDeeplinks = GameObject.Find("UnityDeeplinks").GetComponent<UnityDeeplinks>();
						localDeeplinks.OpenWeb("http://www.subscribe-portal.example/in-game-aoc");
					});
				}
			
				return;
			}
			
			UI.DisplaySubscribePanel(toggle);
		}

		public void OpenWeb(string adsLink){
			Application.OpenURL(adsLink);
		}

		public void TelcoLogin()
		{
			LANRAREX.Unity.Game.Manager.TelcoLogin((loginSuccess) => 
			{
				ToggleLoading(false);
				if (FindObjectOfType<Melrevex.UserProfile>() != null)
					FindObjectOfType<Melrevex.UserProfile>().UpdateProfile();
				if (FindObjectOfType<Melrevex.MenuManager>() != null)
					FindObjectOfType<Melrevex.MenuManager>().RefreshDailyCredits(false);			
				if (FindObjectOfType<Melrevex.GameOverManager>() != null)
					FindObjectOfType<Melrevex.GameOverManager>().TriggerGameOver(true);
			}, 
			(loginError) =>
			{
				ToggleLoading(false);
				ToggleMessage(true, "Login", "Login Failed!");
			},
			(updatedName, accountDetail) => 
			{
				ToggleLoading(false);
				ToggleMessage(true, "Login", "Login Success!");
				try
				{
					FindObjectOfType<Melrevex.UserProfile>().UpdateProfile();
				}
				catch (Exception ex) {}
			});
		}

		public void ToggleSubscribe(bool toggle)
		{
			if (!VerifyUIModule)
				return;

			if (toggle)
			{
				
			if (ValidateConnectionSettings(true))
				{
					ToggleSubscribe(false);

					if (IsContestTelco)
					{
						ToggleLoading(true, "Processing request...");
						LANRAREX.Unity.Game.Manager.TelcoRegister((account_detail_data) => 
							{
								ToggleLoading(false);
								DisplaySubscribe(false);

								if (FindObjectOfType<Melrevex.UserProfile>() != null)
									FindObjectOfType<Melrevex.UserProfile>().UpdateProfile();
								if (FindObjectOfType<Melrevex.MenuManager>() != null)
									FindObjectOfType<Melrevex.MenuManager>().RefreshDailyCredits(false);			
								if (FindObjectOfType<Melrevex.GameOverManager>() != null)
									FindObjectOfType<Melrevex.GameOverManager>().TriggerGameOver(true);

								if (account_detail_data.telco_subscription.Equals("A"))
								{
									ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), LocalizationManager.GetLocalizedValue("subscribe_success", "Subscription successful."));
								}
								else if (account_detail_data.telco_subscription.Equals("I"))
								{
									ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), LocalizationManager.GetLocalizedValue("subscribe_inactive", "Subscription inactive."));
								}
								else
								{
									ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), LocalizationManager.GetLocalizedValue("subscribe_failed", "Subscription failed."));
								}
							}, 
							(error) => 
							{
								ToggleLoading(false);
								LANRAREX.Unity.Game.Manager.Log(error.error_code + " - " + error.error_message);
								ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), error.error_message);
							},
							(updated, account_detail_data) => 
							{
								DisplaySubscribe(false);
								print("Name Updated : " + updated);

								if (FindObjectOfType<Melrevex.UserProfile>() != null)
									FindObjectOfType<Melrevex.UserProfile>().UpdateProfile();
								if (FindObjectOfType<Melrevex.MenuManager>() != null)
									FindObjectOfType<Melrevex.MenuManager>().RefreshDailyCredits(false);			
								if (FindObjectOfType<Melrevex.GameOverManager>() != null)
									FindObjectOfType<Melrevex.GameOverManager>().TriggerGameOver(true);

								if (updated)
								{
									ToggleLoading(false);
									ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), LocalizationManager.GetLocalizedValue("subscribe_success", "Subscription successful."));
									try
									{
										FindObjectOfType<Melrevex.UserProfile>().UpdateProfile();
									}
									catch (Exception ex) {}
								}
								else
								{
									LANRAREX.Unity.Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("profile", "Profile"), LocalizationManager.GetLocalizedValue("insert_name", "Please insert your name."), () => 
									{
										LANRAREX.Unity.Game.Manager.ToggleUpdateProfile(true, () => 
										{
											ToggleLoading(false);
											try
											{
												FindObjectOfType<Melrevex.UserProfile>().UpdateProfile();
											}
											catch (Exception ex) {}

											if (account_detail_data.telco_subscription.Equals("A"))
											{
												ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), LocalizationManager.GetLocalizedValue("subscribe_success", "Subscription successful."));
											}
											else if (account_detail_data.telco_subscription.Equals("I"))
											{
												ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), LocalizationManager.GetLocalizedValue("subscribe_inactive", "Subscription inactive."));
											}
											else
											{
												ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), LocalizationManager.GetLocalizedValue("subscribe_failed", "Subscription failed."));
											}
										}, () => 
										{
											ToggleLoading(false);
											try
											{
												FindObjectOfType<Melrevex.UserProfile>().UpdateProfile();
											}
											catch (Exception ex) {}

											if (account_detail_data.telco_subscription.Equals("A"))
											{
												ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), LocalizationManager.GetLocalizedValue("subscribe_success", "Subscription successful."));
											}
											else if (account_detail_data.telco_subscription.Equals("I"))
											{
												ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), LocalizationManager.GetLocalizedValue("subscribe_inactive", "Subscription inactive."));
											}
											else
											{
												ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), LocalizationManager.GetLocalizedValue("subscribe_failed", "Subscription failed."));
											}
										});
									});
								}
							});
                        
					}
					else
					{
						ToggleLoading(false);
						ToggleNonTelcoMessage();
					}
				}
				else
				{
					ToggleLoading(false);
					ToggleMobileConnectionMessage();
				}
			}
			else
			{
				ToggleLoading(false);
				UI.DisplaySubscribePanel(false);
			}
		}

		public void ToggleNonTelcoMessage()
		{
			ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), LocalizationManager.GetLocalizedValue("feature_for", "THIS FEATURE IS EXCLUSIVE FOR ") + Data.GetData().GetContestTelconame + 
			LocalizationManager.GetLocalizedValue("customers_subscribe", " CUSTOMERS. PLEASE SUBSCRIBE TO A ") + Data.GetData().GetContestTelconame + LocalizationManager.GetLocalizedValue("mobile_account", " MOBILE ACCOUNT"), 
			() => 
			{
				Application.OpenURL(Data.GetData().GetRedirectLink);
			});
		}

		public void ToggleMobileConnectionMessage()
		{
			ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), LocalizationManager.GetLocalizedValue("turn_off_wifi", "Please turn off WiFi and enable 3G/4G to join ") + Data.GetData().GetServiceName);
		}

		public void ToggleUnsubscribe()
		{
			if (!VerifyUIModule)
				return;

			UI.UnlinkTelcoSubscription();
		}
		public void ToggleLinkAccount(bool toggle)
		{
			if (!VerifyUIModule)
				return;

			UI.DisplayLinkAccount(toggle);
		}
		public void ToggleExitGame(bool toggle)
		{
			if (!VerifyUIModule)
				return;
			
			UI.DisplayConfirmationPanel(toggle, false, UIPosition.CENTER, LocalizationManager.GetLocalizedValue("exit_msg", "Confirm exit game?"), 
				LocalizationManager.GetLocalizedValue("exit", "Exit"), 
				() => Utility.ExitApplication(GetOSVersion), 
				() => UI.DisplayConfirmationPanel(false, false),
				toggle);
		}
		public void RegisterEvent(LANRAREX.Unity.SettingsType settings_type, UnityAction<bool> toggle_action)
		{
			UI.RegisterEvent(settings_type, toggle_action);
		}
		public void DeregisterEvent(LANRAREX.Unity.SettingsType settings_type, UnityAction<bool> toggle_action)
		{
			UI.DeregisterEvent(settings_type, toggle_action);
		}
		public void ClosePanelsEvent()
		{
			if (!VerifyUIModule)
				return;

			UI.ClosePanels();
		}
		public UnityAction SetCloseMenuEvent { set { UI.SetCloseMenuEvent = value; }}
		public void SelectLuckyChest(float choice)
		{
			UI.ExecuteLuckyChest(choice);
		}
		#region Utilities
		public string AlphaNumericRegexToLowerInvariant(string unregexed_string)
		{
			return Utility.AlphaNumericRegexToLowerInvariant(unregexed_string);
		}
		public static Coroutine WaitForRealSeconds(float seconds)
		{
			return instance.Utility.WaitForRealSeconds(seconds);
		}
		public void Vibrate(long milliseconds = 1000)
		{
			Utility.Vibrate(milliseconds);
		}
		public void DelayedExecution(float delay, System.Action after_delay_action)
		{
			Utility.DelayedExecution(delay, after_delay_action);
		}
		public void ShareScreenshot()
		{
			Utility.ShareScreenshot(GetOSVersion, () => OnSuccessfulShare(), () => OnFailedShare());
		}
		private void OnSuccessfulShare()
		{
			
		}
		private void OnFailedShare()
		{

		}
		public void ShareMessage()
		{
			PlaySFX(LANRAREX.Audio.SFX.ACCEPT);

			SendAPIRequest(API.Requests.EmptyRequest(), (error) =>
			{
			});
		}
		public void ExitApplication()
		{
			Utility.ExitApplication(GetOSVersion);
		}
		public void UpdateProductCounters()
		{
			foreach (LANRAREX.Unity.LANRAREX_UIProductCounter ui_product_counter in GameObject.FindObjectsOfType<LANRAREX.Unity.LANRAREX_UIProductCounter>())
				ui_product_counter.UpdateProductCounters();
		}
		public void PlayBGM(LANRAREX.Audio.BGM bgm)
		{
			Audio.PlayBGM(bgm);
		}
		public void ShowTNC()
		{
			Utility.ShowTNC(Data.GetData().CurrentTnCLink());
		}
		public bool SetBackPressable { set { Utility.SetBackPressable = value; }}
		#endregion

		#region Module Methods
		public virtual void OnModuleLoaded(MODULE_TYPE moduletype, bool result)
		{
			print("Result : " + result);
			OnInitialized();
		}
		protected virtual void OnInitialized()
		{
			Debug.Log("??");
			OnStartCompleted();
		}
		#endregion

		#region Idle Control
		private void OnApplicationPause(bool paused)
		{
			if (paused)
				pause_time = Time.realtimeSinceStartup;
			else
			{
				if (Time.realtimeSinceStartup - pause_time > 2 * 60)
				{
					if (SceneManager.GetActiveScene().buildIndex != 0)
						ToggleMessage(true, LocalizationManager.GetLocalizedValue("idle", "IDLE"), LocalizationManager.GetLocalizedValue("idle_too_long", "You have been idle for too long. Tap anywhere to relaunch the app."), () => {Relaunch();});
				}
			}
		}
		public void Relaunch()
		{
			ToggleExitGame(false);
			ToggleMessage(false);
			ToggleUpdateProfile(false);
			ToggleShop(false);
			ToggleHelp(false);
			ToggleSettings(false);
			ToggleLeaderboard(false);
			ToggleLinkAccount(false);

			LANRAREX.Unity.Game.Manager.ToggleLoading(true, LocalizationManager.GetLocalizedValue("relaunching", "Relaunching..."));
			SceneManager.LoadSceneAsync("Launch");
			Time.timeScale = 1.0f;
		}
		#endregion
	}
}
