/*
 * Drives the app through test helpers to reach a board by routes other than the main play button:
 * the tutorial button on the first tab page, the collection lists 950 and 960, and PageJuego
 * opened by invoking a private PageActual handler. Each test starts from a fresh install, then
 * reads labels, images and stones on whatever page Aplicacion.Arriba reports as topmost. Leaving a
 * board with btn_Salir returns to the page below, whose labels are then checked. Two private
 * helpers wrap the list route and the PageJuego route.
 */
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xunit;

namespace GoMaster.Tests
{
    /// <summary>The other ways to a board: the tutorial, the bookmarked and faulty lists, PageJuego.</summary>
    public class Paginas
    {
        [Fact]
        public void ElTutorialAbreElProblema1DeLa901ConSuComentarioYSuMensajeQueOkCierra()
        {
            Aplicacion.ArrancarInstalacionNueva();
            var actual = Aplicacion.Principal.Children[0];

            // The tutorial is reached through the single Button inside the GridBotonTutorial grid
            // of the first tab's page; Single throws if the grid holds none or several.
            Aplicacion.Pulsar(Aplicacion.Buscar<Button>(actual.FindByName<Grid>("GridBotonTutorial")).Single());

            var tablero = Assert.IsType<PageBoxView>(Aplicacion.Arriba);
            Assert.Equal("#1", Goban.Texto(tablero, "lblEnunciado"));
            Assert.Equal("El tablero: Negro juega en el punto marcado, el centro del tablero.", Goban.Texto(tablero, "lblEnunciado2"));
            var marco = tablero.FindByName<Frame>("FramePopUp");
            Assert.True(marco.IsVisible);
            Assert.Equal("Bienvenido al Go", Goban.Texto(tablero, "lblTituloMensaje"));
            Assert.StartsWith("El Go se juega sobre las intersecciones", Goban.Texto(tablero, "lblMensajeEmergente"));
            // The popup frame holds exactly one button; pressing it hides the frame while the
            // board stays on top.
            Aplicacion.Pulsar(Aplicacion.Buscar<Button>(marco).Single());
            Assert.False(marco.IsVisible);
            Goban.Boton(tablero, "btn_Salir");
            // After leaving, the first page shows the tutorial's first problem, with the
            // collection name checked exactly as the app spells it.
            Assert.Equal(("#001", "Turorial (BETA)"), (Goban.Texto(actual, "lblNumProblema"), Goban.Texto(actual, "lblNombreColeccion")));
        }

        [Fact]
        public void LosProblemasMarcadosEnElTableroEstanEnSusListasYSeAbrenYRecorrenDesdeEllas()
        {
            Aplicacion.ArrancarInstalacionNueva();
            var tablero = Goban.Jugar();
            // ng on problem 1 and gb on problem 2 are the same wrong first moves that Sesion's ad
            // test plays, so both problems are expected in list 960; problem 2 gets
            // btn_AddBookmark twice, and list 950 is then expected to hold problem 1 alone.
            Goban.Tocar(tablero, "ng");
            Goban.Boton(tablero, "btn_AddBookmark");
            Goban.Boton(tablero, "btn_Siguiente");
            Goban.Tocar(tablero, "gb");
            Goban.Boton(tablero, "btn_AddBookmark");
            Goban.Boton(tablero, "btn_AddBookmark");
            Goban.Boton(tablero, "btn_Salir");

            // List 950 must hold one card, whose board shows problem 1 with its 7 stones and the
            // bookmark image.
            tablero = DesdeLaLista(950, 1);
            Assert.Equal(("#1", 7, "bookmark.png"), (Goban.Texto(tablero, "lblEnunciado"), Goban.Piedras(tablero).Count, Goban.Archivo(tablero, "imgBugOMarcado")));
            // Bookmark is pressed again on the board opened from the list, then two exits: the
            // first closes the board, the second the list page left on top.
            Goban.Boton(tablero, "btn_AddBookmark");
            Goban.Boton(tablero, "btn_Salir");
            Goban.Boton(Aplicacion.Arriba, "btn_Salir");

            // List 960 holds two cards; the first opens problem 1 with the bug image, and
            // btn_Siguiente moves to problem 2, whose seven setup points are compared after
            // sorting.
            tablero = DesdeLaLista(960, 2);
            Assert.Equal(("#1", "bugB64.png"), (Goban.Texto(tablero, "lblEnunciado"), Goban.Archivo(tablero, "imgBugOMarcado")));
            Goban.Boton(tablero, "btn_Siguiente");
            Assert.Equal("#2", Goban.Texto(tablero, "lblEnunciado"));
            Assert.Equal(new[] { "da", "ea", "eb", "fa", "fc", "ga", "gc" }, Goban.Piedras(tablero).Keys.OrderBy(p => p));
        }

        /// <summary>Colección tab, the list's row, then its first card, made from the template as the platform does.</summary>
        static PageBoxView DesdeLaLista(int id, int tarjetas)
        {
            Aplicacion.Pestana(1);
            var filas = Colecciones.Filas(Aplicacion.Principal.CurrentPage as ContentPage);
            // The row is matched by the Id of its ColeccionViewModel binding context; Single
            // throws if no row or several rows match, or if the row has more than one button.
            Aplicacion.Pulsar(Aplicacion.Buscar<Button>(filas.Single(f => ((ColeccionViewModel)f.BindingContext).Id == id)).Single());
            var vista = Aplicacion.Arriba.FindByName<CollectionView>("ListaProblemas");
            Assert.Equal(tarjetas, vista.ItemsSource.Cast<object>().Count());
            // The CollectionView realises no cards here, so one is built from ItemTemplate, bound
            // to the first item and given the list as parent before its button is pressed.
            var tarjeta = (View)vista.ItemTemplate.CreateContent();
            tarjeta.BindingContext = vista.ItemsSource.Cast<object>().First();
            tarjeta.Parent = vista;
            Aplicacion.Pulsar(Aplicacion.Buscar<Button>(tarjeta).Single());
            return Assert.IsType<PageBoxView>(Aplicacion.Arriba);
        }

        [Fact]
        public void PageJuegoAbiertaComoLaAbrePageActualCargaYResuelveUnProblemaEnLaUltimaLinea()
        {
            Aplicacion.ArrancarInstalacionNueva();
            var juego = AbrirPageJuego();
            // In PageJuego the problem number is read from lblMonedas.
            Assert.Equal("#1", Goban.Texto(juego, "lblMonedas"));

            // Problem 10 (prob0010.sgf, 19×19): White kills with sn, on the last column.
            for (int i = 1; i < 10; i++)
                Goban.Boton(juego, "btn_Siguiente");
            // Nine presses of btn_Siguiente move from #1 to #10; touching sn must show
            // whatsapp.png, and the saved record for collection 21, problem 10 must then carry
            // ResolucionEnum 2.
            Goban.Tocar(juego, "sn");

            Assert.Equal("whatsapp.png", Goban.Archivo(juego, "imgEstado"));
            Goban.Boton(juego, "btn_Salir");
            Assert.Equal(2, Goban.Guardada(21, 10).ResolucionEnum);
        }

        [Fact]
        public void EnPageJuegoTrasUnKoUnaJugadaFueraDelArbolYDeshacerElKoNoSePuedeRetomarEnseguida()
        {
            // Tutorial 33 (tutorial033.sgf): after the wrong gf White takes the ko at cd, capturing dd.
            Aplicacion.ArrancarInstalacionNueva();
            var actual = Aplicacion.Principal.Children[0];
            Aplicacion.Pulsar(Aplicacion.Buscar<Button>(actual.FindByName<Grid>("GridBotonTutorial")).Single());
            // Thirty-two presses take the tutorial from #1 to #33; PageJuego is opened only after
            // leaving the tutorial.
            for (int i = 1; i < 33; i++)
                Goban.Boton(Aplicacion.Arriba, "btn_Siguiente");
            Goban.Boton(Aplicacion.Arriba, "btn_Salir");
            var juego = AbrirPageJuego();

            // gf is the wrong move, after which White takes the ko; hc is then played outside the
            // problem tree. After one undo, retaking at dd must still be refused with the ko
            // message in lblEnunciado.
            Goban.Tocar(juego, "gf", "hc");
            Goban.Boton(juego, "btn_Deshacer");
            Goban.Tocar(juego, "dd");

            Assert.Equal("Movimiento ilegal por Ko", Goban.Texto(juego, "lblEnunciado"));
        }

        /// <summary>PageJuego as PageActual.OnButtonPruebaClicked opens it (no control calls that handler).</summary>
        static PageJuego AbrirPageJuego()
        {
            // The handler is private, so it is found by reflection and invoked on the first tab
            // page with a new Button as sender; Aplicacion.Correr runs before the top page is
            // read.
            typeof(PageActual).GetMethod("OnButtonPruebaClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Aplicacion.Principal.Children[0], new object[] { new Button(), EventArgs.Empty });
            Aplicacion.Correr();
            return Assert.IsType<PageJuego>(Aplicacion.Arriba);
        }
    }
}
