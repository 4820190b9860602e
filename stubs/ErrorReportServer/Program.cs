// Stand-in for PelriVan's error-report API (002's ClientConstants.WEB_SERVICE_V1_LOCALURL, localhost:54000/v1): POST /v1/Error and /v1/Sensor.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

namespace ErrorReportServer
{
    /// <summary>
    /// One report as received: the reference number it was given, its route ("Error" or "Sensor"), the access key
    /// from LM-Credentials and the JSON body.
    /// </summary>
    public class Report
    {
        public string ReferenceNumber { get; set; }
        public string Route { get; set; }
        public string AccessKey { get; set; }
        public JsonNode Body { get; set; }
        public DateTime ReceivedOn { get; set; }
    }

    /// <summary>
    /// The reports this server kept, in the order they came; they live as long as the server.
    /// </summary>
    public class Reports : ConcurrentQueue<Report>
    {
        int last;

        public string NextReferenceNumber() => $"PV-{Interlocked.Increment(ref last):D6}";
    }

    public static class Program
    {
        public static void Main(string[] args) => Build(args).Run();

        /// <summary>
        /// Builds the server; setting urls (command line or environment) defaults to http://127.0.0.1:54000.
        /// What it keeps: the Reports service.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            if (builder.Configuration["urls"] == null) builder.WebHost.UseUrls("http://127.0.0.1:54000");
            builder.Services.AddSingleton<Reports>();
            var app = builder.Build();
            var reports = app.Services.GetRequiredService<Reports>();

            // LM-Credentials must be AccessKey|SecretKey; the reply body is the reference number the client keeps.
            async Task<IResult> KeepAsync(HttpContext context, string route)
            {
                var credentials = context.Request.Headers["LM-Credentials"].ToString().Split('|');
                if (credentials.Length != 2 || credentials.Any(string.IsNullOrEmpty))
                {
                    Console.WriteLine($"POST /v1/{route} key=- 401 LM-Credentials is not AccessKey|SecretKey");
                    return Results.Unauthorized();
                }
                var body = JsonNode.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync());
                var report = new Report { ReferenceNumber = reports.NextReferenceNumber(), Route = route, AccessKey = credentials[0], Body = body, ReceivedOn = DateTime.UtcNow };
                reports.Enqueue(report);
                var exception = body?["PelriVanException"]?["ExceptionType"];
                Console.WriteLine($"POST /v1/{route} key={report.AccessKey} 200 {report.ReferenceNumber} kept: {body?["Subject"] ?? body?["SensorName"]}{(exception != null ? $" ({exception})" : "")} from {body?["Environment"]} {body?["Version"]}");
                return Results.Text(report.ReferenceNumber);
            }

            app.MapPost("/v1/{route:regex(^(Error|Sensor)$)}", KeepAsync);

            return app;
        }
    }
}
