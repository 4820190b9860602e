/*
 * Sends a validated log request to the remote API as JSON and wraps the outcome in a
 * PelriVanResponse instead of throwing when delivery fails. SubmitAsync validates the request and
 * builds the response with the target URL and a serialized copy of the request. It then awaits
 * PostAsync, whose returned body becomes the reference number. Both methods build the endpoint
 * through ComposeApiUrl, so UseHttps and UseLocalUrl should not change during a call. Validation
 * errors reach the caller as exceptions, while exceptions from the post become status codes.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using PelriVan.Client;
using PelriVan.Client.Objects;

namespace PelriVan
{
    public abstract class BasePelriVanClient
    {
        /// <summary>
        /// Only applies to the remote host; UseLocalUrl forces plain http whatever this holds.
        /// </summary>
        public bool UseHttps { get; set; } = true;

        public bool UseLocalUrl { get; set; }

        protected internal async Task<PelriVanResponse> SubmitAsync(PelriVanCredentials pelriVanCredentials, PelriVanBaseRequest pelriVanRequest)
        {
            if (pelriVanCredentials == null)
                throw new ArgumentNullException("Invalid credentials string: AccessKey|SecretKey");

            // Validate runs before the try block, so an invalid request reaches the caller as an
            // exception rather than as a failed response.
            pelriVanRequest.Validate();
            // The response starts at status 200 and stores the request JSON up front, so a
            // successful post only has to add the reference number.
            var result = new PelriVanResponse(pelriVanRequest, ComposeApiUrl(pelriVanRequest).ToString());
            try
            {
                result.ReferenceNumber = await PostAsync(pelriVanCredentials, pelriVanRequest);
            }
            catch (HttpRequestException reqEx)
            {
                // Transport failures and error statuses are reported as 500, since no real status
                // is available here; the description names the status the server answered.
                result.HttpStatusCode = 500;
                result.HttpStatusDescription = Utilities.GetExceptionDetails(reqEx);
            }
            catch (Exception ex)
            {
                // Any other exception from the post leaves status 0; IsSuccess is false for both 0
                // and 500.
                result.HttpStatusCode = 0;
                result.HttpStatusDescription = Utilities.GetExceptionDetails(ex);
            }

            return result;
        }

        protected internal async Task<string> PostAsync(PelriVanCredentials pelriVanCredentials, PelriVanBaseRequest pelriVanRequest)
        {
            // A new HttpClient is created and disposed for every call, so the headers set below
            // never carry over between requests.
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // The header value is AccessKey|SecretKey as produced by
                // PelriVanCredentials.ToString.
                httpClient.DefaultRequestHeaders.Add(ClientConstants.REST_HEADER_AUTH_KEY, pelriVanCredentials.ToString());
                var serializedEntity = pelriVanRequest.Serialize();
                var uri = ComposeApiUrl(pelriVanRequest);
                var content = new StringContent(serializedEntity, Encoding.UTF8, "application/json");
                var result = await httpClient.PostAsync(uri, content);
                // An error status throws HttpRequestException; only a success body is returned as
                // the reference number.
                result.EnsureSuccessStatusCode();
                return await result.Content.ReadAsStringAsync();
            }
        }

        protected internal Uri ComposeApiUrl(PelriVanBaseRequest request)
        {
            StringBuilder urlBuilder = new StringBuilder();
            // Example: with UseHttps true and UseLocalUrl false the result is https, then the
            // remote base, then a route such as /Error. With UseLocalUrl true the local base is
            // used over http even when UseHttps is true.
            urlBuilder.Append(UseHttps && !UseLocalUrl ? "https://" : "http://");
            urlBuilder.Append(UseLocalUrl ? ClientConstants.WEB_SERVICE_V1_LOCALURL : ClientConstants.WEB_SERVICE_V1_URL);
            urlBuilder.Append(request.ApiRoute);
            return new Uri(urlBuilder.ToString());
        }
    }
}
