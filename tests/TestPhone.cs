using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using CmsServer;
using ELBERO.JALBELIO;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using PhoneHost;
using Xamarin.Forms;

namespace JALBELIO.Tests
{
    /// <summary>
    /// A new install of the app on the PhoneHost, against CmsServer in-process on a free port, as
    /// a new process would start it: the app's database is opened afresh in a new data folder.
    /// </summary>
    public sealed class TestPhone : IAsyncDisposable
    {
        public Phone Phone { get; } = new Phone();
        public WebApplication Cms { get; }
        public Devices Devices => Cms.Services.GetRequiredService<Devices>();
        public string DataFile { get; }
        public string Data { get; }
        /// <summary>The screens of the start.</summary>
        public string Screen { get; private set; }

        TestPhone(WebApplication cms, string data, string dataFile)
        {
            Cms = cms;
            Data = data;
            DataFile = dataFile;
        }

        /// <param name="editData">Changes to CmsServer's data.json for this test (it reads the file on each request).</param>
        public static async Task<TestPhone> StartAsync(string link = null, string push = null, Action<JsonNode> editData = null)
        {
            var data = Directory.CreateTempSubdirectory("phone").FullName;
            var dataFile = Path.Combine(data, "cms-data.json");
            File.Copy(Program.DefaultDataFile, dataFile);
            var cms = Program.Build(new[] { "--urls", "http://127.0.0.1:0", "--DataFile", dataFile });
            await cms.StartAsync();
            var phone = new TestPhone(cms, data, dataFile);
            if (editData != null)
                phone.EditData(editData);

            typeof(App).GetField("database", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            phone.Screen = phone.Phone.Start(new PhoneOptions { Api = cms.Urls.First(), Data = Path.Combine(data, "phone"), Link = link, Push = push });
            return phone;
        }

        /// <summary>Runs the commands one after another; answers what the last one printed.</summary>
        public string Run(params string[] commands) => commands.Select(Phone.Run).ToList().Last();

        /// <summary>Runs the commands; answers the lines the servers printed meanwhile (CmsServer: one a request).</summary>
        public string ServerLines(params string[] commands)
        {
            var console = Console.Out;
            var lines = new StringWriter();
            Console.SetOut(lines);
            try
            {
                Run(commands);
            }
            finally
            {
                Console.SetOut(console);
            }
            return lines.ToString();
        }

        /// <summary>A refresh and, in the same UI turn, a load-more (the list's end shows while the first page loads); the screen after.</summary>
        public string RefreshWhileLoadingMore(Command refresh, Command loadMore)
        {
            Phone.Queue.Enqueue(() =>
            {
                refresh.Execute(null);
                loadMore.Execute(null);
            });
            return Run("screen");
        }

        public void EditData(Action<JsonNode> edit)
        {
            var json = JsonNode.Parse(File.ReadAllText(DataFile));
            edit(json);
            File.WriteAllText(DataFile, json.ToJsonString());
        }

        public async ValueTask DisposeAsync()
        {
            Phone.Stop();
            await Cms.StopAsync();
            await Cms.DisposeAsync();
            // The app's pages listen through MessagingCenter, which holds them weakly: once
            // collected, an app of an earlier test hears nothing of a later one.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            try
            {
                Directory.Delete(Data, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
