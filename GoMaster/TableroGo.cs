/*
 * Models a Go problem board read from SGF text and plays it against the problem's solution tree.
 * The constructors build a bordered grid and place setup stones, comment and marks from the root
 * node; Inicializaciones then reads the first moves and the player's side, sets the starting
 * status and works out the board areas the page should show. A player's tap flows through
 * PonerSiguiente, PonerPiedraComprobando (legality, ko, captures) and RecorrerArbol, which matches
 * the move to a child of the current SGF position, updates the solved or failed status and may
 * answer with a random reply. Each placed move is pushed onto ListaMovimientos with a snapshot of
 * ko, status, comment and marks, which DeshacerMovimiento pops to step back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using GoMaster.Idiomas;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;
using Plugin.SimpleAudioPlayer;

namespace GoMaster
{
    public class TableroGo
    {


        //Atributos de clase.
        private const int MIN_AREA_AREACONTENEDORABOTONES = 12;
        /// <summary>
        /// Minimum area for the enlarged move area (SupIzqBotAmp, InfDerBotAmp); the constant above
        /// plays the same role for SupIzqBot and InfDerBot. Area here is (right − left) × (bottom −
        /// top) of the corner coordinates, so corners (3,1) and (7,5) give 4 × 4 = 16.
        /// </summary>
        private const int MIN_AREA_AREACONTENEDORABOTONESAMPLIADA = 80;


        //Atributos de instancia
        public PageBoxView PaginaBoxView;

        /// <summary>
        /// Point of the move being recorded, set by PonerPiedra just before RegistrarMovimiento
        /// copies it into the Movimiento; a pass is stored as (-2,-2).
        /// </summary>
        private Point Lugar;

        /// <summary>
        /// Side to move, true for White. Legality, capture and ko code all read this rather than a
        /// colour argument, so PonerPiedra sets it to the mover before capturing and flips it after
        /// recording.
        /// </summary>
        private bool MueveBlanca;

        /// <summary>
        /// Undo stack with one Movimiento per stone or pass placed through PonerPiedra, newest
        /// last; setup stones placed by RegistrarPiedra are not pushed.
        /// </summary>
        private List<Movimiento> ListaMovimientos =
          new List<Movimiento>();

        /// <summary>
        /// Points captured by the move being recorded; PonerPiedra replaces the list on each move
        /// and RegistrarMovimiento hands it to the Movimiento.
        /// </summary>
        private List<Point> Comidas =
            new List<Point>();
        /// <summary>
        /// Raw C value of the root node, brackets included; RegistrarMovimiento stores it as the
        /// comment to bring back when the first move is undone.
        /// </summary>
        private string ComentarioInicial = "";



        /// <summary>
        /// Grid of (Size + 2) × (Size + 2) indexed [x, y] with playable points 1..Size on both
        /// axes; the outer ring holds FUERA so a neighbour lookup from an edge point reads FUERA
        /// instead of leaving the array.
        /// </summary>
        public int[,] Board;

        /// <summary>
        /// Last point played through PonerPiedraComprobando or MovimientoAleatorio.
        /// </summary>
        public Point Ultima;

        public int Size;

        /// <summary>
        /// Parsed SGF; moves, player's side and the first candidates are read from its first game
        /// tree only.
        /// </summary>
        public Collection CollectionSGF;
        /// <summary>
        /// Tree node reached by the last move; null before the first move and after play leaves the
        /// tree.
        /// </summary>
        public Posicion PosicionActual;
        /// <summary>
        /// Children of the current position that may be played next; null once play has left the
        /// tree.
        /// </summary>
        public List<Posicion> SiguientesMovimientos;
        /// <summary>
        /// Colour of the first move in the problem, the side the user plays; moves for the other
        /// side come from MovimientoAleatorio.
        /// </summary>
        public Bando BandoJugador;
        /// <summary>
        /// Current outcome; NoIniciado or Error after Inicializaciones, then changed by
        /// RecorrerArbol, MovimientoAleatorio and undo.
        /// </summary>
        public Estado EstadoProblema;

        /// <summary>
        /// Earlier outcome kept across undos, so that stepping back does not erase a failure.
        /// </summary>
        public Estado EstadoProblemaPrevio;
        /// <summary>
        /// Moves the current status into EstadoProblemaPrevio as a ratchet: a stored Resuelto1 or
        /// Resuelto2 never changes, and a stored failure is only replaced by a solved status.
        /// Example: the player fails, undo stores Fallado; the correct line then ends in Resuelto2
        /// because FalladoPreviamente is true; the next undo stores Resuelto2 for good.
        /// </summary>
        public void ActualizarEstadoProblemaPrevio()
        {
            if (EstadoProblemaPrevio == Estado.Resuelto1) return;
            if (EstadoProblemaPrevio == Estado.Resuelto2) return;
            if (EstadoProblemaPrevio == Estado.Fallado || EstadoProblemaPrevio == Estado.FalladoFin)
            {
                if (EstadoResuelto) EstadoProblemaPrevio = EstadoProblema;
                return;
            }
            EstadoProblemaPrevio = EstadoProblema;
            return;

        }

        /// <summary>
        /// True for both failed states: Fallado (wrong branch with moves below) and FalladoFin
        /// (wrong branch at a leaf, or off the tree).
        /// </summary>
        public bool EstadoFallado
        {
            get
            {
                if (EstadoProblema == Estado.Fallado || EstadoProblema == Estado.FalladoFin) return true; else return false;
            }
        }

        /// <summary>
        /// Chooses between Resuelto1 and Resuelto2 when a solution node is reached: any current or
        /// remembered failure, or a current Resuelto2, makes the result Resuelto2.
        /// </summary>
        public bool Resuelto2oPeor
        {
            get
            {
                if (EstadoProblema == Estado.Fallado || EstadoProblema == Estado.FalladoFin || EstadoProblema == Estado.Resuelto2 || FalladoPreviamente) return true; else return false;
            }
        }


        public bool EstadoResuelto
        {
            get
            {
                if (EstadoProblema == Estado.Resuelto1 || EstadoProblema == Estado.Resuelto2) return true; else return false;
            }
        }

        /// <summary>
        /// A remembered Resuelto2 also counts, so a problem once solved late keeps being scored as
        /// late on later attempts.
        /// </summary>
        public bool FalladoPreviamente
        {
            get
            {
                if (EstadoFallado || (EstadoProblemaPrevio == Estado.Fallado || EstadoProblemaPrevio == Estado.FalladoFin || EstadoProblemaPrevio == Estado.Resuelto2)) return true;
                else return false;
            }
        }
        public bool ResueltoPreviamente
        {
            get
            {
                if (EstadoResuelto || (EstadoProblemaPrevio == Estado.Resuelto1 || EstadoProblemaPrevio == Estado.Resuelto2)) return true; else return false;
            }
        }
        /// <summary>
        /// Ko point for the side to move; PonerPiedraComprobando rejects a move on it while Activo
        /// is true.
        /// </summary>
        public Ko Ko = new Ko();

        /// <summary>
        /// Corners of the board area to display, in coordinates 1..Size; Inicializaciones sets them
        /// from the SGF and DibujarTableroCompleto passes them to the page.
        /// </summary>
        public Point SupIzq = new Point(1, 1);


        public Point InfDer = new Point(13, 13);

        /// <summary>
        /// Corners of the area around the problem's B and W moves, padded and grown toward
        /// MIN_AREA_AREACONTENEDORABOTONES.
        /// </summary>
        public Point SupIzqBot = new Point(1, 1);


        public Point InfDerBot = new Point(13, 13);

        /// <summary>
        /// The same move area grown further toward MIN_AREA_AREACONTENEDORABOTONESAMPLIADA, inside
        /// the squared display area.
        /// </summary>
        public Point SupIzqBotAmp = new Point(1, 1);


        public Point InfDerBotAmp = new Point(13, 13);

        /// <summary>
        /// Circle, square and triangle marks (CR, SQ, TR) of the current position; each recorded
        /// move takes these lists over and new empty ones are started.
        /// </summary>
        private List<Point> ListaCirculos = new List<Point>();
        private List<Point> ListaCuadrados = new List<Point>();
        private List<Point> ListaTriangulos = new List<Point>();


        //*********************************************************
        public TableroGo(PageBoxView pageBoxView, int size)
        {
            this.PaginaBoxView = pageBoxView;
            this.Size = size;

            // The two extra rows and columns are the FUERA border; only the border is written
            // here, interior cells keep the array's default value.
            this.Board = new int[size + 2, size + 2];
            for (int x = 0; x < size + 2; x++)
            {
                this.Board[x, 0] = Constants.Piedra.FUERA;
                this.Board[x, size + 1] = Constants.Piedra.FUERA;
                this.Board[0, x] = Constants.Piedra.FUERA;
                this.Board[size + 1, x] = Constants.Piedra.FUERA;
            }
        }

        /// <summary>
        /// Same bordered board with no page; CollectionSGF stays unset.
        /// </summary>
        public TableroGo(int size)
        {
            this.Size = size;

            this.Board = new int[size + 2, size + 2];
            for (int x = 0; x < size + 2; x++)
            {
                this.Board[x, 0] = Constants.Piedra.FUERA;
                this.Board[x, size + 1] = Constants.Piedra.FUERA;
                this.Board[0, x] = Constants.Piedra.FUERA;
                this.Board[size + 1, x] = Constants.Piedra.FUERA;
            }
        }

        /// <summary>
        /// Builds the board for a problem shown on a page: size from SZ, setup stones, comment and
        /// marks from the root node, then Inicializaciones.
        /// </summary>
        public TableroGo(PageBoxView pageBoxView, string sgf)
        {
            this.PaginaBoxView = pageBoxView;
            Collection c = new Collection(sgf);
            this.CollectionSGF = c;

            // Only the main sequence of the first game tree is read here; variations are reached
            // later through Inicializaciones and the move code.
            List<Node> ln = c.LArboles[0].Secuencia.LNodos;

            // Size used when no SZ property is found.
            this.Size = 19;

            foreach (Node n in ln)
            {
                foreach (Property p in n.LPropiedades)
                {
                    if (p.PropertyId == PropertyId.SZ)
                    {
                        foreach (string s_size in p.LValores)
                        {
                            // SGF values keep their brackets, so "[9]" becomes "9"; a value that
                            // does not parse falls back to 19, and with several SZ values the last
                            // one wins.
                            var str = s_size.Substring(1, s_size.Length - 2);
                            try
                            {
                                this.Size = int.Parse(str);

                            }
                            catch (Exception)
                            {
                                this.Size = 19;
                            }
                        }
                    }
                }
            }


            // The board is allocated only once the size is known, since the setup stones below are
            // written into it.
            this.Board = new int[this.Size + 2, this.Size + 2];
            for (int x = 0; x < this.Size + 2; x++)
            {
                this.Board[x, 0] = Constants.Piedra.FUERA;
                this.Board[x, this.Size + 1] = Constants.Piedra.FUERA;
                this.Board[0, x] = Constants.Piedra.FUERA;
                this.Board[this.Size + 1, x] = Constants.Piedra.FUERA;
            }

            this.ComentarioInicial = "";
            if (ln.Count > 0)
            {

                // Setup stones, comment and marks come only from the first node.
                foreach (Property p in ln[0].LPropiedades)
                {
                    if (p.PropertyId == PropertyId.AW)
                    {
                        foreach (string s_punto in p.LValores)
                        {
                            // RegistrarPiedra applies captures but records no move and draws
                            // nothing; the stones appear when DibujarTableroCompleto runs.
                            RegistrarPiedra(this.sgfPunto2Point(s_punto), true);
                        }
                    }

                    if (p.PropertyId == PropertyId.AB)
                    {
                        foreach (string s_punto in p.LValores)
                        {
                            RegistrarPiedra(this.sgfPunto2Point(s_punto), false);
                        }
                    }

                    if (p.PropertyId == PropertyId.C)
                    {
                        foreach (string s_comentario in p.LValores)
                        {
                            // With several C values the last one is kept, brackets and all.
                            this.ComentarioInicial = s_comentario;
                        }
                    }

                    if (p.PropertyId == PropertyId.CR)
                    {
                        foreach (string s_punto in p.LValores)
                        {
                            this.ListaCirculos.Add(this.sgfPunto2Point(s_punto));
                        }
                    }

                    if (p.PropertyId == PropertyId.SQ)
                    {
                        foreach (string s_punto in p.LValores)
                        {
                            this.ListaCuadrados.Add(this.sgfPunto2Point(s_punto));
                        }
                    }

                    if (p.PropertyId == PropertyId.TR)
                    {
                        foreach (string s_punto in p.LValores)
                        {
                            this.ListaTriangulos.Add(this.sgfPunto2Point(s_punto));
                        }
                    }



                }
            }

            // Shows the root comment before Inicializaciones sets the status; a JSON comment can
            // open its popup here.
            MostrarComentarioJSON(this.ComentarioInicial);
            this.Inicializaciones();
        }

        /// <summary>
        /// Shows an SGF comment in the footer and, for JSON comments, a popup. The value arrives
        /// with its brackets; one starting with "[{" is read as ComentarioJSON and its entries are
        /// chosen by the current language and their Emergente flag. conEmergente false keeps the
        /// popup closed, which undo uses so that stepping back does not reopen it.
        /// </summary>
        private void MostrarComentarioJSON(string comentario, bool conEmergente = true)
        {
            // A null, empty or one-character value cannot hold brackets: the footer is cleared and
            // any popup hidden.
            if (String.IsNullOrEmpty(comentario) || comentario.Length < 2)
            {
                this.PaginaBoxView.MostrarComentario("");
                this.PaginaBoxView.OcultarMensajeEmergente();
                return;
            }
            // Strips the outer brackets, so "[{...}]" becomes "{...}".
            string comentar_aux = comentario.Substring(1, comentario.Length - 2);



            try
            {
                // The "[{" test runs on the trimmed original, so spaces before the bracket are
                // tolerated.
                if (comentario.Trim().Substring(0, 2) == "[{")
                {

                    // Reverses SGF escaping inside the value, "\]" to "]" and "\\" to "\", so the
                    // text can be parsed as JSON.
                    var textoJSON = comentar_aux.Replace("\\]", "]").Replace("\\\\", "\\");


                    string idioma_actual = Textos.IdiomaActual;
                    ComentarioJSON comentarioJSON = Newtonsoft.Json.JsonConvert.DeserializeObject<ComentarioJSON>(textoJSON);

                    // Case-insensitive language match; the first non-popup entry for the current
                    // language becomes the footer as "Title: Comment", wrapped in brackets again.
                    IdiomaComentario idiomaComentario = (from x in comentarioJSON.lIdiomaComentario
                                                         where (x.Idioma.ToUpper().Equals(idioma_actual.ToUpper()) &&
                                                        x.Emergente.Equals(false))
                                                         select x).FirstOrDefault();


                    string comentarioPie = idiomaComentario.Titulo + ": " + idiomaComentario.Comentario;

                    this.PaginaBoxView.MostrarComentario("[" + comentarioPie + "]");

                    // Second lookup, for the popup entry of the same language. A failed parse or a
                    // lookup that finds nothing ends in the catch below.
                    IdiomaComentario idiomaComentarioEmergente = (from x in comentarioJSON.lIdiomaComentario
                                                                  where (x.Idioma.ToUpper().Equals(idioma_actual.ToUpper()) &&
                                               x.Emergente.Equals(true))
                                                                  select x).FirstOrDefault();

                    var comentarioEmergente = idiomaComentarioEmergente.Comentario;
                    var titulo = idiomaComentarioEmergente.Titulo;

                    if (conEmergente)
                    {
                        // An empty title falls back to "Go Master".
                        if(String.IsNullOrEmpty(titulo))
                        {
                            this.PaginaBoxView.MostrarMensajeEmergente(comentarioEmergente, "Go Master");
                        }
                        else
                        {
                            this.PaginaBoxView.MostrarMensajeEmergente(comentarioEmergente, titulo);
                        }
                    }


                    return;

                }
                else
                {
                    // Plain comments go through TrataComentarioInicial, and any open popup is
                    // hidden.
                    this.PaginaBoxView.MostrarComentario(TrataComentarioInicial(comentario));
                    this.PaginaBoxView.OcultarMensajeEmergente();
                    return;
                }
            }
            catch (Exception)
            {
                // Fallback for any exception in the JSON path: the raw comment is shown as plain
                // text and the popup is left as it was.
                this.PaginaBoxView.MostrarComentario(TrataComentarioInicial(comentario));
                return;
            }
        }

        /// <summary>
        /// Returns the comment for the footer, or "" when its bracketed text is only a level label
        /// (INTERMEDIATE, ADVANCED or ELEMENTARY, any case, outer spaces ignored). Other comments
        /// come back unchanged, brackets included: "[ advanced ]" gives "", "[Black to live]" stays
        /// "[Black to live]".
        /// </summary>
        private string TrataComentarioInicial(string comentario)
        {
            if (String.IsNullOrEmpty(comentario) || comentario.Length < 2)
            {
                return "";
            }

            string comentar_aux = comentario.Substring(1, comentario.Length - 2);
            var resul = comentario;

            if (comentar_aux.ToUpper().Trim() == "INTERMEDIATE")
            {
                resul = "";
            }
            if (comentar_aux.ToUpper().Trim() == "ADVANCED")
            {
                resul = "";
            }
            if (comentar_aux.ToUpper().Trim() == "ELEMENTARY")
            {
                resul = "";
            }
            return resul;

        }










        /// <summary>
        /// Builds a 19×19 board without a page; SZ is not read. AW and AB stones go through
        /// PonerPiedra, so unlike the page constructor they are recorded as moves in
        /// ListaMovimientos.
        /// </summary>
        public TableroGo(string sgf)
        {
            this.Size = 19;

            this.Board = new int[this.Size + 2, this.Size + 2];
            for (int x = 0; x < this.Size + 2; x++)
            {
                this.Board[x, 0] = Constants.Piedra.FUERA;
                this.Board[x, this.Size + 1] = Constants.Piedra.FUERA;
                this.Board[0, x] = Constants.Piedra.FUERA;
                this.Board[this.Size + 1, x] = Constants.Piedra.FUERA;
            }


            Collection c = new Collection(sgf);
            this.CollectionSGF = c;


            this.sgfPunto2Point("ac");
            this.sgfPunto2Point("[ac]");
            this.sgfPunto2Point("[ac*");
            this.sgfPunto2Point("fac]");
            this.sgfPunto2Point("");


            // AW and AB are taken from every node of the main sequence here, not only the first.
            foreach (Node n in c.LArboles[0].Secuencia.LNodos)
            {

                foreach (Property p in n.LPropiedades)
                {
                    if (p.PropertyId == PropertyId.AW)
                    {
                        foreach (string s_punto in p.LValores)
                        {
                            PonerPiedra(sgfPunto2Point(s_punto), true, false);
                        }
                    }

                    if (p.PropertyId == PropertyId.AB)
                    {
                        foreach (string s_punto in p.LValores)
                        {
                            PonerPiedra(sgfPunto2Point(s_punto), false, false);
                        }
                    }
                }
            }
            this.Inicializaciones();
        }


        /// <summary>
        /// Finishes construction: reads the first candidate moves and the player's side, sets
        /// NoIniciado or Error depending on whether any comment in the tree marks a solution, and
        /// derives the display and move areas. Needs CollectionSGF and Size set beforehand.
        /// </summary>
        private void Inicializaciones()
        {
            this.SiguientesMovimientos =
                GetSiguientesMovimientos(this.CollectionSGF);

            BandoJugador = GetBandoJugador(this.CollectionSGF);

            // At the start the side to move is the player's side, taken from the first move in the
            // tree.
            this.MueveBlanca = BandoJugador == Bando.BLANCO;
            // Without a solution comment anywhere in the tree the problem cannot be judged and
            // starts in Error.
            bool tieneSolucion = this.ContieneSolucion(this.CollectionSGF.LArboles);
            this.PaginaBoxView?.MostrarMensaje(tieneSolucion ? Textos.Mensaje_TieneSolucion : Textos.Mensaje_NoTieneSolucion);
            if (tieneSolucion)
                this.EstadoProblema = Estado.NoIniciado;
            else
                this.EstadoProblema = Estado.Error;

            this.PaginaBoxView?.MostrarEstado(this.EstadoProblema);


            // Bounding box of every stone in the tree, setup and moves. Points are merged as
            // zero-size rectangles, so Right and Bottom equal the largest x and y.
            Rectangle areaContenedora =
                 AreaContenedora(this.CollectionSGF.LArboles);


            // Bounding box of the B and W moves only.
            Rectangle areaContenedoraBotones =
                AreaContenedoraBotones(this.CollectionSGF.LArboles);






            // The stone area is padded by 2 points on each side and the move area by 1; both are
            // then clamped to 1..Size. On a 9×9 board, stones at x 3..5 give 1..7.
            int areaContenedoraIzq = areaContenedora.X - 2;
            int areaContenedoraDer = areaContenedora.Right + 2;
            int areaContenedoraSup = areaContenedora.Y - 2;
            int areaContenedoraInf = areaContenedora.Bottom + 2;


            int areaBotEtiqXIzq = areaContenedoraBotones.X - 1;
            int areaBotEtiqXDer = areaContenedoraBotones.Right + 1;
            int areaBotEtiqYSup = areaContenedoraBotones.Y - 1;
            int areaBotEtiqYInf = areaContenedoraBotones.Bottom + 1;



            if (areaContenedoraIzq < 1)
            {
                areaContenedoraIzq = 1;
            }
            if (areaContenedoraSup < 1)
            {
                areaContenedoraSup = 1;
            }
            if (areaContenedoraDer > this.Size)
            {
                areaContenedoraDer = this.Size;
            }
            if (areaContenedoraInf > this.Size)
            {
                areaContenedoraInf = this.Size;
            }
            if (areaBotEtiqXIzq < 1)
            {
                areaBotEtiqXIzq = 1;
            }
            if (areaBotEtiqYSup < 1)
            {
                areaBotEtiqYSup = 1;
            }
            if (areaBotEtiqXDer > this.Size)
            {
                areaBotEtiqXDer = this.Size;
            }
            if (areaBotEtiqYInf > this.Size)
            {
                areaBotEtiqYInf = this.Size;
            }




            // Grows the move area one point per side while its area is below
            // MIN_AREA_AREACONTENEDORABOTONES and below the stone area, clamping each step to the
            // board and to the stone area. Example: corners (4,1)-(6,4) give 2 × 3 = 6, one step
            // gives (3,1)-(7,5) = 16 and the loop stops. The stone area used here has not been
            // squared yet.
            while ((
                   ((((areaBotEtiqXDer)) - (areaBotEtiqXIzq)) *
                   ((areaBotEtiqYInf) - (areaBotEtiqYSup)))) < MIN_AREA_AREACONTENEDORABOTONES

         && (
                   ((((areaBotEtiqXDer)) - (areaBotEtiqXIzq)) *
                   ((areaBotEtiqYInf) - (areaBotEtiqYSup)))) <

                   (((areaContenedoraDer) - (areaContenedoraIzq)) *
                   ((areaContenedoraInf) - (areaContenedoraSup))))
            {
                areaBotEtiqXIzq--;
                areaBotEtiqXDer++;
                areaBotEtiqYSup--;
                areaBotEtiqYInf++;
                if (areaBotEtiqXIzq < 1)
                {
                    areaBotEtiqXIzq = 1;
                }
                if (areaBotEtiqYSup < 1)
                {
                    areaBotEtiqYSup = 1;
                }
                if (areaBotEtiqXDer > this.Size)
                {
                    areaBotEtiqXDer = this.Size;
                }
                if (areaBotEtiqYInf > this.Size)
                {
                    areaBotEtiqYInf = this.Size;
                }

                if (areaBotEtiqXIzq < areaContenedoraIzq)
                {
                    areaBotEtiqXIzq = areaContenedoraIzq;
                }
                if (areaBotEtiqYSup < areaContenedoraSup)
                {
                    areaBotEtiqYSup = areaContenedoraSup;
                }
                if (areaBotEtiqXDer > areaContenedoraDer)
                {
                    areaBotEtiqXDer = areaContenedoraDer;
                }
                if (areaBotEtiqYInf > areaContenedoraInf)
                {
                    areaBotEtiqYInf = areaContenedoraInf;
                }
            }




            // Squares the stone area: the shorter side is lengthened one point at each end per
            // pass, using the other end when one end is at the board edge. On 9×9, (1,1)-(7,5) is
            // 6 wide and 4 tall: Sup is 1 so Inf becomes 6, then 7, giving 6 × 6.
            if (((areaContenedoraDer)) - (areaContenedoraIzq)

                   > ((areaContenedoraInf) - (areaContenedoraSup)))
            {
                while (((areaContenedoraDer)) - (areaContenedoraIzq)

                       > ((areaContenedoraInf) - (areaContenedoraSup)))
                {
                    if (areaContenedoraSup == 1)
                    {
                        areaContenedoraInf++;
                    }
                    else
                    {
                        areaContenedoraSup--;
                    }

                    // The second step of a pass extends the opposite end, so growth alternates and
                    // the area stays centred as far as the edges allow.
                    if (((areaContenedoraDer)) - (areaContenedoraIzq) >
                        ((areaContenedoraInf) - (areaContenedoraSup)))
                    {
                        if (areaContenedoraInf == this.Size)
                        {
                            areaContenedoraSup--;
                        }
                        else
                        {
                            areaContenedoraInf++;
                        }
                    }
                }
            }
            else
            {
                // Taller than wide: the same procedure widens the area to the left and right.
                while (((areaContenedoraDer)) - (areaContenedoraIzq)

                      < ((areaContenedoraInf) - (areaContenedoraSup)))
                {
                    if (areaContenedoraIzq == 1)
                    {
                        areaContenedoraDer++;
                    }
                    else
                    {
                        areaContenedoraIzq--;
                    }

                    if (((areaContenedoraDer)) - (areaContenedoraIzq) <
                      ((areaContenedoraInf) - (areaContenedoraSup)))
                    {
                        if (areaContenedoraDer == this.Size)
                        {
                            areaContenedoraIzq--;
                        }
                        else
                        {
                            areaContenedoraDer++;
                        }
                    }
                }
            }




            // Final clamp to the board; the values are then stored as the display area and the
            // move area.
            if (areaContenedoraIzq < 1)
            {
                areaContenedoraIzq = 1;
            }
            if (areaContenedoraSup < 1)
            {
                areaContenedoraSup = 1;
            }
            if (areaContenedoraDer > this.Size)
            {
                areaContenedoraDer = this.Size;
            }
            if (areaContenedoraInf > this.Size)
            {
                areaContenedoraInf = this.Size;
            }
            this.SupIzq.X = areaContenedoraIzq;
            this.SupIzq.Y = areaContenedoraSup;
            this.InfDer.X = areaContenedoraDer;
            this.InfDer.Y = areaContenedoraInf;

            this.SupIzqBot.X = areaBotEtiqXIzq;
            this.SupIzqBot.Y = areaBotEtiqYSup;
            this.InfDerBot.X = areaBotEtiqXDer;
            this.InfDerBot.Y = areaBotEtiqYInf;






            // Repeats the growth toward MIN_AREA_AREACONTENEDORABOTONESAMPLIADA, starting from the
            // move area just stored and now bounded by the squared display area; the result is
            // kept separately as the enlarged area.
            while ((
                    ((areaBotEtiqXDer) - (areaBotEtiqXIzq)) *
                    ((areaBotEtiqYInf) - (areaBotEtiqYSup))) < MIN_AREA_AREACONTENEDORABOTONESAMPLIADA
         &&
                   (((areaBotEtiqXDer) - (areaBotEtiqXIzq)) *
                   ((areaBotEtiqYInf) - (areaBotEtiqYSup))) <
                   (((areaContenedoraDer) - (areaContenedoraIzq)) *
                   ((areaContenedoraInf) - (areaContenedoraSup))))
            {
                areaBotEtiqXIzq--;
                areaBotEtiqXDer++;
                areaBotEtiqYSup--;
                areaBotEtiqYInf++;
                if (areaBotEtiqXIzq < 1)
                {
                    areaBotEtiqXIzq = 1;
                }
                if (areaBotEtiqYSup < 1)
                {
                    areaBotEtiqYSup = 1;
                }
                if (areaBotEtiqXDer > this.Size)
                {
                    areaBotEtiqXDer = this.Size;
                }
                if (areaBotEtiqYInf > this.Size)
                {
                    areaBotEtiqYInf = this.Size;
                }
                if (areaBotEtiqXIzq < areaContenedoraIzq)
                {
                    areaBotEtiqXIzq = areaContenedoraIzq;
                }
                if (areaBotEtiqYSup < areaContenedoraSup)
                {
                    areaBotEtiqYSup = areaContenedoraSup;
                }
                if (areaBotEtiqXDer > areaContenedoraDer)
                {
                    areaBotEtiqXDer = areaContenedoraDer;
                }
                if (areaBotEtiqYInf > areaContenedoraInf)
                {
                    areaBotEtiqYInf = areaContenedoraInf;
                }
            }

            this.SupIzqBotAmp.X = areaBotEtiqXIzq;
            this.SupIzqBotAmp.Y = areaBotEtiqYSup;
            this.InfDerBotAmp.X = areaBotEtiqXDer;
            this.InfDerBotAmp.Y = areaBotEtiqYInf;



        }


        /// <summary>
        /// Writes a colour straight into the board with no legality check, capture, record or
        /// drawing.
        /// </summary>
        public void Poner(int color, Point p)
        {
            this.Board[p.X, p.Y] = color;
        }



        /// <summary>
        /// Number of distinct liberties of the group at p, starting from empty visited and liberty
        /// lists.
        /// </summary>
        public int Libertades(Point p)
        {
            List<Point> grupo = new List<Point>();
            List<Point> libres = new List<Point>();
            return this.Libertades(p, ref grupo, ref libres);
        }
        /// <summary>
        /// Recursive flood fill: grupo collects visited stones and libs the distinct empty points
        /// found. Each empty neighbour adds 1, except one already in libs, where the −1 and +1
        /// cancel; a same-colour neighbour adds the count of its own call; FUERA and other colours
        /// add nothing. Example: stones at (2,2) and (3,2) on an empty board give 3 + 3 = 6.
        /// </summary>
        public int Libertades(Point p, ref List<Point> grupo, ref List<Point> libs)
        {
            int num_libertades = 0;

            int color = this.Board[p.X, p.Y];

            // A stone already visited contributes 0, which stops the recursion from circling the
            // group.
            if (grupo.Contains(p))
            {
                return 0;
            }

            grupo.Add(p);

            if (this.PiedraEn(this.Izquierda(p)) == Constants.Piedra.LIBRE)
            {
                if (!libs.Contains(this.Izquierda(p)))
                {
                    libs.Add(this.Izquierda(p));
                }
                else
                {
                    num_libertades--;
                }
                num_libertades++;
            }
            else
            {
                // Only stones of the same colour as p extend the group.
                if (this.PiedraEn(this.Izquierda(p)) == color)
                {
                    num_libertades +=
                        this.Libertades(this.Izquierda(p), ref grupo, ref libs);
                }
            }

            if (this.PiedraEn(this.Derecha(p)) == Constants.Piedra.LIBRE)
            {
                if (!libs.Contains(this.Derecha(p)))
                {
                    libs.Add(this.Derecha(p));
                }
                else
                {
                    num_libertades--;
                }
                num_libertades++;
            }
            else
            {
                if (this.PiedraEn(this.Derecha(p)) == color)
                {
                    num_libertades +=
                        this.Libertades(this.Derecha(p), ref grupo, ref libs);
                }
            }

            if (this.PiedraEn(this.Arriba(p)) == Constants.Piedra.LIBRE)
            {
                if (!libs.Contains(this.Arriba(p)))
                {
                    libs.Add(this.Arriba(p));
                }
                else
                {
                    num_libertades--;
                }

                num_libertades++;
            }
            else
            {
                if (this.PiedraEn(this.Arriba(p)) == color)
                {
                    num_libertades +=
                        this.Libertades(this.Arriba(p), ref grupo, ref libs);
                }
            }

            if (this.PiedraEn(this.Abajo(p)) == Constants.Piedra.LIBRE)
            {
                if (!libs.Contains(this.Abajo(p)))
                {
                    libs.Add(this.Abajo(p));
                }
                else
                {
                    num_libertades--;
                }
                num_libertades++;
            }
            else
            {
                if (this.PiedraEn(this.Abajo(p)) == color)
                {
                    num_libertades +=
                        this.Libertades(this.Abajo(p), ref grupo, ref libs);
                }
            }

            return num_libertades;
        }


        public bool EsLibre(Point pos)
        {
            return this.Board[pos.X, pos.Y] == Constants.Piedra.LIBRE;
        }


        public bool EsBlanca(Point pos)
        {
            return this.Board[pos.X, pos.Y] == Constants.Piedra.BLANCA;
        }



        public bool EsNegra(Point pos)
        {
            return this.Board[pos.X, pos.Y] == Constants.Piedra.NEGRA;
        }

        public int ColorMueve()
        {
            return this.MueveBlanca ? Constants.Piedra.BLANCA : Constants.Piedra.NEGRA;
        }


        /// <summary>
        /// Colour of the side not to move; PosibleKo uses it to find lone opponent stones.
        /// </summary>
        public int ColorNoMueve()
        {
            return this.MueveBlanca ? Constants.Piedra.NEGRA : Constants.Piedra.BLANCA;
        }


        public int PiedraEn(Point p)
        {
            return this.Board[p.X, p.Y];
        }



        /// <summary>
        /// Neighbour helpers: Arriba is y + 1 and Abajo is y − 1; the four together give the
        /// orthogonal neighbours used by the liberty, group, capture and ko code.
        /// </summary>
        private Point Izquierda(Point p)
        {
            return new Point(p.X - 1, p.Y);
        }


        private Point Derecha(Point p)
        {
            return new Point(p.X + 1, p.Y);
        }


        private Point Arriba(Point p)
        {
            return new Point(p.X, p.Y + 1);
        }


        private Point Abajo(Point p)
        {
            return new Point(p.X, p.Y - 1);
        }


        /// <summary>
        /// Rejects suicide only: true if any neighbour is empty, is an opponent group this move
        /// would take, or is an own group that keeps another liberty. Judged for the side in
        /// MueveBlanca.
        /// </summary>
        public bool PuedePoner(Point pos)
        {

            bool resul = false;

            if (this.SePuedePonerDebidoA(this.Abajo(pos)))
                resul = true;

            if (this.SePuedePonerDebidoA(this.Arriba(pos)))
                resul = true;

            if (this.SePuedePonerDebidoA(this.Izquierda(pos)))
                resul = true;

            if (this.SePuedePonerDebidoA(this.Derecha(pos)))
                resul = true;

            return resul;

        }
        /// <summary>
        /// For a neighbour stone, Libertades counts the group's liberties including pos, which is
        /// still empty. An opponent group with 1 has pos as its last liberty and is captured; an
        /// own group needs more than 1 to keep a liberty once pos is filled. FUERA gives false.
        /// </summary>
        public bool SePuedePonerDebidoA(Point pos)
        {
            int col = this.PiedraEn(pos);
            if (col == Constants.Piedra.LIBRE)
            {
                return true;
            }

            if (col != Constants.Piedra.FUERA)
            {
                if (col != (this.MueveBlanca ? Constants.Piedra.BLANCA : Constants.Piedra.NEGRA) && this.Libertades(pos) == 1)
                {
                    return true;
                }

                if (col == (this.MueveBlanca ? Constants.Piedra.BLANCA : Constants.Piedra.NEGRA) && this.Libertades(pos) > 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Empties a point with no record or drawing.
        /// </summary>
        public void Eliminar(Point pos)
        {
            this.Board[pos.X, pos.Y] = Constants.Piedra.LIBRE;
        }

        /// <summary>
        /// Called while pos is still empty, before the stone is set: each opponent neighbour group
        /// whose only liberty is pos is removed and its points appended to lpM. A group touching
        /// pos on two sides is removed once, because the second check finds the point already
        /// empty. esperar is passed on to the drawing of the removal.
        /// </summary>
        public void MatarGruposAdyacentesA(Point pos,
            List<Point> lpM, bool esperar)
        {

            Point pos_aux;

            int color_enemigo = this.MueveBlanca ? Constants.Piedra.NEGRA : Constants.Piedra.BLANCA;

            pos_aux = this.Abajo(pos);
            if (this.PiedraEn(pos_aux) == color_enemigo
                && this.Libertades(pos_aux) == 1)

            {
                this.MatarGrupoEn(pos_aux, lpM, esperar);
            }




            pos_aux = this.Arriba(pos);
            if (this.PiedraEn(pos_aux) == color_enemigo
                && this.Libertades(pos_aux) == 1)

            {
                this.MatarGrupoEn(pos_aux, lpM, esperar);
            }

            pos_aux = this.Izquierda(pos);
            if (this.PiedraEn(pos_aux) == color_enemigo
                && this.Libertades(pos_aux) == 1)

            {
                this.MatarGrupoEn(pos_aux, lpM, esperar);
            }

            pos_aux = this.Derecha(pos);
            if (this.PiedraEn(pos_aux) == color_enemigo
                && this.Libertades(pos_aux) == 1)

            {
                this.MatarGrupoEn(pos_aux, lpM, esperar);
            }


        }

        /// <summary>
        /// Empties every stone of the group at x, adds it to lpM and asks the page to draw each
        /// removal with its offset from the group's centre. Example: stones (3,4) and (4,4) have
        /// centre (3.5, 4), so the offsets are (0.5, 0) and (−0.5, 0).
        /// </summary>
        public void MatarGrupoEn(Point x, List<Point> lpM, bool esperar)
        {
            List<Point> lp = new List<Point>();
            List<Point> piedras = this.PiedrasGrupo(x, lp);
            int cuenta = 0;
            double sumaX = 0;
            double sumaY = 0;
            piedras.ForEach(p1 => { sumaX += p1.X; sumaY += p1.Y; cuenta++; });

            piedras.ForEach(pun =>
            {
                lpM.Add(pun);
                this.Board[pun.X, pun.Y] = Constants.Piedra.LIBRE;
                PaginaBoxView.DIBUJARHuecoMatando(
                pun,
                 sumaX / cuenta - pun.X, sumaY / cuenta - pun.Y
                 , esperar, true) ;
            });
        }

        /// <summary>
        /// Size of the group at x; a pass gives 0.
        /// </summary>
        public int NumPiedrasGrupo(Point x)
        {
            if (this.EsPasar(x))
            {
                return 0;
            }
            List<Point> lp = new List<Point>();
            return this.PiedrasGrupo(x, lp).Count();
        }

        /// <summary>
        /// Flood fill where lnodos is both the visited set and the result. An empty start point
        /// returns a new empty list, though the point stays in the caller's lnodos.
        /// </summary>
        public List<Point> PiedrasGrupo(Point pos, List<Point> lnodos)
        {
            if (lnodos.Contains(pos))
            {
                return lnodos;
            }

            lnodos.Add(pos);


            if (this.PiedraEn(pos) == Constants.Piedra.LIBRE)
            {
                return new List<Point>();
            }
            int color = this.PiedraEn(pos);

            Point p = this.Abajo(pos);
            if (this.PiedraEn(p) == color)
            {
                lnodos = this.PiedrasGrupo(p, lnodos);
            }

            p = this.Arriba(pos);
            if (this.PiedraEn(p) == color)
            {
                lnodos = this.PiedrasGrupo(p, lnodos);
            }

            p = this.Izquierda(pos);
            if (this.PiedraEn(p) == color)
            {
                lnodos = this.PiedrasGrupo(p, lnodos);
            }

            p = this.Derecha(pos);
            if (this.PiedraEn(p) == color)
            {
                lnodos = this.PiedrasGrupo(p, lnodos);
            }

            return lnodos;
        }

        /// <summary>
        /// Predicts the ko point the move at pos would create: a neighbour that PosibleKo accepts,
        /// that is, a lone opponent stone the move would capture. Neighbours are checked below,
        /// above, left and right in that order; the first accepted is assigned, and once ko is
        /// active a further one ends the search. Callers switch the ko off when the placed stone
        /// ends up in a group of more than one.
        /// </summary>
        public Ko PosicionKo(Point pos)
        {
            // A new Ko is returned; this.Ko, the ko before the move, is left as it is.
            Ko ko = new Ko();
            if (this.EsPasar(pos))
            {
                return ko;
            }

            Point p = this.Abajo(pos);
            if (this.PosibleKo(p))
            {
                ko.Asignar(p);
            }

            p = this.Arriba(pos);
            if (this.PosibleKo(p))
            {
                if (!ko.Activo)
                {
                    ko.Asignar(p);
                }
                else
                {
                    return ko;
                }
            }

            p = this.Izquierda(pos);
            if (this.PosibleKo(p))
            {
                if (!ko.Activo)
                {
                    ko.Asignar(p);
                }
                else
                {
                    return ko;
                }
            }

            p = this.Derecha(pos);
            if (this.PosibleKo(p))
            {
                if (!ko.Activo)
                {
                    ko.Asignar(p);
                }
                else
                {
                    return ko;
                }
            }

            return ko;

        }

        /// <summary>
        /// True for a lone opponent stone in atari: colour of the side not to move, one liberty and
        /// one stone.
        /// </summary>
        public bool PosibleKo(Point pos)
        {
            if (this.EsLibre(pos))
            {
                return false;
            }

            if (this.PiedraEn(pos) == this.ColorNoMueve()
                && this.Libertades(pos) == 1 && this.NumPiedrasGrupo(pos) == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Places a setup stone with captures but without record or drawing; occupied and border
        /// points are skipped. MueveBlanca is set to the stone's colour and flipped afterwards,
        /// until Inicializaciones sets it from the player's side.
        /// </summary>
        public void RegistrarPiedra(Point pos, bool blanca)
        {
            int col = this.PiedraEn(pos);
            List<Point> lpM = new List<Point>();
            if (col == Constants.Piedra.LIBRE)
            {
                Console.WriteLine(pos.ToString());
                this.MueveBlanca = blanca;
                this.MatarGruposAdyacentesA(pos, lpM, false);
                this.Board[pos.X, pos.Y] = blanca ? Constants.Piedra.BLANCA : Constants.Piedra.NEGRA;
                this.MueveBlanca = !this.MueveBlanca;

            }
        }

        /// <summary>
        /// Draws each point of the list as a mark through the page.
        /// </summary>
        public void MostrarCirculos(List<Point> listaPuntos)
        {
            foreach (Point p in listaPuntos)
            {
                DIBUJARCirculo(p);
            }
        }

        public void MostrarCuadrados(List<Point> listaPuntos)
        {
            foreach (Point p in listaPuntos)
            {
                DIBUJARCuadrado(p);
            }
        }

        public void MostrarTriangulos(List<Point> listaPuntos)
        {
            foreach (Point p in listaPuntos)
            {
                DIBUJARTriangulo(p);
            }
        }


        /// <summary>
        /// Plays a stone or pass for the given colour without legality checks, in this order:
        /// captures, stone, Movimiento record, turn flip. Recording before the flip makes
        /// Movimiento.EsBlanca the mover's colour. An occupied point only updates Lugar.
        /// </summary>
        public void PonerPiedra(Point pos, bool blanca, bool efectoVisual = false)
        {
            // A pass leaves the board untouched; it is recorded with no captures and announced on
            // the page.
            if (this.EsPasar(pos))
            {
                this.Lugar = pos;
                this.MueveBlanca = blanca;
                this.Comidas = new List<Point>();
                this.RegistrarMovimiento();
                this.MueveBlanca = !this.MueveBlanca;
                this.AnunciarPase();
                return;
            }
            this.Lugar = pos;
            int col = this.PiedraEn(pos);

            List<Point> lpM = new List<Point>();
            if (col == Constants.Piedra.LIBRE)
            {
                this.MueveBlanca = blanca;
                this.MatarGruposAdyacentesA(pos, lpM, efectoVisual);
                this.Board[pos.X, pos.Y] = blanca ? Constants.Piedra.BLANCA : Constants.Piedra.NEGRA;
                this.Comidas = lpM;
                this.RegistrarMovimiento();
                this.MueveBlanca = !this.MueveBlanca;
                // Drawing only happens with a page attached; efectoVisual is passed through to it.
                if (this.PaginaBoxView != null)
                    this.DIBUJARPiedra(pos, this.Size, this.PiedraEn(pos) == Constants.Piedra.BLANCA ? Bando.BLANCO : Bando.NEGRO, efectoVisual);
            }
        }



        /// <summary>
        /// Follows the played move into the SGF tree. A matching child whose subtree holds a
        /// solution comment either solves (Resuelto1, or Resuelto2 after an earlier failure) or
        /// starts the problem; a child with no solution below fails, as FalladoFin when it is a
        /// leaf. The position then moves to that child and, when it is the opponent's turn with
        /// replies available, MovimientoAleatorio answers.
        /// </summary>
        private void RecorrerArbol(Point pos)
        {
            if (this.SiguientesMovimientos == null)
            {
                return;
            }

            Posicion p = this.MovimientoEnArbol(pos);

            if (p != null)
            {
                if (this.ContieneSolucion(p.Arbol))
                {
                    if (this.EsComentarioSolucion(p.Comentario))
                    {
                        if (this.Resuelto2oPeor)
                            this.EstadoProblema = Estado.Resuelto2;
                        else
                            this.EstadoProblema = Estado.Resuelto1;
                    }
                    else
                    {
                        // Only NoIniciado advances here; a solved or failed status stays as it is.
                        if (this.EstadoProblema == Estado.NoIniciado)
                        {
                            this.EstadoProblema = Estado.Iniciado;
                        }
                    }
                }
                else
                {
                    // A solved problem stays solved when a wrong branch is played later.
                    if (!EstadoResuelto)
                    {
                        if (p.GetSiguientesMovimientos() == null || p.GetSiguientesMovimientos().Count == 0)
                        {
                            this.EstadoProblema = Estado.FalladoFin;
                        }
                        else
                        {
                            this.EstadoProblema = Estado.Fallado;
                        }
                    }
                }

                this.PaginaBoxView.MostrarEstado(this.EstadoProblema);




                this.PosicionActual = p;
                this.SiguientesMovimientos = p.GetSiguientesMovimientos();
                this.MostrarComentarioJSON(p.Comentario);



                // PonerPiedra has already flipped MueveBlanca, so this tests whether the side now
                // to move is the one the player does not play.
                if (SiguientesMovimientos !=null &&  SiguientesMovimientos.Count > 0
                    && ((this.MueveBlanca && this.BandoJugador == Bando.NEGRO)
                    || (!this.MueveBlanca) && this.BandoJugador == Bando.BLANCO))
                {
                    this.MovimientoAleatorio();
                }

            }
            else
            {
               // A move not in the tree ends the line: the position is dropped and, unless already
               // solved, the status becomes FalladoFin, since SiguientesMovimientos was just set
               // to null.
               this.PosicionActual = null;
                this.SiguientesMovimientos = null;
                if (!EstadoResuelto)
                {
                    if (this.SiguientesMovimientos==null)
                    {
                        this.EstadoProblema = Estado.FalladoFin;
                    }
                    else
                    {
                        this.EstadoProblema = Estado.Fallado;
                    }
                }
                this.PaginaBoxView.MostrarEstado(this.EstadoProblema);

                this.PaginaBoxView.MostrarMensaje("Fuera del Arbol");
            }
        }
       /// <summary>
       /// Plays the opponent's reply by picking one child uniformly at random, then shows its
       /// comment and updates the status from that node before placing the stone with the visual
       /// effect. A reply on a solution comment solves; a failed status becomes FalladoFin when the
       /// reply leaves no further moves.
       /// </summary>
       private void MovimientoAleatorio()
        {
            Random rdm = new Random();
            int n_mov = rdm.Next(this.SiguientesMovimientos.Count);

             this.PosicionActual = this.SiguientesMovimientos[n_mov];
            this.SiguientesMovimientos = this.PosicionActual.GetSiguientesMovimientos();

            this.MostrarComentarioJSON(this.PosicionActual.Comentario);
            if (this.EsComentarioSolucion(this.PosicionActual.Comentario))
            {
                if (this.Resuelto2oPeor)
                    this.EstadoProblema = Estado.Resuelto2;
                else
                    this.EstadoProblema = Estado.Resuelto1;
            }

            if (this.EstadoFallado)
            {
                if (this.SiguientesMovimientos == null || this.SiguientesMovimientos.Count == 0)
                {
                    this.EstadoProblema = Estado.FalladoFin;
                }
            }

            this.PaginaBoxView.MostrarEstado(this.EstadoProblema);


            // A reply whose coordinates read as (-2,-2) is played as a pass.
            Point posicion = this.sgfPunto2Point(this.PosicionActual.CoordenadasString);
            this.Ultima = posicion;
            // Ko is computed before PonerPiedra, while the stone to take is still on the board, and
            // set after it, so the move is recorded with the ko that stood before it.
            Ko koNuevo = this.PosicionKo(posicion);
            this.PonerPiedra(posicion, this.MueveBlanca, true);
            this.Ko = koNuevo;
            if (this.NumPiedrasGrupo(posicion) > 1)
            {
                this.Ko.Activo = false;
            }
        }

        /// <summary>
        /// Checks run in order (occupied point, suicide, ko), each showing a popup and returning
        /// its code with the board untouched; only a move passing all three is placed.
        /// </summary>
        public int PonerPiedraComprobando(Point pos, bool blanca)
        {
            //Probar a poner piedra.
            //RESULTADOS:
            //  0 Piedra puesta
            //  1 La casilla es un suicidio
            //  2 La casilla es KO
            //  3 Hay una piedra
            if (!this.EsLibre(pos))
            {
                PaginaBoxView.MostrarMensajeEmergente(Textos.Mensaje_MovimientoIlegalSitioOcupado, "Go Master");
                return Constants.Movimiento.SITIO_OCUPADO;
            }
            if (!this.PuedePoner(pos))
            {
                PaginaBoxView.MostrarMensajeEmergente(Textos.Mensaje_MovimientoIlegalSuicidio, "Go Master");
                return Constants.Movimiento.SUICIDIO;
            }
            // The ko blocks only its exact point while Activo is true; every legal move replaces
            // it.
            if (this.Ko.Activo &&
                pos.X == this.Ko.X &&
                pos.Y == this.Ko.Y)
            {
                PaginaBoxView.MostrarMensajeEmergente(Textos.Mensaje_MovimientoIlegalKo, "Go Master");

                return Constants.Movimiento.KO;
            }

            this.Ultima = pos;
            // Ko must be computed before the stone is placed, because placing it removes the stone
            // PosicionKo looks for; it is set after, so the move is recorded with the ko before it.
            Ko koNuevo = this.PosicionKo(pos);
            this.PonerPiedra(pos, blanca);
            this.Ko = koNuevo;
            // A capturing stone that joins a group of two or more makes no ko, so it is switched
            // off.
            if (this.NumPiedrasGrupo(pos) > 1)
            {
                this.Ko.Activo = false;
            }
            return Constants.Movimiento.CORRECTO;
        }



        /// <summary>
        /// Plays for the side currently to move.
        /// </summary>
        public void PonerSiguiente(int x, int y)
        {
            this.PonerSiguiente(x, y, this.MueveBlanca);
        }

        /// <summary>
        /// Entry point for a tap: points outside 1..Size are ignored, and the tree is followed only
        /// after a legal move, so an illegal one leaves status and position unchanged.
        /// </summary>
        public void PonerSiguiente(int x, int y, bool blanca)
        {
            if (x >= 1 && x <= this.Size && y >= 1 && y <= this.Size)
            {
                Point pos = new Point(x, y);
                if (this.PonerPiedraComprobando(pos, blanca) == Constants.Movimiento.CORRECTO)
                {
                    this.RecorrerArbol(pos);
                }

            }
        }


        /// <summary>
        /// Draws the background with the three area pairs, then stones, marks and status; needs
        /// Inicializaciones to have set the areas.
        /// </summary>
        public void DibujarTableroCompleto()
        {
            this.PaginaBoxView.DIBUJARFondo(this.Size, this.SupIzq, this.InfDer
                , this.SupIzqBot, this.InfDerBot, this.SupIzqBotAmp, this.InfDerBotAmp);
            this.DibujarPiedras();
            MostrarCirculos(this.ListaCirculos);
            MostrarCuadrados(this.ListaCuadrados);
            MostrarTriangulos(this.ListaTriangulos);

            this.PaginaBoxView.MostrarEstado(this.EstadoProblema);
        }



        /// <summary>
        /// Redraws stones and marks without the background, timing each step through Utils.
        /// </summary>
        public void RedibujarPiedrasTablero()
        {
            Utils.IniciarCalculoTiempoProceso("BorrarPiedrasTablero");
            this.PaginaBoxView.BorrarPiedrasTablero();
            Utils.MostrarTiempoProceso("BorrarPiedrasTablero");


            Utils.IniciarCalculoTiempoProceso("DibujarPiedras");
            this.DibujarPiedras();
            MostrarCirculos(this.ListaCirculos);
            MostrarCuadrados(this.ListaCuadrados);
            MostrarTriangulos(this.ListaTriangulos);
            Utils.MostrarTiempoProceso("DibujarPiedras");


            Utils.IniciarCalculoTiempoProceso("MostrarEstado");
            this.PaginaBoxView.MostrarEstado(this.EstadoProblema);
            Utils.MostrarTiempoProceso("MostrarEstado");


        }




        public void DIBUJARCirculo(Point pos)
        {
            this.PaginaBoxView.DibujarCirculo(pos);
        }

      

        public void DIBUJARCuadrado(Point pos)
        {
            this.PaginaBoxView.DibujarCuadrado(pos);
        }



        public void DIBUJARTriangulo(Point pos)
        {
            this.PaginaBoxView.DibujarTriangulo(pos);
        }

        /// <summary>
        /// The player's side is passed along with the stone's own colour.
        /// </summary>
        public void DIBUJARPiedra(Point pos, int size, Bando bando, bool efectoVisual = false)
        {
            this.PaginaBoxView.DIBUJARPiedra(pos, size, bando,this.BandoJugador,efectoVisual);
        }




        /// <summary>
        /// Walks only the playable cells, i + 1 and j + 1 skipping the border ring, and draws each
        /// white or black stone.
        /// </summary>
        public void DibujarPiedras()
        {
            for (int i = 0; i < this.Size; i++)
            {
                for (int j = 0; j < this.Size; j++)
                {
                    if (this.Board[i + 1, j + 1] != Constants.Piedra.LIBRE)
                    {
                        if (this.Board[i + 1, j + 1] == Constants.Piedra.BLANCA)
                        {
                            this.DIBUJARPiedra(new Point(i + 1, j + 1), this.Size, Bando.BLANCO);
                        }
                        if (this.Board[i + 1, j + 1] == Constants.Piedra.NEGRA)
                        {
                            this.DIBUJARPiedra(new Point(i + 1, j + 1), this.Size, Bando.NEGRO);
                        }
                    }
                }
            }

            return;
        }

       

        /// <summary>
        /// Shows the page's pass image.
        /// </summary>
        public void AnunciarPase()
        {
            this.PaginaBoxView.MostrarImagenPasarTurno();
        }

      

        /// <summary>
        /// Converts a bracketed SGF point into board coordinates counted from 1: "[ac]" gives (1,
        /// 3). "[]" is a pass, (-2,-2). Any other shape gives (0,0), which is on the FUERA border,
        /// so PonerPiedra and RegistrarPiedra skip it.
        /// </summary>
        public Point sgfPunto2Point(string punto)
        {
            if (punto.Length == 2)
            {
                if (punto[0] == '[' && punto[1] == ']')
                {
                    return new Point(-2, -2);
                }
            }
            if (punto.Length != 4)
            {
                return new Point();
            }
            if (punto[0] != '[')
            {
                return new Point();
            }
            if (punto[3] != ']')
            {
                return new Point();
            }

            return new Point() { X = punto[1] - 'a' + 1, Y = punto[2] - 'a' + 1 };
        }


        /// <summary>
        /// True when any C comment in the trees, their node sequences or nested variations holds a
        /// solution marker; the overloads descend tree, nodes, node and properties, and stop at the
        /// first hit.
        /// </summary>
        public bool ContieneSolucion(List<GameTree> listGameTree)
        {
            foreach (GameTree lt in listGameTree)
            {
                if (this.ContieneSolucion(lt))
                {
                    return true;
                }
            }
            return false;
        }


        public bool ContieneSolucion(GameTree gameTree)
        {
            if (this.ContieneSolucion(gameTree.Secuencia.LNodos))
            {
                return true;
            }

            if (this.ContieneSolucion(gameTree.LArboles))
            {
                return true;
            }

            return false;
        }

        public bool ContieneSolucion(List<Node> listNodes)
        {
            foreach (Node n in listNodes)
            {
                if (this.ContieneSolucion(n))
                {
                    return true;
                }
            }
            return false;
        }

        public bool ContieneSolucion(Node node)
        {
            return this.ContieneSolucion(node.LPropiedades);
        }


        /// <summary>
        /// Only the first value of each C property is checked.
        /// </summary>
        public bool ContieneSolucion(List<Property> listProperties)
        {

            foreach (Property p in listProperties)
            {
                if (p.PropertyId == PropertyId.C
                    && p.LValores != null && p.LValores.Count > 0
                    )
                {
                    if (this.EsComentarioSolucion(p.LValores[0]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }





        /// <summary>
        /// Case-sensitive substring match against four markers: "Correct." inside a longer comment
        /// counts, "correct." does not.
        /// </summary>
        public bool EsComentarioSolucion(string comentario)
        {
            if (string.IsNullOrEmpty(comentario))
            {
                return false;
            }
            if (comentario.Contains("Correct."))
            {
                return true;
            }
            if (comentario.Contains("RIGHT"))
            {
                return true;
            }
            if (comentario.Contains("Correct; advantageous ko."))
            {
                return true;
            }
            if (comentario.Contains("Correct; disadvantageous ko."))
            {
                return true;
            }
            return false;

        }





        /// <summary>
        /// First candidate moves. If the main sequence of the first tree has a node with B or W,
        /// that node alone is the next position; otherwise each variation of the first tree with at
        /// least one node gives a candidate at its first node. With no variations the list is empty
        /// and a console message is written.
        /// </summary>
        public List<Posicion> GetSiguientesMovimientos(Collection collection)
        {
            List<Posicion> listaPosiciones = new List<Posicion>();

            int n = this.NodoPrimerMovimiento(collection.LArboles[0].Secuencia);
            if (n >= 0)
            {

                listaPosiciones.Add(new Posicion(collection.LArboles[0], n));
                return listaPosiciones;
            }

            if (collection.LArboles[0].LArboles.Count > 0)
            {


                foreach (GameTree gm in collection.LArboles[0].LArboles)
                {
                    if (gm.Secuencia.LNodos.Count > 0)
                    {
                        listaPosiciones.Add(new Posicion(gm, 0));
                    }
                }
            }
            else
            {
                Console.WriteLine("Error Inesperado. No se pueden calcular los siguientes movimientos.");
            }
            return listaPosiciones;
        }

        /// <summary>
        /// Index of the first node holding a B or W property, or −1 when there is none.
        /// </summary>
        private int NodoPrimerMovimiento(Sequence sequence)
        {
            for (int i = 0; i < sequence.LNodos.Count; i++)
            {
                foreach (Property p in sequence.LNodos[i].LPropiedades)
                {
                    if (p.PropertyId == PropertyId.B || p.PropertyId == PropertyId.W)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }
        /// <summary>
        /// The player's side is the colour of the first move: the first B/W node of the main
        /// sequence, else the first variation whose first node has B or W. Bando.ERROR when neither
        /// exists.
        /// </summary>
        public Bando GetBandoJugador(Collection collection)
        {

            int n = this.NodoPrimerMovimiento(collection.LArboles[0].Secuencia);
            if (n >= 0)
            {
                if (collection.LArboles[0].Secuencia.LNodos.Count > 0)
                {
                    foreach (Property p in collection.LArboles[0].Secuencia.LNodos[n].LPropiedades)
                    {
                        if (p.PropertyId == PropertyId.B)
                        {
                            return Bando.NEGRO;
                        }
                        else if (p.PropertyId == PropertyId.W)
                        {
                            return Bando.BLANCO;
                        }
                    }
                }
            }

            foreach (GameTree gm in collection.LArboles[0].LArboles)
            {
                if (gm.Secuencia.LNodos.Count > 0)
                {
                    foreach (Property p in gm.Secuencia.LNodos[0].LPropiedades)
                    {
                        if (p.PropertyId == PropertyId.B)
                        {
                            return Bando.NEGRO;
                        }
                        else if (p.PropertyId == PropertyId.W)
                        {
                            return Bando.BLANCO;
                        }

                    }
                }
            }

            return Bando.ERROR;
        }



        public List<Posicion> GetSiguientesMovimientos(Posicion posicion)
        {
            return posicion.GetSiguientesMovimientos();

        }



        /// <summary>
        /// First candidate whose coordinates convert to p, or null, which RecorrerArbol treats as
        /// leaving the tree. SiguientesMovimientos must not be null here.
        /// </summary>
        public Posicion MovimientoEnArbol(Point p)
        {
            IEnumerable<Posicion> movsEncontrados = from x in SiguientesMovimientos where this.sgfPunto2Point(x.CoordenadasString) == p select x;
            if (movsEncontrados.Count() == 0)
                return null;
            return movsEncontrados.FirstOrDefault();
        }








        /// <summary>
        /// Hint marks for every candidate next move: true where its subtree holds a solution
        /// comment, false for the rest. Nothing is drawn after leaving the tree or at a leaf.
        /// </summary>
        public void DibujarPuntosAyuda()
        {

            if (this.SiguientesMovimientos == null
                || this.SiguientesMovimientos.Count == 0)
            {
                return;
            }

            List<Point> listaPuntosSoluciones =
                (from x in SiguientesMovimientos
                 where this.ContieneSolucion(
                     x.Arbol
                     )
                 select this.sgfPunto2Point(x.CoordenadasString)).ToList();

            List<Point> listaPuntosNOSoluciones =
                (from x in SiguientesMovimientos
                 where !this.ContieneSolucion(
                     x.Arbol
                     )
                 select this.sgfPunto2Point(x.CoordenadasString)).ToList();




            foreach (Point p in listaPuntosSoluciones)

            {
                PaginaBoxView.DIBUJARpuntoAyuda(p,true);
            }

           

            foreach (Point p in listaPuntosNOSoluciones)

            {
                PaginaBoxView.DIBUJARpuntoAyuda(p, false);
            }


          
    }




        /// <summary>
        /// Rectangle(-1,-1,1,1) marks an empty area: it contains (-1,-1), while an area built from
        /// zero-size rectangles of board points does not, so UnionAreas can tell them apart. The
        /// overloads merge the areas of all trees, sequences, nodes and stone properties.
        /// </summary>
        public Rectangle AreaContenedora(List<GameTree> listGameTree)
        {
            Rectangle area = new Rectangle(-1, -1, 1, 1);
            foreach (GameTree lt in listGameTree)
            {
                area = this.UnionAreas(area, AreaContenedora(lt));
            }
            return area;
        }


        public Rectangle AreaContenedora(GameTree gameTree)
        {
            Rectangle area = new Rectangle(-1, -1, 1, 1);

            area = this.UnionAreas(area, AreaContenedora(gameTree.Secuencia.LNodos));

            area = this.UnionAreas(area, AreaContenedora(gameTree.LArboles));


            return area;
        }

        public Rectangle AreaContenedora(List<Node> listNodes)
        {
            Rectangle area = new Rectangle(-1, -1, 1, 1);
            foreach (Node n in listNodes)
            {
               area= this.UnionAreas(area, AreaContenedora(n));
            }
            return area;
        }

        public Rectangle AreaContenedora(Node node)
        {
            return this.AreaContenedora(node.LPropiedades);
        }


        /// <summary>
        /// Setup stones (AB, AW) and moves (B, W) both count toward the stone area.
        /// </summary>
        public Rectangle AreaContenedora(List<Property> listProperties)
        {
            Rectangle area = new Rectangle(-1, -1, 1, 1);

            foreach (Property p in listProperties)
            {
                if (p.PropertyId == PropertyId.AB || p.PropertyId == PropertyId.AW ||
                    p.PropertyId == PropertyId.B || p.PropertyId == PropertyId.W)
                {
                    if (p.LValores != null && p.LValores.Count > 0)
                    {
                        area=this.UnionAreas(area, AreaContenedora(p.LValores));
                    }
                }

            }

            return area;
        }


        /// <summary>
        /// Each point is a zero-size rectangle: the first replaces the marker and later ones are
        /// merged. Example: "[bc]" and "[ef]" give X 2, Y 3, Right 5, Bottom 6.
        /// </summary>
        public Rectangle AreaContenedora(List<string> lValores)
        {
            Rectangle area = new Rectangle(-1, -1, 1, 1);
            foreach (string s in lValores)
            {
                Point p = this.sgfPunto2Point(s);
                // A pass (-2,-2) is no point of the board and would stretch the area out past (-1,-1).
                if (this.EsPasar(p)) continue;
                if(area.Contains(-1, -1))
                {
                    area = new Rectangle(p.X, p.Y, 0, 0);
                }
                else
                {
                    area = Rectangle.Union(area, new Rectangle(p.X, p.Y, 0, 0));
                }
            }
            return area;
        }


        /// <summary>
        /// Same descent as AreaContenedora, but only B and W moves count.
        /// </summary>
        public Rectangle AreaContenedoraBotones(List<GameTree> listGameTree)
        {
            Rectangle area = new Rectangle(-1, -1, 1, 1);

            foreach (GameTree lt in listGameTree)
            {
                area = this.UnionAreas(area, AreaContenedoraBotones(lt));
            }
            return area;
        }


        public Rectangle AreaContenedoraBotones(GameTree gameTree)
        {
            Rectangle area = new Rectangle(-1, -1, 1, 1);

            area = this.UnionAreas(area, AreaContenedoraBotones(gameTree.Secuencia.LNodos));


            area = this.UnionAreas(area, AreaContenedoraBotones(gameTree.LArboles));

            return area;
        }

        public Rectangle AreaContenedoraBotones(List<Node> listNodes)
        {
            Rectangle area = new Rectangle(-1, -1, 1, 1);
            foreach (Node n in listNodes)
            {
                area = this.UnionAreas(area, AreaContenedoraBotones(n));
            }
            return area;
        }

        public Rectangle AreaContenedoraBotones(Node node)
        {
            return this.AreaContenedoraBotones(node.LPropiedades);
        }


        public Rectangle AreaContenedoraBotones(List<Property> listProperties)
        {
            Rectangle area = new Rectangle(-1, -1, 1, 1);

            foreach (Property p in listProperties)
            {
                if (p.PropertyId == PropertyId.B || p.PropertyId == PropertyId.W)
                {
                    if (p.LValores != null && p.LValores.Count > 0)
                    {
                        area = this.UnionAreas(area, AreaContenedoraBotones(p.LValores));
                    }
                }

            }

            return area;
        }


        public Rectangle AreaContenedoraBotones(List<string> lValores)
        {
            Rectangle area = new Rectangle(-1, -1, 1, 1);

            foreach (string s in lValores)
            {
                Point p = this.sgfPunto2Point(s);
                // A pass (-2,-2) is no point of the board and would stretch the area out past (-1,-1).
                if (this.EsPasar(p)) continue;
                if (area.Contains(-1, -1))
                {
                    area = new Rectangle(p.X, p.Y, 0, 0);
                }
                else
                {
                    area = Rectangle.Union(area, new Rectangle(p.X, p.Y, 0, 0));
                }
            }
            return area;
        }


        /// <summary>
        /// Merges two areas, treating the marker as empty: if either is the marker the other comes
        /// back unchanged, so two markers give the marker.
        /// </summary>
        public Rectangle UnionAreas(Rectangle r1, Rectangle r2)
        {
            if (r1.Contains(-1, -1))
            {
                return r2;
            }

            if (r2.Contains(-1, -1))
            {
                return r1;
            }
            return Rectangle.Union(r1, r2);
        }



        /// <summary>
        /// Pushes the state before the move for DeshacerMovimiento: captures, point, tree position,
        /// mover's colour, ko, status, comment and marks. It runs after the board change but before
        /// MueveBlanca flips and before RecorrerArbol moves the position and status on.
        /// </summary>
        public void RegistrarMovimiento()
        {
            string comentario;
            // Without a tree position, the comment to restore is the root comment for the first
            // move and empty for later ones.
            if (this.PosicionActual == null)
            {


                if (this.ListaMovimientos.Count > 0)
                {
                    comentario = "";
                }
                else
                {
                    comentario = this.ComentarioInicial;
                }



            }
            else
            {
                comentario = this.PosicionActual.Comentario;
            }

            // The ko is copied because this.Ko is replaced after the move; the mark lists are
            // handed over whole and fresh ones started, so each position's marks travel with its
            // Movimiento.
            Movimiento mv = new Movimiento()
            {
                ListComidas = this.Comidas,
                Lugar = this.Lugar,
                PosicionAntesMovimiento = this.PosicionActual,
                EsBlanca = this.MueveBlanca,
                KoAntesMovimiento = new Ko() { Activo = this.Ko.Activo, punto = this.Ko.punto },
                EstadoAntesMovimiento = this.EstadoProblema,
                ComentarioAntesMovimiento = comentario,
                ListCirculos = this.ListaCirculos,
                ListCuadrados = this.ListaCuadrados,
                ListTriangulos = this.ListaTriangulos
            };
            this.ListaMovimientos.Add(mv);
            this.ListaCirculos = new List<Point>();
            this.ListaCuadrados = new List<Point>();
            this.ListaTriangulos = new List<Point>();


            // The constructor that takes only the SGF has no page view to update.
            this.PaginaBoxView?.BorrarElementosDeMarca();
            this.PaginaBoxView?.ActualizarResolucion(this.EstadoProblema);

            return;
        }


        /// <summary>
        /// Steps back one turn for the player. The last Movimiento is undone: its captured stones
        /// return in the colour opposite its mover and its point is emptied. If the stack is then
        /// empty or the move was the player's, state is restored from it; otherwise it was the
        /// opponent's reply, and the player's move before it is undone too, so it is the player's
        /// turn again.
        /// </summary>
        public void DeshacerMovimiento()
        {
            // Stores the current outcome before stepping back, so a failure still counts after it
            // is undone.
            ActualizarEstadoProblemaPrevio();


            if (this.ListaMovimientos.Count < 1)
            {
                return;
            }
            Movimiento mv = this.ListaMovimientos.Last();
            // A failure caused by this very move, made while NoIniciado or Iniciado, counts as one
            // more attempt.
            if (this.EstadoFallado)
            {
                if (mv.EstadoAntesMovimiento == Estado.Iniciado || mv.EstadoAntesMovimiento == Estado.NoIniciado)
                {
                    this.PaginaBoxView.IncrementarResolucionIntentos();
                }
            }

            // Captured stones belonged to the side that did not move.
            foreach (Point punto in mv.ListComidas)
            {
                this.Board[punto.X, punto.Y] = (mv.EsBlanca ? Constants.Piedra.NEGRA : Constants.Piedra.BLANCA);
                if (this.PaginaBoxView != null)
                    this.DIBUJARPiedra(punto, this.Size, mv.EsBlanca ? Bando.NEGRO : Bando.BLANCO);
            }

            Point po = mv.Lugar;
            if (!this.EsPasar(po))
            {
                this.Board[po.X, po.Y] = Constants.Piedra.LIBRE;
                if (this.PaginaBoxView != null)
                    this.PaginaBoxView.DIBUJARHueco(po, this.Size);
            }
            this.ListaMovimientos.RemoveAt(this.ListaMovimientos.Count - 1);
            if (this.ListaMovimientos.Count < 1 ||
                (this.BandoJugador == Bando.BLANCO && mv.EsBlanca)||
                (this.BandoJugador == Bando.NEGRO && !mv.EsBlanca))
            {
                this.MueveBlanca = mv.EsBlanca;
                this.Ko = mv.KoAntesMovimiento;
                this.EstadoProblema = mv.EstadoAntesMovimiento;
                // With moves left, the position goes back to the stored one; with none, the first
                // candidates are rebuilt from the collection.
                if (this.ListaMovimientos.Count > 0)
                {
                    this.PosicionActual = mv.PosicionAntesMovimiento;
                    if (this.PosicionActual != null)
                    {
                        this.SiguientesMovimientos =
                    this.PosicionActual.GetSiguientesMovimientos();
                    }
                    else
                    {
                        this.SiguientesMovimientos = null;
                    }


                }
                else
                {
                    this.PosicionActual = null;
                    this.SiguientesMovimientos = this.GetSiguientesMovimientos(
                    this.CollectionSGF);
                }

                this.PaginaBoxView.MostrarEstado(this.EstadoProblema);




                // The restored comment is shown without its popup.
                this.MostrarComentarioJSON(mv.ComentarioAntesMovimiento, false);

                this.PaginaBoxView.ActualizarResolucion(this.EstadoProblema);


                // The marks of the restored position are redrawn and become current again.
                MostrarCirculos(mv.ListCirculos);
                MostrarCuadrados(mv.ListCuadrados);
                MostrarTriangulos(mv.ListTriangulos);
                this.ListaCirculos = mv.ListCirculos;
                this.ListaCuadrados = mv.ListCuadrados;
                this.ListaTriangulos = mv.ListTriangulos;



            }
            else
            {
                // The removed move was the opponent's reply: state is restored from it, then the
                // player's move before it is examined.
                this.MueveBlanca = mv.EsBlanca;
                this.Ko = mv.KoAntesMovimiento;
                this.EstadoProblema = mv.EstadoAntesMovimiento;
                this.PosicionActual = mv.PosicionAntesMovimiento;
                if (this.PosicionActual != null)
                {
                    this.SiguientesMovimientos =
                    this.PosicionActual.GetSiguientesMovimientos();
                }
                else
                {
                    this.SiguientesMovimientos = null;
                }

                mv = this.ListaMovimientos.Last();
                if (this.EstadoFallado)
                {
                    if (mv.EstadoAntesMovimiento == Estado.Iniciado || mv.EstadoAntesMovimiento == Estado.NoIniciado)
                    {
                        this.PaginaBoxView.IncrementarResolucionIntentos();
                    }
                }
                // When the player's move is the only one left, candidates come from the start of
                // the collection; otherwise from that move's stored position.
                if (this.ListaMovimientos.Count == 1)
                {
                    this.SiguientesMovimientos = this.GetSiguientesMovimientos(
                        this.CollectionSGF);
                }
                else
                {
                    this.PosicionActual = mv.PosicionAntesMovimiento;
                    if (this.PosicionActual != null)
                    {
                        this.SiguientesMovimientos =
                            this.PosicionActual.GetSiguientesMovimientos();
                    }
                    else
                    {
                        this.SiguientesMovimientos = null;
                    }
                }




                MostrarCirculos(mv.ListCirculos);
                MostrarCuadrados(mv.ListCuadrados);
                MostrarTriangulos(mv.ListTriangulos);
                this.ListaCirculos = mv.ListCirculos;
                this.ListaCuadrados = mv.ListCuadrados;
                this.ListaTriangulos = mv.ListTriangulos;
                // The player's move is taken off the board only when there are candidates to
                // return to; the popup is shown again only when the stack becomes empty.
                if (this.SiguientesMovimientos != null)
                {
                    foreach (Point punto in mv.ListComidas)
                    {
                        this.Board[punto.X, punto.Y] = (mv.EsBlanca ? Constants.Piedra.NEGRA : Constants.Piedra.BLANCA);
                        if (this.PaginaBoxView != null)
                            this.DIBUJARPiedra(punto, this.Size, mv.EsBlanca ? Bando.NEGRO : Bando.BLANCO);
                    }

                    po = mv.Lugar;
                    if (!this.EsPasar(po))
                    {
                        this.Board[po.X, po.Y] = Constants.Piedra.LIBRE;
                        if (this.PaginaBoxView != null)
                            this.PaginaBoxView.DIBUJARHueco(po, this.Size);
                    }
                    this.ListaMovimientos.RemoveAt(this.ListaMovimientos.Count - 1);
                    this.MueveBlanca = mv.EsBlanca;
                    this.Ko = mv.KoAntesMovimiento;
                    this.EstadoProblema = mv.EstadoAntesMovimiento;


                    this.PaginaBoxView.MostrarEstado(this.EstadoProblema);



                    if (this.ListaMovimientos.Count == 0)
                    {
                        this.MostrarComentarioJSON(mv.ComentarioAntesMovimiento, true);
                    }
                    else
                    {
                        this.MostrarComentarioJSON(mv.ComentarioAntesMovimiento, false);
                    }
                }
                else
                {
                    this.PaginaBoxView.MostrarEstado(this.EstadoProblema);
                }

                // An empty stack means back at the start, with no tree position.
                if (this.ListaMovimientos.Count == 0)
                {
                    this.PosicionActual = null;
                }

                this.PaginaBoxView.ActualizarResolucion(this.EstadoProblema);


            }


            return;
        }

        /// <summary>
        /// (-2,-2) is the pass marker that sgfPunto2Point makes from "[]".
        /// </summary>
        public bool EsPasar(Point p)
        {

            return p.X == -2 && p.Y == -2;
        }
    }
}
