/*
 * Tests of the board page opened with Play: the opening position, solving at the first try,
 * failing then solving after a restart or undo, the board buttons, a ko retake and the landscape
 * layout. Stones are read and taps made as SGF points through Goban. Stored results are read back
 * from the database file. Each test starts a fresh install, so play begins at problem 1 of
 * collection 21.
 */
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace GoMaster.Tests
{
    /// <summary>
    /// The board page opened with Play from the Actual tab. Problem 1 of collection 21
    /// (ProblemasCC01/prob0001.sgf, 19×19): Black captures the marked stone at oh with nh; ng and
    /// mh are wrong (White answers nh).
    /// </summary>
    public class Juego
    {
        /// <summary>
        /// The images and statement for problem 1: five black and two white stones, seven in all.
        /// The stone counts asserted after a restart rely on this.
        /// </summary>
        const string Negra = "NegraTrans48.png", Blanca = "BlancaTrans48.png";
        const string Enunciado = "Negro juega y captura la piedra marcada.";
        static readonly string[] Negras = { "og", "oi", "ph", "pi", "qh" }, Blancas = { "mi", "oh" };

        [Fact]
        public void JugarAbreElTableroEnElProblemaActualConSusPiedrasSuComentarioYSuNumero()
        {
            Aplicacion.ArrancarInstalacionNueva();

            var tablero = Goban.Jugar();

            // Both sides are sorted (point, image) pairs, so the order in which stones are drawn
            // does not matter.
            Assert.Equal(Negras.Select(p => (p, Negra)).Concat(Blancas.Select(p => (p, Blanca))).OrderBy(p => p),
                Goban.Piedras(tablero).Select(p => (p.Key, p.Value)).OrderBy(p => p));
            Assert.Equal(Enunciado, Goban.Texto(tablero, "lblEnunciado2"));
            Assert.Equal("#1", Goban.Texto(tablero, "lblEnunciado"));
            Assert.Equal(Negra, Goban.Archivo(tablero, "imgEstado"));
        }

        [Fact]
        public void ResolverALaPrimeraMuestraLaImagenCuentaUnResueltoYAlSalirGuardaElCodigo2()
        {
            // Problem 22 (prob0022.sgf): gb, White answers hc, then hb takes gc and hc.
            Aplicacion.ArrancarInstalacionNueva();
            // The settings object is kept so that the first-try counter can be compared before and
            // after.
            var ajustes = Aplicacion.Principal.datosGlobales.settings;
            var tablero = Goban.Jugar();
            // Twenty-one taps of Siguiente move from #1 to #22.
            for (int i = 1; i < 22; i++)
                Goban.Boton(tablero, "btn_Siguiente");
            int resueltos = ajustes.Resueltos1a;

            Goban.Tocar(tablero, "gb");
            Assert.Equal(Blanca, Goban.Piedras(tablero)["hc"]);
            // After a right move with the sequence still open, the status shows lightbulb.png.
            // After the final capture it shows whatsapp.png.
            Assert.Equal("lightbulb.png", Goban.Archivo(tablero, "imgEstado"));
            Goban.Tocar(tablero, "hb");

            Assert.Equal("whatsapp.png", Goban.Archivo(tablero, "imgEstado"));
            Assert.Equal("Correcto", Goban.Texto(tablero, "lblEnunciado2"));
            Assert.False(Goban.Piedras(tablero).ContainsKey("gc"));
            Assert.Equal(resueltos + 1, ajustes.Resueltos1a);
            Goban.Boton(tablero, "btn_Salir");
            // Leaving the board stores code 2. The Actual tab then shows the problem it was left
            // at and the same status image.
            Assert.Equal(2, Goban.Guardada(21, 22).ResolucionEnum);
            var actual = Aplicacion.Principal.Children[0];
            Assert.Equal("#022", Goban.Texto(actual, "lblNumProblema"));
            Assert.Equal("whatsapp.png", Goban.Archivo(actual, "imgEstado"));
        }

        [Fact]
        public void FallarGuardaElCodigo1YResolverDespuesDeReiniciarODeshacerGuardaElCodigo3()
        {
            Aplicacion.ArrancarInstalacionNueva();
            var actual = Aplicacion.Principal.Children[0];
            var tablero = Goban.Jugar();

            Goban.Tocar(tablero, "ng");
            Assert.Equal("close.png", Goban.Archivo(tablero, "imgEstado"));
            // The board layer's restart button is the only button in it without a ClassId, since
            // every cell has one.
            var reiniciar = Goban.Capa(tablero).Children.OfType<Button>().Single(b => b.ClassId == null);
            Aplicacion.Pulsar(reiniciar);
            Assert.Equal(Negra, Goban.Archivo(tablero, "imgEstado"));
            Assert.Equal(7, Goban.Piedras(tablero).Count);
            Goban.Boton(tablero, "btn_Salir");
            // A failure stores code 1 with one attempt.
            Assert.Equal((1, 1), (Goban.Guardada(21, 1).ResolucionEnum, Goban.Guardada(21, 1).Intentos));
            Assert.Equal("close.png", Goban.Archivo(actual, "imgEstado"));

            tablero = Goban.Jugar();
            // A wrong move, undone and followed by the right one, stores code 3, replacing the
            // earlier 1.
            Goban.Tocar(tablero, "mh");
            Goban.Boton(tablero, "btn_Deshacer");
            Assert.Equal(Negra, Goban.Archivo(tablero, "imgEstado"));
            Goban.Tocar(tablero, "nh");
            Assert.Equal("check.png", Goban.Archivo(tablero, "imgEstado"));
            Goban.Boton(tablero, "btn_Salir");
            Assert.Equal(3, Goban.Guardada(21, 1).ResolucionEnum);
            Assert.Equal("check.png", Goban.Archivo(actual, "imgEstado"));
        }

        [Fact]
        public void LosBotonesDelTableroDeshacenReinicianAyudanCambianDeProblemaYMarcan()
        {
            Aplicacion.ArrancarInstalacionNueva();
            var tablero = Goban.Jugar();

            // Undo and restart: twice solved and undone, the opening comment comes back each time.
            for (int i = 0; i < 2; i++)
            {
                Goban.Tocar(tablero, "nh");
                Assert.Equal("Correcto", Goban.Texto(tablero, "lblEnunciado2"));
                Goban.Boton(tablero, "btn_Deshacer");
                Assert.Equal(Enunciado, Goban.Texto(tablero, "lblEnunciado2"));
                Assert.Equal(Blanca, Goban.Piedras(tablero)["oh"]);
            }
            Goban.Tocar(tablero, "ng");
            // btn_Reiniciar also restores all seven starting stones.
            Goban.Boton(tablero, "btn_Reiniciar");
            Assert.Equal(7, Goban.Piedras(tablero).Count);

            // Help: green for the right first move, red for the wrong ones.
            Goban.Boton(tablero, "btn_Ayuda");
            var (verdes, rojos) = Goban.Ayuda(tablero);
            Assert.Equal(new[] { "nh" }, verdes);
            Assert.Equal(new[] { "mh", "ng" }, rojos.OrderBy(p => p));

            // Bookmark: bookmarked, faulty, both, none; stored with the result.
            var marcas = Enumerable.Range(0, 4).Select(_ =>
            {
                Goban.Boton(tablero, "btn_AddBookmark");
                return Goban.Archivo(tablero, "imgBugOMarcado");
            });
            Assert.Equal(new[] { "bookmark.png", "bugB64.png", "markBug64.png", "" }, marcas.ToArray());
            Goban.Tocar(tablero, "nh");
            // After solving, one more tap sets it back to bookmarked. This gives the stored code 2
            // with Marcado and no ConError.
            Goban.Boton(tablero, "btn_AddBookmark");

            // Previous and next: nothing before the first; the next problem, and back with its result.
            Goban.Boton(tablero, "btn_Anterior");
            Assert.Equal("#1", Goban.Texto(tablero, "lblEnunciado"));
            Goban.Boton(tablero, "btn_Siguiente");
            Assert.Equal("#2", Goban.Texto(tablero, "lblEnunciado"));
            Assert.Equal(new[] { "da", "ea", "eb", "fa", "fc", "ga", "gc" }, Goban.Piedras(tablero).Keys.OrderBy(p => p));
            // Problem 2 has no stored result, so it shows question.png. Problem 1 shows
            // whatsapp.png for its first-try solve.
            Assert.Equal("question.png", Goban.Archivo(tablero, "imgEstadoAnterior"));
            var guardada = Goban.Guardada(21, 1);
            Assert.Equal((2, true, false), (guardada.ResolucionEnum, guardada.Marcado, guardada.ConError));
            Goban.Boton(tablero, "btn_Anterior");
            Assert.Equal("#1", Goban.Texto(tablero, "lblEnunciado"));
            Assert.Equal("whatsapp.png", Goban.Archivo(tablero, "imgEstadoAnterior"));
            Assert.Equal("bookmark.png", Goban.Archivo(tablero, "imgBugOMarcado"));
            // A hundred taps from #1 would pass #100. The board stops at #100.
            for (int i = 1; i <= 100; i++)
                Goban.Boton(tablero, "btn_Siguiente");
            Assert.Equal("#100", Goban.Texto(tablero, "lblEnunciado"));

            // With help off in Ajustes, the help button shows nothing.
            Goban.Boton(tablero, "btn_Salir");
            Aplicacion.Pestana(2);
            // Help is switched off through the private field before Play reopens the board, and
            // then no dots are drawn.
            Ajustes.Campo<Switch>(Aplicacion.Principal.CurrentPage, "swtBotonAyudaActivo").IsToggled = false;
            tablero = Goban.Jugar();
            Goban.Boton(tablero, "btn_Ayuda");
            Assert.Equal((0, 0), (Goban.Ayuda(tablero).verdes.Length, Goban.Ayuda(tablero).rojos.Length));
        }

        [Fact]
        public void TrasUnKoUnaJugadaFueraDelArbolYDeshacerElKoNoSePuedeRetomarEnseguida()
        {
            // Tutorial 33 (tutorial033.sgf): after the wrong gf White takes the ko at cd, capturing dd.
            Aplicacion.ArrancarInstalacionNueva();
            // The tutorial opens from the only button in the Actual page's tutorial grid.
            // Thirty-two taps of Siguiente reach tutorial 33.
            Aplicacion.Pulsar(Aplicacion.Buscar<Button>(Aplicacion.Principal.Children[0].FindByName<Grid>("GridBotonTutorial")).Single());
            var tablero = (PageBoxView)Aplicacion.Arriba;
            for (int i = 1; i < 33; i++)
                Goban.Boton(tablero, "btn_Siguiente");
            Goban.Tocar(tablero, "gf");
            Assert.False(Goban.Piedras(tablero).ContainsKey("dd"));

            // A move outside the tree, undone, must not clear the ko. Retaking at dd is refused:
            // dd stays empty, cd stays white, and the popup shows the ko message.
            Goban.Tocar(tablero, "hh");
            Goban.Boton(tablero, "btn_Deshacer");
            Goban.Tocar(tablero, "dd");

            Assert.False(Goban.Piedras(tablero).ContainsKey("dd"));
            Assert.Equal(Blanca, Goban.Piedras(tablero)["cd"]);
            Assert.True(tablero.FindByName<Frame>("FramePopUp").IsVisible);
            Assert.Equal("Movimiento ilegal por Ko", Goban.Texto(tablero, "lblMensajeEmergente"));
        }

        [Fact]
        public void EnHorizontalUnaVentanaJuntoAlBordeDerechoDibujaLaLineaDeLaColumnaAnterior()
        {
            // Problem 1's window runs from column k to the right edge, s; turned sideways the
            // board is pushed right and the line of column j must show left of it.
            Aplicacion.ArrancarInstalacionNueva();
            // A 640 by 360 layout turns the main page sideways before the board opens.
            Aplicacion.Principal.Layout(new Rectangle(0, 0, 640, 360));

            var capa = Goban.Capa(Goban.Jugar());

            double primeraCelda = capa.Children.OfType<Button>().Where(b => b.ClassId != null).Min(b => AbsoluteLayout.GetLayoutBounds(b).X);
            // Vertical lines are BoxViews 1 wide. At least one must lie left of the leftmost cell.
            var verticales = capa.Children.OfType<BoxView>().Select(AbsoluteLayout.GetLayoutBounds).Where(r => r.Width == 1);
            Assert.Contains(verticales, r => r.X < primeraCelda);
        }
    }
}
