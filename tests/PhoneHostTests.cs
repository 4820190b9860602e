using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CmsServer;
using Microsoft.Extensions.DependencyInjection;
using PhoneHost;
using Xunit;

namespace JALBELIO.Tests
{
    public class PhoneHostTests
    {
        [Fact]
        public async Task First_start_registers_and_opens_the_news_tab_and_a_restart_keeps_the_key()
        {
            var cms = Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await cms.StartAsync();
            var data = Directory.CreateTempSubdirectory("phone").FullName;
            try
            {
                var options = new PhoneOptions { Api = cms.Urls.First(), Data = data };
                var devices = cms.Services.GetRequiredService<Devices>();

                var phone = new Phone();
                var screen = phone.Start(options);
                phone.Run("quit");

                Assert.StartsWith("== JALBELIO (StartPage)", screen);
                Assert.Contains("== NEWS (NewsFeedPage)\n[toolbar] menu.png\n[toolbar] Refresh\n[tabs] *NEWS* | SCHEDULE | VIDEOS | SOCIAL", screen);
                Assert.Contains("  1. [image https://img.example.com/news/91A00001.jpg] | Runway Week returns to the waterfront", screen);
                Assert.Single(devices);
                Assert.True(phone.Closed);

                screen = new Phone().Start(options);

                Assert.Contains("== NEWS (NewsFeedPage)", screen);
                Assert.Single(devices);
            }
            finally
            {
                await cms.StopAsync();
                await cms.DisposeAsync();
                Directory.Delete(data, true);
            }
        }
    }
}
