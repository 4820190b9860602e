using System;
using System.Linq;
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
        public class ReportHandler : BasePelriVanHandler<ReportHandler>
        {
            public ReportHandler() { UseLocalUrl = true; }
            public override string Environment => "Tests";
            protected override PelriVanCredentials GetPelriVanCredentials() => PelriVanCredentials.Create("access|secret");
            protected override string GetUserName() => "tester";
            protected override string GetApplicationVersion() => "1.0.0";
        }

        [Fact]
        public async Task Error_and_sensor_reports_are_kept_and_numbered()
        {
            // The client's local URL is fixed (localhost:54000/v1): the server takes that port.
            var app = Program.Build(new[] { "--urls", "http://127.0.0.1:54000" });
            await app.StartAsync();
            try
            {
                var error = await ReportHandler.Instance.LogErrorAsync(new InvalidOperationException("sync failed"), "Schedule sync");
                var sensor = await ReportHandler.Instance.LogSensorAsync("Schedule sync", SensorType.Operational, "12 events", 140);

                var reports = app.Services.GetRequiredService<Reports>().ToArray();
                Assert.True(error.IsSuccess);
                Assert.True(sensor.IsSuccess);
                Assert.Equal(new[] { error.ReferenceNumber, sensor.ReferenceNumber }, reports.Select(r => r.ReferenceNumber));
                Assert.DoesNotContain(reports, r => string.IsNullOrEmpty(r.ReferenceNumber));
                Assert.Equal(new[] { "Error", "Sensor" }, reports.Select(r => r.Route));
                Assert.Equal("Schedule sync", (string)reports[0].Body["Subject"]);
                Assert.Equal("System.InvalidOperationException", (string)reports[0].Body["PelriVanException"]["ExceptionType"]);
                Assert.Equal(140, (int)reports[1].Body["ExecutionTime"]);
                Assert.Equal("access", reports[1].AccessKey);
            }
            finally
            {
                await app.StopAsync();
                await app.DisposeAsync();
            }
        }

        [Fact]
        public async Task A_report_with_nothing_listening_ends_in_status_500()
        {
            var response = await ReportHandler.Instance.LogErrorAsync(new Exception("lost"));

            Assert.False(response.IsSuccess);
            Assert.Equal(500, response.HttpStatusCode);
            Assert.Contains("Error Message:", response.HttpStatusDescription);
            Assert.Equal("http://localhost:54000/v1/Error", response.RequestedUrl);
        }
    }
}
