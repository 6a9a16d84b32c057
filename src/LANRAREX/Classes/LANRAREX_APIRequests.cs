/*
 * Turns each server operation into a request description that another part of the program sends.
 * Every public request method picks an action name, a URL, a form from a builder in this class,
 * two booleans and the caller's callback, and returns them together as a LANRAREX_APIRequestInfo.
 * The URL is one of two values read from UltimateGameManager when the request is built. Most
 * builders start from LANRAREX_WWWForm, either with default data or through TokenAttachedForm, and
 * then add fields. The Firebase and receipt validation builders instead start from a bare WWWForm
 * and add country, language and token themselves. Several builders read shared state as they run:
 * stored ObscuredPrefs values, the localisation selection and Manager's service name.
 */
using Pathfinding.Serialization.JsonFx;
using static LANRAREX.Unity.Game;
using UnityEngine;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;

namespace LANRAREX.Classes
{
    /// <summary>
    /// Builds the description of each server call: an action name, a target URL, the form to post,
    /// two flags and the callback. No network traffic starts here; each method only returns a
    /// LANRAREX_APIRequestInfo for the caller to send.
    /// </summary>
    public class LANRAREX_APIRequests
    {
        /// <summary>
        /// Holds the three trace values only so JsonWriter can turn them into one JSON object. The
        /// field names become the keys the server reads inside the state field, so renaming a field
        /// changes the posted JSON.
        /// </summary>
        private class TraceActionObject
        {
            public TraceActionObject(string set_current_level, string set_request_level, string set_additional_data)
            {
                this.current_level = set_current_level;
                this.request_level = set_request_level;
                this.additional_data = set_additional_data;
            }
            public string current_level;
            public string request_level;
            public string additional_data;
        }
        /// <summary>
        /// Public helpers for code outside this class that needs the standard form. The second
        /// overload passes an existing form through LANRAREX_WWWForm so it gets the same default
        /// data handling as the forms built here.
        /// </summary>
        public WWWForm GenerateForm(bool attach_default_data)
        {
            return new LANRAREX_WWWForm(attach_default_data, false).GetForm();
        }
        public WWWForm GenerateForm(bool attach_default_data, WWWForm form)
        {
            return new LANRAREX_WWWForm(attach_default_data, form).GetForm();
        }

        /// <summary>
        /// Read from UltimateGameManager on every access and never cached, so each request picks up
        /// whatever URL the manager returns at that moment. UnsecuredServerURL below works the same
        /// way and is used only by the telco register, event ticket exchange, WAP credit purchase
        /// and telco subscribe requests.
        /// </summary>
        string ServerURL
        {
            get
            {
                return UltimateGameManager.instance.GetServerURL();
            }
        }
        string UnsecuredServerURL
        {
            get
            {
                return UltimateGameManager.instance.GetUnsecuredServerURL();
            }
        }

        /// <summary>
        /// Gives a request with an empty action and URL, a blank form and a callback that does
        /// nothing, so a holder of it never sees a null form or callback.
        /// </summary>
        public LANRAREX_APIRequestInfo EmptyRequest()
        {
            return new LANRAREX_APIRequestInfo(string.Empty, string.Empty, new WWWForm(), false, false, (LANRAREX_APIData result) => { });
        }
        /// <summary>
        /// Both overloads post the serialized object under the json field of a default-data form,
        /// with the action name "error". The overload without a callback supplies one that ignores
        /// the result.
        /// </summary>
        public LANRAREX_APIRequestInfo Dispatch(object JSONObject)
        {
            return new LANRAREX_APIRequestInfo("error", ServerURL, DispatchForm(JSONObject), false, false, (LANRAREX_APIData result) => { });
        }
        public LANRAREX_APIRequestInfo Dispatch(object JSONObject, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("error", ServerURL, DispatchForm(JSONObject), false, false, Callback);
        }

        /// <summary>
        /// GetGameInfo and AccountDetails set the second flag to true. WapBuyCredit and the
        /// receipt, trace, profile, purchase, store and use item requests set it as well. Every
        /// login and register call leaves both flags false.
        /// </summary>
        public LANRAREX_APIRequestInfo GetGameInfo(UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("game_info", ServerURL, GameInfo(), false, true, Callback);
        }
        public LANRAREX_APIRequestInfo AccountDetails(UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("account_detail", ServerURL, TokenAttachedForm(), false, true, Callback);
        }
        public LANRAREX_APIRequestInfo FacebookRegister(UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("facebook_register", ServerURL, FacebookAccessTokenForm(), false, false, Callback);
        }
        public LANRAREX_APIRequestInfo FacebookLogin(UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("facebook_login", ServerURL, FacebookAccessTokenForm(), false, false, Callback);
        }
        /// <summary>
        /// The Google auth code is posted in the code field, the same field name
        /// LinkAccountRequestForm uses for the google link type.
        /// </summary>
        public LANRAREX_APIRequestInfo GoogleRegister(string server_auth_code, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("google_register", ServerURL, GoogleAuthCodeForm(server_auth_code), false, false, Callback);
        }
        public LANRAREX_APIRequestInfo GoogleLogin(string server_auth_code, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("google_login", ServerURL, GoogleAuthCodeForm(server_auth_code), false, false, Callback);
        }
        public LANRAREX_APIRequestInfo MSISDNRegister(UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("telco_register", UnsecuredServerURL, TokenAttachedForm(), false, false, Callback);
        }

        /// <summary>
        /// Goes to a fixed address instead of either server property, with an empty action name and
        /// a bare WWWForm. No default data, token or localisation fields are posted.
        /// </summary>
        public LANRAREX_APIRequestInfo GetDialogMSISDN(UnityAction<LANRAREX_APIData>Callback) {
            return new LANRAREX_APIRequestInfo(string.Empty,"http://203.0.113.10/get_dialog_msisdn.php",new WWWForm(),false,false,Callback);
        }

        /// <summary>
        /// The number is not a parameter; it is read from ObscuredPrefs when the request is built,
        /// so it has to be stored under the MSISDN key before this is called.
        /// </summary>
        public LANRAREX_APIRequestInfo MSISDNLogin(UnityAction<LANRAREX_APIData> Callback)
        {
            //FORM MANUALLY REFERENCES PREFS
            return new LANRAREX_APIRequestInfo("login_telco", ServerURL, MSISDNForm(ObscuredPrefs.GetString("MSISDN")), false, false, Callback);
        }
        /// <summary>
        /// The service string goes into the form exactly as passed. Unlike the forms that read
        /// Manager's service name, no spaces are removed and no lower-casing is done.
        /// </summary>
        public LANRAREX_APIRequestInfo TempRegister(string service, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("temp_register", ServerURL, RegisterTempForm(service), false, false, Callback);
        }
        public LANRAREX_APIRequestInfo DailyCredits(UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("login_free_gem", ServerURL, TokenAttachedForm(), false, false, Callback);
        }
        public LANRAREX_APIRequestInfo Leaderboard(UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("leaderboard", ServerURL, TokenAttachedForm(), false, false, Callback);
        }

        /// <summary>
        /// LinkAccount takes request_id as a string, while LinkAccountRequestData declares it as an
        /// int, so a value read from that response has to be converted first.
        /// </summary>
        public LANRAREX_APIRequestInfo LinkAccount(string request_id, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("link_account", ServerURL, LinkAccountForm(request_id), false, false, Callback);
        }
        public LANRAREX_APIRequestInfo LinkAccountRequest(string link_type, string unique_ticket, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("link_account_request", ServerURL, LinkAccountRequestForm(link_type, unique_ticket), false, false, Callback);
        }
        public LANRAREX_APIRequestInfo LuckyDrawRequest(int chest, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("lucky_draw", ServerURL, LuckyChestForm(chest), false, false, Callback);
        }
        /// <summary>
        /// fulfillmentId is a string here, while LuckyDrawData.prize_fulfillment_id is an int, so a
        /// value taken from a lucky draw response has to be converted. exchangeId is posted through
        /// WWWForm's int overload.
        /// </summary>
        public LANRAREX_APIRequestInfo ExchangeEventTicket(string fulfillmentId, int exchangeId, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("lucky_draw_exchange", UnsecuredServerURL, ExchangeEventTicketForm(fulfillmentId, exchangeId), false, false, Callback);
        }
        public LANRAREX_APIRequestInfo WapBuyCredit(string package_id, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("purchase_gem_external", UnsecuredServerURL, WapChargeForm(package_id), false, true, Callback);
        }
        public LANRAREX_APIRequestInfo SubmitAppleReceipt(string receipt, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("receipt_apple", ServerURL, SubmitReceiptForm(receipt), false, true, Callback);
        }
        public LANRAREX_APIRequestInfo SubmitGoogleReceipt(string receipt, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("receipt_google", ServerURL, SubmitReceiptForm(receipt), false, true, Callback);
        }
        public LANRAREX_APIRequestInfo TraceAction(string current_level, string request_level, string additional_data, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("trace_action", ServerURL, TraceActionForm(current_level, request_level, additional_data), false, true, Callback);
        }
        public LANRAREX_APIRequestInfo UpdateProfile(string name, string country, string language, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("update_profile", ServerURL, UpdateProfileForm(name, country, language), false, true, Callback);
        }
        public LANRAREX_APIRequestInfo PurchaseInGameItem(string item_id, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("purchase_item", ServerURL, PurchaseForm(item_id), false, true, Callback);
        }
        public LANRAREX_APIRequestInfo StoreCredit(UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("store_gem", ServerURL, StoreCreditForm(), false, true, Callback);
        }
        public LANRAREX_APIRequestInfo StoreItem(string category, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("store_item", ServerURL, StoreItemForm(category), false, true, Callback);
        }
        public LANRAREX_APIRequestInfo TelcoSubscribe(UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("telco_subscribe", UnsecuredServerURL, TokenAttachedForm(), false, false, Callback);
        }
        public LANRAREX_APIRequestInfo UseItem(string id, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("use_item", ServerURL, UseItemForm(id), false, true, Callback);
        }
        /// <summary>
        /// UploadScore and Retry post the form they are given unchanged and set the first flag to
        /// true. ScoreForm and RetryForm below are the public builders that add the token, one
        /// field and the default data.
        /// </summary>
        public LANRAREX_APIRequestInfo UploadScore(WWWForm EncryptedForm, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("upload_score", ServerURL, EncryptedForm, true, false, Callback);
        }
        public LANRAREX_APIRequestInfo Retry(WWWForm EncryptedForm, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("retry", ServerURL, EncryptedForm, true, false, Callback);
        }
        /// <summary>
        /// Sets the first flag to true, like the score uploads. The form is a plain WWWForm without
        /// the default LANRAREX data, so only the fields listed in GenerateFirebaseForm are posted.
        /// </summary>
        public LANRAREX_APIRequestInfo LinkFirebase(string token, string FCM, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("link_firebase", ServerURL, GenerateFirebaseForm(token, FCM), true, false, Callback);
        }
        /// <summary>
        /// Also sets the first flag and posts a bare WWWForm, as LinkFirebase does, so none of the
        /// LANRAREX default data is included.
        /// </summary>
        public LANRAREX_APIRequestInfo GetFirebaseCampaign(string token, string campaignId, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("firebase_campaign", ServerURL, GetFirebaseCampaignForm(token, campaignId), true, false, Callback);
        }
        #region DRADELIN

        /// <summary>
        /// XLLogin posts the number as username together with the password. Three of the XL forms,
        /// this one, XLVerifyCode and CheckStatusForm, read the normalised service name from
        /// Manager.
        /// </summary>
        public LANRAREX_APIRequestInfo XLLogin(string mobileNumber, string password, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("login", ServerURL, XLLoginForm(mobileNumber, password), false, false, Callback);
        }

        /// <summary>
        /// The inner XLResetPassword call has two string arguments, so it resolves to the protected
        /// form builder of the same name, not back to this method. The action name is request_tac
        /// while the form also carries type reset_password. The service is posted as passed,
        /// without the normalisation the other XL forms apply.
        /// </summary>
        public LANRAREX_APIRequestInfo XLResetPassword(string mobileNumber, string service, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("request_tac", ServerURL, XLResetPassword(mobileNumber, service), false, false, Callback);
        }

        /// <summary>
        /// As above, the inner call resolves to the two-argument form builder. The action name
        /// reset_password is used here to verify the code, which is posted in the tac field.
        /// </summary>
        public LANRAREX_APIRequestInfo XLVerifyCode(string mobileNumber, string code, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("reset_password", ServerURL, XLVerifyCode(mobileNumber, code), false, false, Callback);
        }

        public LANRAREX_APIRequestInfo CheckStatus(string mobileNumber, UnityAction<LANRAREX_APIData> Callback)
        {
            return new LANRAREX_APIRequestInfo("subscription_status", ServerURL, CheckStatusForm(mobileNumber), false, false, Callback);
        }

        #endregion
        #region FORMS
        /// <summary>
        /// JsonWriter turns the whole object into one JSON string posted under json. The object's
        /// shape alone decides what the server receives, and nothing here checks it.
        /// </summary>
        protected WWWForm DispatchForm(object json_object)
        {
            WWWForm form = new LANRAREX_WWWForm(true, false).GetForm();
            form.AddField("json", JsonWriter.Serialize(json_object));
            return form;
        }

        /// <summary>
        /// StartLevelForm, ScoreForm and RetryForm follow one order. First a LANRAREX_WWWForm, with
        /// false for the flag GenerateForm calls attach_default_data, gets the token. Next the
        /// level or score field is added. Last the form is passed through a second LANRAREX_WWWForm
        /// with that flag true. StartLevelForm passes false as the first constructor's second
        /// argument; the other two pass true.
        /// </summary>
        public WWWForm StartLevelForm(string stage_level)
        {
            WWWForm form = new LANRAREX_WWWForm(false, false).AttachToken().GetForm();
            form.AddField("stage_level", stage_level);
            form = new LANRAREX_WWWForm(true, form).GetForm();
            return form;
        }
        public WWWForm ScoreForm(string total)
        {
            WWWForm form = new LANRAREX_WWWForm(false, true).AttachToken().GetForm();
            form.AddField("total", total);
            form = new LANRAREX_WWWForm(true, form).GetForm();
            return form;
        }
        public WWWForm RetryForm(string stage_level)
        {
            WWWForm form = new LANRAREX_WWWForm(false, true).AttachToken().GetForm();
            form.AddField("stage_level", stage_level);
            form = new LANRAREX_WWWForm(true, form).GetForm();
            return form;
        }
        /// <summary>
        /// Here the token form is passed through for default data first, and chest_number and the
        /// service name are added only after that.
        /// </summary>
        public WWWForm LuckyChestForm(int chest)
        {
            WWWForm form = new LANRAREX_WWWForm(false, false).AttachToken().GetForm();
            form = new LANRAREX_WWWForm(true, form).GetForm();
            form.AddField("chest_number", chest);
            // The service name is sent with every space removed and in lower case. For example,
            // "Puzzle Quest" becomes "puzzlequest". The same normalisation is repeated in the
            // DRADELIN forms and MSISDNForm, so all of them must keep matching.
            form.AddField("service", Manager.GetServiceName.Replace(" ", string.Empty).ToLowerInvariant());
            return form;
        }
        /// <summary>
        /// Trace game level end.
        /// </summary>
        public WWWForm TraceForm()
        {
            // Token plus the default data pass and nothing else. The trace_action request uses
            // TraceActionForm instead.
            WWWForm form = new LANRAREX_WWWForm(false, false).AttachToken().GetForm();
            form = new LANRAREX_WWWForm(true, form).GetForm();
            return form;
        }
        /// <summary>
        /// Validates the google play receipt.
        /// </summary>
        /// <param name="token">Token.</param>
        /// <param name="receipt">Receipt.</param>
        public WWWForm ValidateGooglePlayReceipt(string token, string receipt)
        {
            // Builds the whole form by hand on a bare WWWForm, so nothing from LANRAREX_WWWForm is
            // included. The command name goes in c, and the token is passed in rather than read
            // from stored prefs. ValidateAppStoreReceipt below differs only in the c value. The
            // receipt requests above use SubmitReceiptForm instead.
            WWWForm form = new WWWForm();
            form.AddField("country", LocalizationManager.instance.SelectedCountry.ToString());
            form.AddField("language", LocalizationManager.instance.SelectedLanguage.ToString());

            form.AddField("c", "do_google_pay_redeem");
            form.AddField("token", token);
            form.AddField("receipt", receipt);

            return form;
        }



        public WWWForm ValidateAppStoreReceipt(string token, string receipt)
        {
            WWWForm form = new WWWForm();
            form.AddField("country", LocalizationManager.instance.SelectedCountry.ToString());
            form.AddField("language", LocalizationManager.instance.SelectedLanguage.ToString());

            form.AddField("c", "do_apple_pay_redeem");
            form.AddField("token", token);
            form.AddField("receipt", receipt);

            return form;
        }

        /// <summary>
        /// device_model is added only when Manager returns a non-empty string; for an empty model
        /// the field is left out rather than posted empty. The FCM argument is posted as
        /// firebase_id.
        /// </summary>
        public WWWForm GenerateFirebaseForm(string token, string FCM)
        {
            WWWForm form = new WWWForm();
            form.AddField("country", LocalizationManager.instance.SelectedCountry.ToString());
            form.AddField("language", LocalizationManager.instance.SelectedLanguage.ToString());
            form.AddField("token", token);
            string device_model = Manager.GetDeviceModel();
            if (!string.IsNullOrEmpty(device_model)) form.AddField("device_model", Manager.GetDeviceModel());
            form.AddField("game_id",Manager.GetGameID());
            form.AddField("firebase_id", FCM);
            return form;
        }
        /// <summary>
        /// Unlike GenerateFirebaseForm, device_model is always posted here. It is
        /// SystemInfo.deviceModel with every match of AlphaNumericRegex removed, so it can be an
        /// empty string.
        /// </summary>
        private WWWForm GetFirebaseCampaignForm(string token, string campaignId)
        {
            var form = new WWWForm();
            form.AddField("country", LocalizationManager.instance.SelectedCountry.ToString());
            form.AddField("language", LocalizationManager.instance.SelectedLanguage.ToString());

            form.AddField("game_id", Manager.GetGameID());
            form.AddField("device_model", UltimateGameManager.instance.AlphaNumericRegex().Replace(SystemInfo.deviceModel, string.Empty));
            form.AddField("token", token);
            form.AddField("campaign_id", campaignId);
            return form;
        }

        /// <summary>
        /// Starts from the default-data form and adds service, country and language, with no token
        /// attached.
        /// </summary>
        protected WWWForm RegisterTempForm(string gameService)
        {
            WWWForm form = new LANRAREX_WWWForm(true, false).GetForm();
            form.AddField("service", gameService);
            form.AddField("country", LocalizationManager.instance.SelectedCountry.ToString());
            form.AddField("language", LocalizationManager.instance.SelectedLanguage.ToString());
            return form;
        }

        #region XL_FORMS

        protected WWWForm XLLoginForm(string msisdn, string password)
        {
            WWWForm form = new LANRAREX_WWWForm(true, false).GetForm();
            form.AddField("username", msisdn);
            form.AddField("password", password);
            form.AddField("service", Manager.GetServiceName.Replace(" ", string.Empty).ToLowerInvariant());
            form.AddField("country", LocalizationManager.instance.SelectedCountry.ToString());
            form.AddField("language", LocalizationManager.instance.SelectedLanguage.ToString());
            return form;
        }

        protected WWWForm XLResetPassword(string msisdn, string service)
        {
            WWWForm form = new LANRAREX_WWWForm(true, false).GetForm();
            form.AddField("username", msisdn);
            form.AddField("service", service);
            form.AddField("country", LocalizationManager.instance.SelectedCountry.ToString());
            form.AddField("language", LocalizationManager.instance.SelectedLanguage.ToString());
            form.AddField("type", "reset_password");
            return form;
        }

        protected WWWForm XLVerifyCode(string msisdn, string code)
        {
            WWWForm form = new LANRAREX_WWWForm(true, false).GetForm();
            form.AddField("username", msisdn);
            form.AddField("tac", code);
            form.AddField("service", Manager.GetServiceName.Replace(" ", string.Empty).ToLowerInvariant());
            form.AddField("country", LocalizationManager.instance.SelectedCountry.ToString());
            form.AddField("language", LocalizationManager.instance.SelectedLanguage.ToString());
            return form;
        }

        protected WWWForm CheckStatusForm(string msisdn)
        {
            WWWForm form = new LANRAREX_WWWForm(true, false).GetForm();
            form.AddField("username", msisdn);
            form.AddField("service", Manager.GetServiceName.Replace(" ", string.Empty).ToLowerInvariant());
            form.AddField("country", LocalizationManager.instance.SelectedCountry.ToString());
            form.AddField("language", LocalizationManager.instance.SelectedLanguage.ToString());
            return form;
        }

        #endregion

        /// <summary>
        /// country and language are sent as the ToString text of the localisation manager's current
        /// selection. As in every builder here that adds them, except UpdateProfileForm, they are
        /// read when the form is built.
        /// </summary>
        protected WWWForm GameInfo()
        {
            WWWForm form = new LANRAREX_WWWForm(true, false).GetForm();
            form.AddField("country", LocalizationManager.instance.SelectedCountry.ToString());
            form.AddField("language", LocalizationManager.instance.SelectedLanguage.ToString());
            return form;
        }
        /// <summary>
        /// The shared base for the token-carrying forms below. StoreItemForm is the one builder
        /// that reads and adds the token itself instead.
        /// </summary>
        protected WWWForm TokenAttachedForm()
        {
            return new LANRAREX_WWWForm(true, false).AttachToken().GetForm();
        }
        protected WWWForm FacebookAccessTokenForm()
        {
            return null;
        }
        protected WWWForm GoogleAuthCodeForm(string server_auth_code)
        {
            WWWForm form = new LANRAREX_WWWForm(true, false).GetForm();
            form.AddField("code", server_auth_code);
            return form;
        }
        /// <summary>
        /// Posts the number as msisdn together with the normalised service name. MSISDNLogin fills
        /// the number from ObscuredPrefs.
        /// </summary>
        protected WWWForm MSISDNForm(string msisdn)
        {
            WWWForm form = new LANRAREX_WWWForm(true, false).GetForm();
            form.AddField("msisdn", msisdn);
            form.AddField("service", Manager.GetServiceName.Replace(" ", string.Empty).ToLowerInvariant());
            return form;
        }
        protected WWWForm LinkAccountForm(string request_id)
        {
            WWWForm form = TokenAttachedForm();
            form.AddField("request_id", request_id);
            return form;
        }
        /// <summary>
        /// The type is always posted, but the ticket goes under a field chosen by link_type:
        /// access_token for facebook, code for google and msisdn for telco. Matching is exact and
        /// case-sensitive. For example, "Google" or any other unlisted value posts the type with no
        /// ticket field at all.
        /// </summary>
        protected WWWForm LinkAccountRequestForm(string link_type, string unique_ticket)
        {
            WWWForm form = TokenAttachedForm();
            form.AddField("type", link_type);
            switch (link_type)
            {
                case "facebook":
                    {
                        form.AddField("access_token", unique_ticket);
                        break;
                    }
                case "google":
                    {
                        form.AddField("code", unique_ticket);
                        break;
                    }
                case "telco":
                    {
                        form.AddField("msisdn", unique_ticket);
                        break;
                    }
            }
            return form;
        }
        /// <summary>
        /// The keyword is read from the contest data held by UltimateGameManager when the form is
        /// built. package_id is posted as gem_id.
        /// </summary>
        protected WWWForm WapChargeForm(string package_id)
        {
            WWWForm form = TokenAttachedForm();
            form.AddField("gem_id", package_id);
            form.AddField("keyword", UltimateGameManager.instance.GetContestData().GetWapChargeKeyword());
            return form;
        }
        protected WWWForm ExchangeEventTicketForm(string fulfillmentId, int exchangeId)
        {
            WWWForm form = TokenAttachedForm();
            form.AddField("prize_fulfillment_id", fulfillmentId);
            form.AddField("exchange_id", exchangeId);
            return form;
        }
        /// <summary>
        /// The Apple and Google receipt requests both use this form, so only their action names
        /// tell them apart.
        /// </summary>
        protected WWWForm SubmitReceiptForm(string receipt)
        {
            WWWForm form = TokenAttachedForm();
            form.AddField("receipt", receipt);
            return form;
        }
        /// <summary>
        /// The three strings are wrapped in TraceActionObject and serialized to one JSON object
        /// under state, with keys current_level, request_level and additional_data. In debug builds
        /// the same JSON is also logged. The object is serialized a second time for the form rather
        /// than reusing the logged string.
        /// </summary>
        protected WWWForm TraceActionForm(string current_level, string request_level, string additional_data)
        {
            TraceActionObject reqobj = new TraceActionObject(current_level, request_level, additional_data);
            WWWForm form = TokenAttachedForm();
            if (Debug.isDebugBuild)
                Debug.Log("LOG : " + JsonWriter.Serialize(reqobj));
            form.AddField("state", JsonWriter.Serialize(reqobj));
            return form;
        }
        /// <summary>
        /// country and language come from the arguments, so a profile can be saved with values
        /// other than the current localisation selection.
        /// </summary>
        protected WWWForm UpdateProfileForm(string name, string country, string language)
        {
            WWWForm form = TokenAttachedForm();
            form.AddField("name", name);
            form.AddField("country", country);
            form.AddField("language", language);
            return form;
        }
        /// <summary>
        /// is_cooldown is always posted as N, and this builder has no parameter to send any other
        /// value.
        /// </summary>
        protected WWWForm PurchaseForm(string item_id)
        {
            WWWForm form = TokenAttachedForm();
            form.AddField("item_id", item_id);
            form.AddField("is_cooldown", "N");
            return form;
        }
        protected WWWForm StoreCreditForm()
        {
            WWWForm form = TokenAttachedForm();
            form.AddField("country", LocalizationManager.instance.SelectedCountry.ToString());
            form.AddField("language", LocalizationManager.instance.SelectedLanguage.ToString());
            return form;
        }
        /// <summary>
        /// Instead of using AttachToken, this builder adds the token only when a TOKEN key is
        /// stored, so the item list can be requested before any login. Without the key the form
        /// carries only the default data and the category.
        /// </summary>
        protected WWWForm StoreItemForm(string category)
        {
            WWWForm form = new LANRAREX_WWWForm(true, false).GetForm();
            if (ObscuredPrefs.HasKey("TOKEN"))
            {
                form.AddField("token", ObscuredPrefs.GetString("TOKEN"));
            }
            form.AddField("category", category);
            return form;
        }
        protected WWWForm UseItemForm(string id)
        {
            WWWForm form = TokenAttachedForm();
            form.AddField("item_id", id);
            return form;
        }
        #endregion
    }
}
