// Stand-in for Xamarin.Forms.Platform.Android's Forms.Init and the Android platform services it
// installs: main-thread queue and timers (MainThread), an animation ticker, a phone screen, the
// "Android" runtime platform, system resources, Device.OpenUri, and the app's assemblies made known
// to the Registrar and DependencyService.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>Runs on the main thread at every OnCreate; the services are installed once per process.</summary>
        public static void Init(Context activity, Bundle bundle)
        {
            MainThread.Bind();
            if (IsInitialized)
                return;
            Device.PlatformServices = new ServiciosAndroid();
            Device.Info = new PantallaTelefono();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, RecursosSistema>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }

        class ServiciosAndroid : IPlatformServices
        {
            public bool IsInvokeRequired => !MainThread.IsMainThread;

            public string RuntimePlatform => Device.Android;

            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => MainThread.Post(action);

            public void StartTimer(TimeSpan interval, Func<bool> callback) => MainThread.StartTimer(interval, callback);

            public Ticker CreateTicker() => new TickerAndroid();

            // Android lists the assemblies loaded in the app domain: the head, the shared library,
            // the launcher (which holds the ad stand-in) and their references.
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToArray();

            public void OpenUriAction(Uri uri) => Screen.Open(uri);

            // Android's sizes in dp for the named font sizes.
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

            // No native view exists (no renderer draws here), so there is nothing to measure, hash,
            // download, store or quit; the app asks for none of these.
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw Sin(nameof(GetNativeSize));

            public Color GetNamedColor(string name) => throw Sin(nameof(GetNamedColor));

            public string GetHash(string input) => throw Sin(nameof(GetHash));

            public string GetMD5Hash(string input) => throw Sin(nameof(GetMD5Hash));

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw Sin(nameof(GetStreamAsync));

            public IIsolatedStorageFile GetUserStoreForApplication() => throw Sin(nameof(GetUserStoreForApplication));

            public void QuitApplication() => throw Sin(nameof(QuitApplication));

            static NotSupportedException Sin(string que) => new NotSupportedException(que + ": not in the Android stand-in");
        }

        /// <summary>A phone of 360 x 640 dp at density 3 (1080 x 1920 pixels), held upright.</summary>
        class PantallaTelefono : DeviceInfo
        {
            public PantallaTelefono() => CurrentOrientation = DeviceOrientation.Portrait;

            public override Size PixelScreenSize => new Size(Screen.Bounds.Width * ScalingFactor, Screen.Bounds.Height * ScalingFactor);

            public override Size ScaledScreenSize => Screen.Bounds.Size;

            public override double ScalingFactor => 3;
        }

        /// <summary>Android fills this with the Device.Styles text styles; the app uses none of them.</summary>
        class RecursosSistema : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>Animation frames come from the main thread every 16 ms while an animation runs.</summary>
        class TickerAndroid : Ticker
        {
            bool activo, programado;

            protected override void EnableTimer()
            {
                activo = true;
                if (programado)
                    return;
                programado = true;
                MainThread.StartTimer(MainThread.Frame, Fotograma);
            }

            protected override void DisableTimer() => activo = false;

            bool Fotograma()
            {
                if (activo)
                    SendSignals((int)MainThread.Frame.TotalMilliseconds);
                programado = activo;
                return activo;
            }
        }
    }
}
