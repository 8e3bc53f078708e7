/*
 * Lists the problem collections with progress figures computed from stored resolutions.
 * ActualizarDatos(DatosGlobales) must run first: it keeps the shared DatosGlobales, binds the list
 * and fills it. Later calls, including each OnAppearing, only recompute the current collection and
 * the special ones. Tapping a collection makes it current in the shared data and opens its page
 * modally, unless the marked or bugs collection is selected and its stored resolutions are empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GoMaster.Idiomas;

namespace GoMaster
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageColecciones : ContentPage
    {
        DatosGlobales datosGlobales;
        /// <summary>
        /// Bound as the list's ItemsSource, so items added here show up in the list; it is filled
        /// only while empty.
        /// </summary>
        ObservableCollection<ColeccionViewModel> ocColecciones = new ObservableCollection<ColeccionViewModel>();
        public ObservableCollection<ColeccionViewModel> OCcolecciones { get{ return ocColecciones; } }

        public PageColecciones()
        {
            InitializeComponent();
            Title = Textos.TabColecciones;
        }

        public void ActualizarDatos(DatosGlobales datGlobales)
        {
            datosGlobales = datGlobales;
            // Example: 11 first-try solves after 6 days of use, or 101 solves alone, shows the
            // button. Nothing in this class hides it again.
            if((datosGlobales.settings.Resueltos1a > 10 && datosGlobales.settings.DiasIniciadaApp > 5) || datosGlobales.settings.Resueltos1a > 100) gridBotonInstalarPro.IsVisible = true;
            this.ListaColecciones.ItemsSource = ocColecciones;

            ActualizarDatos();
            BindingContext = ListaColecciones;
        }

        /// <summary>
        /// Reads datosGlobales directly, so it depends on the overload above having stored it.
        /// </summary>
        public void ActualizarDatos()
        {
            // The first call builds one view model per collection; later calls update the existing
            // view models in place.
            if (ocColecciones.Count() == 0)
            {
                foreach (var x in datosGlobales.Colecciones)
                {
                    List<int> _listaIdsColecciones = datosGlobales.ListaIdsColecciones;
                    // Only resolutions whose collection id is in ListaIdsColecciones are kept.
                    List<Resolucion> _listaResoluciones = App.DAUtil_Resolucion.GetResolucionesFromColeccionOrMarkeds(x.Id).Where(g => _listaIdsColecciones.Contains(g.IdColeccion)).ToList();
                    // For a special collection, the filtered resolutions define its problem range
                    // 1..Count. They are also saved in shared data, where IrColeccionNew checks
                    // whether they are empty.
                    if (DatosGlobales.EsColeccionEspecial(x.Id))
                    {
                        if (DatosGlobales.EsColeccionMarcados(x.Id)) datosGlobales.ResolucionesMarcados = _listaResoluciones;
                        if (DatosGlobales.EsColeccionBugs(x.Id)) datosGlobales.ResolucionesBugs = _listaResoluciones;

                        x.NumProblemaIni = 1; x.NumProblemaFin = _listaResoluciones.Count;
                    }
                    int _resueltos1a = _listaResoluciones.Where(g => g.ResolucionEnum.Equals((int)Constants.Resolucion.resuelto1a)).Count();
                    int _resueltos2a = _listaResoluciones.Where(g => g.ResolucionEnum.Equals((int)Constants.Resolucion.resuelto2a)).Count();
                    // Failures are the sum of Intentos over all kept resolutions.
                    int _numFallos = 0; _listaResoluciones.ForEach(g => _numFallos += g.Intentos);
                    // Example: 3 first-try and 2 second-try solves out of 20 problems gives 500 /
                    // 20 = 25. With no solves the division is skipped, so a NumProblemas of 0 is
                    // never used as a divisor.
                    int _porcentaje = 100 * (_resueltos1a + _resueltos2a); if (_porcentaje > 0) _porcentaje /= x.NumProblemas;
                    x.Porcentaje = _porcentaje; x.Resueltos1a = _resueltos1a; x.Resueltos2a = _resueltos2a; x.NumFallosTotales = _numFallos;
                    ocColecciones.Add(new ColeccionViewModel(x));
                }
            }
            else
            {
                foreach(var x in ocColecciones)
                {
                    // Other collections keep the figures from the first pass.
                    if(x.Id == datosGlobales.IdColeccionActual || DatosGlobales.EsColeccionEspecial(x.Id))
                    {
                        List<int> _listaIdsColecciones = datosGlobales.ListaIdsColecciones;
                        List<Resolucion> _listaResoluciones = App.DAUtil_Resolucion.GetResolucionesFromColeccionOrMarkeds(x.Id).Where(g => _listaIdsColecciones.Contains(g.IdColeccion)).ToList();
                        if (DatosGlobales.EsColeccionEspecial(x.Id))
                        {
                            if (DatosGlobales.EsColeccionMarcados(x.Id)) datosGlobales.ResolucionesMarcados = _listaResoluciones;
                            if (DatosGlobales.EsColeccionBugs(x.Id)) datosGlobales.ResolucionesBugs = _listaResoluciones;

                            // Unlike the first pass, this also sets NumProblemas and updates the
                            // matching shared collection, so its range follows the current
                            // resolution count.
                            x.NumProblemaIni = 1; x.NumProblemaFin = _listaResoluciones.Count; x.NumProblemas = _listaResoluciones.Count;
                            datosGlobales.Colecciones.First(c => c.Id == x.Id).NumProblemaFin = _listaResoluciones.Count;
                        }
                        int _resueltos1a = _listaResoluciones.Where(g => g.ResolucionEnum.Equals((int)Constants.Resolucion.resuelto1a)).Count();
                        int _resueltos2a = _listaResoluciones.Where(g => g.ResolucionEnum.Equals((int)Constants.Resolucion.resuelto2a)).Count();
                        int _numFallos = 0; _listaResoluciones.ForEach(g => _numFallos += g.Intentos);
                        int _porcentaje = 100 * (_resueltos1a + _resueltos2a); if (_porcentaje > 0) _porcentaje /= x.NumProblemas;
                        x.Porcentaje = _porcentaje; x.Resueltos1a = _resueltos1a; x.Resueltos2a = _resueltos2a; x.NumFallosTotales = _numFallos;
                        // Share of solves made on the first try: 3 and 2 gives 300 / 5 = 60. The
                        // guard means zero solves give 0 instead of dividing by zero.
                        x.Porcentaje1a = (_resueltos1a == 0) ? 0 : 100*_resueltos1a/(_resueltos1a+_resueltos2a);
                    }
                }
            }
        }

        protected override void OnAppearing()
        {
            ActualizarDatos();
        }

        public void IrColeccionNew(object sender, EventArgs args)
        {
            // The button's CommandParameter carries the collection id as text; int.Parse throws if
            // it is not numeric.
            string _sCommandParameter = ((Button)sender).CommandParameter.ToString();
            int idColeccion = int.Parse(_sCommandParameter);
            Console.WriteLine("*********************** ID: " + _sCommandParameter);

            DatosConfigEtc.EvitarDobleClick(sender);
            
			// Reloads the shared data from the parent MainPage. The cast throws if the parent is a
			// different type.
			datosGlobales = ((MainPage)Parent).datosGlobales;
            // Switching to another collection clears the current problem with -1.
            if (datosGlobales.IdColeccionActual != idColeccion) datosGlobales.IdProblemaActual = -1;
            datosGlobales.IdColeccionActual = idColeccion;

            if ( datosGlobales.EsColecMarcados && datosGlobales.ResolucionesMarcados.Count == 0)
            {
                DisplayAlert(Textos.Dialogos_Exito, Textos.Dialogos_Coleccion_vacia, Textos.Dialogos_Vale);
            }
            else if ( datosGlobales.EsColecBugs && datosGlobales.ResolucionesBugs.Count == 0 )
            {
                DisplayAlert(Textos.Dialogos_Exito, Textos.Dialogos_Coleccion_vacia, Textos.Dialogos_Vale);
            }
            else
            {
                // Opens the collection page as a modal, without animation.
                Navigation.PushModalAsync(new PageColeccionMarcas(datosGlobales),false);
            }
        }

        async void OnButtonInstallClicked(object sender, EventArgs args)
        {
            // The popup gets a fixed width of 350 and no padding before it is pushed.
            PopUpProVersion popupInstall = new PopUpProVersion(datosGlobales);
            popupInstall.WidthRequest = 350;
            popupInstall.Padding = 0;
            popupInstall.HasSystemPadding = false;
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupInstall);
        }
    
    }
}
