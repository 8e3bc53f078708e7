/*
 * Shows the current Go problem as a tab page: its padded number, its collection name and its
 * stored resolution images, all pushed into a ProblemaViewModel that is the page's BindingContext.
 * ActualizarDatos receives the shared DatosGlobales, refreshes those values and rearranges the
 * tutorial and ad banner rows. OnAppearing repeats only the value refresh. ActualizarDatos must
 * therefore run before the page first appears. The Jugar and Tutorial buttons decide which
 * Resolucion goes into DatosGlobales.ResolucionProblemaActual, then open PageBoxView modally with
 * that shared object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GoMaster {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageActual : ContentPage {

        #region Variables

        ProblemaViewModel ProblemaVM;
        /// <summary>
        /// Shared state received in ActualizarDatos; every other method reads it and some write
        /// back into it.
        /// </summary>
        DatosGlobales datosGlobales;
        /// <summary>
        /// Stored resolution of the current problem, loaded in ActualizarDatos and OnAppearing; for
        /// normal collections Jugar passes it on as is.
        /// </summary>
        Resolucion Resolucion;

        #endregion

        #region CONSTRUCTOR

        public PageActual() {
            InitializeComponent();

            Title = Idiomas.Textos.TabActual;
            this.ProblemaVM = new ProblemaViewModel();
            BindingContext = this.ProblemaVM;
        }

        #endregion

        #region  CAMBIAR PROBLEMAS CON BBDD

        #region MÉTODOS PÚBLICOS 

        /// <summary>
        /// CadenaNumProblema runs before the lookup below because it may call
        /// PonerProblemaPorDefecto, which can change IdProblemaActual.
        /// </summary>
        public void ActualizarDatos(DatosGlobales datGlobales) {
            datosGlobales = datGlobales;

            AdBanner banner = new AdBanner();

            this.ProblemaVM.SIdProblema = CadenaNumProblema();

            this.ProblemaVM.NombreColeccion = CadenaNombreColeccion();

            // FirstOrDefault gives null when no row is stored for this problem and collection,
            // which leads to the else branch.
            this.Resolucion = App.DAUtil_Resolucion.GetResolucion(datosGlobales.IdProblemaActual, datosGlobales.IdColeccionActual).FirstOrDefault();

            if(this.Resolucion != null) {
                this.ProblemaVM.ImagenResolucion = this.Resolucion.ImagenResolucion;
                this.ProblemaVM.ImagenMarcado = this.Resolucion.ImagenMarcado;
            } else {
                // Empty strings clear the images of the previous problem instead of leaving them
                // on screen.
                this.ProblemaVM.ImagenResolucion = "";
                this.ProblemaVM.ImagenMarcado = "";
            }

            // Tutorial row shows only for problems 1 to 10 of collection 21 or 901. Otherwise its
            // grid is removed and row 5 is shrunk to 1, so the banner row can take 100 and a large
            // banner; a later call for those problems puts both back.
            if(datosGlobales.IdProblemaActual > 10 || (datosGlobales.IdColeccionActual != Constants.IdColeccion.C_C_01_EASY_01 && datosGlobales.IdColeccionActual != Constants.IdColeccion.TUTORIAL_01)) {
                GridMarcoPrincipal.Children.Remove(GridBotonTutorial);
                GridMarcoPrincipal.RowDefinitions[5].Height = 1;
                GridMarcoPrincipal.RowDefinitions[6].Height = 100;
                banner.Size = AdBanner.Sizes.LargeBanner;
            } else {
                if(!GridMarcoPrincipal.Children.Contains(GridBotonTutorial)) GridMarcoPrincipal.Children.Add(GridBotonTutorial, 0, 5);
                GridMarcoPrincipal.RowDefinitions[5].Height = 70;
                GridMarcoPrincipal.RowDefinitions[6].Height = 50;
                banner.Size = AdBanner.Sizes.Standardbanner;
            }

            // The banner of an earlier call is replaced, not stacked in the same cell.
            foreach(AdBanner anterior in GridMarcoPrincipal.Children.OfType<AdBanner>().ToList()) GridMarcoPrincipal.Children.Remove(anterior);
            // The new banner always goes in column 0, row 6, whose height was just set to fit its
            // size.
            GridMarcoPrincipal.Children.Add(banner, 0, 6);
        }

        #endregion

        #region MÉTODOS PRIVADOS 
        /// <summary>
        /// Layout and banner are left as ActualizarDatos set them; only the bound values are
        /// reloaded.
        /// </summary>
        protected override void OnAppearing() {
            this.ProblemaVM.SIdProblema = CadenaNumProblema();

            this.ProblemaVM.NombreColeccion = CadenaNombreColeccion();

            this.Resolucion = App.DAUtil_Resolucion.GetResolucion(datosGlobales.IdProblemaActual, datosGlobales.IdColeccionActual).FirstOrDefault();

            if(Resolucion != null) {
                this.ProblemaVM.ImagenResolucion = this.Resolucion.ImagenResolucion;
                this.ProblemaVM.ImagenMarcado = this.Resolucion.ImagenMarcado;
            } else {
                this.ProblemaVM.ImagenResolucion = "";
                this.ProblemaVM.ImagenMarcado = "";
            }
        }
        /// <summary>
        /// Returns "#" plus the id left-padded to three digits: 7 becomes "  7", then "007", giving
        /// "#007"; 1234 is not padded, giving "#1234". In a special collection it also stores the
        /// special resolution in ResolucionProblemaActual as a side effect.
        /// </summary>
        string CadenaNumProblema() {
            string numProblema = "";
            if(datosGlobales.EsColecEspecial) {
                Resolucion aux = datosGlobales.GetResolucionEspecial();
                this.datosGlobales.ResolucionProblemaActual = aux;
                if(aux != null) {
                    // In a special collection the shown number is the problem's id in its own
                    // collection, not the current position.
                    numProblema = "#" + aux.IdProblema.ToString().PadLeft(3).Replace(' ', '0');
                } else {
                    datosGlobales.PonerProblemaPorDefecto();
                    numProblema = "#" + datosGlobales.IdProblemaActual.ToString().PadLeft(3).Replace(' ', '0');
                }
            } else {
                numProblema = "#" + datosGlobales.IdProblemaActual.ToString().PadLeft(3).Replace(' ', '0');
            }

            return numProblema;
        }

        /// <summary>
        /// Special collections read "[special name] source name". The ids have to exist in
        /// Colecciones, because Nombre is read straight off FirstOrDefault.
        /// </summary>
        string CadenaNombreColeccion() {
            string nombre = "";
            // Cambio del nombre de la colección
            if(datosGlobales.EsColecEspecial) {
                Resolucion res = datosGlobales.GetResolucionEspecial();
                if(res != null) {
                    nombre = "[" + datosGlobales.Colecciones.Where(x => x.Id.Equals(datosGlobales.IdColeccionActual)).FirstOrDefault().Nombre + "] " + datosGlobales.Colecciones.Where(x => x.Id.Equals(res.IdColeccion)).FirstOrDefault().Nombre;
                } else {
                    nombre = "#error 508";
                }
            } else {
                nombre = datosGlobales.Colecciones.Where(x => x.Id.Equals(datosGlobales.IdColeccionActual)).FirstOrDefault().Nombre;
            }

            return nombre;
        }

        #endregion
        #endregion

        #region BOTONES PROPIOS (DEBUG... Inútiles!)
        private void OnButtonClicked(object sender, EventArgs args) {
        }

        public void CambiarLabel(String mensaje) {
        }
        private void OnButtonPruebaClicked(object sender, EventArgs args) {
            // Prevenir que pulses dos veces el botón con el doble click.
            DatosConfigEtc.EvitarDobleClick(sender);
            // The shared data is taken from the parent, so the page must sit inside a MainPage for
            // the cast to work.
            Navigation.PushModalAsync(new PageJuego(((MainPage)this.Parent).datosGlobales), false);
        }
        #endregion

        /// <summary>
        /// Chooses the resolution that PageBoxView will get, then opens it modally without
        /// animation.
        /// </summary>
        void OnButtonJugarClicked(object sender, EventArgs args) {

            DatosConfigEtc.EvitarDobleClick(sender);

            if(datosGlobales.EsColecEspecial) {


                List<Resolucion> resoluciones;
                // The search list is the marked list or the bugs list, depending on which special
                // collection is active.
                if(datosGlobales.EsColecMarcados) {
                    resoluciones = datosGlobales.ResolucionesMarcados;
                } else {
                    resoluciones = datosGlobales.ResolucionesBugs;
                }
                int indice = -1;
                int idProblema, idColeccion;
                // The target is the resolution already chosen by CadenaNumProblema, or the plain
                // current ids if there is none.
                if(datosGlobales.ResolucionProblemaActual != null) {
                    idProblema = datosGlobales.ResolucionProblemaActual.IdProblema;
                    idColeccion = datosGlobales.ResolucionProblemaActual.IdColeccion;
                } else {
                    idProblema = datosGlobales.IdProblemaActual;
                    idColeccion = datosGlobales.IdColeccionActual;
                }
                // There is no break, so with duplicates the last match wins.
                for(int i = 0; i < resoluciones.Count; i++) {
                    if(resoluciones[i].IdProblema == idProblema && resoluciones[i].IdColeccion == idColeccion) {
                        indice = i;
                    }
                }
                if(indice > -1) {
                    this.Resolucion = resoluciones[indice];
                } else if(datosGlobales.IdProblemaActual - 1 < resoluciones.Count) {
                    this.Resolucion = resoluciones[datosGlobales.IdProblemaActual - 1];
                } else if(resoluciones.Count > 0) {
                    this.Resolucion = resoluciones[0];
                } else {
                    this.Resolucion = null;
                }
                datosGlobales.ResolucionProblemaActual = this.Resolucion;
            } else {
                // Can be null when nothing is stored for this problem.
                datosGlobales.ResolucionProblemaActual = this.Resolucion;
            }

            Navigation.PushModalAsync(new PageBoxView(((MainPage)this.Parent).datosGlobales), false);
        }

        /// <summary>
        /// ResolucionProblemaActual is cleared first, so if the tutorial is already active,
        /// PageBoxView opens with no resolution.
        /// </summary>
        void OnButtonTutorialClicked(object sender, EventArgs args) {

            DatosConfigEtc.EvitarDobleClick(sender);

            datosGlobales.ResolucionProblemaActual = null;

            if(datosGlobales.IdColeccionActual != Constants.IdColeccion.TUTORIAL_01) {
                datosGlobales.IdProblemaActual = 1;
                datosGlobales.IdColeccionActual = Constants.IdColeccion.TUTORIAL_01;

                Resolucion aux = App.DAUtil_Resolucion.GetResolucion(1, Constants.IdColeccion.TUTORIAL_01).FirstOrDefault();
                // A stored row marked noIntentado counts the same as having no resolution.
                if(aux != null && aux.ResolucionEnum == (int)Constants.Resolucion.noIntentado) {
                    aux = null;
                }

                datosGlobales.ResolucionProblemaActual = aux;

            }

            Navigation.PushModalAsync(new PageBoxView(datosGlobales), false);
        }

        }
}
