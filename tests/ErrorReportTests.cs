/*
 * Runs the error-report client against an in-process report server and checks both what the server
 * keeps and what the client returns. ReportHandler fixes the client's settings: local URL,
 * credentials, user, version and a shared set of custom values. The first test starts the server
 * on the port the client's local URL uses and sends one error report and one sensor report. It
 * then reads the server's Reports service to compare reference numbers, routes and body fields.
 * The second test sends first with nothing listening, then to a bare HttpListener that answers
 * 503.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using ErrorReportServer;
using Microsoft.Extensions.DependencyInjection;
using PelriVan;
using PelriVan.Client;
using PelriVan.Client.Objects;
using Xunit;

namespace JALBELIO.Tests
{
    public class ErrorReportTests
    {
        /// <summary>
        /// Its settings feed every report sent through ReportHandler.Instance in both tests, so a
        /// change here changes what each test expects to find in the stored bodies.
        /// </summary>
        public class ReportHandler : BasePelriVanHandler<ReportHandler>
        {
            public ReportHandler() { UseLocalUrl = true; }
            public override string Environment => "Tests";
            /// <summary>
            /// The part before the bar is what the server records as a report's AccessKey, as the
            /// first test asserts.
            /// </summary>
            protected override PelriVanCredentials GetPelriVanCredentials() => PelriVanCredentials.Create("access|secret");
            protected override string GetUserName() => "tester";
            protected override string GetApplicationVersion() => "1.0.0";
            /// <summary>Kept for every report, as an app's device details are.</summary>
            public static readonly Dictionary<string, string> Kept = new Dictionary<string, string> { ["Device"] = "test phone" };
            protected override Dictionary<string, string> GetCustomValue() => Kept;
        }

        [Fact]
        public async Task Error_and_sensor_reports_are_kept_and_numbered()
        {
            // The client's local URL is fixed (localhost:54000/v1): the server takes that port.
            var app = Program.Build(new[] { "--urls", "http://127.0.0.1:54000" });
            await app.StartAsync();
            try
            {
                // Both sends are awaited one after the other, so the error reaches the server
                // before the sensor report; the index and order checks below rely on this.
                var error = await ReportHandler.Instance.LogErrorAsync(new InvalidOperationException("sync failed"), "Schedule sync", new Dictionary<string, string> { ["Device"] = "second phone" });
                var sensor = await ReportHandler.Instance.LogSensorAsync("Schedule sync", SensorType.Operational, "12 events", 140);

                // The Reports service is taken from the server's own container after both sends
                // have completed, and ToArray fixes the order for indexing.
                var reports = app.Services.GetRequiredService<Reports>().ToArray();
                Assert.True(error.IsSuccess);
                Assert.True(sensor.IsSuccess);
                // Each reference number the client got back must be the one the server stored, in
                // send order.
                Assert.Equal(new[] { error.ReferenceNumber, sensor.ReferenceNumber }, reports.Select(r => r.ReferenceNumber));
                Assert.DoesNotContain(reports, r => string.IsNullOrEmpty(r.ReferenceNumber));
                Assert.Equal(new[] { "Error", "Sensor" }, reports.Select(r => r.Route));
                Assert.Equal("Schedule sync", (string)reports[0].Body["Subject"]);
                // The exception is nested under PelriVanException and carries its full type name,
                // namespace included.
                Assert.Equal("System.InvalidOperationException", (string)reports[0].Body["PelriVanException"]["ExceptionType"]);
                Assert.Equal(140, (int)reports[1].Body["ExecutionTime"]);
                Assert.Equal("access", reports[1].AccessKey);
                // A value given with the report replaces the handler's of the same key, which stays as it was.
                Assert.Equal("second phone", (string)reports[0].Body["CustomValues"].AsArray().Single(v => (string)v["Key"] == "Device")["Value"]);
                Assert.Equal("test phone", (string)reports[1].Body["CustomValues"].AsArray().Single(v => (string)v["Key"] == "Device")["Value"]);
                Assert.Equal("test phone", ReportHandler.Kept.Single().Value);
            }
            finally
            {
                // Stopped and disposed even when an assertion fails, so port 54000 is free again;
                // the second test needs nothing listening there at first.
                await app.StopAsync();
                await app.DisposeAsync();
            }
        }

        [Fact]
        public async Task A_report_with_nothing_listening_or_answered_with_an_error_status_fails()
        {
            // Nothing listens on the port here, yet the call returns a response instead of
            // throwing: status 500, an error description and the URL it tried.
            var response = await ReportHandler.Instance.LogErrorAsync(new Exception("lost"));

            Assert.False(response.IsSuccess);
            Assert.Equal(500, response.HttpStatusCode);
            Assert.Contains("Error Message:", response.HttpStatusDescription);
            Assert.Equal("http://localhost:54000/v1/Error", response.RequestedUrl);

            // A server that answers with an error status keeps no report.
            using var server = new HttpListener();
            server.Prefixes.Add("http://localhost:54000/v1/");
            server.Start();
            // The continuation is attached before sending so the single request gets its answer;
            // awaiting answered afterwards ensures the response was written before the listener is
            // disposed.
            var answered = server.GetContextAsync().ContinueWith(t =>
            {
                t.Result.Response.StatusCode = 503;
                using (var writer = new StreamWriter(t.Result.Response.OutputStream))
                    writer.Write("Service unavailable");
            });
            response = await ReportHandler.Instance.LogErrorAsync(new Exception("lost"));
            await answered;

            Assert.False(response.IsSuccess);
            // An error status gives no reference number, and the status code appears in the
            // description.
            Assert.Null(response.ReferenceNumber);
            Assert.Contains("503", response.HttpStatusDescription);
        }
    }
}
