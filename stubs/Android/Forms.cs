// Stand-in for Xamarin.Forms' Android platform start-up (Xamarin.Forms.Forms.Init in
// Xamarin.Forms.Platform.Android): installs the platform services Xamarin.Forms asks for (main
// thread, timers, animations ticker, open-URI, named sizes, isolated storage for the image cache,
// assemblies to scan for [Dependency]), the device info and the system resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            // Always Phone here, while Xamarin.Forms on Android picks Tablet or Phone from the
            // device's smallest screen width.
            Device.SetIdiom(TargetIdiom.Phone);
            Device.Info = new AndroidDeviceInfo();
            Device.PlatformServices = new AndroidPlatformServices(activity);
            DependencyService.Register<ISystemResourcesProvider, AndroidSystemResourcesProvider>();
        }

        /// <summary>A phone screen of 360 x 640 dp at 3 pixels per dp.</summary>
        sealed class AndroidDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// These sizes are fixed here, while Xamarin.Forms on Android reads them from the
            /// device's display metrics.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);

            public override Size ScaledScreenSize => new Size(360, 640);

            public override double ScalingFactor => 3;
        }

        sealed class AndroidPlatformServices : IPlatformServices
        {
            static readonly HttpClient s_http = new HttpClient();
            readonly Context _context;
            readonly Handler _handler = new Handler(Looper.MainLooper);

            public AndroidPlatformServices(Context context) => _context = context;

            public bool IsInvokeRequired => Looper.MyLooper() != Looper.MainLooper;

            /// <summary>
            /// Always Light here, while Xamarin.Forms on Android reads the night mode from the
            /// device's configuration.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => _handler.Post(action);

            public Ticker CreateTicker() => new AndroidTicker(_handler);

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            /// <summary>Android's text sizes in sp.</summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Default: return 14;
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Title: return 24;
                    case NamedSize.Subtitle: return 16;
                    default: throw new ArgumentOutOfRangeException(nameof(size));
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                var response = await s_http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            }

            /// <summary>The app's storage folder, where Xamarin.Forms caches downloaded images.</summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorageFile();

            /// <summary>As on Android: a VIEW intent for the URI; the phone prints it.</summary>
            public void OpenUriAction(Uri uri) => _context.StartActivity(new Intent(Intent.ActionView, uri.AbsoluteUri));

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                long delay = (long)interval.TotalMilliseconds;
                void Tick()
                {
                    if (callback())
                        _handler.PostDelayed(Tick, delay);
                }
                _handler.PostDelayed(Tick, delay);
            }

            public void QuitApplication() => (_context as Android.App.Activity)?.Finish();

            /// <summary>A text view's size from its text and font size; other views ask for 40 x 40.</summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                string text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? (view as Picker)?.Title;
                if (text == null)
                    return new SizeRequest(new Size(40, 40));
                double fontSize = (view as IFontElement)?.FontSize ?? 14;
                double width = Math.Max(1, text.Length) * fontSize * 0.55;
                int lines = double.IsInfinity(widthConstraint) || widthConstraint <= 0 ? 1 : (int)Math.Ceiling(width / widthConstraint);
                return new SizeRequest(new Size(Math.Min(width, double.IsInfinity(widthConstraint) ? width : widthConstraint), lines * fontSize * 1.4));
            }
        }

        /// <summary>Isolated storage: paths under the app's storage folder.</summary>
        sealed class AppStorageFile : IIsolatedStorageFile
        {
            static string Full(string path) => Path.Combine(Context.AppStorage, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        /// <summary>Animation frames every 16 ms on the main thread while an animation runs.</summary>
        sealed class AndroidTicker : Ticker
        {
            readonly Handler _handler;
            Timer _timer;

            public AndroidTicker(Handler handler) => _handler = handler;

            protected override void EnableTimer()
            {
                // A plain 16 ms timer posted to the main thread, while Xamarin.Forms on Android
                // ties its ticks to the display's frames.
                _timer = new Timer(_ => _handler.Post(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        /// <summary>The device styles (Device.Styles keys) that Xamarin.Forms looks up in the system resources.</summary>
        sealed class AndroidSystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                var resources = new ResourceDictionary();
                void Add(string key, double fontSize) =>
                    resources[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = fontSize } } };
                Add(Device.Styles.TitleStyleKey, 24);
                Add(Device.Styles.SubtitleStyleKey, 16);
                Add(Device.Styles.BodyStyleKey, 16);
                Add(Device.Styles.CaptionStyleKey, 12);
                Add(Device.Styles.ListItemTextStyleKey, 16);
                Add(Device.Styles.ListItemDetailTextStyleKey, 14);
                return resources;
            }
        }
    }
}
