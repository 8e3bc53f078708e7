/*
 * Main tabbed page that creates one shared DatosGlobales object, loads stored settings into it or
 * creates and saves new ones, and corrects the current collection and problem ids. It then hands
 * the same object to the child pages in the order settings, collections, current. Each later
 * resize is copied into that shared object.
 */
using System;
using System.Linq;
using Xamarin.Forms.Xaml;

namespace GoMaster
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : Xamarin.Forms.TabbedPage
    {
        double width;
        double height;
        public DatosGlobales datosGlobales;
        

        public MainPage()
        {
            datosGlobales = new DatosGlobales();
            InitializeComponent();
            Inicializaciones();

        }

        void Inicializaciones()
        {
            // At construction these fields still hold their default 0; real sizes arrive later
            // through OnSizeAllocated.
            datosGlobales.height = height;
            datosGlobales.width = width;

            // Runs before the pages receive the shared object, so they get the settings and ids as
            // resolved here.
            RecuperarSettings();

            (Children[2] as PageSettings).ActualizarDatos(datosGlobales);
            (Children[1] as PageColecciones).ActualizarDatos(datosGlobales);
            (Children[0] as PageActual).ActualizarDatos(datosGlobales);
        }

        void RecuperarSettings()
        {
            var l_settings = App.DAUtil_Settings.GetAllSettings();

            // With no stored row, new settings are saved; otherwise the first stored row is used
            // and written back after Actualizar.
            if (l_settings.Count == 0)
            {
                datosGlobales.settings = new Settings();
                datosGlobales.settings.Actualizar();
                App.DAUtil_Settings.SaveSettings(datosGlobales.settings);
            }
            else
            {
                datosGlobales.settings = l_settings[0];
                datosGlobales.settings.Actualizar();
                App.DAUtil_Settings.EditSettings(datosGlobales.settings);
            }

            //si la Colección no encuentra el Id de la Colección hayamos el menor Id de las colecciones disponibles
            if (datosGlobales.Colecciones.Where(x=>x.Id==datosGlobales.IdColeccionActual).Count()==0)

            {
                // An id that matches no collection falls back to the smallest one: ids 3, 5, 9
                // with current 7 gives 3, and the problem resets to that collection's first
                // problem.
                datosGlobales.IdColeccionActual = datosGlobales.Colecciones.Min(x => x.Id);
                var l_coleccion = datosGlobales.Colecciones.Where(x => x.Id == datosGlobales.IdColeccionActual).FirstOrDefault();
                datosGlobales.IdProblemaActual = l_coleccion.NumProblemaIni;
            }

            var coleccion = datosGlobales.Colecciones.Where(x => x.Id == datosGlobales.IdColeccionActual).FirstOrDefault();

            if (!datosGlobales.EsColecEspecial)
            {
                // A problem outside the collection's range resets to its start, not the nearest
                // end: range 101–200 with problem 250 gives 101.
                if (coleccion.NumProblemaIni > datosGlobales.IdProblemaActual || coleccion.NumProblemaFin < datosGlobales.IdProblemaActual)
                {
                    datosGlobales.IdProblemaActual = coleccion.NumProblemaIni;
                }
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            this.width = width;
            this.height = height;

            // Both copies are updated so the shared object follows every resize.
            if (datosGlobales != null)
            {
                datosGlobales.height = height;
                datosGlobales.width = width;
            }
        }
    }
}
