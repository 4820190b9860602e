// Stand-in for the phone's screen, touch and renderer: the page lifecycle, a text screen and its commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
	/// <summary>How the phone starts: the command line's options and the host's settings.</summary>
	public class PhoneOptions
	{
		public string Api = "http://127.0.0.1:5080";
		public string Data = Path.Combine(Path.GetTempPath(), "jalbelio-phone");
		public string Link;
		public string Push;
		public Dictionary<string, string> Settings = new Dictionary<string, string>();

		public static PhoneOptions Parse(string[] args)
		{
			var o = new PhoneOptions();
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--api": o.Api = args[i + 1]; break;
					case "--data": o.Data = args[i + 1]; break;
					case "--link": o.Link = args[i + 1]; break;
					case "--push": o.Push = args[i + 1]; break;
					default: throw new ArgumentException("usage: [--api URL] [--data DIR] [--link URL [--push MSGID]]");
				}
			}
			return o;
		}
	}

	/// <summary>
	/// The phone: starts the app, runs the lifecycle a renderer runs, prints the screen and takes
	/// the user's commands. One at a time per process (Xamarin.Forms' state is static).
	/// </summary>
	public partial class Phone
	{
		readonly List<string> effects = new List<string>();
		readonly List<AlertArguments> alerts = new List<AlertArguments>();
		List<Page> shown = new List<Page>();
		Application app;
		/// <summary>The pickers the renderer watches, and the one whose chooser is open (a picker opens it when focused, even hidden).</summary>
		readonly HashSet<Picker> pickers = new HashSet<Picker>();
		Picker chooser;

		public UiQueue Queue { get; } = new UiQueue();

		/// <summary>The thread that runs the UI queue (the one running the current command).</summary>
		public int UiThread { get; private set; }

		/// <summary>True once the app closed, crashed or was quit.</summary>
		public bool Closed { get; private set; }

		/// <summary>Builds the app in the device's stead (registrations, settings, the App itself).</summary>
		private partial Application CreateApp(PhoneOptions options);

		/// <summary>Sets the network state the app sees and tells it of the change.</summary>
		partial void SetConnected(bool connected);

		/// <summary>Installs the platform, creates and starts the app; returns its first screen, what happened and the screen once it settled.</summary>
		public string Start(PhoneOptions options)
		{
			Directory.CreateDirectory(options.Data);
			HttpWatch.Start();
			Device.PlatformServices = new PlatformServices(this, options.Data);
			Device.SetIdiom(TargetIdiom.Phone);
			DependencyService.Register<ISystemResourcesProvider, SystemResources>();
			MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => alerts.Add(args));
			return OnUi(() =>
			{
				app = CreateApp(options);
				// Android's platform drops the modal pages when the app sets a new MainPage.
				app.PropertyChanged += (sender, e) =>
				{
					if (e.PropertyName == nameof(Application.MainPage))
						while (app.NavigationProxy.ModalStack.Count > 0)
							app.NavigationProxy.PopModalAsync(false);
				};
				app.SendStart();
				Lifecycle();
				Effect(Look().Text);
			});
		}

		/// <summary>Runs one command line; returns the effects it had and the screen after it.</summary>
		public string Run(string line)
		{
			var parts = line.Trim().Split(new[] { ' ' }, 2);
			var command = parts[0].ToLowerInvariant();
			var arg = parts.Length > 1 ? parts[1].Trim() : "";
			if (Closed)
				return "!! the app is closed\n";
			switch (command)
			{
				case "": case "screen": return OnUi(null);
				case "quit": Stop(); return "";
				case "wait": return OnUi(null, double.TryParse(arg, out var s) ? s : 1);
				case "sleep": return OnUi(() => app.SendSleep());
				case "resume": return OnUi(() => app.SendResume());
				case "offline": return OnUi(() => SetConnected(false));
				case "online": return OnUi(() => SetConnected(true));
				case "menu": return OnUi(() => Find<MasterDetailPage>().IsPresented = true);
				case "back": return OnUi(Back);
				case "answer": return OnUi(() => Answer(arg));
				case "tap": return OnUi(() => Act(Look().Targets, arg, "nothing to tap: "));
				case "row": return OnUi(() => Row(arg));
				case "more": return OnUi(More);
				case "type": return OnUi(() => Type(arg));
				case "pick": return OnUi(() => Pick(arg));
				default: return "!! commands: screen, tap TEXT, row N, more, menu, back, type TEXT, pick TEXT, answer TEXT, offline, online, wait N, sleep, resume, quit\n";
			}
		}

		/// <summary>Ends the app's part: stops listening for alerts; the process may go on (tests).</summary>
		public void Stop()
		{
			Closed = true;
			MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
		}

		/// <summary>An effect that leaves the app (open URL, share, close), printed with the next screen.</summary>
		public void Effect(string text)
		{
			lock (effects)
				effects.Add(text);
		}

		/// <summary>The app ended (closed itself or crashed): the effect is printed and commands stop.</summary>
		public void Close(string text)
		{
			Effect(text);
			Stop();
		}

		/// <summary>
		/// Runs the action on the UI thread (this one, with the UI queue as its context), lets the
		/// app settle (or seconds pass), then gives the effects and the screen.
		/// </summary>
		string OnUi(Action action, double seconds = 0)
		{
			var previous = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(Queue);
			UiThread = Environment.CurrentManagedThreadId;
			try
			{
				if (action != null)
					Guard(action);
				Pump(seconds);
				var text = new StringBuilder();
				lock (effects)
				{
					effects.ForEach(e => text.AppendLine(e));
					effects.Clear();
				}
				if (!Closed)
					text.Append(Guarded(() => Look().Text));
				return text.ToString();
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(previous);
			}
		}

		/// <summary>
		/// Runs queued work and the lifecycle. With seconds, until they passed; else until the queue
		/// stayed empty, with no request in flight and no thread-pool work waiting, for a moment (at
		/// most 30 s).
		/// </summary>
		void Pump(double seconds)
		{
			var clock = Stopwatch.StartNew();
			var quiet = Stopwatch.StartNew();
			var limit = seconds > 0 ? seconds * 1000 : 30000;
			while (!Closed && clock.ElapsedMilliseconds < limit)
			{
				Guard(Lifecycle);
				if (Closed)
					break;
				if (Queue.RunOne(10) || HttpWatch.InFlight > 0 || ThreadPool.PendingWorkItemCount > 0)
				{
					quiet.Restart();
					continue;
				}
				if (seconds <= 0 && quiet.ElapsedMilliseconds > 150)
					break;
			}
			Guard(Lifecycle);
		}

		/// <summary>An exception the app lets out ends it, as on a phone; the host prints it whole.</summary>
		void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (NotOnScreen e)
			{
				Effect("!! " + e.Message);
			}
			catch (Exception e)
			{
				Close("!! CRASH " + e);
			}
		}

		string Guarded(Func<string> text)
		{
			string result = "";
			Guard(() => result = text());
			return result;
		}

		#region Lifecycle

		/// <summary>The pages a renderer would show now: the top modal or MainPage, then each container's current page.</summary>
		List<Page> Visible()
		{
			var list = new List<Page>();
			if (app?.MainPage != null)
				AddVisible(app.NavigationProxy.ModalStack.LastOrDefault() ?? app.MainPage, list);
			return list;
		}

		static void AddVisible(Page page, List<Page> list)
		{
			if (page == null)
				return;
			list.Add(page);
			switch (page)
			{
				case NavigationPage n: AddVisible(n.CurrentPage, list); break;
				case MasterDetailPage m: AddVisible(m.Master, list); AddVisible(m.Detail, list); break;
				case MultiPage<Page> t: AddVisible(t.CurrentPage, list); break;
			}
		}

		/// <summary>What a renderer does after each navigation: pages that left disappear, new ones appear.</summary>
		void Lifecycle()
		{
			for (int round = 0; round < 20; round++)
			{
				var now = Visible();
				var gone = shown.Where(p => !now.Contains(p)).Reverse().ToList();
				var added = now.Where(p => !shown.Contains(p)).ToList();
				if (gone.Count == 0 && added.Count == 0)
					return;
				shown = now;
				foreach (var page in gone)
					page.SendDisappearing();
				foreach (var page in added)
				{
					page.IsPlatformEnabled = true;
					page.SendAppearing();
				}
			}
		}

		T Find<T>() where T : Page => (T)Visible().LastOrDefault(p => p is T) ?? throw new NotOnScreen("no " + typeof(T).Name + " on the screen");

		/// <summary>A command that finds nothing to act on: the host says so; the app goes on.</summary>
		class NotOnScreen : Exception
		{
			public NotOnScreen(string message) : base(message) { }
		}

		#endregion

		#region Commands

		/// <summary>Hardware back: dismisses an open alert as its cancel button would, else closes an open side menu, else the top page handles it or is popped; at the root the app closes.</summary>
		void Back()
		{
			var alert = alerts.LastOrDefault();
			var menu = Visible().OfType<MasterDetailPage>().LastOrDefault();
			var modal = app.NavigationProxy.ModalStack.LastOrDefault();
			if (alert != null)
			{
				alerts.Remove(alert);
				alert.SetResult(false);
			}
			else if (menu != null && menu.IsPresented)
				menu.IsPresented = false;
			else if (modal != null)
			{
				if (!modal.SendBackButtonPressed())
					app.MainPage.Navigation.PopModalAsync();
			}
			else if (!app.MainPage.SendBackButtonPressed())
				Close("-> app closed");
		}

		void Answer(string text)
		{
			var alert = alerts.LastOrDefault(a => Contains(a.Accept, text) || Contains(a.Cancel, text)) ?? throw new NotOnScreen("no alert has a button " + text);
			alerts.Remove(alert);
			alert.SetResult(Contains(alert.Accept, text));
		}

		void Act(List<(string Text, Action Act)> targets, string text, string missing)
		{
			var target = targets.FirstOrDefault(t => Contains(t.Text, text));
			(target.Act ?? throw new NotOnScreen(missing + text))();
		}

		void Row(string number)
		{
			var rows = Look().Rows;
			if (!int.TryParse(number, out var n) || n < 1 || n > rows.Count || rows[n - 1] == null)
				throw new NotOnScreen("no row to tap: " + number);
			rows[n - 1]();
		}

		/// <summary>The first list's last row comes into view (the user scrolled to the end).</summary>
		void More()
		{
			var (list, last) = Look().Lists.FirstOrDefault();
			(list ?? throw new NotOnScreen("no list")).SendCellAppearing(last);
		}

		void Type(string text)
		{
			var input = Look().Inputs.FirstOrDefault();
			switch (input)
			{
				case Entry e: e.Text = text; e.SendCompleted(); break;
				case SearchBar s: s.Text = text; s.OnSearchButtonPressed(); break;
				case Editor e: e.Text = text; e.SendCompleted(); break;
				default: throw new NotOnScreen("no text field");
			}
		}

		void Pick(string text)
		{
			foreach (var picker in Look().Pickers)
			{
				var index = picker.Items.ToList().FindIndex(i => Contains(i, text));
				if (index >= 0)
				{
					chooser = null;
					picker.SelectedIndex = index;
					return;
				}
			}
			throw new NotOnScreen("no choice " + text);
		}

		static bool Contains(string text, string part) => text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;

		#endregion

		#region Screen

		/// <summary>The screen as text, and what can be tapped on it.</summary>
		class Screen
		{
			public readonly StringBuilder Lines = new StringBuilder();
			public readonly List<(string Text, Action Act)> Targets = new List<(string, Action)>();
			public readonly List<Action> Rows = new List<Action>();
			public readonly List<(ListView List, Cell Last)> Lists = new List<(ListView, Cell)>();
			public readonly List<View> Inputs = new List<View>();
			public readonly List<Picker> Pickers = new List<Picker>();
			public string Text => Lines.ToString();

			public void Line(string text) => Lines.AppendLine(text);
		}

		Screen Look()
		{
			var screen = new Screen();
			var pages = Visible();
			var menu = pages.OfType<MasterDetailPage>().LastOrDefault();
			if (menu != null && menu.IsPresented)
				pages = pages.SkipWhile(p => p != menu).Skip(1).TakeWhile(p => p != menu.Detail).ToList();
			else if (menu != null)
				pages = pages.Where(p => p != menu.Master).ToList();
			var top = pages.LastOrDefault();
			if (top == null)
				return screen;
			var title = top.Title?.Trim();
			screen.Line($"== {(string.IsNullOrEmpty(title) ? "" : title + " ")}({top.GetType().Name})");
			if (menu != null && !menu.IsPresented)
			{
				var icon = Source(menu.Master.IconImageSource) ?? "menu";
				screen.Line("[toolbar] " + icon);
				screen.Targets.Add((icon, () => menu.IsPresented = true));
			}
			foreach (var item in pages.SelectMany(p => p.ToolbarItems))
			{
				var name = string.IsNullOrEmpty(item.Text) ? Source(item.IconImageSource) : item.Text;
				screen.Line("[toolbar] " + name);
				screen.Targets.Add((name, ((IMenuItemController)item).Activate));
			}
			foreach (var tabs in pages.OfType<MultiPage<Page>>())
			{
				screen.Line("[tabs] " + string.Join(" | ", tabs.Children.Select(c => c == tabs.CurrentPage ? "*" + c.Title + "*" : c.Title)));
				foreach (var child in tabs.Children)
					screen.Targets.Add((child.Title, () => tabs.CurrentPage = child));
			}
			var texts = new List<string>();
			Walk(top, screen, texts, null, null);
			texts.ForEach(screen.Line);
			if (chooser != null)
			{
				screen.Line($"[chooser{Prefixed(chooser.Title)}] {string.Join(" | ", chooser.Items)}");
				screen.Pickers.Add(chooser);
			}
			foreach (var alert in alerts)
				screen.Line($"!! ALERT {alert.Title}: {alert.Message} [{string.Join("/", new[] { alert.Accept, alert.Cancel }.Where(b => b != null))}]");
			return screen;
		}

		/// <summary>
		/// Adds the visible texts of the element and its children in tree order; taps go to the
		/// nearest tap gesture above, else to the row the element is in.
		/// </summary>
		void Walk(Element element, Screen screen, List<string> texts, Action row, List<object> items)
		{
			if (element is Picker watched && pickers.Add(watched))
				watched.FocusChangeRequested += (sender, e) => { e.Result = true; chooser = e.Focus ? watched : null; };
			if (element is VisualElement visual && !visual.IsVisible)
				return;
			string text = null;
			Action act = Tap(element) ?? row;
			switch (element)
			{
				case ListView list:
					WalkList(list, screen, texts);
					return;
				case Label label:
					text = label.FormattedText?.ToString() ?? label.Text;
					break;
				case Button button:
					text = "[button] " + button.Text;
					act = button.SendClicked;
					break;
				case Entry entry:
					text = $"[entry{Prefixed(entry.Placeholder)}] {entry.Text}";
					screen.Inputs.Add(entry);
					break;
				case SearchBar search:
					text = $"[search{Prefixed(search.Placeholder)}] {search.Text}";
					screen.Inputs.Add(search);
					break;
				case Editor editor:
					text = "[editor] " + editor.Text;
					screen.Inputs.Add(editor);
					break;
				case Picker picker:
					text = $"[picker{Prefixed(picker.Title)}] {picker.SelectedItem}";
					screen.Pickers.Add(picker);
					break;
				case Image image:
					text = Source(image.Source) is string source ? $"[image {source}]" : null;
					break;
				case WebView web:
					text = "[web: " + WebText(web.Source) + "]";
					break;
			}
			if (!string.IsNullOrWhiteSpace(text))
			{
				texts.Add(text);
				if (act != null)
					screen.Targets.Add((text, act));
			}
			items = ItemsOf(element) ?? items;
			foreach (var child in ((IElementController)element).LogicalChildren)
			{
				if (items != null && child.BindingContext != null && items.Contains(child.BindingContext))
					Row(screen, texts, child, FirstTap(child));
				else
					Walk(child, screen, texts, row, items);
			}
		}

		/// <summary>The items a templated container (a grid of options, a repeater) shows; its item views count as rows.</summary>
		static List<object> ItemsOf(Element element)
		{
			var type = element.GetType();
			if (type.GetProperty("ItemTemplate") == null || !(type.GetProperty("ItemsSource")?.GetValue(element) is IEnumerable items))
				return null;
			return items.Cast<object>().ToList();
		}

		void WalkList(ListView list, Screen screen, List<string> texts)
		{
			if (list.Header is View header)
				Walk(header, screen, texts, null, null);
			var templated = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
			Cell last = null;
			if (list.IsGroupingEnabled)
			{
				for (int g = 0; g < templated.Count; g++)
				{
					var group = templated.GetGroup(g);
					var groupIndex = g;
					if (group.HeaderContent != null)
						texts.Add("  -- " + string.Join(" | ", CellTexts(group.HeaderContent, screen, null)));
					for (int i = 0; i < group.Count; i++)
					{
						var index = i;
						var cell = last = group[i];
						Row(screen, texts, cell, () => list.NotifyRowTapped(groupIndex, index, cell));
					}
				}
			}
			else
			{
				for (int i = 0; i < templated.Count; i++)
				{
					var index = i;
					var cell = last = templated[i];
					Row(screen, texts, cell, () => list.NotifyRowTapped(index, cell));
				}
			}
			if (last != null)
				screen.Lists.Add((list, last));
			if (list.Footer is View footer)
				Walk(footer, screen, texts, null, null);
		}

		void Row(Screen screen, List<string> texts, Element item, Action tap)
		{
			var rowTexts = item is Cell cell ? CellTexts(cell, screen, tap) : WalkTexts(item, screen, tap);
			var text = string.Join(" | ", rowTexts);
			texts.Add($"  {screen.Rows.Count + 1}. {text}");
			screen.Rows.Add(tap);
			if (tap != null)
				screen.Targets.Add((text, tap));
		}

		List<string> CellTexts(Cell cell, Screen screen, Action tap)
		{
			switch (cell)
			{
				case TextCell t: return new[] { t.Text, t.Detail }.Where(s => !string.IsNullOrEmpty(s)).ToList();
				case ViewCell v: return v.View == null ? new List<string>() : WalkTexts(v.View, screen, tap);
				default: return new List<string>();
			}
		}

		List<string> WalkTexts(Element element, Screen screen, Action tap)
		{
			var texts = new List<string>();
			Walk(element, screen, texts, tap, null);
			return texts;
		}

		/// <summary>The tap of the element's own tap gesture, if it has one (sender: the element).</summary>
		static Action OwnTap(Element element)
		{
			if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
				return () => tap.SendTapped(view);
			return null;
		}

		/// <summary>The tap of the nearest tap gesture on the element or its parents (sender: the view that has it).</summary>
		static Action Tap(Element element)
		{
			for (var e = element; e != null && !(e is Page) && !(e is Cell); e = e.Parent)
				if (OwnTap(e) is Action tap)
					return tap;
			return null;
		}

		/// <summary>The first tap gesture in the element's tree (a grid cell's image, a strip item).</summary>
		static Action FirstTap(Element element) =>
			OwnTap(element) ?? ((IElementController)element).LogicalChildren.Select(FirstTap).FirstOrDefault(t => t != null);

		static string Prefixed(string text) => string.IsNullOrEmpty(text) ? "" : " " + text;

		static string Source(ImageSource source)
		{
			switch (source)
			{
				case FileImageSource file: return file.File;
				case UriImageSource uri: return uri.Uri?.ToString();
				case null: return null;
				default: return source.GetType().Name;
			}
		}

		static string WebText(WebViewSource source)
		{
			switch (source)
			{
				case UrlWebViewSource url: return url.Url;
				case HtmlWebViewSource html: return string.Join(" ", (html.Html ?? "").Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()));
				default: return "";
			}
		}

		#endregion
	}
}
