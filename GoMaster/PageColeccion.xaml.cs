/*
 * Shows the problems of the current collection as a list of cards with their stored results, under
 * a header with the collection's name, level, problem count and solved percentage. The constructor
 * runs InicializarDatos once: it picks the collection by the shared current id, builds one view
 * model per problem number by merging stored results with blank ones, and wires the buttons.
 * OnAppearing reloads the results each time the page shows and patches the existing view models in
 * place, so the list depends on InicializarDatos having filled it first. Tapping a card writes the
 * chosen problem and its result into the shared DatosGlobales object before PageBoxView opens. The
 * settings menu can delete every stored result of the collection and refresh the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GoMaster.Idiomas;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GoMaster
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageColeccion : ContentPage
    {
        /// <summary>
        /// Item source of the list; it is filled once and later only updated in place.
        /// </summary>
        readonly ObservableCollection<ProblemaViewModel> ocProblemas = new ObservableCollection<ProblemaViewModel>();
        /// <summary>
        /// Shared state: this page reads the current collection id and writes the current problem
        /// id and its result for the next page.
        /// </summary>
        DatosGlobales datosGlobales;
        Coleccion coleccion;

        public PageColeccion(DatosGlobales datGlobales)
        {
            datosGlobales = datGlobales;
            InitializeComponent();

            InicializarDatos();
        }

        public ObservableCollection<ProblemaViewModel> OCproblemas { get { return ocProblemas; } }

        public void InicializarDatos()
        {
            // The collection is looked up by id on each load rather than held across pages.
            coleccion = datosGlobales.Colecciones.Where(x => x.Id.Equals(datosGlobales.IdColeccionActual)).FirstOrDefault();

            // Keeps the current problem id within the collection's range. For example, with
            // problems 101 to 130 and a current id of 5, the id becomes 101.
            if (datosGlobales.IdProblemaActual < coleccion.NumProblemaIni || datosGlobales.IdProblemaActual > coleccion.NumProblemaFin)
                datosGlobales.IdProblemaActual = coleccion.NumProblemaIni;

            ListaProblemas.ItemsSource = OCproblemas;

            List<Resolucion> listaResols = App.DAUtil_Resolucion.GetResolucionesFromColeccion(coleccion.Id);

            // The range is inclusive at both ends, so problems 1 to 30 give 30 cards. Calling this
            // method a second time would add a second set of cards and subscribe the button
            // handlers again.
            for (int i = coleccion.NumProblemaIni; i <= coleccion.NumProblemaFin; i++)
            {
                Resolucion resoluc = listaResols.Where(x => x.IdProblema == i).FirstOrDefault();

                Problema problema;
                // A problem with no stored result gets a blank Resolucion with zero attempts, so
                // its card values come from that blank record.
                if (resoluc != null) problema = new Problema { IdProblema = i, IdColeccion = datosGlobales.IdColeccionActual, Resolucion = resoluc };
                else problema = new Problema { IdProblema = i, IdColeccion = datosGlobales.IdColeccionActual, Resolucion = new Resolucion { Intentos = 0, IdColeccion = datosGlobales.IdColeccionActual, IdProblema = i, ResolucionEnum = (int)Constants.Resolucion.noIntentado } };

                ProblemaViewModel p = new ProblemaViewModel
                {
                    IdProblema = problema.IdProblema,
                    ImagenMarcado = problema.Resolucion.ImagenMarcado,
                    ImagenResolucion = problema.Resolucion.ImagenResolucion,
                    Intentos = problema.Resolucion.Intentos,
                    SIdProblema = problema.SIdProblema,
                    StrFecha = problema.Resolucion.StrFecha,
                    StrTiempoResolucion = problema.Resolucion.StrTiempoResolucion
                };
                ocProblemas.Add(p);
            }

            // Only results marked resuelto1a or resuelto2a count as solved. Other stored states do
            // not count.
            int problemasResueltos = listaResols.Where(y => y.IdColeccion.Equals(coleccion.Id)).Where(x => x.ResolucionEnum.Equals((int)Constants.Resolucion.resuelto1a) || x.ResolucionEnum.Equals((int)Constants.Resolucion.resuelto2a)).Count();
            // Integer division truncates the result. For example, 7 solved out of 30 gives 700 /
            // 30 = 23, shown as "23%".
            int porcentaje = (100 * problemasResueltos / coleccion.NumProblemas);

            labTitColeccion.Text = coleccion.Nombre;
            labNivelColeccion.Text = Utils.StrNivelCorto(coleccion.Nivel);
            labPorcentajeResueltos.Text = porcentaje.ToString() + "%";
            labNumProblemas.Text = coleccion.NumProblemas.ToString() + "p.";
            // The bar's width is set to the same fraction, for example 0.23 for 23%.
            AbsoluteLayout.SetLayoutBounds(bvBarraPorcentaje, new Rectangle(0, 0, (float)porcentaje / 100, 1));

            BindingContext = ListaProblemas;

            btn_Salir.Clicked += Btn_Salir_Clicked;
            btn_Ajustes.Clicked += Btn_Ajustes_Clicked;
        }

        protected override void OnAppearing()
        {
            // Runs each time the page is shown, for example when PageBoxView is closed, so results
            // saved there are reflected here.
            coleccion = datosGlobales.Colecciones.Where(x => x.Id.Equals(datosGlobales.IdColeccionActual)).FirstOrDefault();

            List<Resolucion> listaResols = App.DAUtil_Resolucion.GetResolucionesFromColeccion(coleccion.Id);

            for (int i = coleccion.NumProblemaIni; i <= coleccion.NumProblemaFin; i++)
            {
                // A problem with no stored result (e.g. after a reset) gets the same blank
                // Resolucion as in InicializarDatos, so its card is cleared too.
                Resolucion res = listaResols.Where(x => x.IdProblema == i).FirstOrDefault() ?? new Resolucion { Intentos = 0, IdColeccion = coleccion.Id, IdProblema = i, ResolucionEnum = (int)Constants.Resolucion.noIntentado };
                if (res != null)
                {
                    // Relies on InicializarDatos having created a view model for every id in the
                    // range.
                    ProblemaViewModel p = OCproblemas.Where(x => x.IdProblema.Equals(res.IdProblema)).FirstOrDefault();
                    // Si ha habido cambios en la resolución, actualizar los datos
                    if (p.ImagenResolucion != res.ImagenResolucion || p.Intentos != res.Intentos || p.ImagenMarcado != res.ImagenMarcado)
                    {
                        // The date and time strings are copied only when the images or the attempt
                        // count differ.
                        p.ImagenMarcado = res.ImagenMarcado;
                        p.ImagenResolucion = res.ImagenResolucion;
                        p.Intentos = res.Intentos;
                        p.StrFecha = res.StrFecha;
                        p.StrTiempoResolucion = res.StrTiempoResolucion;
                    }
                }
            }

            // Recomputed from the fresh query, so after a reset it falls to 0%.
            int problemasResueltos = listaResols.Where(y => y.IdColeccion.Equals(coleccion.Id)).Where(x => (x.ResolucionEnum.Equals((int)Constants.Resolucion.resuelto1a) || x.ResolucionEnum.Equals((int)Constants.Resolucion.resuelto2a))).Count();
            int porcentaje = (100 * problemasResueltos / coleccion.NumProblemas);

            labTitColeccion.Text = coleccion.Nombre;
            labNivelColeccion.Text = Utils.StrNivelCorto(coleccion.Nivel);
            labPorcentajeResueltos.Text = porcentaje.ToString() + "%";
            labNumProblemas.Text = coleccion.NumProblemas.ToString() + "p.";
            AbsoluteLayout.SetLayoutBounds(bvBarraPorcentaje, new Rectangle(0, 0, (float)porcentaje / 100, 1));
        }


        void Btn_Salir_Clicked(object sender, EventArgs e)
        {
            // The settings are stored before the modal page closes.
            datosGlobales.EditarSettings();
            Navigation.PopModalAsync();
        }

        public void IrProblema(object sender, EventArgs args)
        {
            DatosConfigEtc.EvitarDobleClick(sender);

            // The button's CommandParameter carries the problem number as text and is parsed as an
            // int.
            int idProblemaTocado = Int32.Parse((((Button)sender).CommandParameter).ToString());

            DatosConfigEtc.EvitarDobleClick(sender);

            // Buscar en la BD la Resolucion de ese Problema
            Resolucion resolucionEncontrada = App.DAUtil_Resolucion.GetResolucion(idProblemaTocado, coleccion.Id).FirstOrDefault();

            // Si el Problema no tiene Resolucion guardada, se descarta
            if (resolucionEncontrada != null && resolucionEncontrada.ResolucionEnum == (int)Constants.Resolucion.noIntentado)
                resolucionEncontrada = null;

            // A stored result marked noIntentado is treated the same as no record at all:
            // PageBoxView receives null in both cases.
            datosGlobales.ResolucionProblemaActual = resolucionEncontrada;
            datosGlobales.IdProblemaActual = idProblemaTocado;
            // Opens the problem as a modal page without animation. OnAppearing refreshes the cards
            // when the user returns.
            Navigation.PushModalAsync(new PageBoxView(datosGlobales), false);
        }

		// CLICK AL BOTÓN DE AJUSTES
        private async void Btn_Ajustes_Clicked(object sender, EventArgs e)
        {
            DatosConfigEtc.EvitarDobleClick(sender);

            // Se muestra la alerta con las opciones a hacer
            string action = await DisplayActionSheet(Textos.Word_Opciones, Textos.Dialogos_Cancelar, null, Textos.Dialogos_Resetear_Coleccion);

            // The action sheet returns the chosen button text, so each option is matched by its
            // localized string.
            if (action == Textos.Dialogos_Resetear_Coleccion)
            {
                bool confirmado = await DisplayAlert(Textos.Dialogos_Resetear_Coleccion, Textos.Dialogos_Se_perderan_todos_los_datos_RESETEO, Textos.Dialogos_Si, Textos.Dialogos_No);
                if (confirmado)
                {
                    // The cards and the percentage are refreshed at once from the emptied table.
                    App.DAUtil_Resolucion.DeleteResolucionesColeccion(coleccion.Id);
                    OnAppearing();
                    await DisplayAlert(Textos.Dialogos_Exito, Textos.Dialogos_Coleccion_reseteada, Textos.Dialogos_Vale);
                }
            }

            if (action == Textos.Dialogos_Completar_Coleccion_Aleatoriamente)
            {
                bool confirmado = await DisplayAlert(Textos.Dialogos_Completar_Coleccion_Aleatoriamente, Textos.Dialogos_Se_perderan_todos_los_datos_ALEATORIA, Textos.Dialogos_Si, Textos.Dialogos_No);
                if (confirmado)
                {
                    // Every stored result is deleted first, so each problem ends up with exactly
                    // one new record.
                    App.DAUtil_Resolucion.DeleteResolucionesColeccion(coleccion.Id);
                    Random randomizer = new Random();
                    for (int i = coleccion.NumProblemaIni; i <= coleccion.NumProblemaFin; i++)
                    {
                        // Each record starts as solved on the first try with 0 attempts and a
                        // fixed time of 1 minute 3 seconds.
                        Resolucion resol = new Resolucion
                        {
                            Bloqueado = false,
                            ConError = false,
                            Fecha = DateTime.Now,
                            IdColeccion = coleccion.Id,
                            IdProblema = i,
                            Intentos = 0,
                            Marcado = false,
                            ResolucionEnum = (int)Constants.Resolucion.resuelto1a,
                            TiempoResolucion = new TimeSpan(0, 1, 3)
                        };
                        // Next(101) returns a value from 0 to 100. Values 76 to 100, which is 25
                        // of the 101 possible values, switch the record to resuelto2a.
                        if (randomizer.Next(101) > 75) // El 75% de las veces meterá el problema como resuelto a la primera, y el 25% de las veces lo meterá como resuelto en varios intentos
                        {
                            resol.ResolucionEnum = (int)Constants.Resolucion.resuelto2a;
                            // Next(10) gives 0 to 9 attempts.
                            resol.Intentos = randomizer.Next(10);
                        }

                        App.DAUtil_Resolucion.SaveResolucion(resol);
                    }
                    // The cards here are not refreshed at this point. They are updated the next
                    // time OnAppearing runs.
                    await DisplayAlert(Textos.Dialogos_Exito, Textos.Dialogos_Coleccion_Generada_Aleatoriamente, Textos.Dialogos_Vale);
                }
            }
        }
    }
}
