/*
 * A Xamarin.Forms modal page that shows play statistics as a list of cards: a summary card
 * totalling every loaded collection, followed by one card per collection that has problems. The
 * constructor stores the shared global data, wires the exit button and calls ActualizarDatos. The
 * first call builds every card from the stored resolutions. Later calls recompute only the card
 * whose Id matches the current collection. Because the list view is bound to the same
 * ObservableCollection, cards added or changed there are what the list displays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GoMaster.Idiomas;
using System.Collections.ObjectModel;

namespace GoMaster
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageStats : ContentPage
    {
        /// <summary>
        /// Shared app state passed in by the constructor; it supplies the loaded collections, their
        /// ids and the current collection id.
        /// </summary>
        private DatosGlobales datosGlobales;
        public ObservableCollection<ColeccionViewModel> OCcolecciones => ocColecciones;
        /// <summary>
        /// One instance for the page's lifetime, so later refreshes update the cards built on the
        /// first call.
        /// </summary>
        private ObservableCollection<ColeccionViewModel> ocColecciones = new ObservableCollection<ColeccionViewModel>();

        public PageStats(DatosGlobales datosGlobales)
        {
            this.datosGlobales = datosGlobales;
            InitializeComponent();
            btn_Salir.Clicked += Btn_Salir_Clicked;
            ActualizarDatos();
        }

        private void Btn_Salir_Clicked(object sender, EventArgs e)
        {
            // Closes the page by popping it off the modal stack without animation.
            Navigation.PopModalAsync(false);
        }

        public void ActualizarDatos()
        {
            // Reassigned on every call, but it is always the same collection instance.
            ListaColecciones.ItemsSource = ocColecciones;
            List<int> _listaIdsColecciones = datosGlobales.ListaIdsColecciones;

            // An empty list means this is the first call, so every card is built; otherwise only
            // the current collection's card is refreshed.
            if (ocColecciones.Count() == 0)
            {
                Coleccion _coleccion = new Coleccion();
                _coleccion.Nombre = Textos.Titulo_ESTADISTICAS_GENERALES;

                IEnumerable<int> _ids = datosGlobales.Colecciones.Select(x => x.Id);
                // Keeps only the resolutions whose IdColeccion belongs to one of the loaded
                // collections, so the summary ignores other stored results.
                List<Resolucion> _resoluciones = App.DAUtil_Resolucion.GetAllResoluciones().Where(x => _ids.Contains(x.IdColeccion)).ToList();

                int _numProblemasResueltos_2aVISTA = _resoluciones.Where(x => x.ResolucionEnum.Equals((int)Constants.Resolucion.resuelto2a)).Count();
                int _numProblemasResueltos_1aVISTA = _resoluciones.Where(x => x.ResolucionEnum.Equals((int)Constants.Resolucion.resuelto1a)).Count();
                int _numProblemasFallado = _resoluciones.Where(x => x.ResolucionEnum.Equals((int)Constants.Resolucion.Fallado)).Count();

                int _numFallos_ALL = 0;
                // NumFallosTotales is the sum of Intentos over all the resolutions, not a count of
                // failed problems, which is NumFallados.
                _resoluciones.ForEach(x => _numFallos_ALL += x.Intentos);

                int _numProblemas = 0;
                datosGlobales.Colecciones.ForEach(x => _numProblemas += x.NumProblemas);
                _coleccion.NumProblemaIni = 1;
                _coleccion.NumProblemaFin = _numProblemas;

                // The guard skips the division when nothing is solved, leaving 0. Integer division
                // truncates: 7 solved of 30 problems gives 700 / 30 = 23.
                int _porcentaje = 100 * (_numProblemasResueltos_1aVISTA + _numProblemasResueltos_2aVISTA);
                if (_porcentaje > 0)
                {
                    _porcentaje = _porcentaje / _coleccion.NumProblemas;
                }
                _coleccion.Porcentaje = _porcentaje;
                _coleccion.Resueltos1a = _numProblemasResueltos_1aVISTA;
                _coleccion.Resueltos2a = _numProblemasResueltos_2aVISTA;
                _coleccion.NumFallosTotales = _numFallos_ALL;
                _coleccion.NumFallados = _numProblemasFallado;

                // Gives the summary card its own icon and background color.
                _coleccion.IconoImagen = "analitica64.png";
                _coleccion.ColorFondo = Color.FromRgb(244, 155, 61);

                ColeccionViewModel _cvm = new ColeccionViewModel(_coleccion);
                // Added before the loop so it heads the list; its star and completion totals are
                // filled in after the loop.
                ocColecciones.Add(_cvm);

                int _totalEstrellas = 0;
                int _numColeccionesCompletadas = 0;
                // Collections with no problems get no card and are skipped here.
                foreach (Coleccion coleccion in datosGlobales.Colecciones.Where(x => x.NumProblemas > 0))
                {
                    List<Resolucion> _resoluciones2 = App.DAUtil_Resolucion.GetResolucionesFromColeccionOrMarkeds(coleccion.Id).Where(x => _listaIdsColecciones.Contains(x.IdColeccion)).ToList();

                    int _numProblemasResueltos_2aVISTA2 = _resoluciones2.Where(x => x.ResolucionEnum.Equals((int)Constants.Resolucion.resuelto2a)).Count();
                    int _numProblemasResueltos_1aVISTA2 = _resoluciones2.Where(x => x.ResolucionEnum.Equals((int)Constants.Resolucion.resuelto1a)).Count();
                    int _numProblemasFallado2 = _resoluciones2.Where(x => x.ResolucionEnum.Equals((int)Constants.Resolucion.Fallado)).Count();

                    int _numFallos = 0;
                    _resoluciones2.ForEach(x => _numFallos += x.Intentos);

                    int _porcentaje2 = 100 * (_numProblemasResueltos_1aVISTA2 + _numProblemasResueltos_2aVISTA2);
                    if (_porcentaje2 > 0)
                    {
                        _porcentaje2 = _porcentaje2 / coleccion.NumProblemas;
                    }
                    coleccion.Porcentaje = _porcentaje2;
                    coleccion.Resueltos1a = _numProblemasResueltos_1aVISTA2;
                    coleccion.Resueltos2a = _numProblemasResueltos_2aVISTA2;
                    coleccion.NumFallosTotales = _numFallos;
                    coleccion.NumFallados = _numProblemasFallado2;
                    _totalEstrellas += coleccion.NumEstrellas;

                    ColeccionViewModel _cvm2 = new ColeccionViewModel(coleccion);
                    // Each collection card shows only its own stars, and its completion fields
                    // read "N/A" because those totals apply only to the summary card.
                    _cvm2.TotalEstrellas = coleccion.NumEstrellas;
                    _cvm2.TotalColeccionesCompletadas = "N/A";
                    // A collection counts as completed only when its truncated percentage is
                    // exactly 100.
                    if (_porcentaje2 == 100)
                    {
                        _numColeccionesCompletadas += 1;
                    }
                    _cvm2.PorcentajeColeccionesCompletadas = "N/A";
                    ocColecciones.Add(_cvm2);
                }
                _cvm.TotalEstrellas = _totalEstrellas;
                _cvm.TotalColeccionesCompletadas = _numColeccionesCompletadas.ToString();
                // The denominator counts all loaded collections, including those skipped for
                // having no problems. With 2 completed of 8 collections, 200 / 8 = 25 gives "25%".
                _cvm.PorcentajeColeccionesCompletadas = ((_numColeccionesCompletadas * 100) / datosGlobales.Colecciones.Count).ToString() + "%";
            }
            else
            {
                // Cards not matching IdColeccionActual keep the values from earlier calls.
                foreach (ColeccionViewModel _cvm in ocColecciones.Where(x => x.NumProblemas > 0))
                {
                    if (_cvm.Id == datosGlobales.IdColeccionActual)
                    {
                        List<Resolucion> _resoluciones = App.DAUtil_Resolucion.GetResolucionesFromColeccionOrMarkeds(_cvm.Id).Where(x => _listaIdsColecciones.Contains(x.IdColeccion)).ToList();

                        int _numProblemasResueltos_2aVISTA = _resoluciones.Where(x => x.ResolucionEnum.Equals((int)Constants.Resolucion.resuelto2a)).Count();
                        int _numProblemasResueltos_1aVISTA = _resoluciones.Where(x => x.ResolucionEnum.Equals((int)Constants.Resolucion.resuelto1a)).Count();
                        int _numProblemasFallado = _resoluciones.Where(x => x.ResolucionEnum.Equals((int)Constants.Resolucion.Fallado)).Count();

                        int _numFallos = 0;
                        _resoluciones.ForEach(x => _numFallos += x.Intentos);

                        int _porcentaje = 100 * (_numProblemasResueltos_1aVISTA + _numProblemasResueltos_2aVISTA);
                        if (_porcentaje > 0)
                        {
                            _porcentaje = _porcentaje / _cvm.NumProblemas;
                        }
                        _cvm.Porcentaje = _porcentaje;
                        _cvm.Resueltos1a = _numProblemasResueltos_1aVISTA;
                        _cvm.Resueltos2a = _numProblemasResueltos_2aVISTA;
                        _cvm.NumFallosTotales = _numFallos;
                        _cvm.NumFallados = _numProblemasFallado;

                        // Share of solved problems that were solved at first sight. For example, 3
                        // first-sight and 1 second-sight gives 300 / 4 = 75. When there are no
                        // first-sight solves, the result is 0 and the division is skipped, so it
                        // never divides by zero.
                        _cvm.Porcentaje1a = (_numProblemasResueltos_1aVISTA == 0) ? 0 : ((_numProblemasResueltos_1aVISTA * 100) / (_numProblemasResueltos_1aVISTA + _numProblemasResueltos_2aVISTA));
                    }
                }
            }
            BindingContext = ListaColecciones;
        }
    }
}
