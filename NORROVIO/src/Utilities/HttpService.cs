/*
 * Sends the app's API requests and returns the raw HttpResponseMessage, or null when anything
 * throws, so callers must check for null; non-success statuses still come back as responses. The
 * POST/PUT, GET and PATCH methods each create a fresh HttpClient with a 60-second timeout and a
 * 60-second cancellation token. Each adds the API-management key and version headers when
 * authorizationHeader returns a key, then the caller's headers. The URL joins
 * AppConfiguration.ApiBaseUrl, or ApimPatchBaseUrl for PATCH, with the method through
 * ApiURLConverter.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace NORROVIO.Utilities
{
    public static class HttpService
    {
        public static async Task<HttpResponseMessage> HttpClientPostAsync(string CtrlMethod, string RawRequestJson = null, bool IsPUTMethod = false, Dictionary<string, string> header = null, string apiVersion = "v1")
        {
            // Whichever of this token and the client timeout runs out first cancels the request;
            // the cancellation surfaces as an exception, which the catch turns into null.
            var cts = new CancellationTokenSource(System.TimeSpan.FromSeconds(60));
            try
            {
                using (var httpclient = new HttpClient())
                {
                    httpclient.Timeout = System.TimeSpan.FromSeconds(60);
                    httpclient.DefaultRequestHeaders.Accept.Clear();
                    if (!string.IsNullOrEmpty(HttpService.authorizationHeader()))
                    {
                        httpclient.DefaultRequestHeaders.Add(AppConstants.ApimKey, authorizationHeader());
                        httpclient.DefaultRequestHeaders.Add(AppConstants.ApimApiVersion, apiVersion);
                    }

                    // Caller headers go in after the key headers. A name or value the header
                    // collection rejects throws, and the method then returns null.
                    if (header != null && header.Keys.Count > 0)
                        foreach (string key in header.Keys)
                        {
                            httpclient.DefaultRequestHeaders.Add(key, header[key]);
                        }

                    // A null RawRequestJson sends the request with no body.
                    HttpContent content = RawRequestJson != null ? new StringContent(RawRequestJson, Encoding.UTF8, AppConstants.ApplicationJson) : null;
                    string url = string.Format(AppConstants.ApiURLConverter, AppConfiguration.ApiBaseUrl, CtrlMethod);

                    // IsPUTMethod chooses PUT; otherwise the same URL, headers and body go out as
                    // POST.
                    return IsPUTMethod ?
                        await httpclient.PutAsync(new System.Uri(url), content, cts.Token) :
                        await httpclient.PostAsync(new System.Uri(url), content, cts.Token);
                }
            }
            catch (System.Exception)
            {
                cts.Dispose();
                return null;
            }
        }

        public static async Task<HttpResponseMessage> HttpClientGetAsync(string APIMethod, Dictionary<string, string> headers = null, string apiVersion = "v1")
        {
            var cts = new CancellationTokenSource(System.TimeSpan.FromSeconds(60));
            try
            {
                using (var httpclient = new HttpClient())
                {
                    httpclient.Timeout = System.TimeSpan.FromSeconds(60);
                    httpclient.DefaultRequestHeaders.Accept.Clear();

                    if (!string.IsNullOrEmpty(HttpService.authorizationHeader()))
                    {
                        httpclient.DefaultRequestHeaders.Add(AppConstants.ApimKey, authorizationHeader());
                        httpclient.DefaultRequestHeaders.Add(AppConstants.ApimApiVersion, apiVersion);
                    }

                    if (headers != null && headers.Count > 0)
                        foreach (var header in headers)
                        {
                            httpclient.DefaultRequestHeaders.Add(header.Key, header.Value);
                        }
                    string url = string.Format(AppConstants.ApiURLConverter, AppConfiguration.ApiBaseUrl, APIMethod);

                    // ConfigureAwait(false) lets the code after this call resume without the
                    // captured context, unlike the other request methods.
                    return await httpclient.GetAsync(url, cts.Token).ConfigureAwait(false);
                }
            }
            catch (System.Exception)
            {
                cts.Dispose();
                return null;
            }
        }

        public static string authorizationHeader()
        {
            // A null or empty OCPKey becomes an empty string, which the request methods take to
            // mean no key and no version header.
            string ocp = string.Empty;

            if (!string.IsNullOrEmpty(AppConfiguration.OCPKey))
            {
                ocp = AppConfiguration.OCPKey;
            }

            return ocp;
        }

        public static async Task<HttpResponseMessage> HttpClientPostLogAsync(string RawRequestJson)
        {
            var cts = new CancellationTokenSource(System.TimeSpan.FromSeconds(60));
            try
            {
                // This client gets no timeout setting and no key or caller headers, so only the
                // token's 60 seconds limits the call. The URL is a plain join of the base URL and
                // the log path.
                var httpclient = new HttpClient();
                httpclient.DefaultRequestHeaders.Accept.Clear();

                HttpContent content = new StringContent(RawRequestJson, Encoding.UTF8, AppConstants.ApplicationJson);

                string url = AppConfiguration.ApiBaseUrl + AppConstants.LogAPI;

                return await httpclient.PostAsync(new System.Uri(url), content, cts.Token);
            }
            catch (System.Exception)
            {
                cts.Dispose();
                return null;
            }
        }

        public static async Task<HttpResponseMessage> HttpClientPatchAsync(string CtrlMethod, string RawRequestJson = null, Dictionary<string, string> headers = null, string apiVersion = "v1")
        {
            var cts = new CancellationTokenSource(System.TimeSpan.FromSeconds(60));
            try
            {
                using (var httpclient = new HttpClient())
                {
                    httpclient.Timeout = System.TimeSpan.FromSeconds(60);
                    httpclient.DefaultRequestHeaders.Accept.Clear();

                    if (!string.IsNullOrEmpty(HttpService.authorizationHeader()))
                    {
                        httpclient.DefaultRequestHeaders.Add(AppConstants.ApimKey, authorizationHeader());
                        httpclient.DefaultRequestHeaders.Add(AppConstants.ApimApiVersion, apiVersion);
                    }

                    HttpContent content = RawRequestJson != null ? new StringContent(RawRequestJson, Encoding.UTF8, AppConstants.ApplicationJson) : null;
                    string url = string.Format(AppConstants.ApiURLConverter, AppConstants.ApimPatchBaseUrl, CtrlMethod);

                    // The verb name comes from AppConstants.ApimPatchMethod, and the request is
                    // built by hand and sent with SendAsync.
                    var request = new HttpRequestMessage(new HttpMethod(AppConstants.ApimPatchMethod), url) { Content = content };
                    return await httpclient.SendAsync(request, cts.Token);
                }
            }
            catch (System.Exception)
            {
                cts.Dispose();
                return null;
            }
        }
    }
}
