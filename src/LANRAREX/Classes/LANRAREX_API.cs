/*
 * Posts API requests built from a method name, server link and form, then sends each reply either
 * to the request's callback or to failure handling. SendAPIRequest posts through ObservableWWW,
 * adding an AUTHORIZATION header when a request is marked encrypted. A reply that arrives goes to
 * SuccessAPIRequest, which parses its status and either clears stored prefs and asks the player to
 * relaunch, or hands the reply on. A failed post goes to FailAPIRequest, which reports it through
 * a dispatch request or, if the dispatch itself failed, sets a stored flag. Deserialize parses
 * reply bodies and reports ones it cannot read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;
using MelrevexException;
using UnityEngine.Events;
using Pathfinding.Serialization.JsonFx;
using LANRAREX.Unity;
using UniRx;

#pragma warning disable 0168

namespace LANRAREX.Classes
{
    public class LANRAREX_API : LANRAREX_Base
    {
        /// <summary>
        /// Source of the LANRAREX_APIRequestInfo objects this class sends, including the dispatch
        /// requests used to report failures.
        /// </summary>
        private LANRAREX_APIRequests APIRequests = new LANRAREX_APIRequests();
        /// <summary>
        /// Holds the last body passed to onResponse, or "INVALID"; ResetResponse clears it to
        /// empty.
        /// </summary>
        private string OKHTTPResponse = string.Empty;

        public LANRAREX_API()
        {
        }

        public LANRAREX_APIRequests Requests
        {
            get
            {
                return APIRequests;
            }
        }

        public void ResetResponse()
        {
            OKHTTPResponse = string.Empty;
        }

        // #ANDROID
        private AndroidJavaObject GetAndroidPlugin()
        {
            // Any exception from the game manager is logged and turned into a null result, so
            // callers must handle null.
            try
            {
                return Game.Manager.GetAndroidPlugin();
            }
            catch (Exception ex)
            {
                ExceptionUtils.Instance.LogPrintErrorMessage(ex, string.Empty, null, string.Empty, string.Empty, 0, true);
            }

            return null;
        }

        /// <summary>
        /// A body counts as valid only if it parses as GenericJSON and its status is not null. A
        /// body that fails to parse and one with no status both store "INVALID".
        /// </summary>
        public void onResponse(string response)
        {
            try
            {
                GenericJSON res = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<GenericJSON>(response);
                if (res.status == null)
                {
                    OKHTTPResponse = "INVALID";
                }
                else
                {
                    OKHTTPResponse = response;
                }
            }
            catch (Exception ex)
            {
                OKHTTPResponse = "INVALID";
                ExceptionUtils.Instance.LogPrintErrorMessage(ex, string.Empty, null, string.Empty, string.Empty, 0, true);
            }

            UltimateGameManager.instance.Log("OKHTTP Response received : " + OKHTTPResponse);
        }

        /// <summary>
        /// Neither branch returns anything: a reply reaches SuccessAPIRequest and so the request's
        /// callback, while a failure calls FailAPIRequest first and then on_failed_callback with
        /// code "888" and a localized "server not responsive" message.
        /// </summary>
        public void SendAPIRequest(LANRAREX_APIRequestInfo request_info, UnityAction<LANRAREX.Unity.Error> on_failed_callback)
        {
            try
            {
                // The logged URL appends the form body as a query string, and this same string
                // becomes the request field of LANRAREX_APIData. Deserialize depends on that
                // prefix to recognize replies to dispatch requests.
                if (request_info.get_encrypted)
                {
                    UltimateGameManager.instance.Log("Sending encrypted request : " + request_info.get_server_link + request_info.get_method_name + "?" + Encoding.UTF8.GetString(request_info.get_form.data));
                    // The "encrypted" flag only adds an AUTHORIZATION header to a copy of the
                    // form's headers; the body is posted as given.
                    ObservableWWW.Post(request_info.get_server_link + request_info.get_method_name, request_info.get_form, AuthorizeHeader(request_info.get_form.headers)).Subscribe(
                    result => 
                    {
                        try
                        {
                            // AuthorizeHeader runs again here on a fresh copy of the form's headers,
                            // so the stored header carries the key too.
                            LANRAREX_APIData api_result = new LANRAREX_APIData(request_info.get_server_link + request_info.get_method_name + "?" + Encoding.UTF8.GetString(request_info.get_form.data), result, AuthorizeHeader(request_info.get_form.headers));
                            SuccessAPIRequest(request_info, api_result);
                        }
                        catch (Exception ex)
                        {
                            ExceptionUtils.Instance.LogPrintErrorMessage(ex, string.Empty, null, string.Empty, string.Empty, 0, true);
                        }
                    },
                    result => 
                    {
                        try
                        {
                            // The stored response for a failure is the exception's ToString in
                            // brackets followed by its Message, not a server body.
                            LANRAREX_APIData api_result = new LANRAREX_APIData(request_info.get_server_link + request_info.get_method_name + "?" + Encoding.UTF8.GetString(request_info.get_form.data), "[" + result.ToString() + "] " + result.Message, AuthorizeHeader(request_info.get_form.headers));
                            FailAPIRequest(request_info, api_result);
                            on_failed_callback(new LANRAREX.Unity.Error("888", LocalizationManager.GetLocalizedValue("server_not_responsive", "Server not responsive.\nPlease try again later."), null));
                        }
                        catch (Exception ex)
                        {
                            ExceptionUtils.Instance.LogPrintErrorMessage(ex, string.Empty, null, string.Empty, string.Empty, 0, true);
                        }
                    }
                );
                }
                else
                {
                    UltimateGameManager.instance.Log("Sending request : " + request_info.get_server_link + request_info.get_method_name + "?" + Encoding.UTF8.GetString(request_info.get_form.data));
                    ObservableWWW.Post(request_info.get_server_link + request_info.get_method_name, request_info.get_form).Subscribe(
                    result =>
                    {
                        // The unencrypted path stores the form's own headers, so a later dispatch
                        // of this data carries no AUTHORIZATION header.
                        LANRAREX_APIData api_result = new LANRAREX_APIData(request_info.get_server_link + request_info.get_method_name + "?" + Encoding.UTF8.GetString(request_info.get_form.data), result, request_info.get_form.headers);
                        SuccessAPIRequest(request_info, api_result);
                    },
                    result => 
                    {
                        try
                        {
                            LANRAREX_APIData api_result = new LANRAREX_APIData(request_info.get_server_link + request_info.get_method_name + "?" + Encoding.UTF8.GetString(request_info.get_form.data), "[" + result.ToString() + "] " + result.Message, request_info.get_form.headers);
                            FailAPIRequest(request_info, api_result);
                            on_failed_callback(new LANRAREX.Unity.Error("888", LocalizationManager.GetLocalizedValue("server_not_responsive", "Server not responsive.\nPlease try again later."), null));
                        }
                        catch (Exception ex)
                        {
                            ExceptionUtils.Instance.LogPrintErrorMessage(ex, string.Empty, null, string.Empty, string.Empty, 0, true);
                        }
                    }
                );
                }
            }
            catch (Exception ex)
            {
                ExceptionUtils.Instance.LogPrintErrorMessage(ex, string.Empty, null, string.Empty, string.Empty, 0, true);
            }
        }

        /// <summary>
        /// The parse goes through Deserialize, so an unreadable body is reported to the server
        /// before the status check.
        /// </summary>
        private void SuccessAPIRequest(LANRAREX_APIRequestInfo request_info, LANRAREX_APIData result)
        {
            GenericJSON response_object = this.Deserialize<GenericJSON>(result);

            // Status "400" and status "410" both wipe all ObscuredPrefs, hide the loading view and
            // show a message whose click relaunches the app. Neither calls the request's callback.
            switch (response_object.status)
            {
                case "400":
                    // Save follows DeleteAll so the cleared prefs are written out before the
                    // relaunch prompt appears.
                    ObscuredPrefs.DeleteAll();
                    ObscuredPrefs.Save();
                    Game.Manager.ToggleLoading(false, string.Empty, 0);
                    Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("not_found", "Session Not Found"), LocalizationManager.GetLocalizedValue("relaunch", "Click to relaunch app."), () =>
                    {
                        try
                        {
                            Game.Manager.Relaunch();
                        }
                        catch (Exception ex)
                        {
                            ExceptionUtils.Instance.LogPrintErrorMessage(ex, string.Empty, null, string.Empty, string.Empty, 0, true);
                        }
                    }); ;
                    break;
                case "410":
                    ObscuredPrefs.DeleteAll();
                    ObscuredPrefs.Save();
                    Game.Manager.ToggleLoading(false, string.Empty, 0);
                    Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("not_found", "Session Not Found"), LocalizationManager.GetLocalizedValue("relaunch", "Click to relaunch app."), () =>
                    {
                        try
                        {
                            Game.Manager.Relaunch();
                        }
                        catch (Exception ex)
                        {
                            ExceptionUtils.Instance.LogPrintErrorMessage(ex, string.Empty, null, string.Empty, string.Empty, 0, true);
                        }
                    });
                    break;
                // Any other status value, including a missing one, reaches here, and only this
                // branch passes the result to the request's callback.
                default:
                    UltimateGameManager.instance.Log("Method [" + request_info.get_method_name + "] API Request returns success : " + result.response);
                    request_info.get_callback(result);
                    break;
            }
        }

        /// <summary>
        /// Splits failures by method. For an ordinary request, the failed URL, error text and
        /// headers are sent to the server as a dispatch. For a failed dispatch, the "DEADSERVER"
        /// flag is stored instead of dispatching again, so a dispatch failure cannot chain further
        /// dispatches.
        /// </summary>
        private void FailAPIRequest(LANRAREX_APIRequestInfo request_info, LANRAREX_APIData result)
        {
            try
            {
                UltimateGameManager.instance.Log("Method [" + request_info.get_method_name + "] API Request returns failed : " + result.response);

                // Dispatch is called with null only to read the dispatch method name for
                // comparison.
                if (!request_info.get_method_name.Equals(Requests.Dispatch((object)null).get_method_name))
                {
                    // For an encrypted request, the reported header gets AUTHORIZATION through a
                    // fresh AuthorizeHeader call on the form's headers.
                    SendAPIRequest(Requests.Dispatch(new DispatchJSON(result.request, result.response, request_info.get_encrypted ? AuthorizeHeader(request_info.get_form.headers) : request_info.get_form.headers)), (LANRAREX.Unity.Error error) => {
                        try
                        {
                            // Throwing and catching at once routes the dispatch's error code and
                            // message, joined by ";", into ExceptionUtils logging.
                            throw new Exception(error.error_code + ";" + error.error_message); ;
                        }
                        catch (Exception ex)
                        {
                            ExceptionUtils.Instance.LogPrintErrorMessage(ex, string.Empty, null, string.Empty, string.Empty, 0, true);
                        }
                    });
                }
                else
                {
                    ObscuredPrefs.SetBool("DEADSERVER", true);
                    ObscuredPrefs.Save();
                }
            }
            catch (Exception ex)
            {
                ExceptionUtils.Instance.LogPrintErrorMessage(ex, string.Empty, null, string.Empty, string.Empty, 0, true);
            }
        }

        /// <summary>
        /// Returns new T() when parsing fails and reports the unreadable body to the server, unless
        /// it is the reply to such a report.
        /// </summary>
        public T Deserialize<T>(LANRAREX_APIData result) where T : new()
        {
            // Starts from a default-constructed T, so a caller receives this object, not null,
            // when the body cannot be parsed.
            T deserialized = new T();

            try
            {
                deserialized = JsonReader.Deserialize<T>(result.response);
            }
            catch
            {
                DispatchJSON dispatch_json_object = new DispatchJSON(result.request, result.response, result.header);
                // Built only to read the dispatch server link and method name for the prefix test
                // below.
                LANRAREX_APIRequestInfo dispatch = Requests.Dispatch((object)null);

                // The empty failure callback keeps a failed report of a parse error from being
                // shown to the player. An unreadable reply to a dispatch is not dispatched again,
                // so a report does not report itself in an endless loop.
                if (!result.request.StartsWith(dispatch.get_server_link + dispatch.get_method_name + "?"))
                {
                    SendAPIRequest(Requests.Dispatch(dispatch_json_object, (LANRAREX_APIData dispatch_result) =>
                    {
                        UltimateGameManager.instance.Log("dispatched : " + JsonWriter.Serialize(dispatch_json_object));
                    }), (LANRAREX.Unity.Error error) =>
                    {
                    });
                }
            }

            return deserialized;
        }

        /// <summary>
        /// Dictionary.Add throws if the passed headers already hold an AUTHORIZATION key. The
        /// exception is logged and the method returns null, and that null is then used as the
        /// post's or stored data's headers.
        /// </summary>
        private Dictionary<string, string> AuthorizeHeader(Dictionary<string, string> unauthorized_header)
        {
            try
            {
                // WWWForm.headers hands out a new dictionary on each read, so the header is added
                // to that copy and the form itself keeps none; each call on the same form adds it
                // afresh.
                Dictionary<string, string> merge_headers = unauthorized_header;
                // The value is the Base64 encoding of the UTF-8 bytes of a fixed user:key pair,
                // the form used by HTTP Basic credentials, but sent without a "Basic" prefix.
                merge_headers.Add("AUTHORIZATION", System.Convert.ToBase64String(Encoding.UTF8.GetBytes("YOUR_API_USER:YOUR_API_KEY")));
                return merge_headers;
            }
            catch (Exception ex)
            {
                ExceptionUtils.Instance.LogPrintErrorMessage(ex, string.Empty, null, string.Empty, string.Empty, 0, true);
            }

            return null;
        }
    }

    /// <summary>
    /// Keeps the request URL with query, the response body or error text, and the headers sent, for
    /// passing to callbacks and for building dispatch reports.
    /// </summary>
    [Serializable]
    public class LANRAREX_APIData
    {
        public string request;
        public string response;
        public Dictionary<string, string> header;

        /// <summary>
        /// The private parameterless constructor keeps code outside the class from creating an
        /// instance without the three values.
        /// </summary>
        private LANRAREX_APIData()
        {
        }

        public LANRAREX_APIData(string set_request, string set_response, Dictionary<string, string> set_header)
        {
            this.request = set_request;
            this.response = set_response;
            this.header = set_header;
        }
    }

    /// <summary>
    /// Adds nothing to LANRAREX_API; it only gives the same behavior a second type name.
    /// </summary>
    public class LANRAREX_APIModule : LANRAREX_API
    {
        public LANRAREX_APIModule()
        {
        }
    }

    /// <summary>
    /// Read-only record of one request: where to post, the form, whether to add AUTHORIZATION, and
    /// the callback for a successful reply. Values are set only through the constructor.
    /// </summary>
    public class LANRAREX_APIRequestInfo
    {
        private string method_name;
        private string server_link;
        private WWWForm form;
        private bool encrypted;
        private bool force_retry;
        private UnityAction<LANRAREX_APIData> callback;

        public LANRAREX_APIRequestInfo(string set_method_name, string set_server_link, WWWForm set_form, bool set_encrypted, bool set_force_retry, UnityAction<LANRAREX_APIData> set_callback)
        {
            try
            {
                // With a null or empty method name, the constructor logs and returns early, so
                // every field keeps its default. The link, form and callback are then null, and
                // sending such a request throws inside SendAPIRequest, where the exception is
                // caught and logged.
                if (string.IsNullOrEmpty(set_method_name))
                {
                    Debug.Log("request info not set!");
                    return;
                }

                this.method_name = set_method_name;
                this.server_link = set_server_link;
                this.form = set_form;
                this.encrypted = set_encrypted;
                this.force_retry = set_force_retry;
                this.callback = set_callback;
            }
            catch (Exception ex)
            {
                ExceptionUtils.Instance.LogPrintErrorMessage(ex, string.Empty, null, string.Empty, string.Empty, 0, true);
            }
        }

        public string get_method_name
        {
            get
            {
                return method_name;
            }
        }

        public string get_server_link
        {
            get
            {
                return server_link;
            }
        }

        public WWWForm get_form
        {
            get
            {
                return form;
            }
        }

        public bool get_encrypted
        {
            get
            {
                return encrypted;
            }
        }

        public bool get_force_retry
        {
            get
            {
                return force_retry;
            }
        }

        /// <summary>
        /// SuccessAPIRequest invokes this callback directly without a null check, so a request
        /// built with a null callback throws there once a reply arrives.
        /// </summary>
        public UnityAction<LANRAREX_APIData> get_callback
        {
            get
            {
                return callback;
            }
        }
    }
}
