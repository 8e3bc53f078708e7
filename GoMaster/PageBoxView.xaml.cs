/*
 * Shows one Go problem on a board built from absolute-positioned views and lets the player place
 * stones by tapping buttons laid over the cells. The constructor loads the sound players, derives
 * the drawing area and starting cell size, picks the problem number, fills the Resolucion record
 * and creates a TableroGo from the problem's SGF text, which is read from an embedded resource.
 * Drawing of the board is deferred to the first OnSizeAllocated. The board object receives the
 * page itself, and the internal drawing methods here take board coordinates and subtract
 * Tablero.SupIzq to index matImages and matBotones and to place views. DIBUJARFondo sets the
 * margins, tamCelda and grid sizes that every later placement depends on. Previous, Next and
 * Restart each count a failed attempt, save the Resolucion record and then rebuild TableroGo for
 * the target problem.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Plugin.SimpleAudioPlayer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Point = System.Drawing.Point;

namespace GoMaster
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageBoxView : ContentPage
    {
        /// <summary>
        /// Row and column counts of the visible part of the board. They start at 10 only for the
        /// first tamCelda estimate in the constructor and are replaced by DIBUJARFondo with the
        /// span from supIzq to infDer.
        /// </summary>
        private int numFilas = 10;
        private int numColumnas = 10;
        private int numProblema = 1;

        private const int TIEMPO_DIBUJAR_PIEDRA = 250;
        /// <summary>
        /// Height and width of the board drawing area, fixed in the constructor from datosGlobales
        /// and used by every layout calculation afterwards.
        /// </summary>
        private double alto = 100;
        private double ancho = 100;
        /// <summary>
        /// Side of one cell in device units. It is recomputed by DIBUJARFondo so that the widest
        /// visible span fits the shorter side of the area.
        /// </summary>
        private double tamCelda = 10;

        TableroGo Tablero;

        /// <summary>
        /// Help dots currently on the board, added by DIBUJARpuntoAyuda and removed together by
        /// BorrarPuntosAyuda.
        /// </summary>
        List<BoxView> puntosAyuda = new List<BoxView>();
        List<Image> elementosDeMarca = new List<Image>(); // lista los elementos que marcan cuadrados, triángulos, etc

        double width;
        double height;

        /// <summary>
        /// Both grids are indexed as [pos.X - Tablero.SupIzq.X, pos.Y - Tablero.SupIzq.Y]. The
        /// first index is horizontal, because buttons and stones are placed at margenIzq + tamCelda
        /// * i. Buttons outside the widened button area stay null.
        /// </summary>
        Button[,] matBotones;
        Image[,] matImages;

        Assembly assembly;
        Stream stream;

        DatosGlobales datosGlobales;
        Resolucion Resolucion;
        /// <summary>
        /// Offsets of the grid inside the drawing area. They are reset and recomputed on each
        /// DIBUJARFondo call and are added to every stone, mark, dot and button position.
        /// </summary>
        double margenIzq = 0;
        double margenDer = 0;
        double margenSup = 0;
        double margenInf = 0;
        /// <summary>
        /// Extra length of the longer side when the area is not square. DIBUJARFondo shifts the
        /// grid by this amount when the visible region reaches the last row or column.
        /// </summary>
        double sobranteAbajo = 0;
        double sobranteDerecha = 0;

        /// <summary>
        /// Players are created when the field is initialised, but the constructor loads their sound
        /// files and sets their volumes before the page is used.
        /// </summary>
        ISimpleAudioPlayer playerPonerPiedra = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
        ISimpleAudioPlayer playerTirarPiedras = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
        ISimpleAudioPlayer playerPulsarBoton = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
        ISimpleAudioPlayer playerResuelto1a = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
        ISimpleAudioPlayer playerResuelto2a = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
        /// <summary>
        /// Number of the last problem counted toward the interstitial ad counters, so each problem
        /// is counted at most once while it stays current. -1 means no problem has been counted
        /// yet.
        /// </summary>
        int NumProblemaRegistradoInterstitial = -1;
        /// <summary>
        /// Makes the failure sound play only once per loaded problem. InicializarTablero and
        /// InicializarTableroMarcados set it back to false.
        /// </summary>
        bool yaSonoFallo = false;

        /// <summary>
        /// Pop-up next and restart controls are built lazily on first use and then reused, so their
        /// Clicked handlers are attached only once.
        /// </summary>
        private Image ImageSiguienteEmergente;
        private Button ButtonSiguienteEmergente;

        private Image ImageReiniciarEmergente;
        private Button ButtonReiniciarEmergente;

        private Image ImagePasarTurno;

        /// <summary>
        /// Set after the first OnSizeAllocated draws the board, so later size changes do not redraw
        /// it.
        /// </summary>
        bool TableroMostrado = false;
        /// <summary>
        /// Starts at the default DateTime, so the first CambiarBanner call always passes the
        /// three-minute check.
        /// </summary>
        DateTime MomentoMostradoBanner;

        IAdInterstitial adInterstitial;

        /// <summary>
        /// Corners of the visible region (SupIzq, InfDer) and of the initial button area
        /// (SupIzqBot, InfDerBot), stored by DIBUJARFondo and used to choose where pop-up buttons
        /// go.
        /// </summary>
        Point SupIzqBot;
        Point InfDerBot;
        Point SupIzq;
        Point InfDer;

        public PageBoxView(DatosGlobales datosGlobales)
        {
            // Each effect volume is a fixed fraction of the user's effects volume. For example, a
            // setting of 1.0 gives 0.6 for playerTirarPiedras and 0.5 for playerPulsarBoton.
            playerPonerPiedra.Load("trueno.wav");
            playerPonerPiedra.Volume = datosGlobales.settings.VolumenEfectosSonido;

            playerTirarPiedras.Load("caidaBaul.wav");
            playerTirarPiedras.Volume = 0.6 * datosGlobales.settings.VolumenEfectosSonido;

            playerPulsarBoton.Load("boton1.wav");
            playerPulsarBoton.Volume = 0.5 * datosGlobales.settings.VolumenEfectosSonido;

            playerResuelto1a.Load("resuelto1a.wav");
            playerResuelto1a.Volume = 0.9 * datosGlobales.settings.VolumenEfectosSonido;
            playerResuelto2a.Load("resuelto2a.wav");
            playerResuelto2a.Volume = 0.9 * datosGlobales.settings.VolumenEfectosSonido;

            InitializeComponent();
            this.datosGlobales = datosGlobales;
            // The board area takes 10/14 of the screen height left after subtracting 109. For
            // example, a height of 809 gives (809 - 109) * 10 / 14 = 500.
            alto = (datosGlobales.height - 109) * 10 / 14;
            ancho = datosGlobales.width;
            // This is a first estimate for a 10 by 10 view. With alto 500 and ancho 400, lado is
            // 400 and tamCelda is 40. DIBUJARFondo replaces it with the real size.
            int maxCasillas = Math.Max(this.numFilas, this.numColumnas);
            double lado = Math.Min(alto, ancho);
            this.tamCelda = lado / maxCasillas;
            Resources = new EstilosPage().Resources;
            Title = "Juego";
            // In special collections the problem number comes from the current Resolucion, because
            // navigation there follows a list of records instead of a number range.
            if (datosGlobales.EsColecEspecial)
            {
                this.numProblema = datosGlobales.ResolucionProblemaActual.IdProblema;
            }
            else
            {
                this.numProblema = datosGlobales.IdProblemaActual;
            }
            numFilas = 10;
            numColumnas = 10;

            // numProblema must already be set, since both the resource path and Inicializaciones
            // read it. The Resolucion record is filled before TableroGo is created with this page.
            string rutaSgf = datosGlobales.GetRutaCompletaFichero(this.numProblema);
            Inicializaciones();
            Tablero = new TableroGo(this, GetSgfFromFile(rutaSgf));
            // The ad service is resolved here and used only by ContabilizarSesionInterstitial.
            adInterstitial = DependencyService.Get<IAdInterstitial>();
        }

        /// <summary>
        /// Must run once only. Each call adds the button handlers again with +=, so a second call
        /// would make every tap run its handler twice.
        /// </summary>
        private void Inicializaciones()
        {
            GridMarcoPrincipal.BackgroundColor = datosGlobales.settings.ColorFondoPaginaJuego();
            MostrarNumeroProblema();
            btn_Anterior.Clicked += BotonAnterior_Clicked;
            btn_Siguiente.Clicked += BotonSiguiente_Clicked;
            btn_Reiniciar.Clicked += Btn_Reiniciar_Clicked;
            btn_Deshacer.Clicked += Btn_Deshacer_Clicked;
            btn_Ayuda.Clicked += Btn_Ayuda_Clicked;
            btn_Salir.Clicked += Btn_Salir_Clicked;
            btn_AddBookmark.Clicked += Btn_AddBookmark_Clicked;

            // An existing record is reused. Its stored image is shown as the previous result, and
            // then the record is set back to noIntentado with Fecha set to now. MostrarEstado
            // later measures TiempoResolucion from this Fecha.
            if (datosGlobales.ResolucionProblemaActual != null)
            {
                Resolucion = datosGlobales.ResolucionProblemaActual;
                imgEstadoAnterior.Source = Resolucion.ImagenResolucion;
                Resolucion.ResolucionEnum = (int)Constants.Resolucion.noIntentado;
                Resolucion.Fecha = DateTime.Now;
            }
            else
            {
                Resolucion = new Resolucion
                {
                    IdProblema = numProblema,
                    IdColeccion = datosGlobales.IdColeccionActual,
                    Fecha = DateTime.Now,
                    Intentos = 0,
                    ResolucionEnum = (int)Constants.Resolucion.noIntentado,
                    TiempoResolucion = TimeSpan.Zero
                };
                imgEstadoAnterior.Source = Resolucion.ImagenResolucion;
            }
            imgBugOMarcado.Source = Resolucion.ImagenMarcado;
            // Disabling here only changes colours. The buttons still raise Clicked, and the range
            // checks inside the handlers stop navigation past either end.
            if (datosGlobales.EsPrimerProblema())
            {
                btn_Anterior.BackgroundColor = datosGlobales.settings.ColorBotonNoHabil();
            }
            if (datosGlobales.EsUltimoProblema())
            {
                btn_Siguiente.BackgroundColor = datosGlobales.settings.ColorBotonNoHabil();
            }
            if (!datosGlobales.settings.AyudaActiva)
            {
                btn_Ayuda.BackgroundColor = datosGlobales.settings.ColorBotonNoHabil();
            }

            // Expects exactly one or more collections whose Id equals IdColeccionActual.
            // FirstOrDefault returns null when none match, and reading IconoImagen from null
            // throws.
            imgAjustes.Source = datosGlobales.Colecciones.Where(x => x.Id.Equals(datosGlobales.IdColeccionActual)).FirstOrDefault().IconoImagen;
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Leaving the page records the current problem, saves the settings, counts a failed
        /// attempt and then writes the record. The increment must come before
        /// InsertEditResolucionEnBBDD so that the attempt is saved.
        /// </summary>
        protected override void OnDisappearing()
        {
            if (datosGlobales.settings.EfectosDeSonido)
                playerPulsarBoton.Play();

            datosGlobales.RegistrarIdProblemaActual(numProblema);
            datosGlobales.EditarSettings();
            if (Tablero.EstadoFallado)
            {
                IncrementarResolucionIntentos();
            }
            base.OnDisappearing();
            InsertEditResolucionEnBBDD();
        }

        /// <summary>
        /// Reads the whole SGF text of a problem from a resource embedded in this page's assembly.
        /// The resource name is "GoMaster." followed by ruta. If no such resource exists, the
        /// stream is null and the StreamReader constructor throws ArgumentNullException.
        /// </summary>
        private string GetSgfFromFile(string ruta)
        {
            Utils.IniciarCalculoTiempoProceso1();
            assembly = typeof(PageBoxView).GetTypeInfo().Assembly;
            stream = assembly.GetManifestResourceStream("GoMaster." + ruta);
            string sgf;
            using (var reader = new System.IO.StreamReader(stream)) sgf = reader.ReadToEnd();
            Utils.MostrarTiempoProceso1("Tiempo Leer SGF: ");
            return sgf;
        }

        /// <summary>
        /// Builds a full grid of transparent buttons without adding them to the layout. ClassId
        /// stores the flat index i * numColumnas + j. For example, with 10 columns cell (2, 3) gets
        /// "23", and Boton_Clicked turns it back into 2 and 3.
        /// </summary>
        private void AgregarBotones()
        {
            matBotones = new Button[numFilas, numColumnas];
            for (int i = 0; i < numFilas; i++)
                for (int j = 0; j < numColumnas; j++)
                {
                    matBotones[i, j] = new Button { BackgroundColor = Color.Transparent, BorderWidth = 0 };
                    matBotones[i, j].ClassId = (i * numColumnas + j).ToString();
                    matBotones[i, j].Clicked += Boton_Clicked;
                }
        }

        /// <summary>
        /// Each tap moves the record one step through four states of (Marcado, ConError): (false,
        /// false) → (true, false) → (false, true) → (true, true) → (false, false). imgBugOMarcado
        /// shows the new state, and imgAddBookmark shows the icon the next tap will produce. The
        /// else chain matters: each branch sets flags that would match a later condition, so
        /// without it one tap would pass through several states.
        /// </summary>
        private void Btn_AddBookmark_Clicked(object sender, EventArgs e)
        {
            if (datosGlobales.settings.EfectosDeSonido)
                playerPulsarBoton.Play();

            if (!Resolucion.Marcado && !Resolucion.ConError)
            {
                Resolucion.Marcado = true;
                imgBugOMarcado.Source = "bookmark.png";
                imgAddBookmark.Source = "bugB64.png";
            }
            else
            if (Resolucion.Marcado && !Resolucion.ConError)
            {
                Resolucion.Marcado = false;
                Resolucion.ConError = true;
                imgBugOMarcado.Source = "bugB64.png";
                imgAddBookmark.Source = "markBug64.png";
            }
            else
            if (!Resolucion.Marcado && Resolucion.ConError)
            {
                Resolucion.Marcado = true;
                Resolucion.ConError = true;
                imgBugOMarcado.Source = "markBug64.png";
                imgAddBookmark.Source = "addBookmark.png";
            }
            else
            if (Resolucion.Marcado && Resolucion.ConError)
            {
                Resolucion.Marcado = false;
                Resolucion.ConError = false;
                imgBugOMarcado.Source = "";
                imgAddBookmark.Source = "addBookmark.png";
            }
        }

        /// <summary>
        /// Only closes the modal page. Sound, attempt counting and saving are left to
        /// OnDisappearing.
        /// </summary>
        private void Btn_Salir_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// The click sound plays even when help is off, but help dots are drawn only when
        /// AyudaActiva is set.
        /// </summary>
        private void Btn_Ayuda_Clicked(object sender, EventArgs e)
        {
            if (datosGlobales.settings.EfectosDeSonido)
                playerPulsarBoton.Play();
            if (datosGlobales.settings.AyudaActiva)
                Tablero.DibujarPuntosAyuda();
        }

        /// <summary>
        /// After an undo, the help dots and any pop-up next or restart buttons refer to a position
        /// that no longer exists, so all of them are removed.
        /// </summary>
        private void Btn_Deshacer_Clicked(object sender, EventArgs e)
        {
            Tablero.DeshacerMovimiento();
            BorrarPuntosAyuda();
            QuitarBotonSiguiente();
        }

        /// <summary>
        /// The flat index is decoded with the current numColumnas. This matches only buttons
        /// created since the last DIBUJARFondo, which also sets numColumnas and clears older
        /// buttons. For example, "23" with 10 columns gives x 2 and y 3, and adding Tablero.SupIzq
        /// turns these into board coordinates.
        /// </summary>
        private void Boton_Clicked(object sender, EventArgs e)
        {
            int indiceCelda = int.Parse(((Button)sender).ClassId);
            int x = indiceCelda / numColumnas;
            int y = indiceCelda % numColumnas;
            if (datosGlobales.settings.EfectosDeSonido)
                playerPonerPiedra.Play();

            Tablero.PonerSiguiente(x + Tablero.SupIzq.X, y + Tablero.SupIzq.Y);
            BorrarPuntosAyuda();
        }

        /// <summary>
        /// The current problem is counted and saved before moving. Special collections step back
        /// through their list of records. Otherwise the button colours are updated first, and the
        /// number moves down only while it is above ColActualNumProblemaIni. For example, with Ini
        /// 1 and numProblema 2, Anterior is dimmed and problem 1 loads; at problem 1 nothing loads.
        /// </summary>
        private void BotonAnterior_Clicked(object sender, EventArgs e)
        {
            if (datosGlobales.settings.EfectosDeSonido)
                playerPulsarBoton.Play();

            if (Tablero.EstadoFallado)
            {
                IncrementarResolucionIntentos();
            }
            InsertEditResolucionEnBBDD();

            if (datosGlobales.EsColecEspecial)
            {
                InicializarTableroMarcados(-1);
            }
            else
            {
                if (numProblema == datosGlobales.ColActualNumProblemaFin)
                {
                    // This colour is the one this page uses for an enabled button, so leaving the
                    // last problem enables Siguiente again.
                    btn_Siguiente.BackgroundColor = Color.FromHex("#44F5F5DC");
                }
                if (numProblema - 1 == datosGlobales.ColActualNumProblemaIni)
                {
                    btn_Anterior.BackgroundColor = datosGlobales.settings.ColorBotonNoHabil();
                }
                if (numProblema > datosGlobales.ColActualNumProblemaIni)
                {
                    numProblema -= 1;
                    InicializarTablero(true);
                }
            }
        }


        /// <summary>
        /// Mirror of BotonAnterior_Clicked. The pop-up next button created in MeterBotonSiguiente
        /// is wired to this handler too. With Fin 10 and numProblema 9, Siguiente is dimmed and
        /// problem 10 loads; at 10 nothing loads.
        /// </summary>
        private void BotonSiguiente_Clicked(object sender, EventArgs e)
        {
            if (datosGlobales.settings.EfectosDeSonido)
                playerPulsarBoton.Play();

            if (Tablero.EstadoFallado)
            {
                IncrementarResolucionIntentos();
            }
            InsertEditResolucionEnBBDD();
            if (datosGlobales.EsColecEspecial)
            {
                InicializarTableroMarcados(1);
            }
            else
            {
                if (numProblema == datosGlobales.ColActualNumProblemaIni)
                {
                    btn_Anterior.BackgroundColor = Color.FromHex("#44F5F5DC");
                }
                if (numProblema + 1 == datosGlobales.ColActualNumProblemaFin)
                {
                    btn_Siguiente.BackgroundColor = datosGlobales.settings.ColorBotonNoHabil();
                }
                if (numProblema < datosGlobales.ColActualNumProblemaFin)
                {
                    numProblema += 1;
                    InicializarTablero(true);
                }
            }
        }


        /// <summary>
        /// Moves to the neighbouring record in the bookmarked or error list. The current position
        /// is the last record whose IdProblema and IdColeccion match the current problem. If none
        /// matches, numActual stays -1, so a forward step goes to index 0 and a backward step
        /// returns.
        /// </summary>
        private void InicializarTableroMarcados(int avance)
        {
            // avance 1 es siguiente; avance -1 es anterior
            yaSonoFallo = false;
            List<Resolucion> resoluciones;
            if (datosGlobales.EsColecMarcados)
                resoluciones = datosGlobales.ResolucionesMarcados;
            else
                resoluciones = datosGlobales.ResolucionesBugs;
            int numActual = -1;
            for (int i = 0; i < resoluciones.Count; i++)
            {
                if (resoluciones[i].IdProblema == numProblema && resoluciones[i].IdColeccion == datosGlobales.ResolucionProblemaActual.IdColeccion)
                    numActual = i;
            }
            // Stepping off either end of the list does nothing, so the current board and record
            // stay as they are.
            if (numActual + avance >= resoluciones.Count) return;
            if (numActual + avance < 0) return;
            numProblema = resoluciones[numActual + avance].IdProblema;

            // Button states follow the new index. For example, with 3 records and a step from 1 to
            // 2, Anterior is enabled (2 > 0) and Siguiente is dimmed (3 < 3 is false).
            if (numActual + avance > 0) btn_Anterior.BackgroundColor = Color.FromHex("#44F5F5DC");  // HAY ANTERIOR SE PONE ACTIVO
            else btn_Anterior.BackgroundColor = datosGlobales.settings.ColorBotonNoHabil();  // NO HAY NADA DETRÁS SE INACTIVA

            if (numActual + avance + 1 < resoluciones.Count) btn_Siguiente.BackgroundColor = Color.FromHex("#44F5F5DC");  // HAY SIGUIENTE SE PONE ACTIVO
            else btn_Siguiente.BackgroundColor = datosGlobales.settings.ColorBotonNoHabil();  // NO HAY SIGUIENTE SE INACTIVA

            // The list entry itself becomes the current record, so later changes and saves apply
            // to the object held in datosGlobales' list. ResolucionProblemaActual is updated so
            // that the next lookup matches on this record's collection.
            Resolucion = resoluciones[numActual + avance];
            numProblema = Resolucion.IdProblema;
            imgEstadoAnterior.Source = Resolucion.ImagenResolucion;
            Resolucion.ResolucionEnum = (int)Constants.Resolucion.noIntentado;
            Resolucion.Fecha = DateTime.Now;
            datosGlobales.ResolucionProblemaActual = Resolucion;
            string rutaSgf = datosGlobales.GetRutaCompletaFichero(numProblema);
            string sgf = GetSgfFromFile(rutaSgf);
            imgBugOMarcado.Source = Resolucion.ImagenMarcado;
            Tablero = new TableroGo(this, sgf);
            // The page is already sized at this point, so the board is drawn directly instead of
            // waiting for OnSizeAllocated.
            Tablero.DibujarTableroCompleto();
            MostrarNumeroProblema();
            imgAddBookmark.Source = "addBookmark.png"; // Se inicializa cada vez
            // The problem number is captured so that the delayed banner change is skipped if the
            // player has moved to another problem within the 900 ms.
            int numProbLlamada = numProblema;
            // Returning false from the callback makes the timer fire only once.
            Device.StartTimer(new TimeSpan(0, 0, 0, 0, 900), () =>
            {
                CambiarBanner(numProbLlamada);
                return false;
            });
            QuitarBotonSiguiente();
        }


        /// <summary>
        /// Restarts the same problem. A failed attempt is counted and saved first.
        /// EstadoProblemaPrevio is read from the old board and copied onto the new one, so it
        /// survives the rebuild. Fecha and Intentos are left as they were, so the solve time still
        /// runs from when the problem was first loaded.
        /// </summary>
        private void Btn_Reiniciar_Clicked(object sender, EventArgs e)
        {
            if (datosGlobales.settings.EfectosDeSonido)
                playerPulsarBoton.Play();

            if (Tablero.EstadoFallado)
            {
                IncrementarResolucionIntentos();
            }
            InsertEditResolucionEnBBDD();

            Tablero.ActualizarEstadoProblemaPrevio();
            Estado estado = Tablero.EstadoProblemaPrevio;
            string rutaSgf = datosGlobales.GetRutaCompletaFichero(numProblema);
            string sgf = GetSgfFromFile(rutaSgf);
            Tablero = new TableroGo(this, sgf);
            // Marks from the previous game are removed before the stones are redrawn on the new
            // board object.
            BorrarElementosDeMarca();
            Utils.IniciarCalculoTiempoProceso("RedibujarPiedrasTablero: ");
            Tablero.RedibujarPiedrasTablero();
            Utils.MostrarTiempoProceso("RedibujarPiedrasTablero: ");
            Tablero.EstadoProblemaPrevio = estado;

            this.Resolucion.ResolucionEnum = (int)Constants.Resolucion.noIntentado;
            MostrarNumeroProblema();
            BorrarPuntosAyuda();
            QuitarBotonSiguiente();
        }


        /// <summary>
        /// Loads numProblema into a fresh board. With inicializarResolucion set, the record is read
        /// from the database by problem and collection; if there is none, a new unsaved record is
        /// made and the previous-state image shows a question mark. The numbered Utils calls only
        /// time each step.
        /// </summary>
        private void InicializarTablero(bool inicializarResolucion = false)
        {
            Utils.IniciarCalculoTiempoProceso2();
            Utils.IniciarCalculoTiempoProceso("Tiempo Inicializar Tablero [1]: ");
            yaSonoFallo = false;
            if (inicializarResolucion)
            {
                this.Resolucion = App.DAUtil_Resolucion.GetResolucion(this.numProblema, datosGlobales.IdColeccionActual).FirstOrDefault();
                if (this.Resolucion == null)
                {
                    this.Resolucion = new Resolucion
                    {
                        IdProblema = numProblema,
                        IdColeccion = datosGlobales.IdColeccionActual,
                        Fecha = DateTime.Now,
                        Intentos = 0,
                        ResolucionEnum = (int)Constants.Resolucion.noIntentado,
                        TiempoResolucion = TimeSpan.Zero,
                        Marcado = false,
                        ConError = false
                    };
                    imgEstadoAnterior.Source = "question.png";
                }
                else
                {
                    // A stored record keeps its Intentos and flags, but its result is set back to
                    // noIntentado and Fecha is set to now, which starts a new solve-time
                    // measurement.
                    imgEstadoAnterior.Source = this.Resolucion.ImagenResolucion;
                    this.Resolucion.ResolucionEnum = (int)Constants.Resolucion.noIntentado;
                    this.Resolucion.Fecha = DateTime.Now;
                }

            }
            Utils.MostrarTiempoProceso("Tiempo Inicializar Tablero [1]: ");

            Utils.IniciarCalculoTiempoProceso("Tiempo Inicializar Tablero [2]: ");
            imgBugOMarcado.Source = this.Resolucion.ImagenMarcado;
            Utils.MostrarTiempoProceso("Tiempo Inicializar Tablero [2]: ");

            Utils.IniciarCalculoTiempoProceso("Tiempo Inicializar Tablero [3]: ");
            string rutaSgf = datosGlobales.GetRutaCompletaFichero(this.numProblema);
            string sgf = GetSgfFromFile(rutaSgf);
            Utils.MostrarTiempoProceso("Tiempo Inicializar Tablero [3]: ");

            Utils.IniciarCalculoTiempoProceso("Tiempo Inicializar Tablero [4]: ");
            this.Tablero = new TableroGo(this, sgf);
            Utils.MostrarTiempoProceso("Tiempo Inicializar Tablero [4]: ");

            Utils.IniciarCalculoTiempoProceso("Tiempo Inicializar Tablero [5]: ");
            this.Tablero.DibujarTableroCompleto();
            Utils.MostrarTiempoProceso("Tiempo Inicializar Tablero [5]: ");

            MostrarNumeroProblema();
            imgAddBookmark.Source = "addBookmark.png";
            int numProbLlamada = numProblema;
            Device.StartTimer(new TimeSpan(0, 0, 0, 0, 900), () =>
            {
                CambiarBanner(numProbLlamada);
                return false;
            });
            Utils.MostrarTiempoProceso2("Tiempo Inicializar Tablero: ");
            QuitarBotonSiguiente();
        }

        /// <summary>
        /// Replaces the ad banner at most once every three minutes, and only if the problem is
        /// still the one that scheduled the call. Reverse() buffers the children first, so removing
        /// banners inside the loop does not change the sequence being walked. Matching is by type
        /// name, and the new banner goes into column 0, row 6 of the main grid.
        /// </summary>
        private void CambiarBanner(int numProbLlamada)
        {
            if (numProbLlamada != numProblema) return;
            if (DateTime.Now - MomentoMostradoBanner < new TimeSpan(0, 3, 0)) return;
            MomentoMostradoBanner = DateTime.Now;
            var banner = new AdBanner
            {
                Size = AdBanner.Sizes.LargeBanner,
            };
            foreach (var child in GridMarcoPrincipal.Children.Reverse())
            {
                if (child.GetType().Name == "AdBanner")
                {
                    GridMarcoPrincipal.Children.Remove(child);
                }
            }
            GridMarcoPrincipal.Children.Add(banner, 0, 6);
        }

        /// <summary>
        /// Clears every view on the board layout, including lines, stones, buttons, marks, help
        /// dots and pop-ups. It does not empty matImages or the mark and dot lists.
        /// </summary>
        private void RedimensionarTablero()
        {
            AbsoluteLyoutTableroJuego.Children.Clear();
        }

        /// <summary>
        /// Removes every Image child, so marks, pop-up arrows and the pass image go as well as
        /// stones. ToList takes a copy first, so removing inside ForEach does not change the list
        /// being walked.
        /// </summary>
        public void BorrarPiedrasTablero()
        {
            AbsoluteLyoutTableroJuego.Children.Where(x => x.GetType().Equals(typeof(Image))).ToList().ForEach(x => AbsoluteLyoutTableroJuego.Children.Remove(x));
        }

        /// <summary>
        /// Drops the first and last character of the value before showing it. For example, "[abc]"
        /// becomes "abc". Values shorter than two characters clear the label, and a value of
        /// exactly two characters shows an empty text.
        /// </summary>
        internal void MostrarComentario(string valor)
        {
            if (String.IsNullOrEmpty(valor) || valor.Length < 2)
            {
                lblEnunciado2.Text = "";
                return;
            }

            string txt = valor.Substring(1, valor.Length - 2);
            txt = Constants.ComentarioSolucion.AplicarRecursosIdiomas(txt);
            lblEnunciado2.Text = txt;
        }

        internal void MostrarMensaje(string mensaje)
        {
        }

        /// <summary>
        /// Removes the stone view at a board position without animation. The matImages entry still
        /// points to the removed view.
        /// </summary>
        internal void DIBUJARHueco(Point pos, int size)
        {
            AbsoluteLyoutTableroJuego.Children.Remove(matImages[pos.X - Tablero.SupIzq.X, (pos.Y - Tablero.SupIzq.Y)]);
        }

        /// <summary>
        /// Capture animation: the stone optionally first fades to full opacity over 500 ms, then
        /// moves pX and pY cells while shrinking to 0.4 and fading out over 350 ms, and finally
        /// leaves the layout. For example, pX 1 with tamCelda 40 moves it 40 units right. Callers
        /// do not wait for this async void method.
        /// </summary>
        internal async void DIBUJARHuecoMatando(Point pos, double pX, double pY, bool esperar, bool efectoVisual = true)
        {
            Image image = matImages[pos.X - Tablero.SupIzq.X, (pos.Y - Tablero.SupIzq.Y)];
            if (efectoVisual)
            {
                if (esperar)
                {
                    await image.FadeTo(1, 500);
                }
                image.TranslateTo(tamCelda * pX, tamCelda * pY, 300);
                image.ScaleTo(0.4, 300);
                await image.FadeTo(0, 350);
            }
            AbsoluteLyoutTableroJuego.Children.Remove(image);
        }

        /// <summary>
        /// Puts the line-crossing image chosen by AsignarImagenTablero into the stored view for
        /// that cell.
        /// </summary>
        internal void DIBUJARHueco_old(Point pos, int size)
        {
            AsignarImagenTablero(matImages[pos.X - Tablero.SupIzq.X, (pos.Y - Tablero.SupIzq.Y)], pos.X, pos.Y, size);
        }

        /// <summary>
        /// Swaps the displayed colour when the player's side equals the configured first-move
        /// colour. For example, with ColorPrimerMovimiento NEGRO and bandoJugador NEGRO, a NEGRO
        /// stone is shown with the white image. Bando.ERROR is not swapped and falls to the black
        /// image.
        /// </summary>
        internal string ImagenPiedra(Bando bando, Bando bandoJugador)
        {
            int colPrimero = datosGlobales.settings.ColorPrimerMovimiento;
            if (colPrimero == (int)Bando.BLANCO && bandoJugador == Bando.BLANCO)
                bando = Invertir(bando);
            if (colPrimero == (int)Bando.NEGRO && bandoJugador == Bando.NEGRO)
                bando = Invertir(bando);

            if (bando == Bando.BLANCO)
                return datosGlobales.settings.ImagenPiedraBlanca();
            else
                return datosGlobales.settings.ImagenPiedraNegra();
        }

        /// <summary>
        /// ERROR is kept, BLANCO becomes NEGRO, and any other value becomes BLANCO.
        /// </summary>
        internal Bando Invertir(Bando bando)
        {
            if (bando == Bando.ERROR) return Bando.ERROR;
            if (bando == Bando.BLANCO) return Bando.NEGRO;
            return Bando.BLANCO;
        }

        /// <summary>
        /// Same drop-in animation as DIBUJARPiedra, but the view is stored in matImages before it
        /// is added and animated.
        /// </summary>
        internal async void DIBUJARPiedra_OLD(Point pos, int size, Bando bando, Bando bandoJugador, bool efectoVisual = false)
        {
            Random r = new Random();
            matImages[pos.X - Tablero.SupIzq.X, (pos.Y - Tablero.SupIzq.Y)] = new Image();

            matImages[pos.X - Tablero.SupIzq.X, (pos.Y - Tablero.SupIzq.Y)].Source = ImagenPiedra(bando, bandoJugador);
            if (datosGlobales.settings.Tema != ((int)Tema.temaClasico) && bando == Bando.NEGRO)
                matImages[pos.X - Tablero.SupIzq.X, (pos.Y - Tablero.SupIzq.Y)].Rotation = r.Next(360);

            Image image = matImages[pos.X - Tablero.SupIzq.X, (pos.Y - Tablero.SupIzq.Y)];
            if (efectoVisual)
                image.TranslationY = -1 * tamCelda;
            if (efectoVisual)
                image.Opacity = 0;
            AbsoluteLyoutTableroJuego.Children.Add(matImages[pos.X - Tablero.SupIzq.X, (pos.Y - Tablero.SupIzq.Y)]);
            AbsoluteLayout.SetLayoutBounds(matImages[pos.X - Tablero.SupIzq.X, (pos.Y - Tablero.SupIzq.Y)], new Rectangle(margenIzq + tamCelda * (pos.X - Tablero.SupIzq.X), margenSup + tamCelda * (pos.Y - Tablero.SupIzq.Y), tamCelda, tamCelda));

            if (efectoVisual)
            {
                image.TranslateTo(0, 0, 250);
                image.FadeTo(1, 250);
                await image.ScaleTo(1.5, 250);
                await image.ScaleTo(1, 200);
            }
        }

        /// <summary>
        /// Adds a stone view at a board position. For example, margenIzq 0, tamCelda 40, pos.X 5
        /// and SupIzq.X 3 give x 80. Black stones get a random rotation outside the classic theme.
        /// With efectoVisual set, the stone starts one cell up and transparent, slides in and fades
        /// in over 250 ms, and pulses to 1.5 and back.
        /// </summary>
        internal async void DIBUJARPiedra(Point pos, int size, Bando bando, Bando bandoJugador, bool efectoVisual = false)
        {
            Random r = new Random();
            Image imgPiedraTemporal = new Image();
            imgPiedraTemporal.Source = ImagenPiedra(bando, bandoJugador);
            if (datosGlobales.settings.Tema != ((int)Tema.temaClasico) && bando == Bando.NEGRO)
                imgPiedraTemporal.Rotation = r.Next(360);

            if (efectoVisual)
                imgPiedraTemporal.TranslationY = -1 * tamCelda;
            if (efectoVisual)
                imgPiedraTemporal.Opacity = 0;
            AbsoluteLyoutTableroJuego.Children.Add(imgPiedraTemporal);
            AbsoluteLayout.SetLayoutBounds(imgPiedraTemporal, new Rectangle(margenIzq + tamCelda * (pos.X - Tablero.SupIzq.X), margenSup + tamCelda * (pos.Y - Tablero.SupIzq.Y), tamCelda, tamCelda));

            if (efectoVisual)
            {
                imgPiedraTemporal.TranslateTo(0, 0, 250);
                imgPiedraTemporal.FadeTo(1, 250);
                await imgPiedraTemporal.ScaleTo(1.5, 250);
                await imgPiedraTemporal.ScaleTo(1, 200);
            }

            // With efectoVisual set, this runs only after both awaited scale animations, about 450
            // ms later. Until then, the matImages cell still holds its previous view. Without the
            // effect, it is stored at once.
            matImages[pos.X - Tablero.SupIzq.X, (pos.Y - Tablero.SupIzq.Y)] = imgPiedraTemporal;
        }

        internal void DibujarCirculo(Point pos)
        {
            DibujarElementoMarca(pos, "circuloVerde32.png");
        }

        internal void DibujarCuadrado(Point pos)
        {
            DibujarElementoMarca(pos, "cuadradoNegro32.png");
        }


        internal void DibujarTriangulo(Point pos)
        {
            DibujarElementoMarca(pos, "cuadradoRojo32.png");
        }

        /// <summary>
        /// Marks are drawn at half a cell and centred in it. The cell's button is then raised above
        /// the mark so taps still reach it. Each mark is recorded so that BorrarElementosDeMarca
        /// can remove it.
        /// </summary>
        internal void DibujarElementoMarca(Point pos, string imageSource)
        {
            Image img = new Image();
            img.Source = imageSource;
            AbsoluteLyoutTableroJuego.Children.Add(img);
            AbsoluteLayout.SetLayoutBounds(img, new Rectangle(margenIzq + tamCelda * (pos.X - Tablero.SupIzq.X), margenSup + tamCelda * (pos.Y - Tablero.SupIzq.Y), tamCelda, tamCelda));
            img.Scale = 0.5;
            AbsoluteLyoutTableroJuego.RaiseChild(img);
            AbsoluteLyoutTableroJuego.RaiseChild(matBotones[pos.X - Tablero.SupIzq.X, pos.Y - Tablero.SupIzq.Y]);
            elementosDeMarca.Add(img);
        }

        /// <summary>
        /// Walks the list backwards so that removing an entry does not shift the ones still to be
        /// visited.
        /// </summary>
        internal void BorrarElementosDeMarca()
        {
            for (int i = elementosDeMarca.Count - 1; i >= 0; i--)
            {
                AbsoluteLyoutTableroJuego.Children.Remove(elementosDeMarca[i]);
                elementosDeMarca.Remove(elementosDeMarca[i]);
            }
        }

        public void EfectoImagen(Point pos)
        {

        }

        /// <summary>
        /// Larger text is used for shorter messages: fewer than 50 characters gives 17, 50 to 79
        /// gives 16, and longer messages stay at 14. mensaje must not be null, because its Length
        /// is read.
        /// </summary>
        internal void MostrarMensajeEmergente(string mensaje, string titulo = "Go Master")
        {
            lblMensajeEmergente.Text = mensaje;
            double tamLetra = 14;
            if (mensaje.Length < 80) tamLetra = 16;
            if (mensaje.Length < 50) tamLetra = 17;
            lblMensajeEmergente.FontSize = tamLetra;
            lblTituloMensaje.Text = titulo;
            FramePopUp.IsVisible = true;
        }

        internal void OcultarMensajeEmergente()
        {
            FramePopUp.IsVisible = false;
        }

        internal void MostrarNumeroProblema()
        {
            Console.WriteLine("#" + numProblema.ToString());
            lblEnunciado.Text = "#" + numProblema.ToString();
        }

        /// <summary>
        /// Sets up the visible board region from supIzq to infDer (coordinates counted from 1, with
        /// size the board size). It fixes tamCelda and the margins, clears the layout, draws grid
        /// lines and adds buttons for the inner area straight away. The rest of the buttons are
        /// added 300 ms later. This is the only place that resets margins, numFilas, numColumnas,
        /// matImages and matBotones.
        /// </summary>
        internal void DIBUJARFondo(int size, Point supIzq, Point infDer, Point supIzqBot, Point infDerBot, Point supIzqBotAmp, Point infDerBotAmp)
        {
            SupIzqBot = supIzqBot;
            InfDerBot = infDerBot;
            SupIzq = supIzq;
            InfDer = infDer;
            margenIzq = 0;
            margenDer = 0;
            margenSup = 0;
            margenInf = 0;


            // The widest span in cells decides the cell size. For example, supIzq (1,1) and infDer
            // (7,5) give a span of 7; with alto 500 and ancho 400, tamCelda is 400 / 7 ≈ 57.1,
            // sobranteAbajo is 100 and sobranteDerecha is 0.
            int maxSizeCasillas = Math.Max(1 + infDer.X - supIzq.X, 1 + infDer.Y - supIzq.Y);
            double ladoMin = Math.Min(alto, ancho);

            sobranteAbajo = alto > ancho ? alto - ancho : 0;
            sobranteDerecha = alto < ancho ? ancho - alto : 0;


            tamCelda = ladoMin / maxSizeCasillas;
            double mitadCelda = tamCelda / 2.0;
            if (supIzq.X == 1) margenIzq = 0;
            // When the region reaches the last column, the grid is pushed right by the spare width
            // and keeps half a cell on the right, so the board edge sits flush with the area. The
            // same is done for rows below.
            if (infDer.X == size)
            {
                margenDer = mitadCelda;
                margenIzq = sobranteDerecha;
            }
            if (supIzq.Y == 1) margenSup = 0;
            if (infDer.Y == size)
            {
                margenInf = mitadCelda;
                margenSup = sobranteAbajo;
            }

            numFilas = infDer.X - supIzq.X + 1;
            numColumnas = infDer.Y - supIzq.Y + 1;
            // New arrays are made before the layout is cleared. Views held by the old arrays are
            // discarded with the layout children.
            matImages = new Image[numFilas, numColumnas];
            RedimensionarTablero();
            matBotones = new Button[numFilas, numColumnas];

            DateTime tiempoInicialTableroClaro = DateTime.Now;
            AbsoluteLyoutTableroJuego.BackgroundColor = datosGlobales.settings.ColorFondoTablero();
            // Starting at -1 adds one line above the first cell when the spare top margin exceeds
            // half a cell. For example, margenSup 100 with mitadCelda 28.6 puts that line at 100 +
            // 28.6 - 57.1 ≈ 71.5.
            int inicioLineasHorizontales = infDer.Y == size && margenSup > mitadCelda ? -1 : 0;  // cuando llego al final el margen sobrante puede que sea mayor que mitadCelda
            for (int i = inicioLineasHorizontales; margenSup + mitadCelda + i * tamCelda < alto; i++)
            {
                BoxView linea = new BoxView { Color = datosGlobales.settings.ColorLineasTablero() };
                AbsoluteLyoutTableroJuego.Children.Add(linea);
                // Lines begin at the first crossing when the region starts at board column 1. They
                // stop half a cell before the edge when it ends at column size; otherwise they run
                // to the edge of the area, so open sides of a partial board show lines running
                // out.
                AbsoluteLayout.SetLayoutBounds(
                    linea,
                    new Rectangle((supIzq.X == 1 ? mitadCelda : 0) + margenIzq + (infDer.X == size ? -margenIzq : 0), margenSup + mitadCelda + i * tamCelda,
                        ancho - margenDer - margenIzq - (infDer.X == size ? -margenIzq : 0) - (supIzq.X == 1 ? mitadCelda : 0), 1));
            }
            int inicioLineasVerticales = infDer.X == size && margenIzq > mitadCelda ? -1 : 0;
            for (int i = inicioLineasVerticales; margenIzq + mitadCelda + i * tamCelda < ancho; i++)
            {
                BoxView linea = new BoxView { Color = datosGlobales.settings.ColorLineasTablero() };
                AbsoluteLyoutTableroJuego.Children.Add(linea);
                AbsoluteLayout.SetLayoutBounds(
                    linea,
                    new Rectangle(margenIzq + mitadCelda + i * tamCelda, (supIzq.Y == 1 ? mitadCelda : 0) + margenSup + (infDer.Y == size ? -margenSup : 0),
                        1, alto - margenInf - margenSup - (infDer.Y == size ? -margenSup : 0) - (supIzq.Y == 1 ? mitadCelda : 0)));
            }

            TimeSpan transcurrido = DateTime.Now - tiempoInicialTableroClaro;
            Console.WriteLine("################################# Dibujo Tablero: " + transcurrido.ToString() + "#################################");

            // Solo se incluyen botones en las casillas que no son transparentes inicialmente. El método dibuja un poco más tarde los botones restantes
            tiempoInicialTableroClaro = DateTime.Now;
            // Only cells inside the supIzqBot–infDerBot rectangle get buttons now. Bounds are
            // turned into region offsets by subtracting supIzq. With Sombreado on, buttons get a
            // translucent grey fill.
            for (int i = 0; i < numFilas; i++)
                for (int j = 0; j < numColumnas; j++)
                {
                    if (supIzqBot.X - supIzq.X <= i && supIzqBot.Y - supIzq.Y <= j && infDerBot.X - supIzq.X >= i && infDerBot.Y - supIzq.Y >= j)
                    {
                        matBotones[i, j] = new Button { BackgroundColor = datosGlobales.settings.Sombreado ? Color.FromRgba(111, 111, 111, 50) : Color.Transparent, BorderWidth = 0 };
                        matBotones[i, j].ClassId = (i * numColumnas + j).ToString();
                        matBotones[i, j].Clicked += Boton_Clicked;
                        AbsoluteLyoutTableroJuego.Children.Add(matBotones[i, j]);
                        AbsoluteLayout.SetLayoutBounds(matBotones[i, j], new Rectangle(margenIzq + tamCelda * i, (margenSup + tamCelda * j), tamCelda, tamCelda));
                    }
                }
            transcurrido = DateTime.Now - tiempoInicialTableroClaro;
            Console.WriteLine("################################# Inclusión Botones: " + transcurrido.ToString() + "#################################");
            // The captured number lets the delayed call do nothing if another problem has been
            // loaded within the 300 ms.
            int numProbLlamada = numProblema;
            Device.StartTimer(new TimeSpan(0, 0, 0, 0, 300), () =>
            {
                DIBUJARRestoBotones(size, supIzq, infDer, supIzqBot, infDerBot, supIzqBotAmp, infDerBotAmp, numProbLlamada);
                return false;
            });
        }

        /// <summary>
        /// Adds buttons for cells that lie outside the first button rectangle but inside the wider
        /// supIzqBotAmp–infDerBotAmp one. For example, with a first range of offsets 2..4 and a
        /// wider range of 1..5, only offsets 1 and 5 get buttons here. Cells outside the wider
        /// range have no button.
        /// </summary>
        internal void DIBUJARRestoBotones(int size, Point supIzq, Point infDer, Point supIzqBot, Point infDerBot, Point supIzqBotAmp, Point infDerBotAmp, int numProbLlamada)
        {
            if (numProbLlamada != numProblema) return;
            DateTime tiempoInicialTableroClaro = DateTime.Now;
            for (int i = 0; i < numFilas; i++)
                for (int j = 0; j < numColumnas; j++)
                {
                    // Entre supIzqBot y infDerBot ya se han incluido
                    if (supIzqBot.X - supIzq.X > i || supIzqBot.Y - supIzq.Y > j || infDerBot.X - supIzq.X < i || infDerBot.Y - supIzq.Y < j)
                    {
                        if (supIzqBotAmp.X - supIzq.X <= i && supIzqBotAmp.Y - supIzq.Y <= j && infDerBotAmp.X - supIzq.X >= i && infDerBotAmp.Y - supIzq.Y >= j)
                        {
                            matBotones[i, j] = new Button { BackgroundColor = datosGlobales.settings.Sombreado ? Color.FromRgba(111, 111, 111, 50) : Color.Transparent, BorderWidth = 0 };
                            matBotones[i, j].ClassId = (i * numColumnas + j).ToString();
                            matBotones[i, j].Clicked += Boton_Clicked;
                            AbsoluteLyoutTableroJuego.Children.Add(matBotones[i, j]);
                            AbsoluteLayout.SetLayoutBounds(matBotones[i, j], new Rectangle(margenIzq + tamCelda * i, (margenSup + tamCelda * j), tamCelda, tamCelda));
                        }
                    }
                }
            TimeSpan transcurrido = DateTime.Now - tiempoInicialTableroClaro;
            Console.WriteLine("################################# Inclusión Botones: " + transcurrido.ToString() + "#################################");
        }

        /// <summary>
        /// Sets the rotation of a corner image from its position. Edge and inner cells keep their
        /// rotation.
        /// </summary>
        private void rotarFondo(Image image, int x, int y, int size)
        {
            if (x == 1 && y == 1)
                image.Rotation = Constants.RotacionEle.SUP_IZQ;
            else
            if (x == 1 && y == size)
                image.Rotation = Constants.RotacionEle.SUP_DER;
            else
            if (x == size && y == size)
                image.Rotation = Constants.RotacionEle.INF_DER;
            else
            if (x == size && y == 1)
                image.Rotation = Constants.RotacionEle.INF_IZQ;
        }

        /// <summary>
        /// The dot is 5 units square, placed 2 units before the cell centre so that it sits on the
        /// crossing. Green marks a solution point, orange-red any other point.
        /// </summary>
        internal void DIBUJARpuntoAyuda(Point pos, bool esSolucion)
        {
            BoxView punto = new BoxView { Color = esSolucion ? Color.LimeGreen : Color.OrangeRed };
            AbsoluteLyoutTableroJuego.Children.Add(punto);
            AbsoluteLayout.SetLayoutBounds(punto, new Rectangle(margenIzq + tamCelda * (pos.X - Tablero.SupIzq.X) + tamCelda / 2 - 2, margenSup + tamCelda * (pos.Y - Tablero.SupIzq.Y) + tamCelda / 2 - 2, 5, 5));
            puntosAyuda.Add(punto);
        }

        public void BorrarPuntosAyuda()
        {
            for (int i = puntosAyuda.Count - 1; i >= 0; i--)
            {
                AbsoluteLyoutTableroJuego.Children.Remove(puntosAyuda[i]);
                puntosAyuda.Remove(puntosAyuda[i]);
            }
        }

        /// <summary>
        /// Failed states only replace noIntentado, so an earlier result is never downgraded. Solved
        /// states always overwrite. A problem that was failed and then solved ends as solved, while
        /// one that was solved keeps that result after a later failure.
        /// </summary>
        public void ActualizarResolucion(Estado estado)
        {
            if (estado == Estado.Fallado && Resolucion.ResolucionEnum == (int)Constants.Resolucion.noIntentado)
            {
                Resolucion.ResolucionEnum = (int)Constants.Resolucion.Fallado;
            }
            if (estado == Estado.FalladoFin && Resolucion.ResolucionEnum == (int)Constants.Resolucion.noIntentado)
            {
                Resolucion.ResolucionEnum = (int)Constants.Resolucion.Fallado;
            }
            if (estado == Estado.Resuelto1)
            {
                Resolucion.ResolucionEnum = (int)Constants.Resolucion.resuelto1a;
            }
            if (estado == Estado.Resuelto2)
            {
                Resolucion.ResolucionEnum = (int)Constants.Resolucion.resuelto2a;
            }
        }


        public void IncrementarResolucionIntentos()
        {
            Resolucion.Intentos = Resolucion.Intentos + 1; Console.WriteLine("********* Intentos: " + Resolucion.Intentos);
        }

        /// <summary>
        /// With sound effects off, it returns before setting yaSonoFallo, so turning sound on later
        /// in the same problem can still play it once.
        /// </summary>
        public void SonidoFallo()
        {
            if (!datosGlobales.settings.EfectosDeSonido) return;
            if (!yaSonoFallo)
                playerTirarPiedras.Play();
            yaSonoFallo = true;
        }

        /// <summary>
        /// Nothing is counted while DiasIniciadaApp is below 7. Failures and solves share
        /// NumProblemaRegistradoInterstitial, so a problem counted as failed is not counted again
        /// when it is solved. An ad shows on the 10th, 30th, 50th… failed problem of the session
        /// (count % 20 == 10) and on the 50th, 110th, 170th… solved one (count % 60 == 50).
        /// </summary>
        public void ContabilizarSesionInterstitial(Estado estado)
        {
            if (datosGlobales.settings.DiasIniciadaApp < 7) return;
            if (estado == Estado.Fallado || estado == Estado.FalladoFin)
            {
                if (NumProblemaRegistradoInterstitial == numProblema) return;
                NumProblemaRegistradoInterstitial = numProblema;
                datosGlobales.NumProblemasFalladosSesion++;
                if (datosGlobales.NumProblemasFalladosSesion % 20 == 10)
                {
                    adInterstitial.ShowAd();
                }
            }
            if (estado == Estado.Resuelto1 || estado == Estado.Resuelto2)
            {
                if (NumProblemaRegistradoInterstitial == numProblema) return;
                NumProblemaRegistradoInterstitial = numProblema;
                datosGlobales.NumProblemasResueltosSesion++;
                if (datosGlobales.NumProblemasResueltosSesion % 60 == 50)
                {
                    adInterstitial.ShowAd();
                }
            }
        }

        /// <summary>
        /// Updates the status icon and the record for a new board state, and always records the
        /// current problem number at the end. Each branch counts toward the ads only while the
        /// record is still noIntentado, so only the first outcome of each load counts. In the
        /// failure branches, the count has to come before the record is set to Fallado, or the
        /// check would always fail.
        /// </summary>
        public void MostrarEstado(Estado estado)
        {
            if (estado == Estado.Error)
            {
                imgEstado.Source = "startUp.png";
            }
            if (estado == Estado.Fallado)
            {
                if (datosGlobales.settings.EstadosDebug)
                    imgEstado.Source = "padlock.png";
                else
                    imgEstado.Source = "lightbulb.png";
                if (Resolucion.ResolucionEnum == (int)Constants.Resolucion.noIntentado)
                {
                    ContabilizarSesionInterstitial(estado);
                }
                if (Resolucion.ResolucionEnum == (int)Constants.Resolucion.noIntentado)
                {
                    Resolucion.ResolucionEnum = (int)Constants.Resolucion.Fallado;
                }
            }
            if (estado == Estado.FalladoFin)
            {
                imgEstado.Source = "close.png";
                // imgEstado is an Image, so this calls the animated EfectoImagen(Image) overload,
                // not the empty one that takes a Point.
                EfectoImagen(imgEstado);
                SonidoFallo();
                MeterBotonReiniciar();

                if (Resolucion.ResolucionEnum == (int)Constants.Resolucion.noIntentado)
                {
                    ContabilizarSesionInterstitial(estado);
                }
                if (Resolucion.ResolucionEnum == (int)Constants.Resolucion.noIntentado)
                {
                    Resolucion.ResolucionEnum = (int)Constants.Resolucion.Fallado;
                }
            }
            if (estado == Estado.NoIniciado)
            {
                imgEstado.Source = datosGlobales.settings.ImagenPiedraNegra();
            }
            if (estado == Estado.Resuelto1)   //   Resuelto el problema que sólo tiene una secuencia válida                        
            {

                // A one-line solution with no earlier attempts is recorded as resuelto1a; any
                // earlier failed attempt makes it resuelto2a. If PedirValoracion opens the review
                // pop-up, the ad count is skipped for this solve.
                if (Resolucion.Intentos == 0)
                {
                    datosGlobales.RegistrarProblemaResuelto1a(numProblema);
                    imgEstado.Source = "whatsapp.png";
                    imgEstadoAnterior.Source = "whatsapp.png";
                    EfectoImagen(imgEstado);
                    MeterBotonSiguiente();
                    bool yaAbiertaPantalla = PedirValoracion();
                    if (Resolucion.ResolucionEnum == (int)Constants.Resolucion.noIntentado && !yaAbiertaPantalla)
                    {
                        ContabilizarSesionInterstitial(estado);
                    }
                    Resolucion.ResolucionEnum = (int)Constants.Resolucion.resuelto1a;
                    // TiempoResolucion is still zero only the first time the problem is solved in
                    // a record. The solve sound and the time from Fecha are both recorded just
                    // once.
                    if (Resolucion.TiempoResolucion == TimeSpan.Zero)
                    {
                        if (datosGlobales.settings.EfectosDeSonido)
                            playerResuelto1a.Play();
                        Resolucion.TiempoResolucion = DateTime.Now - Resolucion.Fecha;
                    }
                }
                else
                {
                    datosGlobales.RegistrarProblemaResuelto2a(numProblema);
                    imgEstado.Source = "check.png";
                    imgEstadoAnterior.Source = "check.png";
                    EfectoImagen(imgEstado);
                    MeterBotonSiguiente();
                    if (Resolucion.ResolucionEnum == (int)Constants.Resolucion.noIntentado)
                    {
                        ContabilizarSesionInterstitial(estado);
                    }
                    Resolucion.ResolucionEnum = (int)Constants.Resolucion.resuelto2a;
                    if (Resolucion.TiempoResolucion == TimeSpan.Zero)
                    {
                        if (datosGlobales.settings.EfectosDeSonido)
                            playerResuelto2a.Play();
                        Resolucion.TiempoResolucion = DateTime.Now - Resolucion.Fecha;
                    }
                }
            }
            // Problems with two valid sequences are always recorded as resuelto2a, whatever the
            // attempt count.
            if (estado == Estado.Resuelto2)
            {
                datosGlobales.RegistrarProblemaResuelto2a(numProblema);
                imgEstado.Source = "check.png";
                imgEstadoAnterior.Source = "check.png";
                EfectoImagen(imgEstado);
                MeterBotonSiguiente();
                if (Resolucion.ResolucionEnum == (int)Constants.Resolucion.noIntentado)
                {
                    ContabilizarSesionInterstitial(estado);
                }
                Resolucion.ResolucionEnum = (int)Constants.Resolucion.resuelto2a;
                if (Resolucion.TiempoResolucion == TimeSpan.Zero)
                {
                    if (datosGlobales.settings.EfectosDeSonido)
                        playerResuelto2a.Play();
                    Resolucion.TiempoResolucion = DateTime.Now - Resolucion.Fecha;
                }
            }
            if (estado == Estado.Iniciado)
            {
                imgEstado.Source = "lightbulb.png";
            }
            datosGlobales.RegistrarIdProblemaActual(numProblema);
        }

        /// <summary>
        /// Picks the crossing image for a cell from its position on a board of size cells. Corners
        /// are tested first, because they also satisfy the edge tests. For example, x 1 and y size
        /// give the SUP_DER corner, and x 1 with any middle y gives the ARRIBA T piece.
        /// </summary>
        private void AsignarImagenTablero(Image image, int x, int y, int size)
        {
            if (x == 1 && y == 1)
            {
                image.Source = "ele.png";
                image.Rotation = Constants.RotacionEle.SUP_IZQ;
            }
            else
            if (x == 1 && y == size)
            {
                image.Source = "ele.png";
                image.Rotation = Constants.RotacionEle.SUP_DER;
            }
            else
            if (x == size && y == size)
            {
                image.Source = "ele.png";
                image.Rotation = Constants.RotacionEle.INF_DER;
            }
            else
            if (x == size && y == 1)
            {
                image.Source = "ele.png";
                image.Rotation = Constants.RotacionEle.INF_IZQ;
            }
            else
            if (x == 1)
            {
                image.Source = "te.png";
                image.Rotation = Constants.RotacionTe.ARRIBA;
            }
            else
            if (x == size)
            {
                image.Source = "te.png";
                image.Rotation = Constants.RotacionTe.ABAJO;
            }
            else
            if (y == 1)
            {
                image.Source = "te.png";
                image.Rotation = Constants.RotacionTe.IZQUIERDA;
            }
            else
            if (y == size)
            {
                image.Source = "te.png";
                image.Rotation = Constants.RotacionTe.DERECHA;
            }
            else
                image.Source = "cruz.png";
        }

        private void InsertEditResolucionEnBBDD()
        {
            Resolucion.EditarOInsertarBBDD();
        }

        /// <summary>
        /// The three steps are awaited in turn: fade in over 300 ms, then grow to 1.5 and shrink
        /// back to 1 over 200 ms each.
        /// </summary>
        private async void EfectoImagen(Image image)
        {
            await image.FadeTo(1, 300);
            await image.ScaleTo(1.5, 200);
            await image.ScaleTo(1, 200);
        }

        /// <summary>
        /// Does nothing on the last problem of the collection. The button is placed at 7/10 of the
        /// shorter side on each axis, or at 1/10 when there are more empty cells before the first
        /// button area than after it. For example, SupIzq.X 1, SupIzqBot.X 5, InfDerBot.X 8 and
        /// InfDer.X 9 give 4 &gt; 1, so with lado 400 x is 40 instead of 280 and the button is 80
        /// wide.
        /// </summary>
        private void MeterBotonSiguiente()
        {
            double lado = Math.Min(alto, ancho);
            if (datosGlobales.EsUltimoProblema()) return;
            if (ImageSiguienteEmergente == null)
            {
                ImageSiguienteEmergente = new Image { Source = "flechaderecha.png", Opacity = 0.8 };
                ButtonSiguienteEmergente = new Button { BackgroundColor = Color.FromHex("#66F5F5DC"), CornerRadius = (int)(lado / 10), Scale = 1.35 };
                ButtonSiguienteEmergente.Clicked += BotonSiguiente_Clicked;
            }
            double x = 7 * lado / 10;
            double y = 7 * lado / 10;
            if (SupIzqBot.X - SupIzq.X > InfDer.X - InfDerBot.X)
                x = lado / 10;
            if (SupIzqBot.Y - SupIzq.Y > InfDer.Y - InfDerBot.Y)
                y = lado / 10;
            AbsoluteLyoutTableroJuego.Children.Add(ImageSiguienteEmergente);
            AbsoluteLayout.SetLayoutBounds(ImageSiguienteEmergente, new Rectangle(x, y, lado / 5, lado / 5));
            AbsoluteLyoutTableroJuego.Children.Add(ButtonSiguienteEmergente);
            AbsoluteLayout.SetLayoutBounds(ButtonSiguienteEmergente, new Rectangle(x, y, lado / 5, lado / 5));
        }

        /// <summary>
        /// Uses the same placement rule as MeterBotonSiguiente, but shows the restart button
        /// whatever the problem's position. Both the arrow and its button run
        /// Btn_Reiniciar_Clicked.
        /// </summary>
        private void MeterBotonReiniciar()
        {
            double lado = Math.Min(alto, ancho);
            if (ImageReiniciarEmergente == null)
            {
                ImageReiniciarEmergente = new Image { Source = "actualizar.png", Opacity = 0.8 };
                ButtonReiniciarEmergente = new Button { BackgroundColor = Color.FromHex("#66F5F5DC"), CornerRadius = (int)(lado / 10), Scale = 1.35 };
                ButtonReiniciarEmergente.Clicked += Btn_Reiniciar_Clicked;
            }
            double x = 7 * lado / 10;
            double y = 7 * lado / 10;
            if (SupIzqBot.X - SupIzq.X > InfDer.X - InfDerBot.X)
                x = lado / 10;
            if (SupIzqBot.Y - SupIzq.Y > InfDer.Y - InfDerBot.Y)
                y = lado / 10;
            AbsoluteLyoutTableroJuego.Children.Add(ImageReiniciarEmergente);
            AbsoluteLayout.SetLayoutBounds(ImageReiniciarEmergente, new Rectangle(x, y, lado / 5, lado / 5));
            AbsoluteLyoutTableroJuego.Children.Add(ButtonReiniciarEmergente);
            AbsoluteLayout.SetLayoutBounds(ButtonReiniciarEmergente, new Rectangle(x, y, lado / 5, lado / 5));
        }

        /// <summary>
        /// Removes both pop-up pairs if they were ever created. Undo, restart and every new board
        /// call this, so a pop-up never outlives the position that produced it.
        /// </summary>
        private void QuitarBotonSiguiente()
        {
            if (ImageSiguienteEmergente != null)
            {
                AbsoluteLyoutTableroJuego.Children.Remove(ImageSiguienteEmergente);
                AbsoluteLyoutTableroJuego.Children.Remove(ButtonSiguienteEmergente);
            }
            if (ImageReiniciarEmergente != null)
            {
                AbsoluteLyoutTableroJuego.Children.Remove(ImageReiniciarEmergente);
                AbsoluteLyoutTableroJuego.Children.Remove(ButtonReiniciarEmergente);
            }
        }

        /// <summary>
        /// The pass image sits above and left of the board. For example, alto 500 gives x -12.5 and
        /// y -75. Scale, opacity and translation are reset on each call because the same view is
        /// reused.
        /// </summary>
        public void MostrarImagenPasarTurno()
        {
            double lado = Math.Min(alto, ancho);
            if (ImagePasarTurno == null)
            {
                ImagePasarTurno = new Image { Source = "PassWhite.png", Opacity = 0.8 };
            }
            double x = -alto / 40;
            double y = -3 * alto / 20;
            ImagePasarTurno.Scale = 0.5;
            ImagePasarTurno.Opacity = 0;
            ImagePasarTurno.TranslationX = 0;

            AbsoluteLyoutTableroJuego.Children.Add(ImagePasarTurno);
            AbsoluteLayout.SetLayoutBounds(ImagePasarTurno, new Rectangle(x, y, lado / 5, lado / 5));
            EfectoImagenPasar(ImagePasarTurno);
        }

        /// <summary>
        /// After the awaited fade-in, the scale and leftward slide are started without waiting. The
        /// image then shrinks to half size and fades out over one second.
        /// </summary>
        private async void EfectoImagenPasar(Image image)
        {
            await image.FadeTo(1, 300);
            image.ScaleTo(0.8, 300);
            image.TranslateTo(-alto / 40, 0, 300);
            await image.ScaleTo(0.5, 200);
            await image.FadeTo(0, 1000);
        }

        private async void EfectoImagenPasar_OLD(Image image)
        {
            await image.FadeTo(1, 300);
            await image.ScaleTo(0.8, 200);
            image.TranslateTo(-alto / 20, 0, 200);
            await image.ScaleTo(0.5, 200);
            await image.FadeTo(0, 2000);
        }

        /// <summary>
        /// Hides the message frame shown by MostrarMensajeEmergente.
        /// </summary>
        void OnButtonOkClicked(object sender, EventArgs args)
        {
            FramePopUp.IsVisible = false;
        }

        /// <summary>
        /// The first size allocation draws the whole board, because views can only be placed once
        /// the page has a size. Later allocations only store width and height; alto and ancho stay
        /// as the constructor set them.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            this.width = width;
            this.height = height;
            if (!TableroMostrado)
            {
                Tablero.DibujarTableroCompleto();
                TableroMostrado = true;
            }
        }

        /// <summary>
        /// Asks for a review only when it has not been given, the app has been used for more than 4
        /// days and more than 111 problems have been solved. Each request raises the wait before
        /// the next one by 30 days: with 0 earlier requests one full day is enough, and with 1 it
        /// takes more than 30. Returns true when the pop-up was opened.
        /// </summary>
        private bool PedirValoracion()
        {
            if (!datosGlobales.settings.PulsadoValorar && datosGlobales.settings.DiasIniciadaApp > 4
                && datosGlobales.settings.Resueltos1a + datosGlobales.settings.Resueltos2a > 111)
            {
                if ((DateTime.Now - datosGlobales.settings.FechaUltimaPeticionValoracion).Days > 30 * datosGlobales.settings.PeticionesValoracion)
                {
                    datosGlobales.settings.PeticionesValoracion++;
                    datosGlobales.settings.FechaUltimaPeticionValoracion = DateTime.Now;
                    PopupNavigation.Instance.PushAsync(new PopUpPageReviewApp(datosGlobales), true);
                    return true;
                }
            }
            return false;
        }
    }
}
