// Stand-in for the app's Android project (MainActivity and its DependencyService implementations) and the phone's user.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using ELBERO.JALBELIO;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Interfaces;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.DeviceOrientation;
using Plugin.Settings;
using Plugin.Share;
using SQLite;
using Xamarin.Forms;

namespace PhoneHost
{
	public partial class Phone
	{
		/// <summary>The phone the plugins' events go to.</summary>
		static Phone current;

		/// <summary>
		/// Reads commands from standard input, one a line, and prints what each did and the
		/// screen after it; ends with the input, `quit` or the app.
		/// </summary>
		public static int Main(string[] args)
		{
			var phone = new Phone();
			Console.Write(phone.Start(PhoneOptions.Parse(args)));
			string line;
			while (!phone.Closed && (line = Console.ReadLine()) != null)
			{
				Console.WriteLine("> " + line);
				Console.Write(phone.Run(line));
			}
			return 0;
		}

		/// <summary>What MainActivity does before LoadApplication: the device's services, then the app pointed at this machine.</summary>
		private partial Application CreateApp(PhoneOptions options)
		{
			var settings = ReadSettings(options);
			var data = Path.GetFullPath(options.Data);
			DependencyService.RegisterSingleton<IDeviceInfo>(new DeviceInfo(data));
			DependencyService.RegisterSingleton<IPlateformSpecificInterface>(new PlatformSpecific());
			DependencyService.RegisterSingleton<IGetNotificationsKey>(new NotificationsKey(data));
			DependencyService.RegisterSingleton<IPlatformVersionInfo>(new VersionInfo(settings["AppVersion"]));
			DependencyService.RegisterSingleton<IGif>(new Gif());
			DependencyService.RegisterSingleton<XamarinForms.SQLite.SQLite.ISQLite>(new Database(data));
			DependencyService.RegisterSingleton<ICloseApplication>(new CloseApplication(this));
			DependencyService.RegisterSingleton<IOpenSocialMediaApp>(new SocialMediaApp(this));
			DependencyService.RegisterSingleton<IYouTube>(new YouTube(this));

			CrossSettings.Folder = data;
			CrossConnectivity.Reset();
			if (current == null)
			{
				CrossShare.Shared += message => current.Effect($"-> share {message.Title} {message.Url}");
				CrossDeviceOrientation.OrientationLocked += orientation => current.Effect("-> orientation " + orientation);
			}
			current = this;

			Constants.ApiUrlBase = options.Api;
			Constants.ApiPassword = settings["ApiPassword"];
			PelriVanHandler.Credentials = settings["PelriVanCredentials"];
			PelriVanHandler.Instance.UseLocalUrl = true;

			if (options.Link == null)
				return new App();
			return new App(options.Link, options.Push, options.Push != null ? eDeepLink.PushNotification : eDeepLink.Share);
		}

		partial void SetConnected(bool connected) => CrossConnectivity.Current.IsConnected = connected;

		/// <summary>hostsettings.json beside the host, with the options' Settings over it.</summary>
		static Dictionary<string, string> ReadSettings(PhoneOptions options)
		{
			var file = Path.Combine(AppContext.BaseDirectory, "hostsettings.json");
			var settings = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file));
			foreach (var setting in options.Settings)
				settings[setting.Key] = setting.Value;
			return settings;
		}

		/// <summary>This machine as the device: its OS, user, culture and time zone.</summary>
		sealed class DeviceInfo : IDeviceInfo
		{
			readonly string data;

			public DeviceInfo(string data)
			{
				this.data = data;
			}

			public string GetDeviceModel() => Environment.MachineName;
			public string GetDeviceManufacturer() => "PhoneHost";
			public string GetDeviceOsInfo() => RuntimeInformation.OSDescription;
			public string GetDeviceInternalStorageInfo() => new DriveInfo(data).AvailableFreeSpace / (1024 * 1024) + " MB free";
			public string GetDeviceUserName() => Environment.UserName;
			public bool IsNetworkRoaming() => false;
			public string GetDeviceLanguage() => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			public string GetDeviceCountry() => RegionInfo.CurrentRegion.TwoLetterISORegionName;
			public string GetDeviceTimeZone() => TimeZoneInfo.Local.Id;
			public float GetDeviceDisplayMetrics(int px) => px;
		}

		/// <summary>No phone hardware runs the app here: it is an emulator.</summary>
		sealed class PlatformSpecific : IPlateformSpecificInterface
		{
			public bool IsEmulator() => true;
		}

		/// <summary>The push token: made once and kept in the data folder, as a device keeps its token.</summary>
		sealed class NotificationsKey : IGetNotificationsKey
		{
			readonly string file;

			public NotificationsKey(string data)
			{
				file = Path.Combine(data, "notifications.key");
			}

			public string GetNotificationsKey()
			{
				if (!File.Exists(file))
					File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(file);
			}
		}

		/// <summary>The installed app's version (the package's version name).</summary>
		sealed class VersionInfo : IPlatformVersionInfo
		{
			readonly string version;

			public VersionInfo(string version)
			{
				this.version = version;
			}

			public string GetVersionInfo() => version;
		}

		/// <summary>Where the loader's loading.gif is found: the Android app's assets.</summary>
		sealed class Gif : IGif
		{
			public string GetGifImageUrl() => "file:///android_asset/";
		}

		/// <summary>The app's database file in the data folder.</summary>
		sealed class Database : XamarinForms.SQLite.SQLite.ISQLite
		{
			readonly string file;

			public Database(string data)
			{
				file = Path.Combine(data, "JALBELIO.db3");
			}

			public SQLiteConnection GetConnection() => new SQLiteConnection(file);
		}

		sealed class CloseApplication : ICloseApplication
		{
			readonly Phone phone;

			public CloseApplication(Phone phone)
			{
				this.phone = phone;
			}

			public void CloseApp() => phone.Close("-> app closed");
		}

		sealed class SocialMediaApp : IOpenSocialMediaApp
		{
			readonly Phone phone;

			public SocialMediaApp(Phone phone)
			{
				this.phone = phone;
			}

			public void OpenApp(string originalPostUrl) => phone.Effect("-> social app " + originalPostUrl);
		}

		sealed class YouTube : IYouTube
		{
			readonly Phone phone;

			public YouTube(Phone phone)
			{
				this.phone = phone;
			}

			public void PlayLiveStream() => phone.Effect("-> live stream");
		}
	}
}
