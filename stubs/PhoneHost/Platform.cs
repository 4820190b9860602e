// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android): its services, UI thread queue and timers; no renderer.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
	/// <summary>
	/// The UI thread's queue: BeginInvokeOnMainThread, timers and awaited continuations land here,
	/// and the host runs them one by one.
	/// </summary>
	public sealed class UiQueue : SynchronizationContext
	{
		readonly BlockingCollection<Action> items = new BlockingCollection<Action>();

		public void Enqueue(Action action) => items.Add(action);

		public override void Post(SendOrPostCallback d, object state) => items.Add(() => d(state));

		public override SynchronizationContext CreateCopy() => this;

		/// <summary>Runs one queued item, waiting up to timeoutMs for one; false when none came.</summary>
		public bool RunOne(int timeoutMs)
		{
			if (!items.TryTake(out var action, timeoutMs))
				return false;
			action();
			return true;
		}
	}

	/// <summary>Counts the HTTP requests in flight, so the host knows when the app still waits for an answer.</summary>
	sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
	{
		static int inFlight;
		static IDisposable subscription;

		public static int InFlight => Volatile.Read(ref inFlight);

		public static void Start() => subscription ??= DiagnosticListener.AllListeners.Subscribe(new HttpWatch());

		public void OnNext(DiagnosticListener listener)
		{
			if (listener.Name == "HttpHandlerDiagnosticListener")
				listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut"));
		}

		public void OnNext(KeyValuePair<string, object> e)
		{
			if (e.Key == "System.Net.Http.HttpRequestOut.Start")
				Interlocked.Increment(ref inFlight);
			else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
				Interlocked.Decrement(ref inFlight);
		}

		public void OnCompleted() { }
		public void OnError(Exception error) { }
	}

	/// <summary>Xamarin.Forms' platform services as the Android platform gives them.</summary>
	sealed class PlatformServices : IPlatformServices
	{
		readonly Phone phone;
		readonly string storeFolder;

		public PlatformServices(Phone phone, string storeFolder)
		{
			this.phone = phone;
			this.storeFolder = storeFolder;
		}

		public bool IsInvokeRequired => Environment.CurrentManagedThreadId != phone.UiThread;

		/// <summary>
		/// Always Light in this stub, whereas Android's platform reports Dark when the device is in
		/// night mode.
		/// </summary>
		public OSAppTheme RequestedTheme => OSAppTheme.Light;

		public string RuntimePlatform => Device.Android;

		public void BeginInvokeOnMainThread(Action action) => phone.Queue.Enqueue(action);

		public Ticker CreateTicker() => new HostTicker();

		public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

		public string GetHash(string input) => GetMD5Hash(input);

		public string GetMD5Hash(string input) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: return 14;
				case NamedSize.Medium: return 17;
				case NamedSize.Large: return 22;
				case NamedSize.Body: return 16;
				case NamedSize.Caption: return 12;
				case NamedSize.Header: return 96;
				case NamedSize.Title: return 24;
				case NamedSize.Subtitle: return 16;
				default: return 14;
			}
		}

		public Color GetNamedColor(string name) => Color.Default;

		public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
		{
			using (var client = new HttpClient())
				return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
		}

		public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStore(storeFolder);

		/// <summary>
		/// Only records the URI as an effect, whereas Android's platform starts an activity to open
		/// it.
		/// </summary>
		public void OpenUriAction(Uri uri) => phone.Effect("-> open " + uri);

		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			Timer timer = null;
			timer = new Timer(_ => phone.Queue.Enqueue(() =>
			{
				if (!callback())
					timer.Dispose();
			}), null, interval, interval);
		}

		public void QuitApplication() => phone.Close("-> app closed");

		/// <summary>
		/// Gives an empty size for every view, where Android measures the view through its
		/// renderer.
		/// </summary>
		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
	}

	/// <summary>No frames are drawn here, so the ticker never needs a timer.</summary>
	sealed class HostTicker : Ticker
	{
		/// <summary>
		/// Neither method starts or stops anything, so no tick is ever signalled, unlike Android's
		/// ticker, which ticks with the display's frames.
		/// </summary>
		protected override void EnableTimer() { }
		protected override void DisableTimer() { }
	}

	/// <summary>The system's own resources: none beyond the app's.</summary>
	sealed class SystemResources : ISystemResourcesProvider
	{
		/// <summary>
		/// Gives an empty dictionary here, while Android's provider also supplies the Device.Styles
		/// entries.
		/// </summary>
		public IResourceDictionary GetSystemResources() => new ResourceDictionary();
	}

	/// <summary>The app's private file store: a folder in the host's data folder.</summary>
	sealed class FolderStore : IIsolatedStorageFile
	{
		readonly string root;

		public FolderStore(string root)
		{
			this.root = root;
		}

		string Full(string path) => Path.Combine(root, path);

		public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

		public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

		public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

		public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
	}
}
