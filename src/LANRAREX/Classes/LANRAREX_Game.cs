using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

using System;
using System.Text;
using System.Linq;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

using LANRAREX.Unity;
using LANRAREX.Purchasing;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

using Firebase.Analytics;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UniRx;
using MelrevexException;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq.Expressions;


namespace LANRAREX.Classes
{
	public class LANRAREX_Game : UltimateGameManager
	{
		#region Overrides

		/// <summary>
		/// Gets the daily free credit cooldown.
		/// </summary>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		public void GetDailyFreeCreditCooldown(UnityAction<int> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
			SendAPIRequest(API.Requests.AccountDetails(delegate(LANRAREX_APIData result)
			{
			    try
			    {
			        var class_object = Deserialize<AccountDetailJSON>(result);
			        switch (class_object.status)
			        {
			            case "200":
			                successful_callback.Invoke(class_object.data.login_gem_timer);

			                break;
			            case "320":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "330":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "331":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "332":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "333":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "999": // Fail deserialize
			                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

			                break;

			            default: // OOPS
			                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

			                ErrorReport(result);
			                break;
			        }
			    }
			    catch (Exception ex)
			    {
			        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
			    }
			}), failed_callback);
		}

		/// <summary>
		/// Error Report
		/// </summary>
		/// <param name="report_json_object">JSON Object</param>
		public void ErrorReport(object report_json_object)
		{
			SendAPIRequest(API.Requests.Dispatch(report_json_object, delegate(LANRAREX_APIData result)
			{
			    try
			    {
			        var class_object = Deserialize<GenericJSON>(result);
			        switch (class_object.status)
			        {
			            case "200":
			                Log("## ACTION ## Successful Error Report Dispatch");

			                break;
			            case "320":
			                Log("## ACTION ## Failed Error Report Dispatch - Invalid JSON");

			                break;
			            case "999":
			                Log("## ACTION ## Fail deserialize");

			                break;
			            default:
			                Log("## ACTION ## Undefined error");

			                break;
			        }
			    }
			    catch (Exception ex)
			    {
			        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
			    }
			}),
			delegate
			{
			});
		}

		bool VerifyFacebookPermissions(IEnumerable<string> Permissions)
		{
			bool valid = false;

            try
            {
	            foreach (string permission in Permissions)
	            {
	                if (permission.Equals("email"))
	                    valid = true;

	            }
            }
            catch (Exception ex)
            {
                ExceptionUtils.Instance.LogPrintErrorMessage(ex);
            }

			return valid;
		}

		/// <summary>
		/// Verifies the facebook initialized.
		/// </summary>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		void VerifyFacebookInitialized(UnityAction successful_callback, UnityAction<Unity.Error> failed_callback)
		{
		}

		/// <summary>
		/// Connects to facebook.
		/// </summary>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		void ConnectToFacebook(UnityAction successful_callback, UnityAction<Unity.Error> failed_callback)
		{
		}

		/// <summary>
		/// Facebook the register.
		/// </summary>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		public void FacebookRegister(UnityAction<AccountDetailData> successful_callback, UnityAction<Unity.Error> failed_callback,
			UnityAction<bool, AccountDetailData> update_name_action)
		{
			ConnectToFacebook(delegate()
			{
				SendAPIRequest(API.Requests.FacebookRegister(delegate(LANRAREX_APIData result)
				{
				    try
				    {
				        var class_object = Deserialize<GenericJSON>(result);
				        switch (class_object.status)
				        {
				            case "200":
				                // Successful registration

				                FacebookLogin(successful_callback, failed_callback, update_name_action);
                                FirebaseAnalytics.LogEvent(
                                FirebaseAnalytics.EventSignUp,
                                FirebaseAnalytics.ParameterSignUpMethod,
                                "Facebook");

                        break;
				            case "320":
				                // Account already exist

				                FacebookLogin(successful_callback, failed_callback, update_name_action);

				                break;

				            case "330":
				                // This device has already been linked to a Facebook account

				                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

				                break;

				            case "331":
				                // This Facebook account has already been linked to a mobile account

				                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));
				                break;

				            case "999":
				                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

				                break;

				            default:
				                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

				                ErrorReport(result);
				                break;
				        }
				    }
				    catch (Exception ex)
				    {
				        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
				    }
				}), failed_callback);
			}, delegate(Unity.Error error)
			{
				ToggleLoading(false);
				FacebookLinkAccountFailed(error);
			});
		}

		/// <summary>
		/// Facebook the login.
		/// </summary>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		public void FacebookLogin(UnityAction<AccountDetailData> successful_callback, UnityAction<Unity.Error> failed_callback,
			UnityAction<bool, AccountDetailData> update_name_action = null)
		{
			ConnectToFacebook(delegate()
			{
				SendAPIRequest(API.Requests.FacebookLogin(delegate(LANRAREX_APIData result)
				{
				    try
				    {
				        var class_object = Deserialize<LoginJSON>(result);
				        switch (class_object.status)
				        {
				            case "200":
				                // Sign-in success..

				                ObscuredPrefs.SetString("TOKEN", class_object.data.token);
				                ObscuredPrefs.Save();

				                AccountDetails(successful_callback, failed_callback, update_name_action);

				                break;
				            
				            case "301":
				                // Sign-in failure. Profile created but rejected due to high risk.

				                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

				                break;
				            case "330":
				                // Sign-in failure. First operator matching is failed.

				                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

				                break;

				            case "331":
				                // Sign-in failure. Second operator matching is failed.

				                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

				                break;

				            case "999":
				                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

				                break;

				            default:
				                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

				                ErrorReport(result);
				                break;
				        }
				    }
				    catch (Exception ex)
				    {
				        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
				    }
				}),failed_callback);
			}, delegate(Unity.Error error)
			{
				ToggleLoading(false);
				FacebookLinkAccountFailed(error);
			});
		}

		void FacebookLinkAccountFailed(Unity.Error error)
		{
			ToggleMessage(true, LocalizationManager.GetLocalizedValue("link_account", "Link Account"), error.error_message, null);
		}
			
		#endregion

		#region Google

		/// <summary>
		/// Connects to google.
		/// </summary>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		void ConnectToGoogle(UnityAction<string> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().RequestServerAuthCode(false).Build();
			PlayGamesPlatform.InitializeInstance(config);
			PlayGamesPlatform.Activate();
			PlayGamesPlatform.Instance.Authenticate((bool result) => OnAuthenticated(result, successful_callback, failed_callback));
		}

		/// <summary>
		/// Raises the authenticated event.
		/// </summary>
		/// <param name="result">If set to <c>true</c> result.</param>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		void OnAuthenticated(bool result, UnityAction<string> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
			if (result)
				successful_callback.Invoke(PlayGamesPlatform.Instance.GetServerAuthCode());
			else
				failed_callback.Invoke(new Unity.Error("000", "Google sign-in failed."));
		}

		/// <summary>
		/// Google the register.
		/// </summary>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		public void GoogleRegister(UnityAction<AccountDetailData> successful_callback, UnityAction<Unity.Error> failed_callback,
			UnityAction<bool, AccountDetailData> update_name_action)
		{
			ConnectToGoogle(delegate(string server_auth_code)
				{
					SendAPIRequest(API.Requests.GoogleRegister(server_auth_code, delegate(LANRAREX_APIData result)
					{
					    try
					    {
					        var class_object = Deserialize<GenericJSON>(result);
					        switch (class_object.status)
					        {
					            case "200":
					                // Successful registration

					                break;
					            case "320":
					                // Account already exist

					                GoogleLogin(successful_callback, failed_callback, update_name_action);

					                break;

					            case "330":
					                // This device has already been linked to a Google account
					                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

					                break;

					            case "331":
					                // This Google account has already been linked to a mobile account
					                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

					                break;

					            case "332":
					            case "333":
					                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

					                break;
					            case "999":
					                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

					                break;

					            default:
					                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

					                ErrorReport(result);
					                break;
					        }
					    }
					    catch (Exception ex)
					    {
					        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
					    }
					}), failed_callback);
				}, failed_callback);
		}
		
		public void GoogleLogin(UnityAction<AccountDetailData> successful_callback, UnityAction<Unity.Error> failed_callback,
			UnityAction<bool, AccountDetailData> update_name_action = null)
		{
			ConnectToGoogle(delegate(string server_auth_code)
			{
				SendAPIRequest(API.Requests.GoogleLogin(server_auth_code, delegate(LANRAREX_APIData result)
				{
				    try
				    {
				        var class_object = Deserialize<LoginJSON>(result);
				        switch (class_object.status)
				        {
				            case "200":
				                ObscuredPrefs.SetString("TOKEN", class_object.data.token);
				                ObscuredPrefs.Save();

				                AccountDetails(successful_callback, failed_callback, update_name_action);

				                break;

				            case "320":
				                // Sign-in failure. Authentication failure.
				                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

				                break;

				            case "330":
				                // Sign-in failure. First operator matching is failed.

				                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

				                break;

				            case "331":
				                // Sign-in failure. Second operator matching is failed.

				                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

				                break;

				            case "332":
				                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

				                break;

				            case "333":
				                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

				                break;
				            case "999":
				                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

				                break;

				            default:
				                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

				                ErrorReport(result);
				                break;
				        }
				    }
				    catch (Exception ex)
				    {
				        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
				    }
				}), failed_callback);
			}, failed_callback);
		}

		#endregion

		#region Telco Billing

		#region TELCO BILLING LEGACY

		/// <summary>
		/// Telcos the register.
		/// </summary>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		public void TelcoRegister(UnityAction<AccountDetailData> successful_callback, UnityAction<Unity.Error> failed_callback, UnityAction<bool, AccountDetailData> update_name_action)
		{
		    try
		    {
		        var subscription = ObscuredPrefs.GetString("SUBSCRIPTIONSTATUS", "N");
		        switch (subscription)
		        {
		            case "A":
		                ToggleMessage(true, LocalizationManager.GetLocalizedValue("subscribe", "Subscribe"), LocalizationManager.GetLocalizedValue("subscription_activated", "Your subscription is already activated."), null);
		                ToggleLoading(false);
		                break;
		            case "N":
		                SendAPIRequest(API.Requests.MSISDNRegister(delegate(LANRAREX_APIData result)
		                {
		                    HandleSubscribeResults(result, successful_callback, failed_callback, update_name_action);
		                }), failed_callback);

		                break;
		            case "I":
		                SendAPIRequest(API.Requests.MSISDNRegister(delegate(LANRAREX_APIData result)
		                {
		                    HandleSubscribeResults(result, successful_callback, failed_callback, update_name_action);
		                }), failed_callback);

		                break;
		            default:
		                break;
		        }
		    }
		    catch (Exception ex)
		    {
		        const string message = "";
		        ExceptionUtils.Instance.LogPrintErrorMessage(ex, message);
		    }
		}

		private void HandleSubscribeResults(LANRAREX_APIData result, UnityAction<AccountDetailData> successful_callback, UnityAction<Unity.Error> failed_callback, UnityAction<bool, AccountDetailData> update_name_action)
		{
		    try
		    {
		        var class_object = Deserialize<TelcoRegisterJSON>(result);
		        switch (class_object.status)
		        {
		            case "200":
		                ObscuredPrefs.SetInt("HiScore", 0);
		                ObscuredPrefs.Save();

		                TelcoLogin(successful_callback, failed_callback, update_name_action);

		                Dictionary<string, string> eventValue1 = new Dictionary<string, string>();
		                
		                AppsFlyer.trackRichEvent("af_signUp", eventValue1);

		                break;

		            case "300":
		                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

		                break;
		            
		            case "301":
		                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

		                break;

		            case "320":
		                TelcoLogin(successful_callback, failed_callback, update_name_action);

		                break;

		            case "331": // Insufficient credit.
		                failed_callback.Invoke(new Unity.Error(class_object.status, "Insufficient credit."));

		                break;

		            case "332": // You have exceeded your monthly credit limit.
		                failed_callback.Invoke(new Unity.Error(class_object.status, "You have exceeded your monthly credit limit."));

		                break;

		            case "999":
		                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

		                break;

		            default:
		                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

		                ErrorReport(result);
		                break;
		        }
		    }
		    catch (Exception ex)
		    {
		        const string message = "";
		        ExceptionUtils.Instance.LogPrintErrorMessage(ex, message);
		    }
		}

		#endregion

		public string MsisdnLookupURLLKA = "http://203.0.113.10/get_msisdn.php";
		public string MsisdnLookupURL = "http://www.msisdn-lookup.example/api/msisdn";
		/// <summary>
		/// Gets the msisdn.
		/// </summary>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		public void GetMsisdn(UnityAction successful_callback, UnityAction<Unity.Error> failed_callback)
		{
			Debug.Log("%%%%%% Get MSISDN 1");
			string url = string.Empty;
			if (LocalizationManager.instance.SelectedCountry == LocalizationManager.Country.LKA)
			{
				url = MsisdnLookupURLLKA;
			}
			else
			{
				url = MsisdnLookupURL;
			}
			
			Debug.Log("%%%%%% Get MSISDN 2 = " + url);
			ObservableWWW.Get(url).Subscribe(result =>
			{
			    Debug.Log("%%%%%% Get MSISDN Result 1 result = " + result);
			    try
			    {
			        GetDialogMISDNJSON class_object = JsonConvert.DeserializeObject<GetDialogMISDNJSON>(result);
			        switch (class_object.status)
			        {
			            case "200":
			                // Sign-in success..
			                ObscuredPrefs.SetString("MSISDN", class_object.data.msisdn);
			                successful_callback.Invoke();

			                break;

			            case "320":
			                // Sign-in failure. Authentication failure.

			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "999":
			                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

			                break;

			            default:
			                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

			                ErrorReport(result);
			                break;
			        }
			    }
			    catch (System.Exception ex)
			    {
			        Debug.Log("%%%%%% failed_callback = " + failed_callback);
			        failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));
			        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
			    }
			}, error =>
			{
			    failed_callback.Invoke(new Unity.Error("888", LocalizationManager.GetLocalizedValue("server_not_responsive", "Server not responsive.\nPlease try again later.")));
			});
		}

		/// <summary>
		/// Telco the login.
		/// </summary>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		public void TelcoLogin(UnityAction<AccountDetailData> successful_callback, UnityAction<Unity.Error> failed_callback, UnityAction<bool, AccountDetailData> update_name_action = null)
		{
			Debug.Log("%%%%%% LANRAREX TelcoLogin 1");
			GetMsisdn(delegate()
			{
				SendAPIRequest(API.Requests.MSISDNLogin(delegate(LANRAREX_APIData result)
				{
				    try
				    {
				        Debug.Log("%%%%%% Success get Msisdn result");
				        var class_object = Deserialize<LoginJSON>(result);
				        switch (class_object.status)
				        {
				            case "200":
				                // Sign-in success..

				                ObscuredPrefs.SetString("TOKEN", class_object.data.token);
				                ObscuredPrefs.Save();

				                AccountDetails(successful_callback, failed_callback, update_name_action);

				                break;

				            case "320":
				                // Sign-in failure. Authentication failure.

				                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

				                break;

				            case "999":
				                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

				                break;

				            default:
				                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

				                ErrorReport(result);
				                break;
				        }
				    }
				    catch (Exception ex)
				    {
				        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
				    }
				}), failed_callback);
			}, failed_callback);
		}

		#endregion

		#region Anonymous

		/// <summary>
		/// Registers the temporary.
		/// </summary>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		public void RegisterTemp(UnityAction<AccountDetailData> successful_callback, UnityAction<Unity.Error> failed_callback, UnityAction<bool, AccountDetailData> update_name_action = null)
		{
			SendAPIRequest(API.Requests.TempRegister(Game.Manager.Data.GetData().GetServiceName.Replace(" ", string.Empty).ToLowerInvariant(), delegate(LANRAREX_APIData result)
			{
			    try
			    {
			        var class_object = Deserialize<LoginJSON>(result);
			        switch (class_object.status)
			        {
			            case "200":
			                ObscuredPrefs.SetString("TOKEN", class_object.data.token);
			                ObscuredPrefs.Save();

			                AccountDetails(successful_callback, failed_callback, update_name_action);

			                break;
			            case "999":
			                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

			                break;

			            default:
			                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

			                ErrorReport(result);
			                break;
			        }
			    }
			    catch (Exception ex)
			    {
			        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
			    }
			}), failed_callback);
		}

		#endregion

		#region Account

		/// <summary>
		/// Accounts the details.
		/// </summary>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		public void AccountDetails(UnityAction<AccountDetailData> successful_callback, UnityAction<Unity.Error> failed_callback, UnityAction<bool, AccountDetailData> update_name_action = null)
		{
			Game.Manager.ToggleLoading(true, LocalizationManager.GetLocalizedValue("fetching_profile", "Fetching Profile..."));

			SendAPIRequest(API.Requests.AccountDetails(delegate(LANRAREX_APIData result)
			{
			    try
			    {
			        Debug.Log("%%%%%% API AccountDetails = " + result);
			        Game.Manager.ToggleLoading(false);

			        var error_check = Deserialize<GenericJSON>(result);
			        if (error_check.status == "400")
			        {
			            failed_callback.Invoke(new Unity.Error(error_check.status, error_check.description));
			            return;
			        }
			        var class_object = Deserialize<AccountDetailJSON>(result);
			        switch (class_object.status)
			        {
			            case "200":
			                Debug.Log("%%%%%% 1 ");
			                Game.Manager.SetupUserInventory(class_object.data.account_item);

			                OnSuccessfulLogin(class_object, successful_callback, update_name_action);

			                break;

			            case "320":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "330":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "331":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "332":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "333":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "999": // Fail deserialize
			                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

			                break;

			            default: // OOPS
			                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

			                ErrorReport(result);
			                break;
			        }
			    }
			    catch (Exception ex)
			    {
			        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
			    }
			}),
			delegate(Unity.Error error)
			{
				Game.Manager.ToggleLoading(false);

				failed_callback.Invoke(error);
			});
		}

		#endregion

		#region Credit

		/// <summary>
		/// Dailies the free credit.
		/// </summary>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		public void DailyFreeCredit(UnityAction<int> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
			SendAPIRequest(API.Requests.DailyCredits(delegate(LANRAREX_APIData result)
			{
			    try
			    {
			        var class_object = Deserialize<CreditUpdateJSON>(result);
			        switch (class_object.status)
			        {
			            case "200":
			                Dictionary<ProductIdentifier, ObscuredInt> values = new Dictionary<ProductIdentifier, ObscuredInt>();
			                values.Add(ProductIdentifier.Credit, class_object.data.gem_balance);

			                UpdateItemCount(values);

			                successful_callback.Invoke(class_object.data.gem_balance);

			                Dictionary<string, string> eventValues = new Dictionary<string, string>();

			                AppsFlyer.trackRichEvent("af_claimGem", eventValues);

			                break;
			            case "301":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "310":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "350":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "999": // Fail deserialize
			                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

			                break;

			            default: // OOPS
			                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

			                ErrorReport(result);
			                break;
			        }
			    }
			    catch (Exception ex)
			    {
			        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
			    }
			}),
			failed_callback);
		}

		#endregion

		#region Leaderboard

		/// <summary>
		/// Leaderboards the specified .
		/// </summary>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		public void Leaderboard(UnityAction<LeaderboardData> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
			SendAPIRequest(API.Requests.Leaderboard(delegate(LANRAREX_APIData result)
			{
			    try
			    {
			        var class_object = Deserialize<LeaderboardJSON>(result);
			        switch (class_object.status)
			        {
			            case "200":
			                successful_callback.Invoke(class_object.data);

			                break;

			            case "301":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "350":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "999": // Fail deserialize
			                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

			                break;

			            default: // OOPS
			                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

			                ErrorReport(result);
			                break;
			        }
			    }
			    catch (Exception ex)
			    {
			        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
			    }
			}),
			failed_callback);
		}

		#endregion

		#region Account Linking

		/// <summary>
		/// Links the account.
		/// </summary>
		/// <param name="request_id">Request identifier.</param>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		public void LinkAccount(int request_id, UnityAction<AccountDetailData> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
			SendAPIRequest(API.Requests.LinkAccount(request_id.ToString(), delegate(LANRAREX_APIData result)
			{
			    try
			    {
			        var class_object = Deserialize<AccountDetailJSON>(result);
			        switch (class_object.status)
			        {
			            case "200":
			                successful_callback.Invoke(class_object.data);

			                break;
			            case "320":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;


			            case "999": // Fail deserialize
			                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

			                break;

			            default: // OOPS
			                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

			                ErrorReport(result);
			                break;
			        }
			    }
			    catch (Exception ex)
			    {
			        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
			    }
			}),
			failed_callback);
		}

		/// <summary>
		/// Links the account request.
		/// </summary>
		/// <param name="link_type">Link type. Facebook || Google || Telco</param>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		public void LinkAccountRequest(string link_type, UnityAction<int, bool> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
			Game.Manager.ToggleLoading(true, "Processing Link Request...");

			switch (link_type.ToLowerInvariant())
			{
				case "facebook":
					// Deprecated
					break;

				case "google":
					ConnectToGoogle(delegate(string server_auth_code)
					{
						SendAPIRequest(API.Requests.LinkAccountRequest(link_type, server_auth_code, delegate(LANRAREX_APIData result)
						{
						    try
						    {
						        var class_object = Deserialize<LinkAccountRequestJSON>(result);
						        switch (class_object.status)
						        {
						            case "200":
						                successful_callback.Invoke(class_object.data.request_id, AssessBoolean(class_object.data.has_old_account));
						                break;

						            case "301":
						                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

						                break;

						            case "310":
						                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

						                break;

						            case "330":
						                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

						                break;

						            case "331":
						                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

						                break;

						            case "332":
						                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

						                break;

						            case "333":
						                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

						                break;

						            case "334":
						                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

						                break;

						            case "999":
						                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

						                break;

						            default:
						                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

						                ErrorReport(result);
						                break;
						        }
						    }
						    catch (Exception ex)
						    {
						        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
						    }
						}),
						failed_callback);
					}, failed_callback);

					break;

				case "telco":
					SendAPIRequest(API.Requests.LinkAccountRequest(link_type, "123", delegate(LANRAREX_APIData result)
					{
					    try
					    {
					        var class_object = Deserialize<LinkAccountRequestJSON>(result);
					        switch (class_object.status)
					        {
					            case "200":
					                successful_callback.Invoke(class_object.data.request_id, AssessBoolean(class_object.data.has_old_account));
					                break;

					            case "300":
					                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

					                break;
					            case "301":
					                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

					                break;

					            case "310":
					                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

					                break;

					            case "330":
					                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

					                break;

					            case "331":
					                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

					                break;

					            case "332":
					                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

					                break;

					            case "333":
					                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

					                break;

					            case "334":
					                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

					                break;

					            case "999":
					                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

					                break;

					            default:
					                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

					                ErrorReport(result);
					                break;
					        }
					    }
					    catch (Exception ex)
					    {
					        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
					    }
					}),
					failed_callback);

					break;

				default:
					failed_callback.Invoke(new Unity.Error("990", "Invalid link_type parameter."));

					break;
			}
		}

		#endregion

		#region Lucky Draw

		/// <summary>
		/// Luckies the draw.
		/// </summary>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		public void LuckyDraw(int chest, UnityAction<LuckyDrawData> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
		    try
		    {
		        SendAPIRequest(API.Requests.LuckyDrawRequest(chest, delegate(LANRAREX_APIData result)
		        {
		            var class_object = Deserialize<LuckyDrawJSON>(result);
		            switch (class_object.status)
		            {
		                case "200":
		                    successful_callback.Invoke(class_object.data);

		                    Dictionary<ProductIdentifier, ObscuredInt> values = new Dictionary<ProductIdentifier, ObscuredInt>();
		                    values.Add(ProductIdentifier.Credit, class_object.data.gem_balance);
		                    Game.Manager.UpdateItemCount(values);

		                    Game.Manager.UpdateProductCounters();

		                    Dictionary<string, string> eventValues = new Dictionary<string, string>();

		                    if (!string.IsNullOrEmpty(class_object.data.has_option) && class_object.data.has_option.Equals("Y", System.StringComparison.OrdinalIgnoreCase))
		                    {
		                        eventValues.Add("Success", "The Major League Ticket");
		                    }
		                    else
		                    {
		                        eventValues.Add("Success", class_object.data.name);
		                    }
		                    
		                    AppsFlyer.trackRichEvent("af_openChest", eventValues);
		                    break;
		                case "310":
		                    failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

		                    break;

		                case "320":
		                    failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

		                    break;

		                case "999": // Fail deserialize
		                    failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

		                    break;

		                default: // OOPS
		                    failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

		                    ErrorReport(result);
		                    break;
		            }
		        }),
		        failed_callback);
		    } catch (Exception ex)
		    {
		        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
		    }
		}
		#endregion

		#region Event Tickets

		public void ExchangeEventTicket(string fulfillmentId, int exchangeId, UnityAction<string> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
			SendAPIRequest(API.Requests.ExchangeEventTicket(fulfillmentId, exchangeId, delegate(LANRAREX_APIData result)
			{
			    try
			    {
			        var class_object = Deserialize<GenericJSON>(result);
			        switch (class_object.status)
			        {
			            case "200":
                            successful_callback.Invoke(class_object.description);

                            Dictionary<string, string> eventValues = new Dictionary<string, string>();

                            AppsFlyer.trackRichEvent("af_exchangeTicketEvent", eventValues);

			                break;
			            case "301":
			            case "302":
			            case "320":
			            case "321":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "999": // Fail deserialize
			                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

			                break;

			            default: // OOPS
			                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

			                ErrorReport(result);
			                break;
			        }
			    }
			    catch (Exception ex)
			    {
			        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
			    }
			}),
			failed_callback);
		}

		#endregion

		#region In-Game Items

		public void PurchaseInGameItem(string item_id, UnityAction<AccountItem> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
			SendAPIRequest(API.Requests.PurchaseInGameItem(item_id, delegate(LANRAREX_APIData result)
			{
			    try
			    {
			        var class_object = Deserialize<StorePurchaseJSON>(result);
			        switch (class_object.status)
			        {
			            case "200":
			                successful_callback.Invoke(class_object.data);

			                Dictionary<string, string> eventValue1 = new Dictionary<string, string>();

			                AppsFlyer.trackRichEvent("af_buyPowerUp", eventValue1);

			                break;
			            case "310":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "320":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "330":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "331":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "332":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "333":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "999": // Fail deserialize
			                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

			                break;

			            default: // OOPS
			                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

			                ErrorReport(result);
			                break;
			        }
			    }
			    catch (Exception ex)
			    {
			        const string message = "";
			        ExceptionUtils.Instance.LogPrintErrorMessage(ex, message);
			    }
			}),
			failed_callback);
		}


		#endregion

		#region Purchasing

		/// <summary>
		/// Wap bill Request
		/// </summary>
		/// <param name="package"></param>
		/// <param name="successful_callback"></param>
		/// <param name="failed_callback"></param>
		public void WapPurchaseCredits(StoreCreditEntryData package, UnityAction<int> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
			Game.Manager.ToggleLoading(true, "Processing purchase...");

			SendAPIRequest(API.Requests.WapBuyCredit(package.id.ToString(), delegate(LANRAREX_APIData result)
			{
				Game.Manager.ToggleLoading(false);

				var class_object = Deserialize<TransactionJSON>(result);
				switch (class_object.status)
				{
					case "200":
						successful_callback.Invoke(class_object.data.gem_balance);

                        Dictionary<string, string> eventValue1 = new Dictionary<string, string>();

                        AppsFlyer.trackRichEvent("af_wap", eventValue1);

                        FirebaseAnalytics.LogEvent("Gem_WapPurchase", FirebaseAnalytics.ParameterItemName,
                                "Gem:" + class_object.data.top_up);

                        break;

					case "320":
						if (Game.Manager.GetOSVersion.Equals(OS_TYPE.ANDROID))
						{
							Game.Manager.PurchaseCredits(package.id, package.store_id_google, successful_callback, failed_callback);
						}
						else
						{
							Game.Manager.PurchaseCredits(package.id, package.store_id_apple, successful_callback, failed_callback);
						}

						break;

					case "321":
						if (Game.Manager.GetOSVersion.Equals(OS_TYPE.ANDROID))
						{
							Game.Manager.PurchaseCredits(package.id, package.store_id_google, successful_callback, failed_callback);
						}
						else
						{
							Game.Manager.PurchaseCredits(package.id, package.store_id_apple, successful_callback, failed_callback);
						}

						break;

					case "322":
						if (Game.Manager.GetOSVersion.Equals(OS_TYPE.ANDROID))
						{
							Game.Manager.PurchaseCredits(package.id, package.store_id_google, successful_callback, failed_callback);
						}
						else
						{
							Game.Manager.PurchaseCredits(package.id, package.store_id_apple, successful_callback, failed_callback);
						}

						break;

					case "330":
						if (Game.Manager.GetOSVersion.Equals(OS_TYPE.ANDROID))
						{
							Game.Manager.PurchaseCredits(package.id, package.store_id_google, successful_callback, failed_callback);
						}
						else
						{
							Game.Manager.PurchaseCredits(package.id, package.store_id_apple, successful_callback, failed_callback);
						}

						break;

					case "400": // Undefined error
						if (Game.Manager.GetOSVersion.Equals(OS_TYPE.ANDROID))
						{
							Game.Manager.PurchaseCredits(package.id, package.store_id_google, successful_callback, failed_callback);
						}
						else
						{
							Game.Manager.PurchaseCredits(package.id, package.store_id_apple, successful_callback, failed_callback);
						}

						break;

					case "999": // Fail deserialize
						if (Game.Manager.GetOSVersion.Equals(OS_TYPE.ANDROID))
						{
							Game.Manager.PurchaseCredits(package.id, package.store_id_google, successful_callback, failed_callback);
						}
						else
						{
							Game.Manager.PurchaseCredits(package.id, package.store_id_apple, successful_callback, failed_callback);
						}

						break;

					default: // OOPS
						if (Game.Manager.GetOSVersion.Equals(OS_TYPE.ANDROID))
						{
							Game.Manager.PurchaseCredits(package.id, package.store_id_google, successful_callback, failed_callback);
						}
						else
						{
							Game.Manager.PurchaseCredits(package.id, package.store_id_apple, successful_callback, failed_callback);
						}

						ErrorReport(result);
						break;
				}
			}), delegate(Unity.Error error) {
				Game.Manager.ToggleLoading(false);
				if (Game.Manager.GetOSVersion.Equals(OS_TYPE.ANDROID))
				{
					Game.Manager.PurchaseCredits(package.id, package.store_id_google, successful_callback, failed_callback);
				}
				else
				{
					Game.Manager.PurchaseCredits(package.id, package.store_id_apple, successful_callback, failed_callback);
				}
			});
		}

		/// <summary>
		/// Purchases the credits.
		/// </summary>
		/// <param name="package_id">Package identifier.</param>
		/// <param name="item_id">Store item identifier.</param>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		public void PurchaseCredits(int package_id, string item_id, UnityAction<int> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
		    try
		    {
		        Game.Manager.ToggleLoading(true, "Processing purchase...");

		        Store.BuyItem(package_id, item_id, delegate(string receipt)
		        {
		            try
		            {
		                Game.Manager.ToggleLoading(false);

		                Validation(receipt, successful_callback, failed_callback);
		            }
		            catch (Exception ex)
		            {
		                const string message = "";
		                ExceptionUtils.Instance.LogPrintErrorMessage(ex, message);
		            }
		        }, delegate (Unity.Error error)
		        {
		            try
		            {
		                Game.Manager.ToggleLoading(false);
		                failed_callback.Invoke(error);
		            }
		            catch (Exception ex)
		            {
		                const string message = "";
		                ExceptionUtils.Instance.LogPrintErrorMessage(ex, message);
		            }
		        });
		    }
		    catch (Exception ex)
		    {
		        const string message = "";
		        ExceptionUtils.Instance.LogPrintErrorMessage(ex, message);
		    }
		}

		/// <summary>
		/// Validation the specified successful_callback and failed_callback.
		/// </summary>
		/// <returns>The validation.</returns>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		void Validation(string receipt, UnityAction<int> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
		    try
		    {
		        switch (GetOSVersion)
		        {
		            case OS_TYPE.ANDROID:
		                SendAPIRequest(API.Requests.SubmitGoogleReceipt(receipt, delegate(LANRAREX_APIData result)
		                {
		                    ProcessValidationResult(result, successful_callback, failed_callback);
		                }), failed_callback);

		                break;
		            case OS_TYPE.IOS:
		                SendAPIRequest(API.Requests.SubmitAppleReceipt(receipt, delegate(LANRAREX_APIData result)
		                {
		                    ProcessValidationResult(result, successful_callback, failed_callback);
		                }), failed_callback);

		                break;
		            default:
		                SendAPIRequest(API.Requests.SubmitGoogleReceipt(receipt, delegate(LANRAREX_APIData result)
		                {
		                    ProcessValidationResult(result, successful_callback, failed_callback);
		                }), failed_callback);

		                break;
		        }
		    }
		    catch (Exception ex)
		    {
		        const string message = "";
		        ExceptionUtils.Instance.LogPrintErrorMessage(ex, message);
		    }
		}

		void ProcessValidationResult(LANRAREX_APIData result, UnityAction<int> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
		    try
		    {
		        var class_object = Deserialize<TransactionJSON>(result);
		        switch (class_object.status)
		        {
		            case "200":
		                successful_callback.Invoke(class_object.data.gem_balance);

		                Dictionary<string, string> eventValue1 = new Dictionary<string, string>();
		                AppsFlyer.trackRichEvent("af_buyGem", eventValue1);

		                break;

		            case "301":
		            case "302":
		                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

		                break;

		            case "350":
		                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

		                break;

		            case "999": // Fail deserialize
		                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

		                break;

		            default: // OOPS
		                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

		                ErrorReport(result);
		                break;
		        }
		    }
		    catch (Exception ex)
		    {
		        const string message = "";
		        ExceptionUtils.Instance.LogPrintErrorMessage(ex, message);
		    }
		}

		#endregion

		#region Action Trace

		/// <summary>
		/// Traces the action.
		/// </summary>
		/// <param name="current_level">Current level.</param>
		/// <param name="request_level">Request level.</param>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		public void TraceAction(string current_level, string request_level, string additional_data, UnityAction successful_callback,
			UnityAction<Unity.Error> failed_callback)
		{
			SendAPIRequest(API.Requests.TraceAction(current_level, request_level, additional_data, delegate(LANRAREX_APIData result)
			{
			    try
			    {
			        var class_object = Deserialize<GenericJSON>(result);
			        switch (class_object.status)
			        {
			            case "200":
			                successful_callback.Invoke();

			                break;

			            case "320":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "999": // Fail deserialize
			                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

			                break;

			            default: // OOPS
			                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

			                ErrorReport(result);
			                break;
			        }
			    }
			    catch (Exception ex)
			    {
			        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
			    }
			}),
			failed_callback);
		}

		#endregion

		#region Store

		public void StoreCredit(UnityAction<List<StoreCreditEntryData>> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
			SendAPIRequest(API.Requests.StoreCredit(delegate(LANRAREX_APIData result)
			{
			    try
			    {
			        var json_object = Deserialize<StoreCreditJSON>(result);
			        switch (json_object.status)
			        {
			            case "200":
			                Store.ConstructStore(GetOSVersion, json_object.data.store, delegate {
			                    successful_callback.Invoke(json_object.data.store);
			                }, failed_callback);

			                break;

			            case "320":
			                failed_callback.Invoke(new Unity.Error(json_object.status, json_object.description));

			                break;

			            case "999": // Fail deserialize
			                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

			                break;

			            default: // OOPS
			                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

			                ErrorReport(result);
			                break;
			        }
			    }
			    catch (Exception ex)
			    {
			        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
			    }
			}),
			failed_callback);
		}

		public void StoreItem(string category, UnityAction<StoreItemData> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
			SendAPIRequest(API.Requests.StoreItem(category, delegate(LANRAREX_APIData result)
			{
				var json_object = Deserialize<StoreItemJSON>(result);
				switch (json_object.status)
				{
					case "200":
						successful_callback.Invoke(json_object.data);

						break;

					case "320":
						failed_callback.Invoke(new Unity.Error(json_object.status, json_object.description));

						break;

					case "999": // Fail deserialize
						failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

						break;

					default: // OOPS
						failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

						ErrorReport(result);
						break;
				}
			}),
			failed_callback);
		}

		public void UseItem(string id, UnityAction<bool> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
			SendAPIRequest(API.Requests.UseItem(id, delegate(LANRAREX_APIData result)
			{
			    try
			    {
			        var json_object = Deserialize<StoreItemJSON>(result);
			        switch (json_object.status)
			        {
			            case "200":
			                successful_callback.Invoke(true);

			                break;
			            
			            case "310":
			                successful_callback.Invoke(false);
			                failed_callback.Invoke(new Unity.Error(json_object.status, json_object.description));

			                break;

			            case "311":
			                successful_callback.Invoke(false);
			                failed_callback.Invoke(new Unity.Error(json_object.status, json_object.description));

			                break;

			            case "320":
			                successful_callback.Invoke(false);
			                failed_callback.Invoke(new Unity.Error(json_object.status, json_object.description));

			                break;

			            case "999": // Fail deserialize
			                successful_callback.Invoke(false);
			                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

			                break;

			            default: // OOPS
			                successful_callback.Invoke(false);

			                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

			                ErrorReport(result);
			                break;
			        }
			    }
			    catch (Exception ex)
			    {
			        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
			    }
			}),
			failed_callback);
		}

		#endregion

		#region SDM

		/// <summary>
		/// Updates the profile.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="successful_callback">Successful callback.</param>
		/// <param name="failed_callback">Failed callback.</param>
		public void UpdateProfile(string name, string country, string language, UnityAction successful_callback, UnityAction<Unity.Error> failed_callback)
		{
			string new_name = AlphaNumericRegex().Replace(name, string.Empty);
			new_name = new_name.Substring(0, Mathf.Min(20, new_name.Length));

			SendAPIRequest(API.Requests.UpdateProfile(new_name, country, language, delegate(LANRAREX_APIData result) {
			    try
			    {
			        var class_object = Deserialize<GenericJSON>(result);
			        switch (class_object.status)
			        {
			            case "200":
			                ObscuredPrefs.SetString("NAME", new_name);
			                ObscuredPrefs.SetBool("NAMEUPDATED", true);
			                ObscuredPrefs.Save();
			                successful_callback.Invoke();

			                break;

			            case "300":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "310":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "999": // Fail deserialize
			                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

			                break;

			            default: // OOPS
			                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

			                ErrorReport(result);
			                break;
			        }
			    }
			    catch (Exception ex)
			    {
			        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
			    }
			}),
			failed_callback);
		}

		#endregion

		#region Retry

		public void Retry(string stage_level, UnityAction<int> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
			WWWForm wwwForm = GenerateEncryptedForm(API.Requests.RetryForm(stage_level), "stage_level=" + stage_level);

			wwwForm.AddField("token", ObscuredPrefs.GetString("TOKEN"));
			wwwForm.AddField("device_model", UltimateGameManager.instance.GetDeviceModel());

			SendAPIRequest(API.Requests.Retry(wwwForm, delegate(LANRAREX_APIData result)
			{
			    try
			    {
			        var class_object = Deserialize<CreditUpdateJSON>(result);
			        switch (class_object.status)
			        {
			            case "200":
			                successful_callback.Invoke(class_object.data.gem_balance);

			                break;
			            case "301":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;
			            case "302":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "310":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "330":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

			                break;

			            case "999": // Fail deserialize
			                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

			                break;

			            default: // OOPS
			                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

			                ErrorReport(result);
			                break;
			        }
			    }
			    catch (Exception ex)
			    {
			        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
			    }
			}),
			failed_callback);
		}

		#endregion

		#region Firebase Campaign 

		public void PostBackFirebaseCampaign(string campaignId, UnityAction<string> successfulCallback, UnityAction<Unity.Error> failed_callback)
		{
			var request = API.Requests.GetFirebaseCampaign(ObscuredPrefs.GetString("TOKEN"), campaignId,
				delegate(LANRAREX_APIData success) 
			{
				GenericJSON classObject = null;
				try
				{
					classObject = Deserialize<GenericJSON>(success);
				}
				catch (Exception ex)
				{
					ExceptionUtils.Instance.LogPrintErrorMessage(ex);
				}
				if (classObject != null)
				{
					switch (classObject.status)
					{
						case "200":
							successfulCallback.Invoke(classObject.description);
							break;
						case "320":
							failed_callback.Invoke(new Unity.Error(classObject.status, classObject.description));
							break;
						case "330":
							failed_callback.Invoke(new Unity.Error(classObject.status, classObject.description));
							break;

						default: // OOPS
							failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));
							break;
					}
				}
				else
				{
					Log("## ACTION ## Undefined error");
				}
				
			});
			SendAPIRequest(request, failed_callback);
		}

		#endregion

		#region Score Upload

		public void UploadScore(string total, string stage_level, string character_id, UnityAction<UploadScoreJSON> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
			ToggleLoading(true, LocalizationManager.GetLocalizedValue("uploading_score", "Uploading score..."));

			LogScoreObject objScore = new LogScoreObject();
			objScore.total_score = total;
			objScore.stage_level = stage_level;
			objScore.data = Melrevex.PlayerPrefsKeys.TraceActionAdditionalData("Upload Score");

			List<LogScoreObject> scorelog = new List<LogScoreObject>();
			scorelog.Add(objScore);

			string os_version = string.Empty;
			#if UNITY_ANDROID
			os_version = "android";
			#elif UNITY_IOS
			os_version = "ios";
			#endif

			string extraheaderData = "version=" + Application.version + "&platform=" + os_version;

			WWWForm wwwForm = GenerateEncryptedForm(API.Requests.ScoreForm(total), "total=" + total + "&stage_level=" + stage_level + "&item_id=" + character_id, extraheaderData);
			wwwForm.AddField("json", JsonConvert.SerializeObject(scorelog));
			wwwForm.AddField("token", ObscuredPrefs.GetString("TOKEN"));
			wwwForm.AddField("device_model", UltimateGameManager.instance.GetDeviceModel());

			try
			{
				print("Total : " + total + ", Stage : " + stage_level + ", CharID : " + character_id);
				SendAPIRequest(API.Requests.UploadScore(wwwForm, delegate(LANRAREX_APIData result)
				{
				    try
				    {
				        ToggleLoading(false);

				        var class_object = Deserialize<UploadScoreJSON>(result);
				        switch (class_object.status)
				        {
				            case "200":
				                successful_callback.Invoke(class_object);

				                Dictionary<string, string> eventValues = new Dictionary<string, string>();
				                AppsFlyer.trackRichEvent("af_uploadScore", eventValues);

				                break;
				            case "301": // Sign-in failure
				                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

				                break;
				            case "302":
				                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

				                break;
				            case "310": // Parmeter validation failed. (Please check the error message for further information.)
				                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

				                break;

				            case "311":
				                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));
				                break;

				            case "330":
				                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));

				                break;

				            case "340":
				                successful_callback.Invoke(class_object);

				                break;

				            case "999": // Fail deserialize
				                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

				                break;

				            default: // OOPS
				                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));

				                ErrorReport(result);
				                break;
				        }


				    }
				    catch (Exception ex)
				    {
				        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
				    }
				}),
				delegate(Unity.Error error)
				{
					ToggleLoading(false);
					failed_callback.Invoke(error);
				});
			}
			catch (Exception ex)
			{
				ToggleLoading(false);
				ExceptionUtils.Instance.LogPrintErrorMessage(ex);
			}
		}

		#endregion

		#region Module Loaded
		
		public override void OnModuleLoaded(MODULE_TYPE moduletype, bool result)
		{
		    try
		    {
		        LoadedModules[moduletype] = result;

		        bool all_modules_base_completed = true;
		        foreach (MODULE_TYPE type in Enum.GetValues(typeof(MODULE_TYPE)))
		        {
		            if (!LoadedModules[type] && !type.Equals(MODULE_TYPE.BASE))
		            {
		                all_modules_base_completed = false;
		                break;
		            }
		        }

		        if (all_modules_base_completed)
		        {
		            if (ValidateConnectionSettings(false))
		            {
		                OnInitialized();
		            }
		            else
		            {
		                FailedAction();
		            }
		        }
		    }
		    catch (Exception ex)
		    {
		        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
		    }
		}

		#endregion

		#region Startup
		
		protected override void OnInitialized()
		{
			SendAPIRequest(API.Requests.GetGameInfo(delegate(LANRAREX_APIData result)
			{
				GameInfoJSON json_object = Deserialize<GameInfoJSON>(result);
				switch (json_object.status)
				{
				    case "200":
					    Cryptography.SetupEncryption();
					
					    if (json_object.data.ads == null || json_object.data.ads.menu == null || json_object.data.ads.menu.popup == null)
                        {
                            GameInfoPopupAdsData popup = new GameInfoPopupAdsData();
                            popup.action = string.Empty;
                            popup.image = string.Empty;

                            AppVariables.CachedPopupAdsURLList = new List<GameInfoPopupAdsData>();
                            AppVariables.CachedPopupAdsURLList.Add(popup);
                        }
                        else
                        {
						    AppVariables.CachedPopupAdsURLList = json_object.data.ads.menu.popup;
                        }

                        string appVersionToCompare = string.Empty;
					
					    if (Game.Manager.GetOSVersion.Equals(OS_TYPE.ANDROID) || Game.Manager.GetOSVersion.Equals(OS_TYPE.PC) || Game.Manager.GetOSVersion.Equals(OS_TYPE.EDITOR))
					    {
						    appVersionToCompare = json_object.data.android_version;
					    }
					    else if (Game.Manager.GetOSVersion.Equals(OS_TYPE.IOS))
					    {
						    appVersionToCompare = json_object.data.ios_version;
					    }


					
					    ObscuredPrefs.Save();
					    print("Latest Version is : " + json_object.data.android_version + " || " + json_object.data.ios_version);

					
					    AppVariables.CachedBannerAdsURLList.Clear();
					    if (json_object.data.ads != null && json_object.data.ads.menu != null && json_object.data.ads.menu.slide != null)
					    {
						    for (int i = 0; i < json_object.data.ads.menu.slide.Count; i++)
						    {
							    AppVariables.CachedBannerAdsURLList.Add(json_object.data.ads.menu.slide[i]);
						    }
					    }

					    ObscuredPrefs.SetString("UNSUBSCRIBEURL", json_object.data.url_unsubscribe);
					    ObscuredPrefs.SetString("WEBSITE", json_object.data.url_web);
					    ObscuredPrefs.Save();

					    if(!compareVersion(Application.version ,appVersionToCompare))
					    {
						    Game.Manager.ToggleLoading(false);
						    Game.Manager.ToggleMessage(
							    true, LocalizationManager.GetLocalizedValue("new_update", "New Update Available"),
							    LocalizationManager.GetLocalizedValue("please_update", "New update available. Please update\nfor a better gameplay experience."),
							    delegate {

								    switch (Game.Manager.GetOSVersion)
								    {
									    case OS_TYPE.ANDROID:
										    Application.OpenURL(json_object.data.appstore_android);
										    Relaunch();
										    break;

									    case OS_TYPE.IOS:
										    Application.OpenURL(json_object.data.appstore_ios);
										    Relaunch();
										    break;

									    default:
										    Application.OpenURL(json_object.data.url_web);
										    Relaunch();
										    break;
								    }
							    }
						    );
					    }
					    else
					    {
						    OnStartCompleted();
					    }
					
					    break;
				
					
				    case "999": // Fail deserialize
					    Log("## ACTION ## Failed deserialize");
                        if (SceneManager.GetActiveScene().buildIndex.Equals(1))
                        {
                            FailedAction();
                        }
                        break;                

				    default: // OOPS
					    Log("## ACTION ## Undefined error");
					    if (SceneManager.GetActiveScene().buildIndex.Equals(1))
					    {
						    FailedAction();
					    }
					    break;
				}
			}),
			delegate
			{
				FailedAction();
			});
		}
		
		#endregion

		#region Core Functions

		protected void OnSuccessfulLogin(AccountDetailJSON result, UnityAction<AccountDetailData> successful_callback, UnityAction<bool, AccountDetailData> update_name_action = null)
		{
		    try
		    {
		        Debug.Log("%%%%%% 2 ");
			
		        Profile.OnSuccessfulLogin(result.data, delegate (Dictionary<ProductIdentifier, ObscuredInt> user_premium_owned)
		        {
		            Debug.Log("%%%%%% 3 ");
					
		            UpdateItemCount(user_premium_owned);

		            Debug.Log("%%%%%% 4 ");
		        });

		        if (update_name_action == null)
		        {
		            successful_callback.Invoke(result.data);
		        }
		        else
		        {
		            if (result.data.name_updated.ToLowerInvariant().Equals("Y".ToLowerInvariant()))
		            {
		                update_name_action.Invoke(true, result.data);
		            }
		            else
		            {
		                update_name_action.Invoke(false, result.data);
		            }
		        }
		    }
		    catch (Exception ex)
		    {
		        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
		    }
		}

		bool compareVersion(string localVersion, string serverVersion)
		{
		    try
		    {
		        string[] localClient = localVersion.Split(char.Parse("."));
		        int local_client_a = int.Parse(localClient[0]);
		        int local_client_b = localClient.Length > 1 ? int.Parse(localClient[1]) : 0; 
		        int local_client_c = localClient.Length > 2 ? int.Parse(localClient[2]) : 0;
		        string[] serverClient = serverVersion.Split(char.Parse("."));
		        int server_client_a = int.Parse(serverClient[0]);
		        int server_client_b = serverClient.Length > 1 ? int.Parse(serverClient[1]) : 0;
		        int server_client_c = serverClient.Length > 2 ? int.Parse(serverClient[2]) : 0;

		        if (local_client_a < server_client_a)
		        {
		            return false;
		        }
		        else if (local_client_a > server_client_a)
		        {
		            return true;
		        }
		        else
		        {
		            if (local_client_b < server_client_b)
		            {
		                return false;
		            }
		            else if (local_client_b > server_client_b)
		            {
		                return true;
		            }
		            else
		            {
		                if (local_client_c < server_client_c)
		                {
		                    return false;
		                }
		                else if (local_client_c >= server_client_c)
		                {
		                    return true;
		                }
		            }
		        }
		    }
		    catch (Exception ex)
		    {
		        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
		    }
		    

		    return true;
		}
		#endregion


		#region XL LOGIN

		public void LoginXLAccount(string mobileNumber, string password, UnityAction<AccountDetailData> successful_callback, UnityAction<Unity.Error> failed_callback, UnityAction<bool, AccountDetailData> update_name_action = null)
		{
			SendAPIRequest(API.Requests.XLLogin(mobileNumber, password, delegate(LANRAREX_APIData result)
			{
			    try
			    {
			        var class_object = Deserialize<LoginJSON>(result);
			        switch (class_object.status)
			        {
			            case "200":
			                ObscuredPrefs.SetString("TOKEN", class_object.data.token);
			                ObscuredPrefs.Save();

			                AccountDetails(successful_callback, failed_callback, update_name_action);

			                break;
			            case "320":
			            case "310":
			                failed_callback.Invoke(new Unity.Error(class_object.status, class_object.description));
			                break;

			            case "999":
			                failed_callback.Invoke(new Unity.Error("999", "Deserialization failure."));

			                break;

			            default:
			                failed_callback.Invoke(new Unity.Error("000", "Unknown exception."));
			                ErrorReport(result);
			                break;
			        }
			    }
			    catch (Exception ex)
			    {
			        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
			    }
			}), failed_callback);
		}

		public void RequestResetCode(string mobileNumber, UnityAction<GenericJSON> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
			SendAPIRequest(API.Requests.XLResetPassword(mobileNumber, Game.Manager.Data.GetData().GetServiceName.Replace(" ", string.Empty).ToLowerInvariant(), delegate(LANRAREX_APIData result)
			{
			    try
			    {
			        var class_json = Deserialize<GenericJSON>(result);

			        if (class_json.status.Equals("200"))
			        {
			            successful_callback.Invoke(class_json);
			        }
			        else
			        {
			            failed_callback.Invoke(new Unity.Error(class_json.status, class_json.description));
			        }
			    } catch (Exception ex)
			    {
			        ExceptionUtils.Instance.LogPrintErrorMessage(ex);
			    }
			}), failed_callback);
		}

		public void ResetPassword(string mobileNumber, string code, UnityAction successful_callback, UnityAction<Unity.Error> failed_callback)
		{
			SendAPIRequest(API.Requests.XLVerifyCode(mobileNumber, code, delegate(LANRAREX_APIData result)
			{
				var class_json = Deserialize<GenericJSON>(result);
				if (class_json.status.Equals("200")) successful_callback.Invoke();
				else failed_callback.Invoke(new Unity.Error(class_json.status, class_json.description));
			}), failed_callback);
		}

		#endregion

		public void CheckStatus(string mobileNumber, UnityAction<CheckXLAccountStatus> successful_callback, UnityAction<Unity.Error> failed_callback)
		{
			SendAPIRequest(API.Requests.CheckStatus(mobileNumber, delegate(LANRAREX_APIData result)
			{
			    try
			    {
			        var class_object = Deserialize<CheckXLAccountStatusJSON>(result);
			        switch (class_object.status)
			        {
			            case "200":
			                successful_callback.Invoke(class_object.data);

			                break;

			            default: // OOPS
			                Unity.Error error = new Unity.Error(class_object.status, class_object.description);
			                failed_callback.Invoke(error);
			                break;
			        }
			    }
			    catch (Exception ex)
			    {
			        const string message = "";
			        ExceptionUtils.Instance.LogPrintErrorMessage(ex, message);
			    }
			}), failed_callback);
		}

        public class LogScoreObject
		{
			public string total_score;
			public string stage_level;
			public string data;
		}
	}
}
