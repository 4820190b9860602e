/*
 * Runs a test phone until quit and checks that the start page leads to the news tab, that one
 * device registers and that the phone closes; a second start on the same data must not register
 * again.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PhoneHost;
using Xunit;

namespace JALBELIO.Tests
{
    public class PhoneHostTests
    {
        [Fact]
        public async Task First_start_registers_and_opens_the_news_tab_and_a_restart_keeps_the_key()
        {
            await using var phone = await TestPhone.StartAsync();
            phone.Run("quit");

            Assert.StartsWith("== JALBELIO (StartPage)", phone.Screen);
            Assert.Contains("== NEWS (NewsFeedPage)\n[toolbar] menu.png\n[toolbar] Refresh\n[tabs] *NEWS* | SCHEDULE | VIDEOS | SOCIAL", phone.Screen);
            Assert.Contains("  1. [image https://img.example.com/news/91A00001.jpg] | Runway Week returns to the waterfront", phone.Screen);
            Assert.Single(phone.Devices);
            Assert.True(phone.Phone.Closed);

            // The second phone reuses the first run's API address and phone data folder, so it
            // finds the stored key and Devices stays at one.
            var screen = new Phone().Start(new PhoneOptions { Api = phone.Cms.Urls.First(), Data = Path.Combine(phone.Data, "phone") });

            Assert.Contains("== NEWS (NewsFeedPage)", screen);
            Assert.Single(phone.Devices);
        }
    }
}
