// Part of the phone stand-in, which stands in for an Android phone (see README).
// The phone, for the command loop and for tests: starts the server stand-in and the app's activity
// on a main thread of its own, waits until the app is idle, shows the screen as text and carries
// out the commands (tap, type, pick, toggle, date, back, menu, alert, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Microsoft.Extensions.Hosting;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace Stubs.Phone
{
    /// <summary>A command the phone cannot carry out (no such element, wrong kind, disabled, ...).</summary>
    public sealed class PhoneException : Exception
    {
        public PhoneException(string message) : base(message)
        {
        }
    }

    public sealed class PhoneDriver : IDisposable
    {
        readonly PhoneOptions _options;
        readonly object _eventsLock = new object();
        readonly List<string> _pending = new List<string>();
        readonly List<string> _log = new List<string>();
        HttpActivity _http;
        IHost _server;
        Thread _mainThread;
        Handler _handler;
        Activity _activity;
        IReadOnlyList<Target> _targets;
        string _lastScreen;
        volatile bool _closed;

        PhoneDriver(PhoneOptions options)
        {
            _options = options;
        }

        /// <summary>The screen right after the activity's OnCreate, before the app has done anything more.</summary>
        public string LaunchScreen { get; private set; }

        /// <summary>The app storage folder of this phone.</summary>
        public string Storage => _options.Storage;

        /// <summary>False once the app has closed (back at its first screen), crashed or quit.</summary>
        public bool IsRunning => !_closed;

        /// <summary>Every line the phone has printed for what the app handed it (OPEN, DIAL, EMAIL, SHARE, TOAST, CRASH, ...).</summary>
        public IReadOnlyList<string> Log
        {
            get { lock (_eventsLock) return _log.ToList(); }
        }

        public static PhoneDriver Start(params string[] args) => Start(PhoneOptions.Parse(args));

        public static PhoneDriver Start(PhoneOptions options)
        {
            var phone = new PhoneDriver(options);
            phone.Launch();
            return phone;
        }

        void Launch()
        {
            if (_options.Fresh && Directory.Exists(_options.Storage))
                Directory.Delete(_options.Storage, true);
            Directory.CreateDirectory(_options.Storage);
            Context.AppStorage = _options.Storage;
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", _options.ServerUrl);
            // The phone's locale, as on a US phone: the app's StringFormat '{0:c0}' labels show dollars.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-US");

            if (!_options.NoServer)
                _server = AppHost.StartServer(_options.ServerArgs.ToArray());
            _http = new HttpActivity();
            Context.ActivityStarted += OnActivityStarted;
            Toast.Shown += OnToastShown;
            Looper.UncaughtException += OnUncaughtException;

            using (var ready = new ManualResetEventSlim())
            {
                _mainThread = new Thread(() =>
                {
                    Looper.PrepareMainLooper();
                    ready.Set();
                    Looper.Loop();
                }) { Name = "main", IsBackground = true };
                _mainThread.Start();
                ready.Wait();
            }
            _handler = new Handler(Looper.MainLooper);

            LaunchScreen = OnMain(() =>
            {
                AppHost.InstallSettings(_options.AppSettings);
                _activity = AppHost.CreateMainActivity();
                _activity.Finished += OnActivityFinished;
                _activity.PerformCreate(null);
                return ReadScreen();
            });
        }

        /// <summary>Waits until the app is idle, then returns the screen; its numbers are the ones the next command uses.</summary>
        public string Screen()
        {
            bool idle = WaitIdle();
            var text = _closed ? "== (app closed) ==\n" + TakeEvents() : OnMain(ReadScreen);
            return idle ? text : text + $"(the app was still busy after {_options.TimeoutMilliseconds} ms)\n";
        }

        /// <summary>
        /// Waits until nothing runs or is queued on the main thread, no HTTP request is in flight and
        /// no popup is shown (unless an alert waits for an answer), for the quiet time on end.
        /// Returns false if that did not happen within the time-out.
        /// </summary>
        public bool WaitIdle()
        {
            var clock = Stopwatch.StartNew();
            long quietSince = -1;
            while (clock.ElapsedMilliseconds < _options.TimeoutMilliseconds)
            {
                if (_closed)
                    return true;
                bool idle = Looper.MainLooper.Queue.IsIdle && _http.InFlight == 0
                    && (PopupNavigation.Instance.PopupStack.Count == 0 || Platform?.CurrentAlert != null);
                if (!idle)
                    quietSince = -1;
                else if (quietSince < 0)
                    quietSince = clock.ElapsedMilliseconds;
                else if (clock.ElapsedMilliseconds - quietSince >= _options.QuietMilliseconds)
                    return true;
                Thread.Sleep(10);
            }
            return false;
        }

        public string Tap(int number) => Command(number, target =>
        {
            switch (target.Kind)
            {
                case TargetKind.Button:
                    var button = (Button)target.Element;
                    // A real touch on a disabled button does nothing, but here Enabled throws, so
                    // the command prints the element as disabled instead of leaving the screen as
                    // it was.
                    Enabled(button, number);
                    button.SendPressed();
                    button.SendReleased();
                    button.SendClicked();
                    break;
                case TargetKind.Tap:
                    var view = (View)target.Element;
                    Enabled(view, number);
                    SendTaps(view);
                    break;
                case TargetKind.Row:
                    // A real tap on a disabled row is ignored; here it throws a PhoneException,
                    // which the command prints as an error.
                    if (!target.Cell.IsEnabled || !target.List.IsEnabled)
                        throw new PhoneException($"row {number} is disabled");
                    // The row tap goes straight to the ListView, so no touch or selection
                    // animation runs as it would on a device.
                    target.List.NotifyRowTapped(target.Row, target.Cell);
                    break;
                case TargetKind.Toolbar:
                    ((IMenuItemController)target.Element).Activate();
                    break;
                case TargetKind.Entry:
                    if (target.Element is VisualElement input)
                        Platform.SetFocus(input);
                    break;
                case TargetKind.Switch:
                case TargetKind.Check:
                    ToggleTarget(target, number);
                    break;
                case TargetKind.Picker:
                    throw new PhoneException($"{number} is a picker: pick {number} ITEM");
                case TargetKind.Date:
                    throw new PhoneException($"{number} is a date picker: date {number} YYYY-MM-DD");
            }
        });

        public string Type(int number, string text) => Command(number, target =>
        {
            switch (target.Element)
            {
                case InputView input:
                    Enabled(input, number);
                    if (input.IsReadOnly)
                        throw new PhoneException($"entry {number} is read-only");
                    Platform.SetFocus(input);
                    // The whole text is set in one step, cut to MaxLength. A keyboard would enter
                    // it key by key and raise a text change for each character.
                    input.Text = input.MaxLength >= 0 && text.Length > input.MaxLength ? text.Substring(0, input.MaxLength) : text;
                    Platform.SetFocus(null);
                    break;
                default:
                    throw new PhoneException($"{number} is no entry");
            }
        });

        public string Pick(int number, string item) => Command(number, target =>
        {
            if (!(target.Element is Picker picker))
                throw new PhoneException($"{number} is no picker");
            Enabled(picker, number);
            int index = picker.Items.ToList().FindIndex(i => string.Equals(i?.Trim(), item.Trim(), StringComparison.OrdinalIgnoreCase));
            if (index < 0)
                throw new PhoneException($"picker {number} has no \"{item}\"; it has: {string.Join(" | ", picker.Items)}");
            // Focus is set before the change and cleared after it, so the Focused and Unfocused
            // handlers run around it. The picker's dialog itself is never shown.
            Platform.SetFocus(picker);
            // The index comes from a trimmed, case-insensitive match, so "  texas " picks the item
            // "Texas".
            picker.SelectedIndex = index;
            Platform.SetFocus(null);
        });

        public string Toggle(int number) => Command(number, target =>
        {
            if (target.Kind != TargetKind.Switch && target.Kind != TargetKind.Check)
                throw new PhoneException($"{number} is no switch or check box");
            ToggleTarget(target, number);
        });

        public string Date(int number, DateTime date) => Command(number, target =>
        {
            if (!(target.Element is DatePicker datePicker))
                throw new PhoneException($"{number} is no date picker");
            Enabled(datePicker, number);
            // A real date dialog only offers dates between MinimumDate and MaximumDate; here a
            // date outside that range throws instead.
            if (date.Date < datePicker.MinimumDate || date.Date > datePicker.MaximumDate)
                throw new PhoneException($"date picker {number} takes {datePicker.MinimumDate:yyyy-MM-dd} to {datePicker.MaximumDate:yyyy-MM-dd}");
            Platform.SetFocus(datePicker);
            datePicker.Date = date.Date;
            Platform.SetFocus(null);
        });

        /// <summary>The back key.</summary>
        public string Back() => Command(() => _activity.OnBackPressed());

        /// <summary>Opens the side menu (the flyout of the page shown), as a swipe from the edge does.</summary>
        public string Menu() => Command(() =>
        {
            if (Platform.CurrentAlert != null)
                throw new PhoneException("an alert is open: alert BUTTON");
            var flyoutPage = Platform.TopPage as FlyoutPage ?? throw new PhoneException("this screen has no side menu");
            flyoutPage.IsPresented = true;
        });

        /// <summary>Answers the open alert with the button of that text.</summary>
        public string Alert(string button)
        {
            OnMain<object>(() =>
            {
                var alert = Platform.CurrentAlert ?? throw new PhoneException("no alert is open");
                if (string.Equals(alert.Accept, button, StringComparison.OrdinalIgnoreCase))
                    Platform.AnswerAlert(true);
                else if (string.Equals(alert.Cancel, button, StringComparison.OrdinalIgnoreCase))
                    Platform.AnswerAlert(false);
                else
                    throw new PhoneException($"the alert has no button \"{button}\"");
                return null;
            });
            return Screen();
        }

        /// <summary>The number of the first numbered element on the last screen whose line contains the text.</summary>
        public int Find(string text)
        {
            if (_lastScreen == null)
                Screen();
            foreach (var line in _lastScreen.Split('\n'))
            {
                var trimmed = line.TrimStart();
                if (trimmed.StartsWith("[") && trimmed.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                    return int.Parse(trimmed.Substring(1, trimmed.IndexOf(']') - 1), CultureInfo.InvariantCulture);
            }
            throw new PhoneException($"nothing numbered on the screen says \"{text}\"");
        }

        /// <summary>One command line as standard input takes it; returns what the phone prints after it.</summary>
        public string Run(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (parts.Length == 0 ? "" : parts[0].ToLowerInvariant())
                {
                    case "tap": return Tap(Number(parts));
                    case "type": return Type(Number(parts), Rest(parts, "TEXT"));
                    case "pick": return Pick(Number(parts), Rest(parts, "ITEM"));
                    case "toggle": return Toggle(Number(parts));
                    case "date":
                        if (!DateTime.TryParseExact(Rest(parts, "YYYY-MM-DD"), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                            throw new PhoneException("date N YYYY-MM-DD");
                        return Date(Number(parts), date);
                    case "back": return Back();
                    case "menu": return Menu();
                    case "alert": return Alert(line.Trim().Substring(parts[0].Length).Trim());
                    case "quit": Quit(); return "";
                    default: throw new PhoneException("commands: tap N, type N TEXT, pick N ITEM, toggle N, date N YYYY-MM-DD, back, menu, alert BUTTON, quit");
                }
            }
            catch (PhoneException e)
            {
                return $"! {e.Message}\n";
            }
        }

        public void Quit()
        {
            if (_mainThread == null)
                return;
            if (!_closed && _activity != null)
            {
                using (var done = new ManualResetEventSlim())
                {
                    if (_handler.Post(() => { _activity.Finish(); done.Set(); }))
                        done.Wait(5000);
                }
            }
            _closed = true;
            Looper.MainLooper.Quit();
            _mainThread.Join(5000);
            _mainThread = null;
            if (_activity is FormsAppCompatActivity formsActivity)
                formsActivity.Platform?.Dispose();
            Context.ActivityStarted -= OnActivityStarted;
            Toast.Shown -= OnToastShown;
            Looper.UncaughtException -= OnUncaughtException;
            _http.Dispose();
            if (_server != null)
            {
                _server.StopAsync().GetAwaiter().GetResult();
                _server.Dispose();
                _server = null;
            }
        }

        public void Dispose() => Quit();

        Platform Platform => (_activity as FormsAppCompatActivity)?.Platform;

        string Command(int number, Action<Target> action) => Command(() =>
        {
            if (Platform.CurrentAlert != null)
                throw new PhoneException("an alert is open: alert BUTTON");
            if (number < 1 || number > _targets.Count)
                throw new PhoneException($"no element {number} on this screen");
            action(_targets[number - 1]);
        });

        string Command(Action action)
        {
            if (_closed)
                throw new PhoneException("the app is not running");
            if (_targets == null)
                Screen();
            OnMain<object>(() => { action(); return null; });
            return Screen();
        }

        /// <summary>A switch flips; a check box of the app's own is touched (its own tap handling), or flips if it has none.</summary>
        void ToggleTarget(Target target, int number)
        {
            var view = (View)target.Element;
            Enabled(view, number);
            if (view is Switch toggle)
                toggle.IsToggled = !toggle.IsToggled;
            else if (ScreenText.IsTappable(view))
                SendTaps(view);
            else
            {
                var property = ScreenText.CheckedProperty(view);
                property.SetValue(view, !(bool)property.GetValue(view));
            }
        }

        static void SendTaps(View view)
        {
            // Only recognizers that need one tap fire, each once. A single real tap also leaves
            // double-tap recognizers untouched.
            foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>().Where(r => r.NumberOfTapsRequired == 1).ToList())
                recognizer.SendTapped(view);
        }

        static void Enabled(VisualElement element, int number)
        {
            if (!element.IsEnabled)
                throw new PhoneException($"{number} is disabled");
        }

        static int Number(string[] parts)
        {
            if (parts.Length < 2 || !int.TryParse(parts[1], out int number))
                throw new PhoneException($"{parts[0]} needs an element number");
            return number;
        }

        static string Rest(string[] parts, string what)
        {
            if (parts.Length < 3)
                throw new PhoneException($"{parts[0]} N {what}");
            return parts[2];
        }

        string ReadScreen()
        {
            Platform?.UpdatePages();
            var screen = ScreenText.Read(Platform);
            _targets = screen.Targets;
            _lastScreen = screen.Text;
            return screen.Text + TakeEvents();
        }

        string TakeEvents()
        {
            lock (_eventsLock)
            {
                var text = string.Concat(_pending.Select(e => e + "\n"));
                _pending.Clear();
                return text;
            }
        }

        void Event(string line)
        {
            lock (_eventsLock)
            {
                _pending.Add(line);
                _log.Add(line);
            }
        }

        /// <summary>Runs on the main thread and waits for it, as a touch does.</summary>
        T OnMain<T>(Func<T> func)
        {
            if (_closed)
                throw new PhoneException("the app is not running");
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                if (!_handler.Post(() =>
                {
                    try { result = func(); }
                    catch (PhoneException e) { error = e; }
                    finally { done.Set(); }
                }))
                    throw new PhoneException("the app is not running");
                var clock = Stopwatch.StartNew();
                while (!done.Wait(100))
                {
                    if (_closed)
                        throw new PhoneException("the app is not running");
                    if (clock.ElapsedMilliseconds > _options.TimeoutMilliseconds)
                        throw new PhoneException($"the app's main thread has been busy for {_options.TimeoutMilliseconds} ms");
                }
            }
            if (error != null)
                throw error;
            return result;
        }

        void OnActivityStarted(object sender, Intent intent)
        {
            switch (intent.Action)
            {
                case Intent.ActionDial:
                    Event($"DIAL {Strip(intent.Data, "tel:")}");
                    break;
                case Intent.ActionSendto:
                    intent.Extras.TryGetValue(Intent.ExtraSubject, out var subject);
                    Event($"EMAIL {Strip(intent.Data, "mailto:")} {subject}");
                    break;
                case Intent.ActionSend:
                    intent.Extras.TryGetValue(Intent.ExtraStream, out var file);
                    Event($"SHARE {file} {(file != null && File.Exists(file) ? new FileInfo(file).Length : 0)}");
                    break;
                case Intent.ActionView:
                    Event($"OPEN {intent.Data}");
                    break;
                default:
                    Event($"INTENT {intent.Action} {intent.Data}");
                    break;
            }
        }

        static string Strip(string data, string scheme) =>
            data != null && data.StartsWith(scheme, StringComparison.OrdinalIgnoreCase) ? data.Substring(scheme.Length) : data;

        void OnToastShown(object sender, Toast toast) => Event($"TOAST {toast.Text}");

        void OnActivityFinished(object sender, EventArgs e)
        {
            Event("APP CLOSED");
            _closed = true;
        }

        void OnUncaughtException(object sender, Exception e)
        {
            Event($"CRASH {e.GetType().Name}: {e.Message}");
            Console.Error.WriteLine(e);
            _closed = true;
        }
    }
}
