/*
 * Shows one Go problem from the current collection as a grid of stone images with tappable cells
 * on top. The problem's SGF text is read from an embedded resource and passed, together with the
 * page itself, to a new Tablero, which is rebuilt on every problem change or reset. The internal
 * DIBUJAR and Mostrar methods take board coordinates and subtract Tablero.SupIzq to find grid
 * cells, and tapped cells are turned back into board coordinates for Tablero.PonerSiguiente. A
 * Resolucion record holds attempts, outcome, solve time and the bookmark flag for the problem
 * shown. It is saved before the page moves to another problem, on reset and when the page
 * disappears. Drawing uses the width stored in OnSizeAllocated, which also redraws the whole
 * board.
 */
using System;
using System.IO;
using System.Reflection;
using Xamarin.Forms;
using Point = System.Drawing.Point;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;




namespace GoMaster
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageJuego : ContentPage
    {
        /// <summary>
        /// Replaced whenever a problem is loaded or reset. Its SupIzq offset maps board coordinates
        /// to grid row and column indices throughout the page.
        /// </summary>
        private Tablero Tablero;
        /// <summary>
        /// Grid size in cells. DIBUJARFondo overwrites both with at least 10, and ClassId decoding
        /// in Boton_Clicked depends on numColumnas matching the value used when the buttons were
        /// built.
        /// </summary>
        private int numFilas = 10;
        private int numColumnas = 10;
        /// <summary>
        /// Set in OnSizeAllocated. Cell sizes are derived from width alone; height is stored
        /// alongside it.
        /// </summary>
        private double width;
        private double height;

        /// <summary>
        /// Id of the problem on screen. It starts at datosGlobales.IdProblemaActual, and the
        /// navigation handlers keep it within ColActualNumProblemaIni..ColActualNumProblemaFin.
        /// </summary>
        private int numProblema = 1;

        /// <summary>
        /// Starts from the constant, and the constructor replaces it with the current collection's
        /// problem count.
        /// </summary>
        private int NumProblemas = NUM_PROBLEMAS;

        /// <summary>
        /// Indexed [row, column] relative to Tablero.SupIzq. DIBUJARFondo fills only cells inside
        /// the playable rectangle, so other entries stay null.
        /// </summary>
        private Button[,] matBotones;
        /// <summary>
        /// Stone or intersection images per cell. DIBUJARFondo allocates it empty, so a cell holds
        /// an image only after DIBUJARPiedra has run for it.
        /// </summary>
        private Image[,] matImages;

        // constantes

        private const int NUM_PROBLEMAS = 100;

        private const int ALTO_LARGE_BANNER = 100;
        private const int ANCHO_LARGE_BANNER = 320;

        private const int ALTO_STANDARD_BANNER = 50;
        private const int ANCHO_STANDARD_BANNER = 320;

        /// <summary>
        /// Both are overwritten on each SGF load. The stream is disposed when the StreamReader
        /// wrapping it is disposed.
        /// </summary>
        Assembly assembly;
        Stream stream;

        private DatosGlobales datosGlobales;
        /// <summary>
        /// Mutable progress record for the current problem. MostrarEstado, ActualizarResolucion and
        /// IncrementarResolucionIntentos all write to it.
        /// </summary>
        private Resolucion Resolucion;

        /// <summary>
        /// InitializeComponent must run first, because Inicializaciones attaches handlers to the
        /// named controls it creates. The Tablero is only constructed here; drawing waits for
        /// OnSizeAllocated, when a width is known.
        /// </summary>
        public PageJuego(DatosGlobales datosGlobales)
        {
            this.InitializeComponent();
            this.datosGlobales = datosGlobales;

            // Replaces the page's resource dictionary with the one defined by a new EstilosPage
            // instance.
            this.Resources = new EstilosPage().Resources;
            this.Title = "Juego";



            numProblema = datosGlobales.IdProblemaActual;
            numFilas = 10;
            numColumnas = 10;

            NumProblemas = datosGlobales.GetNumProblemasColeccionActual();

            // GetSgfFromFile prefixes this path with "GoMaster." to form the embedded resource
            // name.
            string rutaDelSgf = datosGlobales.GetRutaCompletaFichero(numProblema);
            Tablero = new Tablero(this, GetSgfFromFile(rutaDelSgf));

            Inicializaciones();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Console.WriteLine("################### Desaparezco");
            // Persists whatever Resolucion holds when the page leaves the screen, including a
            // Marcado flag set by the bookmark button.
            InsertEditResolucionEnBBDD();
        }

        /// <summary>
        /// Called only from the constructor, so each button handler is attached once.
        /// </summary>
        private void Inicializaciones()
        {
            MostrarNumeroProblema();

            btn_Anterior.Clicked += BotonAnterior_Clicked;
            btn_Siguiente.Clicked += BotonSiguiente_Clicked;
            btn_Reiniciar.Clicked += Btn_Reiniciar_Clicked;
            btn_Deshacer.Clicked += Btn_Deshacer_Clicked;
            btn_Ayuda.Clicked += Btn_Ayuda_Clicked;
            btn_Salir.Clicked += Btn_Salir_Clicked;
            btn_AddBookmark.Clicked += Btn_AddBookmark_Clicked;



            // A stored resolution for this problem is reused, so its attempts and state carry on.
            // Otherwise a new one starts with noIntentado and zero time.
            if (datosGlobales.ResolucionProblemaActual != null)
            {
                Resolucion = datosGlobales.ResolucionProblemaActual;
            }
            else
            {
                Resolucion = new Resolucion()
                {
                    IdProblema = this.numProblema,
                    IdColeccion = datosGlobales.IdColeccionActual,
                    Fecha = DateTime.Now,
                    Intentos = 0,
                    ResolucionEnum = (int)Constants.Resolucion.noIntentado,
                    TiempoResolucion = TimeSpan.Zero
                };
            }

            // With help turned off, the help image is hidden by clearing its source.
            if (!datosGlobales.settings.AyudaActiva)
            {
                imgAyuda.Source = "";
            }
        }

        /// <summary>
        /// Resolves the SGF as a manifest resource of this assembly. If no resource has that name,
        /// GetManifestResourceStream returns null and the StreamReader constructor throws
        /// ArgumentNullException.
        /// </summary>
        private string GetSgfFromFile(string ruta)
        {
            assembly = typeof(PageJuego).GetTypeInfo().Assembly;
            stream = assembly.GetManifestResourceStream("GoMaster." + ruta);

            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Agregas los botones para que se puedan pinchar sobre las intersecciones;
        /// </summary>
        private void AgregarBotones()
        {
            // Builds a full grid of buttons over intersection images, unlike DIBUJARFondo, which
            // creates buttons only inside the playable rectangle.
            matBotones = new Button[numFilas, numColumnas];
            matImages = new Image[numFilas, numColumnas];

            for (int i = 0; i < numFilas; i++)
            {
                for (int j = 0; j < numColumnas; j++)
                {
                    matBotones[i, j] = new Button()
                    {
                        BackgroundColor = Color.Transparent,
                        BorderWidth = 0,

                    };
                    // Encodes the cell in a single number, for example row 2, column 3 with 10
                    // columns gives "23", which Boton_Clicked decodes.
                    matBotones[i, j].ClassId = (i * numColumnas + j).ToString();
                    matBotones[i, j].Clicked += Boton_Clicked;

                    matImages[i, j] = new Image();
                    matImages[i, j].Source = "cruz.png";


                    GridTableroJuego.Children.Add(matImages[i, j], j, i);
                    GridTableroJuego.Children.Add(matBotones[i, j], j, i);
                    // Puts the button above the image in the same cell so taps reach the button.
                    GridTableroJuego.RaiseChild(matBotones[i, j]);
                }
            }
        }

        /// <summary>
        /// The flag is only stored in memory here; it is written out the next time
        /// InsertEditResolucionEnBBDD runs.
        /// </summary>
        private void Btn_AddBookmark_Clicked(object sender, EventArgs e)
        {
            // hace una marca para saber al salir si se marca o no
            Resolucion.Marcado = true;
        }

        #region MENU_SUPERIOR
        private void Btn_Salir_Clicked(object sender, EventArgs e)
        {
            // Stores the current id so the same problem can be reopened, and saves settings before
            // the modal page is popped.
            datosGlobales.RegistrarIdProblemaActual(numProblema);
            datosGlobales.EditarSettings();
            Navigation.PopModalAsync();
        }

        private void Btn_Ayuda_Clicked(object sender, EventArgs e)
        {
        }

        private void Btn_Deshacer_Clicked(object sender, EventArgs e)
        {
            // Undo is handled entirely by Tablero.
            Tablero.DeshacerMovimiento();

        }
        #endregion MENU_SUPERIOR


        #region TABLERO_JUGADA

        private void Boton_Clicked(object sender, EventArgs e)
        {
            //"sender" = button pulado
            //"e" son argumentos
            int posicion = int.Parse(((Button)sender).ClassId);
            // Example: ClassId "23" with 10 columns gives x = 2 (row) and y = 3 (column). Adding
            // SupIzq turns these grid indices back into board coordinates.
            int x = posicion / numColumnas;
            int y = posicion % numColumnas;

            Tablero.PonerSiguiente(x + Tablero.SupIzq.X, y + Tablero.SupIzq.Y);

        }


        #endregion TABLERO_JUGADA


        #region STRUCT_MENU
        private void BotonAnterior_Clicked(object sender, EventArgs e)
        {
            // Saves before numProblema changes, so the record is stored under the problem being
            // left.
            InsertEditResolucionEnBBDD();

            // Leaving the last problem restores the normal colour of the Next button.
            if (numProblema == datosGlobales.ColActualNumProblemaFin)
            {
                btn_Siguiente.BackgroundColor = Color.FromHex("#44F5F5DC");
            }

            // At the first problem the id does not change, but the board below is still reloaded
            // and the Resolucion reset.
            if (numProblema > datosGlobales.ColActualNumProblemaIni)
            {
                numProblema--;
            }

            if (numProblema == datosGlobales.ColActualNumProblemaIni)
            {
                // Reaching the first problem marks the Previous button with the highlight colour.
                // For example, with Ini = 1, going from 2 to 1 colours it.
                btn_Anterior.BackgroundColor = Color.FromHex("#AACA700F");
            }


            // Passing true always creates a new Resolucion, unlike the constructor, which reuses a
            // stored one.
            InicializarTablero(true);
        }

        private void BotonSiguiente_Clicked(object sender, EventArgs e)
        {
            // Mirrors BotonAnterior_Clicked: save first, then step forward only while below
            // ColActualNumProblemaFin, and update button colours at the bounds.
            InsertEditResolucionEnBBDD();

            if (numProblema == datosGlobales.ColActualNumProblemaIni)
            {
                btn_Anterior.BackgroundColor = Color.FromHex("#44F5F5DC");
            }

            if (numProblema < datosGlobales.ColActualNumProblemaFin)
            {
                numProblema++;
            }

            if (numProblema == datosGlobales.ColActualNumProblemaFin)
            {
                btn_Siguiente.BackgroundColor = Color.FromHex("#AACA700F");
            }

            InicializarTablero(true);

        }

        private void Btn_Reiniciar_Clicked(object sender, EventArgs e)
        {
            // A reset keeps the same Resolucion object, so attempts and outcome carry over; only
            // the board is rebuilt.
            InsertEditResolucionEnBBDD();

            // The previous state must be refreshed on the old Tablero before it is read, because
            // the old instance is dropped on the next lines.
            Tablero.ActualizarEstadoProblemaPrevio();
            var estadoProblemaPrevio = Tablero.EstadoProblemaPrevio;

            string rutaDelSgf = datosGlobales.GetRutaCompletaFichero(numProblema);

            var textoSgf = GetSgfFromFile(rutaDelSgf);

            this.Tablero = new Tablero(this, textoSgf);
            this.Tablero.DibujarTableroCompleto();



            // The saved state is copied onto the new Tablero after it has been drawn.
            Tablero.EstadoProblemaPrevio = estadoProblemaPrevio;

            MostrarNumeroProblema();
        }

        /// <summary>
        /// Reloads the SGF for numProblema into a new Tablero and redraws it. With the default
        /// false, the current Resolucion is kept.
        /// </summary>
        private void InicializarTablero(bool inicializarResolucion = false)
        {
            if (inicializarResolucion)
            {
                Resolucion = new Resolucion()
                {
                    IdProblema = this.numProblema,
                    IdColeccion = datosGlobales.IdColeccionActual,
                    Fecha = DateTime.Now,
                    Intentos = 0,
                    ResolucionEnum = (int)Constants.Resolucion.noIntentado,
                    TiempoResolucion = TimeSpan.Zero
                };
            }

            string rutaDelSgf = datosGlobales.GetRutaCompletaFichero(numProblema);

            var textoSgf = GetSgfFromFile(rutaDelSgf);

            Tablero = new Tablero(this, textoSgf);
            Tablero.DibujarTableroCompleto();


            MostrarNumeroProblema();
        }

        /// <summary>
        /// Clears every child as well as the row and column definitions, so all images and buttons
        /// must be added again afterwards. DIBUJARFondo does this right after calling it.
        /// </summary>
        private void RedimensionarTablero()
        {
            //se borran rows y cols
            GridTableroJuego.Children.Clear();
            GridTableroJuego.ColumnDefinitions.Clear();
            GridTableroJuego.RowDefinitions.Clear();

            //se adaptan filas y columnas al nuevo tablero
            for (int i = 0; i < numFilas; i++)
            {
                // Rows are sized from the width, like the columns, and both by the larger count,
                // so cells stay square and fit. The height isn't used.
                GridTableroJuego.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength((width) / Math.Max(numFilas, numColumnas))
                });
            }

            for (int i = 0; i < numColumnas; i++)
            {
                // Example: width 360 with 10 rows and 12 columns gives 360 / 12 = 30 units per
                // cell in both directions.
                GridTableroJuego.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength((width) / Math.Max(numFilas, numColumnas))
                });
            }

        }
        #endregion STRUCT_MENU


        #region DIBUJOS
        /// <summary>
        /// Pone el comentario maestro
        /// </summary>
        /// <param name="valor"></param>
        internal void MostrarComentario(string valor)
        {
            // Writes to the same label as MostrarMensajeEmergente.
            lblEnunciado.Text = valor;
        }

        /// <summary>
        /// Coloca un mensaje debajo del tablero
        /// </summary>
        /// <param name="mensaje"></param>
        internal void MostrarMensaje(string mensaje)
        {
            lblBanner.Text = mensaje;
        }

        /// <summary>
        /// Borraru
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="size"></param>
        internal void DIBUJARHueco(Point pos, int size)
        {
            // Removes the view from the grid but leaves the reference in matImages. Board
            // coordinates are shifted by SupIzq to reach the array slot.
            GridTableroJuego.Children.Remove(matImages[pos.X - Tablero.SupIzq.X, pos.Y - Tablero.SupIzq.Y]);
        }

        internal void DIBUJARHueco_old(Point pos, int size)
        {
            // Redraws the empty intersection using board coordinates. This relies on matImages
            // already holding an Image for the cell, as DIBUJARFondo_old creates.
            AsignarImagenTablero(matImages[pos.X - Tablero.SupIzq.X, pos.Y - Tablero.SupIzq.Y], pos.X, pos.Y, size);
        }

        internal void DIBUJARPiedra(Point pos, int size, Bando bando)
        {
            // A new Image is created for every stone and overwrites the array slot, so
            // DIBUJARHueco can only remove the most recent image placed in that cell.
            matImages[pos.X - Tablero.SupIzq.X, pos.Y - Tablero.SupIzq.Y] = new Image();
            matImages[pos.X - Tablero.SupIzq.X, pos.Y - Tablero.SupIzq.Y].Source = bando == Bando.BLANCO ? "blanca.png" : "negra.png";

            // Grid.Children.Add takes column before row, so the Y offset is passed as the column
            // and the X offset as the row.
            GridTableroJuego.Children.Add(matImages[pos.X - Tablero.SupIzq.X, pos.Y - Tablero.SupIzq.Y], pos.Y - Tablero.SupIzq.Y, pos.X - Tablero.SupIzq.X);
        }

        internal void DIBUJARPiedra_old(Point pos, int size, Bando bando)
        {
            // Changes the source of an existing image, so it needs the per-cell images that
            // DIBUJARFondo_old creates.
            matImages[pos.X - Tablero.SupIzq.X, pos.Y - Tablero.SupIzq.Y].Source = bando == Bando.BLANCO ? "blanca.png" : "negra.png";
        }

        internal void MostrarMensajeEmergente(string mensaje)
        {
            lblEnunciado.Text = mensaje;
        }

        internal void MostrarNumeroProblema()
        {
            Console.WriteLine("#" + numProblema.ToString());
            // The problem number is shown with a leading "#" in lblMonedas.
            lblMonedas.Text = "#" + numProblema.ToString();
        }

        internal void DIBUJARFondo(int size, Point supIzq, Point infDer, Point supIzqBot, Point infDerBot)
        {
            // The grid never shrinks below 10×10. For example, supIzq (1,1) and infDer (5,7) give
            // 10×10, while infDer (13,13) gives 13×13.
            numFilas = Math.Max(10, infDer.X - supIzq.X + 1);
            numColumnas = Math.Max(10, infDer.Y - supIzq.Y + 1);

            // Fresh empty arrays are created here, so stones must be redrawn with DIBUJARPiedra
            // after every background draw.
            matImages = new Image[numFilas, numColumnas];

            RedimensionarTablero();

            matBotones = new Button[numFilas, numColumnas];

            var esquina = new Image();
            esquina.Source = "Esq10.png";
            esquina.Rotation = 90;
            // The corner image always spans columns 0–10 and rows 0–10 (left, right, top, bottom),
            // whatever the current grid size.
            GridTableroJuego.Children.Add(esquina, 0, 10, 0, 10);


            for (int i = 0; i < numFilas; i++)
            {
                for (int j = 0; j < numColumnas; j++)
                {
                    // Only cells inside the supIzqBot..infDerBot rectangle, shifted into grid
                    // indices, get a button. For example, supIzq (3,4), supIzqBot (5,6) and
                    // infDerBot (8,9) give rows 2–5 and columns 2–5.
                    if (((supIzqBot.X - supIzq.X) <= i && (supIzqBot.Y - supIzq.Y) <= j) &&
                        ((infDerBot.X - supIzq.X) >= i && (infDerBot.Y - supIzq.Y) >= j))
                    {
                        matBotones[i, j] = new Button()
                        {
                            BackgroundColor = datosGlobales.settings.Sombreado ? Color.FromRgba(111, 111, 111, 50) : Color.Transparent,
                            BorderWidth = 0,
                        };

                        matBotones[i, j].ClassId = (i * numColumnas + j).ToString();
                        matBotones[i, j].Clicked += Boton_Clicked;
                        GridTableroJuego.Children.Add(matBotones[i, j], j, i);
                        GridTableroJuego.RaiseChild(matBotones[i, j]);
                    }
                }
            }
        }

        /// <summary>
        /// Uses 1-based coordinates, with size as the last line. Only the four corners are rotated;
        /// any other position leaves the image unchanged.
        /// </summary>
        private void rotarFondo(Image image, int x, int y, int size)
        {
            if (x == 1 && y == 1)
            {
                image.Rotation = Constants.RotacionEle.SUP_IZQ;
                return;
            }

            if (x == 1 && y == size)
            {
                image.Rotation = Constants.RotacionEle.SUP_DER;
                return;
            }

            if (x == size && y == size)
            {
                image.Rotation = Constants.RotacionEle.INF_DER;
                return;
            }

            if (x == size && y == 1)
            {
                image.Rotation = Constants.RotacionEle.INF_IZQ;
                return;
            }
        }

        internal void DIBUJARFondo_old(int size, Point supIzq, Point infDer)
        {
            // Unlike DIBUJARFondo, the grid matches the board rectangle exactly, with no 10-cell
            // minimum.
            numFilas = infDer.X - supIzq.X + 1;
            numColumnas = infDer.Y - supIzq.Y + 1;

            RedimensionarTablero();

            matBotones = new Button[numFilas, numColumnas];
            matImages = new Image[numFilas, numColumnas];

            for (int i = 0; i < numFilas; i++)
            {
                for (int j = 0; j < numColumnas; j++)
                {
                    matBotones[i, j] = new Button()
                    {
                        BackgroundColor = Color.Transparent,
                        BorderWidth = 0,
                    };
                    matBotones[i, j].ClassId = (i * numColumnas + j).ToString();
                    matBotones[i, j].Clicked += Boton_Clicked;

                    matImages[i, j] = new Image();
                    // SupIzq is added back because AsignarImagenTablero works in board
                    // coordinates, where 1 and size mark the edges.
                    AsignarImagenTablero(matImages[i, j], i + Tablero.SupIzq.X, j + Tablero.SupIzq.Y, size);
                    GridTableroJuego.Children.Add(matImages[i, j], j, i);

                    GridTableroJuego.Children.Add(matBotones[i, j], j, i);
                    GridTableroJuego.RaiseChild(matBotones[i, j]);
                }
            }
        }
        #endregion DIBUJOS


        #region RESOLUCION
        public void ActualizarResolucion(Estado estado)
        {
            // A failure is recorded only while the problem is still not attempted, so it never
            // replaces an earlier outcome. The solved states below always overwrite.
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

        /// <summary>
        /// Cada vez que el usuario se equivoca, se suma este método
        /// </summary>
        public void IncrementarResolucionIntentos()
        {
            // The count lives on Resolucion, so when a stored record is reused the attempts keep
            // accumulating across visits.
            this.Resolucion.Intentos++;
            Console.WriteLine("********* Intentos: " + this.Resolucion.Intentos);
        }
        #endregion RESOLUCION


        #region ASIGNAR_VALORES
        /// <summary>
        /// Cambia el semaforo que le dice al usuario si tiene o no bien el problema
        /// </summary>
        /// <param name="estado"></param>
        public void MostrarEstado(Estado estado)
        {
            // Each branch is checked separately. The failure and solved branches also update
            // Resolucion in the same way as ActualizarResolucion.
            if (estado == Estado.Error)
            {
                imgEstado.Source = "startUp.png";
            }

            if (estado == Estado.Fallado)
            {
                // The debug setting only changes the icon shown for a failure.
                if (datosGlobales.settings.EstadosDebug)
                {
                    imgEstado.Source = "padlock.png";
                }
                else
                {
                    imgEstado.Source = "lightbulb.png";
                }


                if (Resolucion.ResolucionEnum == (int)Constants.Resolucion.noIntentado)
                {
                    Resolucion.ResolucionEnum = (int)Constants.Resolucion.Fallado;
                }
            }

            if (estado == Estado.FalladoFin)
            {
                imgEstado.Source = "close.png";

                if (Resolucion.ResolucionEnum == (int)Constants.Resolucion.noIntentado)
                {
                    Resolucion.ResolucionEnum = (int)Constants.Resolucion.Fallado;
                }
            }

            if (estado == Estado.NoIniciado)
            {
                imgEstado.Source = "question.png";
            }

            if (estado == Estado.Resuelto1)
            {
                datosGlobales.RegistrarProblemaResuelto1a(numProblema);
                imgEstado.Source = "whatsapp.png";
                Resolucion.ResolucionEnum = (int)Constants.Resolucion.resuelto1a;

                // Time is recorded only the first time the problem is solved and is measured from
                // Fecha. For example, Fecha 10:00 and solved 10:03 gives 3 minutes. With a reused
                // record, Fecha is the stored value.
                if (Resolucion.TiempoResolucion == TimeSpan.Zero)
                {
                    Resolucion.TiempoResolucion = DateTime.Now - Resolucion.Fecha;
                }
            }

            if (estado == Estado.Resuelto2)
            {
                datosGlobales.RegistrarProblemaResuelto2a(numProblema);
                imgEstado.Source = "check.png";
                Resolucion.ResolucionEnum = (int)Constants.Resolucion.resuelto2a;

                if (Resolucion.TiempoResolucion == TimeSpan.Zero)
                {
                    Resolucion.TiempoResolucion = DateTime.Now - Resolucion.Fecha;
                }
            }

            if (estado == Estado.Iniciado)
            {
                imgEstado.Source = "lightbulb.png";
            }

            // Runs for every state, so the current id is recorded after each state change.
            datosGlobales.RegistrarIdProblemaActual(numProblema);
        }


        /// <summary>
        /// Asigna la intersección con la imagen de rayas correspondiente 
        /// </summary>
        /// <param name="image"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="size"></param>
        private void AsignarImagenTablero(Image image, int x, int y, int size)
        {
            // The order of checks matters: corners must be tested before edges, or a corner such
            // as (1, size) would match x == 1 and get a T piece instead of an L.
            if (x == 1 && y == 1) // la mayor coordenada del tablero
            {
                image.Source = "ele.png";
                image.Rotation = Constants.RotacionEle.SUP_IZQ;
                return;
            }

            if (x == 1 && y == size)
            {
                image.Source = "ele.png";
                image.Rotation = Constants.RotacionEle.SUP_DER;
                return;
            }

            if (x == size && y == size)
            {
                image.Source = "ele.png";
                image.Rotation = Constants.RotacionEle.INF_DER;
                return;
            }

            if (x == size && y == 1)
            {
                image.Source = "ele.png";
                image.Rotation = Constants.RotacionEle.INF_IZQ;
                return;
            }



            // Example with size 9: (1,5) gets te.png turned ARRIBA, (5,9) gets te.png turned
            // DERECHA, and (5,5) falls through to cruz.png.
            if (x == 1)
            {
                image.Source = "te.png";
                image.Rotation = Constants.RotacionTe.ARRIBA;
                return;
            }

            if (x == size)
            {
                image.Source = "te.png";
                image.Rotation = Constants.RotacionTe.ABAJO;
                return;
            }

            if (y == 1)
            {
                image.Source = "te.png";
                image.Rotation = Constants.RotacionTe.IZQUIERDA;
                return;
            }

            if (y == size)
            {
                image.Source = "te.png";
                image.Rotation = Constants.RotacionTe.DERECHA;
                return;
            }

            image.Source = "cruz.png";
        }
        #endregion ASIGNAR_VALORES



        private void InsertEditResolucionEnBBDD()
        {
            // Single place where the progress record is written. It is called from the navigation
            // handlers, reset and OnDisappearing.
            Resolucion.EditarOInsertarBBDD();

        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Width must be stored before drawing, because RedimensionarTablero reads it. Each
            // call rebuilds the whole grid, and the framework may call this several times during
            // layout.
            this.width = width;
            this.height = height;

            Tablero.DibujarTableroCompleto();
        }
    }
}
