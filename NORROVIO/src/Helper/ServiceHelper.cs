/*
 * Wraps the app's backend calls made through HttpService into a ServiceHelperAPIResponseModel
 * whose state is Success with the parsed body for a 2xx status, Fail with an error model for any
 * other status, or None when HttpService returns no response. Every failed body with content goes
 * through ResolveAPIResponseModel, which replaces the server's wording with one of two resource
 * messages. Many calls read the session token or account reference from SessionManager.Instance,
 * so customer details must be loaded there first, and some calls also write back into that
 * session. A static timer, started and stopped by its two methods, periodically posts the stored
 * id, saves the returned id and token to secure storage and pushes the token into the session. The
 * saver methods work differently: they return the parsed body, or null, whatever the status code.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using NORROVIO.Utilities;
using NORROVIO.Models;
using NORROVIO.Models.Enums;
using Microsoft.AppCenter.Crashes;
using System.Threading;

namespace NORROVIO.Helper
{
    /// <summary>
    /// Every member is static and the refresh timer is the only field, so the shared state these
    /// methods depend on lives in SessionManager.Instance and in secure storage rather than in this
    /// class.
    /// </summary>
    public class ServiceHelper
    {
        /// <summary>
        /// Null until the first call to RefreshSessionTokenTimerStart; being public and static, one
        /// timer serves the whole app, and the Elapsed handler re-reads this field on each tick.
        /// </summary>
        public static System.Timers.Timer RefreshSessionTokenTimer;
        /// <summary>
        /// Calling this again while the timer is running only re-applies the interval and calls
        /// Start again, so no second timer or second handler is created.
        /// </summary>
        public static void RefreshSessionTokenTimerStart()
        {
            // The timer object is created once and reused, so stopping and starting again keeps
            // the same instance and its handler.
            if (RefreshSessionTokenTimer == null)
            {
                // AutoReset keeps its default of true here, so Elapsed keeps firing at each
                // interval until RefreshSessionTokenTimerStop is called.
                RefreshSessionTokenTimer = new System.Timers.Timer();
                // The handler is attached once, with the timer, so each tick runs one refresh
                // however often the timer is started again.
                RefreshSessionTokenTimer.Elapsed += delegate
                {
                    if (RefreshSessionTokenTimer != null)
                    {
                        // The refresh is queued on the thread pool so the timer thread never waits on
                        // network or secure storage work; the tick does not wait for the previous
                        // refresh to finish.
                        Task.Run(() => RefreshSessionToken());
                    }
                };
            }

            // The interval is 840000 ms, i.e. 14 × 60 × 1000, so a refresh fires every fourteen
            // minutes while the timer runs.
            RefreshSessionTokenTimer.Interval = AppConstants.REFRESHTOKEN_TIMER_INTERVAL; ////14 Minutes = 840000 milliseconds

            // System.Timers.Timer raises its first Elapsed one full interval after Start, so the
            // first refresh comes one interval after the timer starts, not at once.
            RefreshSessionTokenTimer.Start();
        }

        /// <summary>
        /// Stopping keeps the instance and its handler, so a later start resumes the same timer;
        /// calling this before any start does nothing because the field is still null.
        /// </summary>
        public static void RefreshSessionTokenTimerStop()
        {
            if (RefreshSessionTokenTimer != null)
            {
                RefreshSessionTokenTimer.Stop();
            }
        }

        /// <summary>
        /// Being async void, any exception thrown here cannot be awaited by the caller and surfaces
        /// on the synchronisation context or thread pool rather than at the call site.
        /// </summary>
        public static async void RefreshSessionToken()
        {
            // The id saved by the previous successful refresh (or at sign-in) is what gets sent,
            // so each refresh depends on the one before it having stored a usable id.
            var id = await SettingHelper.GetSecureStorageValue(StringLiterals.SecureStore_MppId);
            // An exception from the service call is not caught here; because this method is async
            // void, it escapes the timer's Task.Run rather than reaching any caller.
            var helperResponse = await RefreshSessionTokenByValueService(id);
            // Only a Success result changes stored values; a Fail or None result leaves the old id
            // and token in place.
            if (helperResponse.HelperResponseState == ServiceResponseState.Success)
            {
                // On Success the service stores a deserialised LoginResponse, so this cast matches
                // it; the new reference becomes the id and the new token replaces the old one.
                var loginResponse = helperResponse.HelperSuccessObject as LoginResponse;

                //Save id and token to secure store for session manager
                SettingHelper.RemoveSecureStore(StringLiterals.SecureStore_MppId);
                // Both keys are removed before either is written, so the id and token are replaced
                // together as a pair rather than one at a time.
                SettingHelper.RemoveSecureStore(StringLiterals.SecureStore_MppToken);
                // ResourceReference is saved as the new id, which is the value the next timer tick
                // reads back and sends as its client user id header.
                await SettingHelper.StoreSecureStorageAsync(StringLiterals.SecureStore_MppId, loginResponse.ResourceReference);
                // The token is awaited after the id, so by the time the session object is updated
                // below, both secure storage writes have completed.
                await SettingHelper.StoreSecureStorageAsync(StringLiterals.SecureStore_MppToken, loginResponse.SessionToken);

                //Update SessionToken from SessionManager Singletone
                if (SessionManager.Instance.CustomerDetail != null)
                {
                    // The token held by the in-memory session is kept in step with secure storage
                    // so later calls that read it from SessionManager send the refreshed value.
                    SessionManager.Instance.CustomerDetail.MppAccountInfo.SessionToken = loginResponse.SessionToken;
                }
            }
        }

        /// <summary>
        /// Posts with no body; the stored client user id travels only as a header, and the success
        /// body is read as a LoginResponse holding the new reference and session token.
        /// </summary>
        internal static async Task<ServiceHelperAPIResponseModel> RefreshSessionTokenByValueService(string clientUserID)
        {
            try
            {
                // One fresh result object per call; the branches below set its state and exactly
                // one of the success or failure objects.
                var helperResponse = new ServiceHelperAPIResponseModel();

                // The POST carries no body, a false flag and the default client key; the id
                // parameter is passed through unchecked, so whatever secure storage returned is
                // sent as the header.
                var httpResponse = await HttpService.HttpClientPostAsync(
                    StringLiterals.GetCustomerSessionStatus,
                    null,
                    false,
                    new Dictionary<string, string>()
                    {
                        { StringLiterals.Http_Header_ClientUserID, clientUserID }
                    },
                    StringLiterals.HttpService_HttpClientDefaultKey
                    );

                // A null response from HttpService is reported as None, distinct from a Fail that
                // carries a server status.
                if (httpResponse != null)
                {
                    // IsSuccessStatusCode is true only for 2xx statuses; any 3xx, 4xx or 5xx that
                    // reaches here goes down the Fail branch.
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var responseJson = await httpResponse.Content.ReadAsStringAsync();
                        helperResponse.HelperResponseState = ServiceResponseState.Success;
                        // A body of "null" deserialises to a null LoginResponse while the state
                        // still reads Success, so callers reading the success object must allow
                        // for that.
                        helperResponse.HelperSuccessObject = JsonConvert.DeserializeObject<LoginResponse>(responseJson);
                    }
                    else
                    {
                        helperResponse.HelperResponseState = ServiceResponseState.Fail;
                        if (httpResponse.Content != null)
                        {
                            // Only the first content check guards against null content; a content
                            // that cannot be read throws inside ResolveAPIResponseModel and
                            // reaches the catch below.
                            helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                        }
                    }
                }
                else
                {
                    // None tells the caller there was no HTTP response at all, so it carries
                    // neither a success nor a failure object.
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                // Rethrowing with "throw ex" resets the stack trace to this frame; the same
                // pattern repeats in every service method below.
                throw ex;
            }
        }

        /// <summary>
        /// Turns a failed response body into an APIResponseModel whose ErrorMessage is always one
        /// of two app resource strings, never the server's own text.
        /// </summary>
        internal static APIResponseModel ResolveAPIResponseModel(HttpContent httpContent)
        {
            // Starts as null and is always replaced before the return, so every path that returns
            // gives a non-null model.
            APIResponseModel errorModel = null;
            // Blocks on the read with .Result because this method is synchronous; callers reach it
            // from async code after the status line has arrived.
            var jsonString = httpContent.ReadAsStringAsync().Result;

            // The body is read before this try, so a failure during the read is not caught here
            // and propagates to the calling service method, where it is rethrown.
            try
            {
                // Malformed JSON throws a JsonException here and falls to the catch below. For
                // example, a body of "null" gives null, a default model is made, its StatusMessage
                // is empty, so ErrorMessage ends as ServiceError.
                errorModel = JsonConvert.DeserializeObject<APIResponseModel>(jsonString);
                // An empty or "null" body deserialises to null, so a default model is created to
                // keep the later StatusMessage check from dereferencing null.
                if (errorModel == null)
                {
                    // This default ErrorMessage is overwritten by the check below in every case,
                    // so it only matters as a non-null starting value.
                    errorModel = new APIResponseModel()
                    {
                        ErrorMessage = AppResources.ServiceError
                    };
                }
                // A status message containing the friendly keyword, compared in lower case,
                // selects the server error text; any other or missing status message selects the
                // generic service error, overwriting anything set above.
                if (!string.IsNullOrEmpty(errorModel.StatusMessage) && errorModel.StatusMessage.ToLower().Contains(StringLiterals.NorrovioFriendlyErrorKeyword))
                    errorModel.ErrorMessage = AppResources.ServerError;
                else
                    errorModel.ErrorMessage = AppResources.ServiceError;
            }
            catch
            {
                // Any exception while parsing or inspecting the body yields a model holding just
                // the generic service error, with no status fields from the server.
                errorModel = new APIResponseModel()
                {
                    ErrorMessage = AppResources.ServiceError,
                };
            }

            // Whatever the server sent, the caller receives only the server or service resource
            // text in ErrorMessage, plus any status fields that did deserialise.
            return errorModel;
        }

        /// <summary>
        /// The account reference is formatted into the photo URL and no extra headers are sent; a
        /// successful result carries a base64 string, not a model.
        /// </summary>
        internal static async Task<ServiceHelperAPIResponseModel> GetMppPhotoByClientUserIdService(string accountReference)
        {
            try
            {
                var helperResponse = new ServiceHelperAPIResponseModel();

                // No headers are passed, so this call depends only on the default client key and
                // the account reference in the path.
                var httpResponse = await HttpService.HttpClientGetAsync(string.Format(StringLiterals.GetMppPhoto, accountReference),
                    null,
                    StringLiterals.HttpService_HttpClientDefaultKey);

                if (httpResponse != null)
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        // The photo is read as raw bytes and returned as a base64 string rather
                        // than as JSON.
                        var bytes = (await httpResponse.Content.ReadAsStreamAsync()).ToByteArray();
                        // Every 3 input bytes become 4 base64 characters, so for example a
                        // 3000-byte image becomes a 4000-character string; an empty body gives an
                        // empty string.
                        var base64String = Convert.ToBase64String(bytes, 0, bytes.Length);
                        helperResponse.HelperResponseState = ServiceResponseState.Success;
                        helperResponse.HelperSuccessObject = base64String;
                    }
                    else
                    {
                        helperResponse.HelperResponseState = ServiceResponseState.Fail;
                        if (httpResponse.Content != null)
                        {
                            helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                        }
                    }
                }
                else
                {
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The caller supplies the full API path, and the body is returned as an undeserialised
        /// JSON string for the caller to parse.
        /// </summary>
        internal static async Task<ServiceHelperAPIResponseModel> GetActiveBarrierSessionByVRMService(string apiMethod)
        {
            // No headers and no path formatting are added here, so the caller must build a
            // complete URL for the vehicle registration it wants.
            try
            {
                var helperResponse = new ServiceHelperAPIResponseModel();

                // Uses the default client key with no extra headers, unlike the barrier session
                // list call below, which adds the fixed client user id header.
                var httpResponse = await HttpService.HttpClientGetAsync(apiMethod,
                    null,
                    StringLiterals.HttpService_HttpClientDefaultKey);

                if (httpResponse != null)
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var responseJson = await httpResponse.Content.ReadAsStringAsync();
                        helperResponse.HelperResponseState = ServiceResponseState.Success;
                        // The raw JSON text is stored, so the success object is a string and the
                        // caller chooses what type to parse it into.
                        helperResponse.HelperSuccessObject = responseJson;
                    }
                    else
                    {
                        helperResponse.HelperResponseState = ServiceResponseState.Fail;
                        if (httpResponse.Content != null)
                        {
                            helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                        }
                    }
                }
                else
                {
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The client user id header here carries the fixed value from StringLiterals, not the id
        /// kept in secure storage by the refresh timer.
        /// </summary>
        internal static async Task<ServiceHelperAPIResponseModel> GetBarrierSessionsByVRMService(string url)
        {
            try
            {
                var helperResponse = new ServiceHelperAPIResponseModel();

                var headers = new Dictionary<string, string>
                {
                    { StringLiterals.Http_Header_ClientUserID, StringLiterals.Http_Header_ClientUserID_Value }
                };

                var httpResponse = await HttpService.HttpClientGetAsync(url, headers, StringLiterals.HttpService_HttpClientDefaultKey);

                if (httpResponse != null)
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var responseJson = await httpResponse.Content.ReadAsStringAsync();
                        helperResponse.HelperResponseState = ServiceResponseState.Success;
                        // A JSON array becomes a List of BarrierSessionModel; an empty array gives
                        // an empty list, and a body of "null" gives a null success object under a
                        // Success state.
                        helperResponse.HelperSuccessObject = JsonConvert.DeserializeObject<List<BarrierSessionModel>>(responseJson);
                    }
                    else
                    {
                        helperResponse.HelperResponseState = ServiceResponseState.Fail;
                        if (httpResponse.Content != null)
                        {
                            helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                        }
                    }
                }
                else
                {
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The request JSON is sent exactly as the caller built it, with the fixed client user id
        /// header and the default client key.
        /// </summary>
        internal static async Task<ServiceHelperAPIResponseModel> ReportCustomerAPI(string requestJson)
        {
            try
            {
                var helperResponse = new ServiceHelperAPIResponseModel();

                var httpResponse = await HttpService.HttpClientPostAsync(StringLiterals.PostReportCustomer,
                    requestJson,
                    false,
                    new Dictionary<string, string>()
                    {
                        { StringLiterals.Http_Header_ClientUserID, StringLiterals.Http_Header_ClientUserID_Value }
                    },
                    StringLiterals.HttpService_HttpClientDefaultKey);

                if (httpResponse != null)
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var responseJson = await httpResponse.Content.ReadAsStringAsync();
                        // The whole response is parsed but only one of its members is handed back,
                        // so other fields of ReportCustomerResponse are dropped here.
                        var reportCustomerResponse = JsonConvert.DeserializeObject<ReportCustomerResponse>(responseJson);
                        helperResponse.HelperResponseState = ServiceResponseState.Success;
                        // Only the TransactionSummaryList of the response is returned; a null
                        // deserialisation result would throw here and reach the outer catch.
                        helperResponse.HelperSuccessObject = reportCustomerResponse.TransactionSummaryList;
                    }
                    else
                    {
                        helperResponse.HelperResponseState = ServiceResponseState.Fail;
                        if (httpResponse.Content != null)
                        {
                            helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                        }
                    }
                }
                else
                {
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// No headers are sent, so whatever the purchase needs must already be inside the request
        /// JSON the caller supplies.
        /// </summary>
        internal static async Task<ServiceHelperAPIResponseModel> ParkingPurchaseService(string requestJson)
        {
            try
            {
                var helperResponse = new ServiceHelperAPIResponseModel();

                var httpResponse = await HttpService.HttpClientPostAsync(StringLiterals.PostParkingPurchase,
                    requestJson,
                    false,
                    null,
                    StringLiterals.HttpService_HttpClientDefaultKey);

                if (httpResponse != null)
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var responseJson = await httpResponse.Content.ReadAsStringAsync();
                        helperResponse.HelperResponseState = ServiceResponseState.Success;
                        // The parsed ParkingPurchaseResponseModel is returned as is; this method
                        // does not look inside it or change any session state.
                        helperResponse.HelperSuccessObject = JsonConvert.DeserializeObject<ParkingPurchaseResponseModel>(responseJson);
                    }
                    else
                    {
                        helperResponse.HelperResponseState = ServiceResponseState.Fail;
                        if (httpResponse.Content != null)
                        {
                            helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                        }
                    }
                }
                else
                {
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This overload posts the serialised request with the tariff client key, whereas the GET
        /// overload below uses the default client key.
        /// </summary>
        internal static async Task<ServiceHelperAPIResponseModel> ParkingTariffQuoteAPI(string url, TariffRequestModel tariffRequest)
        {
            // The caller supplies the full URL, and this method serialises the tariff request
            // itself rather than taking ready-made JSON.
            try
            {
                var helperResponse = new ServiceHelperAPIResponseModel();

                // With Newtonsoft.Json a null tariff request serialises to the text "null", which
                // is then posted as the body.
                var requestJson = JsonConvert.SerializeObject(tariffRequest);

                // The tariff client key selects a different configured client from the default one
                // used by most other calls here.
                var httpResponse = await HttpService.HttpClientPostAsync(url,
                    requestJson,
                    false,
                    null,
                    StringLiterals.HttpService_HttpClientTariffKey);

                if (httpResponse != null)
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var responseJson = await httpResponse.Content.ReadAsStringAsync();
                        helperResponse.HelperResponseState = ServiceResponseState.Success;
                        // Both tariff methods parse a success body into the same TariffModel, so
                        // callers can handle either result the same way.
                        helperResponse.HelperSuccessObject = JsonConvert.DeserializeObject<TariffModel>(responseJson);
                    }
                    else
                    {
                        helperResponse.HelperResponseState = ServiceResponseState.Fail;
                        if (httpResponse.Content != null)
                        {
                            helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                        }
                    }
                }
                else
                {
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The caller's header dictionary is passed straight to HttpService, so this method adds no
        /// session or client id headers of its own.
        /// </summary>
        internal static async Task<ServiceHelperAPIResponseModel> GetTariffService(string url, Dictionary<string, string> header)
        {
            try
            {
                var helperResponse = new ServiceHelperAPIResponseModel();

                var httpResponse = await HttpService.HttpClientGetAsync(url,
                    header,
                    StringLiterals.HttpService_HttpClientDefaultKey);

                if (httpResponse != null)
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var responseJson = await httpResponse.Content.ReadAsStringAsync();
                        helperResponse.HelperResponseState = ServiceResponseState.Success;
                        helperResponse.HelperSuccessObject = JsonConvert.DeserializeObject<TariffModel>(responseJson);
                    }
                    else
                    {
                        helperResponse.HelperResponseState = ServiceResponseState.Fail;
                        if (httpResponse.Content != null)
                        {
                            helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                        }
                    }
                }
                else
                {
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Headers and URL both come from the caller; a successful body is parsed as a list of
        /// MPPCustomerModel records.
        /// </summary>
        internal static async Task<ServiceHelperAPIResponseModel> MppCustomerAPI(string url, Dictionary<string, string> header)
        {
            try
            {
                var helperResponse = new ServiceHelperAPIResponseModel();

                var httpResponse = await HttpService.HttpClientGetAsync(url,
                    header,
                    StringLiterals.HttpService_HttpClientDefaultKey);

                if (httpResponse != null)
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var responseJson = await httpResponse.Content.ReadAsStringAsync();
                        helperResponse.HelperResponseState = ServiceResponseState.Success;
                        helperResponse.HelperSuccessObject = JsonConvert.DeserializeObject<List<MPPCustomerModel>>(responseJson);
                    }
                    else
                    {
                        helperResponse.HelperResponseState = ServiceResponseState.Fail;
                        if (httpResponse.Content != null)
                        {
                            helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                        }
                    }
                }
                else
                {
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Null session token or account reference fall back to the values held by SessionManager,
        /// which must then have CustomerDetail and MppAccountInfo set or a NullReferenceException
        /// is thrown.
        /// </summary>
        internal static async Task<ServiceHelperAPIResponseModel> GetAccountDetailService(string requesJson, string sessionTokenId = null, string accountReference = null)
        {
            try
            {
                var helperResponse = new ServiceHelperAPIResponseModel();

                // Only null triggers the fallback: an empty string is sent as the token header
                // unchanged.
                if (sessionTokenId == null)
                {
                    var currentSession = SessionManager.Instance;
                    sessionTokenId = currentSession.CustomerDetail.MppAccountInfo.SessionToken;
                }

                // The same null-only rule applies; the account reference is formatted into the
                // detail URL, so an empty value produces a path with nothing in that slot.
                if (accountReference == null)
                {
                    accountReference = SessionManager.Instance.AccountReference;
                }

                // This POST passes true as its flag, like the location search below, while most
                // other posts here pass false.
                var httpResponse = await HttpService.HttpClientPostAsync(string.Format(StringLiterals.YourDetail, accountReference),
                    requesJson,
                    true,
                    new Dictionary<string, string>() { { StringLiterals.Http_Header_SessionTokenId, sessionTokenId } },
                    StringLiterals.HttpService_HttpClientDefaultKey);

                if (httpResponse != null)
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var responseJson = await httpResponse.Content.ReadAsStringAsync();
                        helperResponse.HelperResponseState = ServiceResponseState.Success;
                        // The body is read as a Result and wrapped in a YourDetailResponse, so
                        // callers see the same shape as other detail responses.
                        var result = JsonConvert.DeserializeObject<Result>(responseJson);
                        // A new YourDetailResponse is built with only Result set, so any other
                        // members of that type stay at their defaults.
                        helperResponse.HelperSuccessObject = new YourDetailResponse
                        {
                            Result = result
                        };
                    }
                    else
                    {
                        helperResponse.HelperResponseState = ServiceResponseState.Fail;
                        if (httpResponse.Content != null)
                        {
                            helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                        }
                    }
                }
                else
                {
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// No session header is added here, so any identification must travel inside the request
        /// JSON; a success body is parsed as a LoginResponse.
        /// </summary>
        internal static async Task<ServiceHelperAPIResponseModel> UpdateAccountDetailService(string requesJson)
        {
            try
            {
                var helperResponse = new ServiceHelperAPIResponseModel();

                var httpResponse = await HttpService.HttpClientPostAsync(StringLiterals.PostUpdateCustomer,
                    requesJson,
                    false,
                    null,
                    StringLiterals.HttpService_HttpClientDefaultKey);

                if (httpResponse != null)
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var responseJson = await httpResponse.Content.ReadAsStringAsync();
                        helperResponse.HelperResponseState = ServiceResponseState.Success;
                        // Parsed into the same LoginResponse type that the token refresh and login
                        // use, so callers can reuse that handling.
                        helperResponse.HelperSuccessObject = JsonConvert.DeserializeObject<LoginResponse>(responseJson);
                    }
                    else
                    {
                        helperResponse.HelperResponseState = ServiceResponseState.Fail;
                        if (httpResponse.Content != null)
                        {
                            helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                        }
                    }
                }
                else
                {
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Takes the request object and serialises it here, so callers pass the model rather than
        /// JSON text.
        /// </summary>
        internal static async Task<ServiceHelperAPIResponseModel> ProcessPromotionService(ProcessPromotionRequest processPromotionRequest)
        {
            try
            {
                var helperResponse = new ServiceHelperAPIResponseModel();

                // No headers are sent and the default client key is used, so the promotion request
                // object is the only input.
                var httpResponse = await HttpService.HttpClientPostAsync(StringLiterals.ProcessPromotion,
                    JsonConvert.SerializeObject(processPromotionRequest),
                    false,
                    null,
                    StringLiterals.HttpService_HttpClientDefaultKey);

                if (httpResponse != null)
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var responseJson = await httpResponse.Content.ReadAsStringAsync();
                        helperResponse.HelperResponseState = ServiceResponseState.Success;
                        helperResponse.HelperSuccessObject = JsonConvert.DeserializeObject<ProcessPromotionResponse>(responseJson);
                    }
                    else
                    {
                        helperResponse.HelperResponseState = ServiceResponseState.Fail;
                        if (httpResponse.Content != null)
                        {
                            helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                        }
                    }
                }
                else
                {
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fetches a static document (terms, privacy policy, content) by its configuration tag;
        /// the success object is the document's HTML.
        /// </summary>
        /// <summary>
        /// Signs in with an e-mail and password; the success object is the LoginResponse.
        /// </summary>
        internal static async Task<ServiceHelperAPIResponseModel> Login(string requestJson)
        {
            // This and the next two methods hand their status branches to ToHelperResponse; having
            // no try block, their exceptions reach the caller with the original stack trace.
            var httpResponse = await HttpService.HttpClientPostAsync(APIConstants.LOGIN_API, requestJson, false, null, StringLiterals.HttpService_HttpClientDefaultKey);
            // The deserialiser is passed as a method group, so the JSON is parsed only on the
            // Success branch inside ToHelperResponse.
            return await ToHelperResponse(httpResponse, JsonConvert.DeserializeObject<LoginResponse>);
        }

        /// <summary>
        /// Creates or replaces the customer's default address (an AddressModel as JSON).
        /// </summary>
        internal static async Task<ServiceHelperAPIResponseModel> PostCreateAddress(string requestJson)
        {
            // The token is read from SessionManager when the call is built, so CustomerDetail and
            // MppAccountInfo must be set or a NullReferenceException is thrown before any request.
            var httpResponse = await HttpService.HttpClientPostAsync(APIConstants.ADDRESS_API, requestJson, false,
                new Dictionary<string, string>() { { StringLiterals.Http_Header_SessionTokenId, SessionManager.Instance.CustomerDetail.MppAccountInfo.SessionToken } },
                StringLiterals.HttpService_HttpClientDefaultKey);
            // The identity parser keeps the body as a plain string, so the success object is the
            // raw response text.
            return await ToHelperResponse(httpResponse, body => body);
        }

        /// <summary>
        /// Fetches a static document (terms, privacy policy, content) by its configuration tag;
        /// the success object is the document's HTML.
        /// </summary>
        internal static async Task<ServiceHelperAPIResponseModel> GetRemoteConfigDataAsync(string tag)
        {
            // The tag itself is passed as the request path with no formatting and no headers.
            var httpResponse = await HttpService.HttpClientGetAsync(tag, null, StringLiterals.HttpService_HttpClientDefaultKey);
            return await ToHelperResponse(httpResponse, body => body);
        }

        /// <summary>
        /// The helper states as the other calls set them: no response is None, a 2xx is Success
        /// with the parsed body, anything else is Fail with the resolved error.
        /// </summary>
        private static async Task<ServiceHelperAPIResponseModel> ToHelperResponse(HttpResponseMessage httpResponse, Func<string, object> parse)
        {
            var helperResponse = new ServiceHelperAPIResponseModel();
            // The null check comes first so that neither branch below reads properties of a
            // missing response.
            if (httpResponse == null)
            {
                helperResponse.HelperResponseState = ServiceResponseState.None;
            }
            else if (httpResponse.IsSuccessStatusCode)
            {
                helperResponse.HelperResponseState = ServiceResponseState.Success;
                // The parser runs inside this method, so a parse exception propagates to the
                // caller instead of producing a Fail state.
                helperResponse.HelperSuccessObject = parse(await httpResponse.Content.ReadAsStringAsync());
            }
            else
            {
                helperResponse.HelperResponseState = ServiceResponseState.Fail;
                if (httpResponse.Content != null)
                {
                    // As in the inline services, Fail without content leaves HelperFailureObject
                    // unset, so callers must allow a null failure object.
                    helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                }
            }
            return helperResponse;
        }

        internal static async Task<ServiceHelperAPIResponseModel> CheckServerTimeAsync()
        {
            try
            {
                var helperResponse = new ServiceHelperAPIResponseModel();

                // No headers are sent; the call only needs the default client key to reach the
                // current date and time endpoint.
                var httpResponse = await HttpService.HttpClientGetAsync(StringLiterals.GetCurrentDateTime,
                    null,
                    StringLiterals.HttpService_HttpClientDefaultKey);

                if (httpResponse != null)
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var responseJson = await httpResponse.Content.ReadAsStringAsync();
                        helperResponse.HelperResponseState = ServiceResponseState.Success;
                        // The body is expected to be a JSON date value; a body that is not one
                        // throws and reaches the outer catch.
                        helperResponse.HelperSuccessObject = JsonConvert.DeserializeObject<DateTime>(responseJson);
                    }
                    else
                    {
                        helperResponse.HelperResponseState = ServiceResponseState.Fail;
                        if (httpResponse.Content != null)
                        {
                            helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                        }
                    }
                }
                else
                {
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fetches details only for favourites whose CarPark is still empty, then attaches each
        /// returned car park to the matching favourite in place.
        /// </summary>
        internal static async Task<ServiceHelperAPIResponseModel> GetFavouriteListAPI(ObservableCollection<FavoriteModel> favorites = null)
        {
            try
            {
                // Only null triggers the fallback to the session list; an empty collection passed
                // in is used as is and leads to the early return below.
                if (favorites == null)
                {
                    // A null Favorites list in the session makes the loop below throw.
                    favorites = SessionManager.Instance.Favorites;
                }

                // The result starts as Success, so when nothing needs fetching the method returns
                // Success with no success object.
                var helperResponse = new ServiceHelperAPIResponseModel { HelperResponseState = ServiceResponseState.Success };

                // Built up in the loop below and used both as the nothing-to-fetch signal and as
                // the code list placed in the URL.
                var carparkCodes = string.Empty;

                foreach (var item in favorites)
                {
                    // Codes made up only of separator characters are skipped; a null CarParkCode
                    // throws on Trim. Each kept code is followed by a separator, so codes "A" and
                    // "B" build "A" + sep + "B" + sep, with a trailing separator.
                    if (item.CarPark == null && !string.IsNullOrEmpty(item.CarParkCode.Trim(StringLiterals.Device_Separator.ToCharArray())))
                        carparkCodes = carparkCodes + item.CarParkCode + StringLiterals.Device_Separator;
                }

                // When every favourite already has its CarPark, or the list is empty, no request
                // is made and the caller gets Success with no success object.
                if (string.IsNullOrEmpty(carparkCodes))
                {
                    return helperResponse;
                }

                // The literal 5 fills the first placeholder of the favourite car parks URL format
                // alongside the joined codes.
                var httpResponse = await HttpService.HttpClientGetAsync(string.Format(StringLiterals.GetFavouriteCarparks, 5, carparkCodes),
                    null,
                    StringLiterals.HttpService_HttpClientDefaultKey);

                // A Success state set at the start stays in place unless one of the branches below
                // overwrites it with Fail or None.
                if (httpResponse != null)
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var responseJson = await httpResponse.Content.ReadAsStringAsync();

                        // An empty body leaves the state as Success with no success object, the
                        // same outcome as having nothing to fetch.
                        if (!String.IsNullOrEmpty(responseJson))
                        {
                            // A body that is not valid JSON for a car park list is swallowed here;
                            // a body of "null" instead gives a null list whose ForEach throws
                            // NullReferenceException, which this catch does not take, so it
                            // reaches the outer rethrow.
                            try
                            {
                                List<CarParkModel> ListCarparks = JsonConvert.DeserializeObject<List<CarParkModel>>(responseJson);

                                // Each returned car park is matched to a favourite by exact code;
                                // when two favourites share a code, FirstOrDefault fills only the
                                // first, and returned parks with no matching favourite are
                                // ignored.
                                ListCarparks.ForEach(c =>
                                 {
                                     // Update return item to the favourite list.
                                     FavoriteModel fav = favorites.FirstOrDefault(f => f.CarParkCode == c.CarParkCode);
                                     if (fav != null)
                                     {
                                         fav.CarPark = c;
                                     }
                                 });

                                // The full returned list is handed back as well, so the caller
                                // gets the fetched car parks besides the updated favourites.
                                helperResponse.HelperSuccessObject = ListCarparks;
                            }
                            catch(JsonException ex)
                            {
                                //Do Nothing
                            }
                        }
                    }
                    else
                    {
                        // Overwrites the Success state set at the start; favourites keep their
                        // empty CarPark values on this path.
                        helperResponse.HelperResponseState = ServiceResponseState.Fail;
                        if (httpResponse.Content != null)
                        {
                            helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                        }
                    }
                }
                else
                {
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the V2 wrapper, parameterised by the update result code type, and posts with the
        /// tariff client key rather than the default one.
        /// </summary>
        internal static async Task<ServiceHelperAPIV2ResponseModel<UpdateVRMResponseCode>> UpdateVRMService(string requestJson)
        {
            try
            {
                var helperResponse = new ServiceHelperAPIV2ResponseModel<UpdateVRMResponseCode>();
                var httpResponse = await HttpService.HttpClientPostAsync(StringLiterals.UpdateVRM,
                    requestJson,
                    false,
                    null,
                    StringLiterals.HttpService_HttpClientTariffKey);

                if (httpResponse != null)
                {
                    // Unlike the other services, the body is parsed for both success and failure,
                    // because the V2 response model carries its own result code either way.
                    helperResponse.HelperResponseState = httpResponse.IsSuccessStatusCode
                        ? ServiceResponseState.Success
                        : ServiceResponseState.Fail;
                    // With no content the state is still Success or Fail, but HelperResponseObject
                    // stays unset.
                    if (httpResponse.Content != null)
                    {
                        // Read and parse failures are swallowed, so the caller sees the state from
                        // the status code with no response object instead of an exception.
                        try
                        {                            
                            var responseJson = await httpResponse.Content.ReadAsStringAsync();
                            helperResponse.HelperResponseObject = JsonConvert.DeserializeObject<APIV2ResponseModel<UpdateVRMResponseCode>>(responseJson);
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
                else
                {
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        internal static async Task<ServiceHelperAPIResponseModel> ParkingLocationSearchService(string requestJson)
        {
            try
            {
                var helperResponse = new ServiceHelperAPIResponseModel();

                // The singleton is read when the call starts, so CustomerDetail and MppAccountInfo
                // must be set or a NullReferenceException is thrown before any request.
                var currentSession = SessionManager.Instance;
                // Requires an active session with customer details loaded; the token and account
                // reference are both sent as headers.
                var sessionTokenId = currentSession.CustomerDetail.MppAccountInfo.SessionToken;

                // The customer id header holds SessionManager's AccountReference, read at this
                // point, next to the session token read just above.
                var httpResponse = await HttpService.HttpClientPostAsync(StringLiterals.ParkingLocationSearch,
                    requestJson,
                    true,
                    new Dictionary<string, string>()
                    {
                        { StringLiterals.Http_Header_SessionTokenId, sessionTokenId },
                        { StringLiterals.Http_Header_CustomerId, SessionManager.Instance.AccountReference }
                    },
                    StringLiterals.HttpService_HttpClientDefaultKey);

                if (httpResponse != null)
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var responseJson = await httpResponse.Content.ReadAsStringAsync();
                        helperResponse.HelperResponseState = ServiceResponseState.Success;
                        // A success body here is parsed directly as a YourDetailResponse, unlike
                        // the account detail call, which builds that wrapper around a parsed
                        // Result.
                        helperResponse.HelperSuccessObject = JsonConvert.DeserializeObject<YourDetailResponse>(responseJson);
                    }
                    else
                    {
                        helperResponse.HelperResponseState = ServiceResponseState.Fail;
                        if (httpResponse.Content != null)
                        {
                            helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                        }
                    }
                }
                else
                {
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        internal static async Task<ServiceHelperAPIResponseModel> GetBackendAvailabilityStatusService()
        {
            try
            {
                var helperResponse = new ServiceHelperAPIResponseModel();

                // The account reference is taken from SessionManager at call time and formatted
                // into the URL; the POST has no body and no headers.
                var httpResponse = await HttpService.HttpClientPostAsync(string.Format(StringLiterals.CheckBackendAvailableStatus, SessionManager.Instance.AccountReference),
                    null,
                    false,
                    null,
                    StringLiterals.HttpService_HttpClientDefaultKey);

                if (httpResponse != null)
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var responseJson = await httpResponse.Content.ReadAsStringAsync();
                        helperResponse.HelperResponseState = ServiceResponseState.Success;
                        // A success body is parsed as ResponseMode, the same type the
                        // deregistration call below returns.
                        helperResponse.HelperSuccessObject = JsonConvert.DeserializeObject<ResponseMode>(responseJson);
                    }
                    else
                    {
                        helperResponse.HelperResponseState = ServiceResponseState.Fail;
                        if (httpResponse.Content != null)
                        {
                            helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                        }
                    }
                }
                else
                {
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Both ids come from the caller rather than from SessionManager: the customer id goes into
        /// the URL and the session id into the token header.
        /// </summary>
        internal static async Task<ServiceHelperAPIResponseModel> ProcessAccountDeregistrationService(string customerID, string sessionID)
        {
            try
            {
                var helperResponse = new ServiceHelperAPIResponseModel();

                var httpResponse = await HttpService.HttpClientPostAsync(string.Format(StringLiterals.PostCustomerDercgistration, customerID),
                    null,
                    false,
                    new Dictionary<string, string>() { { StringLiterals.Http_Header_SessionTokenId, sessionID } },
                    StringLiterals.HttpService_HttpClientDefaultKey);

                if (httpResponse != null)
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var responseJson = await httpResponse.Content.ReadAsStringAsync();
                        helperResponse.HelperResponseState = ServiceResponseState.Success;
                        // A success body is parsed as ResponseMode; this method does not clear or
                        // change any stored session state itself.
                        helperResponse.HelperSuccessObject = JsonConvert.DeserializeObject<ResponseMode>(responseJson);
                    }
                    else
                    {
                        helperResponse.HelperResponseState = ServiceResponseState.Fail;
                        if (httpResponse.Content != null)
                        {
                            helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                        }
                    }
                }
                else
                {
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The e-mail travels only as a header, alongside the fixed client user id value; no body
        /// is sent.
        /// </summary>
        internal static async Task<ServiceHelperAPIResponseModel> ProceedForgetPasswordService(string email)
        {
            try
            {
                var helperResponse = new ServiceHelperAPIResponseModel();

                var httpResponse = await HttpService.HttpClientPostAsync(StringLiterals.PostResetPassword,
                        null,
                        false,
                        new Dictionary<string, string>()
                        {
                            { StringLiterals.Http_Header_ClientUserID, StringLiterals.Http_Header_ClientUserID_Value },
                            { StringLiterals.Http_Header_Email, email }
                        },
                        StringLiterals.HttpService_HttpClientDefaultKey);

                if (httpResponse != null)
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var responseJson = await httpResponse.Content.ReadAsStringAsync();
                        helperResponse.HelperResponseState = ServiceResponseState.Success;
                        // A success body is parsed as ResetPasswordModel and returned without any
                        // check of its contents.
                        helperResponse.HelperSuccessObject = JsonConvert.DeserializeObject<ResetPasswordModel>(responseJson);
                    }
                    else
                    {
                        helperResponse.HelperResponseState = ServiceResponseState.Fail;
                        if (httpResponse.Content != null)
                        {
                            helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                        }
                    }
                }
                else
                {
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The customer id travels only as a header, and a successful call also changes shared
        /// session state, not just the returned object.
        /// </summary>
        internal static async Task<ServiceHelperAPIResponseModel> GetCustomerService(string customerID)
        {
            try
            {
                var helperResponse = new ServiceHelperAPIResponseModel();

                var httpResponse = await HttpService.HttpClientGetAsync(StringLiterals.GetCustomer,
                        new Dictionary<string, string>()
                        {
                            { StringLiterals.Http_Header_CustomerId, customerID }
                        },
                        StringLiterals.HttpService_HttpClientDefaultKey);

                if (httpResponse != null)
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var responseJson = await httpResponse.Content.ReadAsStringAsync();
                        helperResponse.HelperResponseState = ServiceResponseState.Success;
                        // The parsed list is stored as the session's recent locations as well as
                        // returned, and the updated flag tells other code the list has changed.
                        helperResponse.HelperSuccessObject = SessionManager.Instance.RecentLocations = JsonConvert.DeserializeObject<List<CarParkModel>>(responseJson);
                        // The flag is raised only on Success; Fail and None leave both
                        // RecentLocations and the flag as they were.
                        SessionManager.Instance.RecentLocationsUpdated = true;
                    }
                    else
                    {
                        helperResponse.HelperResponseState = ServiceResponseState.Fail;
                        if (httpResponse.Content != null)
                        {
                            helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                        }
                    }
                }
                else
                {
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        internal static async Task<ServiceHelperAPIResponseModel> GetSessionByToken(string token)
        {
            try
            {
                var helperResponse = new ServiceHelperAPIResponseModel();

                // Only the MPP session token header is sent; no client user id or customer id
                // header is added here.
                var headers = new Dictionary<string, string>()
                {
                    { StringLiterals.Http_Header_MppSessionToken, token }
                };

                // The token is sent both inside the URL and as a header.
                var httpResponse = await HttpService.HttpClientGetAsync(string.Format(StringLiterals.GetAccountDetail, token),
                        headers,
                        StringLiterals.HttpService_HttpClientDefaultKey);

                if (httpResponse != null)
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var responseJson = await httpResponse.Content.ReadAsStringAsync();
                        helperResponse.HelperResponseState = ServiceResponseState.Success;
                        // A success body is parsed as SessionTokenModel and returned without being
                        // copied into SessionManager.
                        helperResponse.HelperSuccessObject = JsonConvert.DeserializeObject<SessionTokenModel>(responseJson);
                    }
                    else
                    {
                        helperResponse.HelperResponseState = ServiceResponseState.Fail;
                        if (httpResponse.Content != null)
                        {
                            helperResponse.HelperFailureObject = ResolveAPIResponseModel(httpResponse.Content);
                        }
                    }
                }
                else
                {
                    helperResponse.HelperResponseState = ServiceResponseState.None;
                }

                return helperResponse;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Unlike the helpers above, the saver methods return the parsed body directly whatever the
        /// status code, and null when there is no response or the body is empty.
        /// </summary>
        internal static async Task<SaverValidationResponseModel> ValidateSaverService(string SaverId, string ActivationCode = null)
        {
            // This starting instance is replaced on both branches below, so the method returns
            // either a parsed model or null.
            var response = new SaverValidationResponseModel();
            // The saver id and optional activation code are sent in the JSON body rather than as
            // headers.
            var req = new SaverIDRequest { ActivationCode = ActivationCode, SaverId = SaverId };

            // Formatting with an empty argument array leaves the URL unchanged unless it contains
            // placeholders, in which case string.Format throws.
            var httpResponse = await HttpService.HttpClientPostAsync(string.Format(StringLiterals.ValidateSaver, new object[] { }),
                JsonConvert.SerializeObject(req),
                false,
                null,
                StringLiterals.HttpService_HttpClientDefaultKey);

            // The status code is not checked, so an error body is parsed as the same model; the
            // read and parse sit outside any try, so a body that does not fit the model throws to
            // the caller.
            if (httpResponse != null)
            {
                var responseJson = await httpResponse.Content.ReadAsStringAsync();
                // Example: an empty body gives null, and a body of "null" also gives null via the
                // deserialiser, so both look the same as having no response.
                response = string.IsNullOrEmpty(responseJson) ? null : JsonConvert.DeserializeObject<SaverValidationResponseModel>(responseJson);
            }
            else
            {
                response = null;
            }

            return response;
        }

        /// <summary>
        /// The saver list for a customer is filtered after parsing; for example Data holding savers
        /// with Status 1, 0 and 1 comes back holding the two with Status 1.
        /// </summary>
        internal static async Task<GetSaverIDResponse> GetSaverIDService(string customerId)
        {
            var response = new GetSaverIDResponse();
            // Only CustomerId is set in this request, leaving the saver id and activation code at
            // their defaults.
            var req = new SaverIDRequest { CustomerId = customerId };

            var httpResponse = await HttpService.HttpClientPostAsync(string.Format(StringLiterals.GetSaverId, new object[] { }),
                JsonConvert.SerializeObject(req),
                false,
                null,
                StringLiterals.HttpService_HttpClientDefaultKey);

            if (httpResponse != null)
            {
                var responseJson = await httpResponse.Content.ReadAsStringAsync();
                // The null-conditional access lets a null response or null Data skip the filter
                // instead of throwing.
                response = string.IsNullOrEmpty(responseJson) ? null : JsonConvert.DeserializeObject<GetSaverIDResponse>(responseJson);
                // Only savers with Status 1 are kept; an empty or null list is left as it is.
                if (response?.Data != null && response.Data.Count != 0)
                    response.Data = response.Data.Where(x => x.Status == 1).ToList();
            }
            else
            {
                response = null;
            }

            return response;
        }

        /// <summary>
        /// Read and parse failures are reported to App Center and yield null rather than throwing;
        /// a null HTTP response also yields null.
        /// </summary>
        internal static async Task<GetSaverIDResponse> RemoveSaverService(SaversModel saver, string customerId)
        {
            // Starts as null, so a missing HTTP response or a swallowed read or parse error both
            // return null.
            GetSaverIDResponse response = null;
            // The saver id is read from the passed model before any request, so a null saver
            // throws here without reaching the network.
            var req = new RemoveSaverRequest { CustomerId = customerId, SaverId = saver.SaverId };

            var httpResponse = await HttpService.HttpClientPostAsync(string.Format(StringLiterals.UnapplySaver, new object[] { }),
                JsonConvert.SerializeObject(req),
                false,
                null,
                StringLiterals.HttpService_HttpClientDefaultKey);

            if (httpResponse != null)
            {
                try
                {
                    var responseJson = await httpResponse.Content.ReadAsStringAsync();
                    response = string.IsNullOrEmpty(responseJson) ? null : JsonConvert.DeserializeObject<GetSaverIDResponse>(responseJson);
                }
                catch (Exception ex)
                {
                    // The exception is reported through App Center Crashes and not rethrown, so
                    // the caller cannot tell a parse error from an empty body.
                    Crashes.TrackError(ex);
                }
            }

            return response;
        }

        internal static async Task<ApplySaverIDResponse> ApplySaverService(string saverId, string activationCode, string customerId)
        {
            var response = new ApplySaverIDResponse();
            // All three values go into the JSON body; unlike the validation call, the activation
            // code is a required parameter here, though its value is not checked.
            var req = new SaverIDRequest { CustomerId = customerId, SaverId = saverId, ActivationCode = activationCode };

            var httpResponse = await HttpService.HttpClientPostAsync(string.Format(StringLiterals.ApplySaver, new object[] { }),
                JsonConvert.SerializeObject(req),
                false,
                null,
                StringLiterals.HttpService_HttpClientDefaultKey);

            if (httpResponse != null)
            {
                // Unlike RemoveSaverService there is no try here, so a read or parse failure
                // propagates to the caller rather than yielding null.
                var responseJson = await httpResponse.Content.ReadAsStringAsync();
                response = string.IsNullOrEmpty(responseJson) ? null : JsonConvert.DeserializeObject<ApplySaverIDResponse>(responseJson);
            }
            else
            {
                response = null;
            }

            return response;
        }
    }
}
