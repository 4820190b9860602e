/*
 * Provides a base for repositories that call a JSON web API with GET and POST. Each call builds a
 * fresh HttpClient carrying basic authentication and an optional device key header.
 * GetAndParseDataAsync and PostAsync run the request through TryRequestSafeExecutionAsync, which
 * passes any exception to CommonServices.CaptureExceptionToPelriVanAsync and returns null instead
 * of throwing. The response text then goes to DeserializeObject. The public Check methods wrap the
 * wanted type in RequestResult<T>, take the caller's member name through CallerMemberName, and
 * hand the parsed object, possibly null, to CommonServices.CheckNullAsync.
 */
using System;
using System.Net;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;

using System.Threading.Tasks;
using System.Net.Http.Headers;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;

using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using System.Collections.Generic;

namespace ELBERO.JALBELIO.Repository
{
    public class RepositoryBase
    {

        private static CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Set once in the constructor from Constants.ApiUrlBase. Request URLs are made by plain
        /// string concatenation with the parameters string, so any separating slash or question
        /// mark must already be in one of the two.
        /// </summary>
        readonly string apiUrlBase;

        protected RepositoryBase()
        {
            apiUrlBase = Constants.ApiUrlBase;
        }

        /// <summary>
        /// Makes the client request.
        /// </summary>
        /// <returns>The client request.</returns>
        /// <param name="deviceKey">Device key.</param>
        ///

        HttpClient MakeClientRequest(string deviceKey)
        {

            var httpClient = new HttpClient();

            // The device key header is added only for a non-empty key, so null or "" sends no such
            // header.
            if (!string.IsNullOrEmpty(deviceKey))
            {
                httpClient.DefaultRequestHeaders.Add("X-DeviceKey", deviceKey);
            }

            // Credentials are the Latin-1 bytes of "user:password" in Base64, the HTTP Basic
            // scheme; for example "a:b" becomes "YTpi".
            var encoding = Encoding.GetEncoding("ISO-8859-1");
            httpClient.DefaultRequestHeaders.Add("Authorization", "Basic " + Convert.ToBase64String(encoding.GetBytes(Constants.ApiUserName + ":" + Constants.ApiPassword)));
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return httpClient;

        }

        /// <summary>
        /// Gets the data from the http client and deserializes.
        /// Generic parsing
        /// </summary>
        /// <returns>The and parse data.</returns>
        /// <param name="deviceKey">Device key.</param>
        /// <param name="parameters">Parameters.</param>
        /// <param name="methodName">Method name.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        ///
        protected async Task<T> GetAndParseDataAsync<T>(string deviceKey, string parameters, string methodName) where T : class
        {


            string response;

            // The Uri is built before the try wrapper runs, so a malformed combined URL throws
            // UriFormatException straight to the caller and is not logged.
            var requestParms = new
            {
                uri = new Uri(apiUrlBase + parameters)
            };

            using (var httpClient = MakeClientRequest(deviceKey))
            {


                // Any failure is logged by the wrapper and yields null, and DeserializeObject then
                // turns that into a null result. This includes a non-success status, which
                // GetStringAsync raises as HttpRequestException.
                response = await RepositoryBase.TryRequestSafeExecutionAsync(async () =>
                   {
                       return await RepositoryBase.GetRequestExectionAsync(requestParms.uri, httpClient);
                   }, string.Format("Parameters: {0} || Method Name: {1} || Caller: {2}", parameters, methodName, "GetAndParseDataAsync"));


            }

            // Parsing runs after the client is disposed, and a parse error here is not caught or
            // logged, unlike in PostAndGetDataAsync.
            return DeserializeObject<T>(response);



        }

        static async Task<string> GetRequestExectionAsync(Uri uri, HttpClient httpClient)
        {
            return await httpClient.GetStringAsync(uri).ConfigureAwait(false);
        }





        /// <summary>
        /// Posts the and get data.
        /// </summary>
        /// <returns>The and get data.</returns>
        /// <param name="deviceKey">Device key.</param>
        /// <param name="parameters">Parameters.</param>
        /// <param name="postData">Post data.</param>
        /// <param name="methodName">Method name.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        ///
        protected async Task<T> PostAndGetDataAsync<T>(string deviceKey, string parameters, string postData, string methodName) where T : class
        {

            // data is null when the POST threw or returned a status other than 200.
            var data = await PostAsync(deviceKey, parameters, postData, methodName);

            try
            {

                return DeserializeObject<T>(data);
            }
            catch (Exception ex)
            {
                // The raw returned text goes into the log so that the body that failed to parse
                // can be seen.
                var extraData = string.Format("Parameters: {0} || Method Name: {1} || Returned Data: {2} || Caller: {3}", parameters, methodName, data, "PostAndGetDataAsync");
                await CommonServices.CaptureExceptionToPelriVanAsync(ex, extraData);

                // Rethrows the original exception with its original stack trace, so the caller
                // gets the parse error after it has been logged.
                ExceptionDispatchInfo.Capture(ex).Throw();
            }

            // Throw never returns, so this line is not reached at run time; it only completes the
            // method's return paths.
            return null;

        }

        private async Task<string> PostAsync(string deviceKey, string parameters, string postData, string methodName)
        {

            var requestParms = new
            {
                requestedUrl = apiUrlBase + parameters
            };

            using (var httpClient = MakeClientRequest(deviceKey))
            {

                // StringContent encodes postData as UTF-8, and the next line replaces its default
                // text/plain content type with application/json.
                var httpContent = new StringContent(postData);
                httpContent.Headers.ContentType = new MediaTypeWithQualityHeaderValue("application/json");


                // The await finishes inside the using block, so the client is disposed only after
                // the response has been read.
                return await RepositoryBase.TryRequestSafeExecutionAsync(async () =>
                {
                    return await PostRequestExecutionAsync(requestParms.requestedUrl, httpClient, httpContent);
                }, string.Format("Parameters: {0} || Method Name: {1} || Caller: {2}", parameters, methodName, "PostAsync"));

            }

        }

        static async Task<string> PostRequestExecutionAsync(string requestedUrl, HttpClient httpClient, HttpContent httpContent)
        {
            using (var httpResponse = await httpClient.PostAsync(requestedUrl, httpContent))
            {
                // Only exactly 200 OK yields a body. Any other status, including 201 or 204, is
                // logged as an exception and returns null without throwing.
                if (httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    using (var stream = await httpResponse.Content.ReadAsStreamAsync())
                    {
                        using (var reader = new System.IO.StreamReader(stream))
                        {
                            return await reader.ReadToEndAsync().ConfigureAwait(false);
                        }
                    }
                }
                else
                {
                    var extraData = string.Format("Caller: {0}", "PostAndGetDataAsync");

                    await CommonServices.CaptureExceptionToPelriVanAsync(new Exception(string.Format("Unknown Response Code {0} ", httpResponse.StatusCode)), extraData);
                }
            }

            return null;
        }

        /// <summary>
        /// The compiler fills methodName with the calling member's name when none is passed; it is
        /// used only in log text.
        /// </summary>
        public async Task<RequestResult<T>> CheckGetAndParseDataAsync<T>(string deviceKey, string parameters, [CallerMemberName] string methodName = null) where T : class
        {
            var requestResultData = await GetAndParseDataAsync<RequestResult<T>>(deviceKey, parameters, methodName);

            // The parsed result may be null here after a failed request or an empty body.
            return await CommonServices.CheckNullAsync(requestResultData);
        }


        public async Task<RequestResult<T>> CheckPostAndParseDataAsync<T>(string deviceKey, string parameters, string postData, [CallerMemberName] string methodName = null) where T : class
        {
            var requestResultData = await PostAndGetDataAsync<RequestResult<T>>(deviceKey, parameters, postData, methodName);

            return await CommonServices.CheckNullAsync(requestResultData);
        }

        /// <summary>
        /// Tries the request safe execution and log async.
        /// </summary>
        /// <returns>The request safe execution and log async.</returns>
        /// <param name="func">Func.</param>
        /// <param name="subject">Subject.</param>
        /// <param name="customValues">Custom values.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        ///
        static async Task<T> TryRequestSafeExecutionAsync<T>(Func<Task<T>> func, string subject = null, Dictionary<string, string> customValues = null) where T : class
        {
            try
            {
                // If func is null, awaiting the null task throws NullReferenceException, which the
                // catch logs before returning null.
                return await func?.Invoke();
            }
            catch (Exception ex)
            {
                await CommonServices.CaptureExceptionToPelriVanAsync(ex, subject, customValues);
            }
            // With the class constraint, default(T) is null, so every failure reaches callers as
            // null rather than an exception.
            return default(T);
        }

        /// <summary>
        /// Deserializes the JSON reply.
        /// </summary>
        /// <returns>The object.</returns>
        /// <param name="data">Data.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        static T DeserializeObject<T>(string data) where T : class
        {
            // Both null and empty text return null without calling ToDeserializeObject, so the
            // parser only ever sees non-empty input.
            if (!string.IsNullOrEmpty(data))
            {
                return data.ToDeserializeObject<T>();
            }

            return null;
        }

    }

}
