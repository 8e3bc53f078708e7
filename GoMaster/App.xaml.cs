/*
 * Starts the Xamarin.Forms application with MainPage as its root page, and exposes two shared
 * data-access objects as static properties: one for user settings and one for progress statistics.
 * Each object is created on its first read and the same instance is returned afterwards, so every
 * caller works through one object per kind.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
namespace GoMaster
{
    public partial class App : Application
    {
        #region database
        private static DataAccess_Settings dbSettings;
        /// <summary>
        /// DA de opciones de usuario
        /// </summary>
        public static DataAccess_Settings DAUtil_Settings
        {
            get
            {
                // Creation is deferred until the first read rather than done at startup.
                if (dbSettings == null)
                {
                    dbSettings = new DataAccess_Settings();
                }
                return dbSettings;
            }
        }
        private static DataAccess_Resolucion dbResolucion;
        /// <summary>
        /// DA de estadisticas de progreso
        /// </summary>
        public static DataAccess_Resolucion DAUtil_Resolucion
        {
            get
            {
                if (dbResolucion == null)
                {
                    dbResolucion = new DataAccess_Resolucion();
                }
                return dbResolucion;
            }
        }
        #endregion

        public App()
        {
            // Loads the resources declared in App.xaml before the first page is built, so that
            // page can look them up.
            InitializeComponent();
            MainPage = new GoMaster.MainPage();
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
