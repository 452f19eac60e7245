// Part of the stand-in for the Android host: the platform services that Xamarin.Forms needs,
// answered for a phone screen of ScreenWidth x ScreenHeight, reporting Android.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Math.Shared.Interface;
using Math.Shared.Interfaces;
using Math.Shared.Service;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Math.Host
{
    public class HostPlatform : IPlatformServices
    {
        public const double Width = 360, Height = 640;

        readonly UiThread _ui;
        readonly string _dataDir;

        HostPlatform(UiThread ui, string dataDir)
        {
            _ui = ui;
            _dataDir = dataDir;
        }

        /// <summary>
        /// What MainActivity does before LoadApplication: the screen, Forms and the device services.
        /// </summary>
        public static void Init(UiThread ui, string dataDir)
        {
            MathApp.ScreenWidth = Width;
            MathApp.ScreenHeight = Height;
            MathApp.SafeTopMargin = 30d;
            Device.PlatformServices = new HostPlatform(ui, dataDir);
            Device.Info = new HostDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.RegisterSingleton<IDeserializer>(new PropertyStore(Path.Combine(dataDir, "PropertyStore.forms")));
            Directory.CreateDirectory(dataDir);
            DependencyService.RegisterSingleton<IFileHelper>(new FileHelper(dataDir));
            DependencyService.RegisterSingleton<INativeFunctions>(new NativeFunctions());
            DependencyService.RegisterSingleton<IMessagingManager>(new Math.Stubs.MessagingManager());
            DependencyService.RegisterSingleton<IZhiFuManager>(new Math.Stubs.ZhiFuManager());
        }

        public bool IsInvokeRequired => !_ui.IsOnThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light here, whatever the host does; Forms on Android reports Dark when the
        /// device's night mode is on.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _ui.Post(_ => action(), null);

        public Ticker CreateTicker() => new HostTicker(_ui);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 20;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
                return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new StorageFolder(Path.Combine(_dataDir, "storage"));

        /// <summary>
        /// Only prints the address, where the Android platform hands it to the app that opens it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("(opens " + uri + ")");

        public void QuitApplication() => Environment.Exit(0);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _ui.Post(__ =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }, null), null, interval, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// A rough text measure: 0.6 of the font size a character, 1.3 a line.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            var width = double.IsInfinity(widthConstraint) ? Width : widthConstraint;
            switch (view)
            {
                case Label label:
                    var text = label.FormattedText?.ToString() ?? label.Text ?? string.Empty;
                    var size = label.FontSize > 0 ? label.FontSize : 14;
                    var textWidth = text.Length * size * 0.6;
                    var lines = System.Math.Max(1, System.Math.Ceiling(textWidth / System.Math.Max(width, 1)));
                    return new SizeRequest(new Size(System.Math.Min(width, textWidth), size * 1.3 * lines));
                case InputView _:
                case Button _:
                    return new SizeRequest(new Size(System.Math.Min(width, 200), 40));
                default:
                    return new SizeRequest(new Size(40, 40));
            }
        }

        /// <summary>
        /// The app's own storage, where Forms caches downloaded images: a folder of the data folder.
        /// </summary>
        class StorageFolder : IIsolatedStorageFile
        {
            readonly string _root;

            public StorageFolder(string root)
            {
                _root = root;
                Directory.CreateDirectory(root);
            }

            string Full(string path) => Path.Combine(_root, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
        }

        class HostTicker : Ticker
        {
            readonly UiThread _ui;
            Timer _timer;

            public HostTicker(UiThread ui)
            {
                _ui = ui;
            }

            protected override void EnableTimer()
            {
                _timer = new Timer(_ => _ui.PostTick(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        class HostDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(Width, Height);

            public override Size ScaledScreenSize => new Size(Width, Height);

            /// <summary>
            /// Fixed at 1, so the pixel and scaled sizes are both 360x640; on Android the factor is
            /// the screen density, and pixel sizes are that many times the scaled ones.
            /// </summary>
            public override double ScalingFactor => 1;
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>
        /// Application.Properties, kept in a file of the data folder as the platform keeps them.
        /// </summary>
        class PropertyStore : IDeserializer
        {
            readonly string _path;
            readonly DataContractSerializer _serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

            public PropertyStore(string path)
            {
                _path = path;
            }

            public Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                if (!File.Exists(_path)) return Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>());
                using (var stream = File.OpenRead(_path))
                    return Task.FromResult((IDictionary<string, object>)_serializer.ReadObject(stream));
            }

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                using (var stream = File.Create(_path))
                    _serializer.WriteObject(stream, new Dictionary<string, object>(properties));
                return Task.CompletedTask;
            }
        }
    }
}
