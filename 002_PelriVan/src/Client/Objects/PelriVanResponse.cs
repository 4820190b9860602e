/*
 * Result of one submission as returned by SubmitAsync: the URL, the request JSON, the status and,
 * on success, the response body as the reference number.
 */
using System.Text;

namespace PelriVan.Client.Objects
{
    public class PelriVanResponse
    {
        /// <summary>
        /// Success only when the status is exactly 200; SubmitAsync sets 500 or 0 on failure.
        /// </summary>
        public bool IsSuccess => HttpStatusCode == 200;

        public string ReferenceNumber { get; set; }

        public int HttpStatusCode { get; set; }

        public string HttpStatusDescription { get; set; }

        public string RequestedUrl { get; set; }

        public string Request { get; set; }

        public PelriVanResponse()
        { }

        /// <summary>
        /// Starts at 200 and takes the request JSON at this point, so later changes to the request
        /// are not reflected.
        /// </summary>
        public PelriVanResponse(PelriVanBaseRequest request, string endpoint)
        {
            HttpStatusCode = 200;
            RequestedUrl = endpoint;
            Request = request.Serialize();
        }

        public override string ToString()
        {
            var str = new StringBuilder();
            str.AppendLine($"Requested Url: {RequestedUrl}");
            str.AppendLine($"Reference Number: {ReferenceNumber}");
            str.AppendLine($"HTTP Status Code: {HttpStatusCode.ToString()}");
            str.AppendLine($"HTTP Status Description: {HttpStatusDescription}");
            str.AppendLine($"Request: {Request}");

            return str.ToString();
        }
    }
}
