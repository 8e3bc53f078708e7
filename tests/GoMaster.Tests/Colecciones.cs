/*
 * Tests for the Colección tab and the problem lists it opens. Each test seeds results with Guardar
 * through the app's data-access object, then reads rows and cards the way the platform would build
 * them: cells from the ListView and cards made from the CollectionView template, since no renderer
 * runs. Expected texts come from the app's resource file through T, so they match whatever the app
 * shows. The tests cover row counts and percentages, refreshing the tab, opening a collection and
 * a problem from it, the bookmarked list and an empty special list, resetting, and per-card
 * updates when problem numbers repeat across collections.
 */
using System;
using System.Linq;
using System.Resources;
using Xamarin.Forms;
using Xunit;

namespace GoMaster.Tests
{
    public class Colecciones
    {
        [Fact]
        public void LaPestanaMuestraUnaFilaPorColeccionConSusResueltosYLaActualizaAlVolver()
        {
            Aplicacion.ArrancarInstalacionNueva();
            // Code 2 counts as first try, 3 as solved later and 1 as failed. Failures add up the
            // attempts, 4 + 2 = 6, and the first-try share is 1 of the 2 solved, 50%.
            Guardar(22, 101, 2); Guardar(22, 102, 3, 4); Guardar(22, 103, 1, 2);
            // Collection 21: problems 1 to 50 get code 2 and 51 to 99 get code 3. Problem 100
            // stays unsolved until later in the test.
            for (int i = 1; i < 100; i++)
                Guardar(21, i, i <= 50 ? 2 : 3);
            // A second start makes a new App whose pages load with the seeded results.
            Aplicacion.Arrancar();

            Aplicacion.Pestana(1);
            var pagina = Assert.IsType<PageColecciones>(Aplicacion.Principal.CurrentPage);
            // The rows follow the order of datosGlobales.Colecciones, matched on each row's first
            // label.
            var globales = Aplicacion.Principal.datosGlobales;
            Assert.Equal(globales.Colecciones.Select(c => c.Nombre), Filas(pagina).Select(f => Rotulos(f)[0]));
            // 2 of 100 solved: 2 %, 1 first try, 1 later, 6 failures, half at the first try.
            Assert.Equal(new[] { "Life and Death Easy II", "Life and Death, Easy II", "100", T("Problemas"), "25k", "2%", "1", "1", "6", "/", "50%" },
                Rotulos(Fila(pagina, 22)));

            // Problem 100 is solved while the Actual tab is showing. Returning to Colección must
            // refresh the row: 51 first try and 49 later.
            Aplicacion.Pestana(0);
            Guardar(21, 100, 2);
            Aplicacion.Pestana(1);

            // All 100 solved, 51 % of them at the first try: one diamond.
            var fila = Fila(pagina, 21);
            // Skip(5) drops the labels before the percentage.
            Assert.Equal(new[] { "100%", "51", "49", "0", "/", "51%" }, Rotulos(fila).Skip(5));
            // A row holds three diamond images, and only the first is visible at this result.
            Assert.Equal(new[] { true, false, false },
                Aplicacion.Buscar<Image>(fila).Where(i => ((FileImageSource)i.Source).File == "diamante.png").Select(i => i.IsVisible));
        }

        [Fact]
        public void UnaColeccionAbreSusTarjetasConSuImagenYSeCierra()
        {
            Aplicacion.ArrancarInstalacionNueva();
            // One result in collection 26: problem 3, solved later after 1 attempt.
            Guardar(26, 3, 3, 1);
            Aplicacion.Pestana(1);
            var pagina = (PageColecciones)Aplicacion.Principal.CurrentPage;

            // Each collection row has exactly one button, which opens its card list.
            Aplicacion.Pulsar(Aplicacion.Buscar<Button>(Fila(pagina, 26)).Single());

            var lista = Assert.IsType<PageColeccionMarcas>(Aplicacion.Arriba);
            var tarjetas = Tarjetas(lista);
            // Card numbers are padded to three digits. A solved card shows check.png and an
            // untried one question.png, and 1 of 100 solved shows 1%.
            Assert.Equal(100, tarjetas.Length);
            Assert.Equal("#003", Aplicacion.Buscar<Label>(tarjetas[2]).ElementAt(0).Text);
            Assert.Equal("check.png", ((FileImageSource)Aplicacion.Buscar<Image>(tarjetas[2]).First().Source).File);
            Assert.Equal("question.png", ((FileImageSource)Aplicacion.Buscar<Image>(tarjetas[0]).First().Source).File);
            Assert.Equal("1%", lista.FindByName<Label>("labPorcentajeResueltos").Text);

            Aplicacion.Pulsar(Aplicacion.Buscar<Button>(tarjetas[2]).Single());
            var tablero = Assert.IsType<PageBoxView>(Aplicacion.Arriba);
            // The board shows the number unpadded (#3), and the problem's earlier result as
            // check.png.
            Assert.Equal(("#3", "check.png"), (Goban.Texto(tablero, "lblEnunciado"), Goban.Archivo(tablero, "imgEstadoAnterior")));
            // Leaving the board returns to the same list instance, not a new one.
            Goban.Boton(tablero, "btn_Salir");
            Assert.Same(lista, Aplicacion.Arriba);

            Aplicacion.Pulsar(lista.FindByName<Button>("btn_Salir"));
            Assert.Same(Aplicacion.Principal, Aplicacion.Arriba);
        }

        [Fact]
        public void LasListasDeMarcadosYErroresVaciasAvisanYLlenasMuestranSusProblemas()
        {
            Aplicacion.ArrancarInstalacionNueva();
            Aplicacion.Pestana(1);
            var pagina = (PageColecciones)Aplicacion.Principal.CurrentPage;

            // List 960 is empty on a fresh install. Opening it shows a single notice, and
            // answering it leaves the main page on top.
            Aplicacion.Pulsar(Aplicacion.Buscar<Button>(Fila(pagina, 960)).Single());
            Assert.Equal(T("Dialogos_Coleccion_vacia"), Assert.Single(Aplicacion.Dialogos).Message);
            Aplicacion.Responder(T("Dialogos_Vale"));
            Assert.Same(Aplicacion.Principal, Aplicacion.Arriba);

            // Problem 7 of collection 31 is bookmarked. Leaving the tab and coming back reloads
            // the rows before list 950 is opened.
            Guardar(31, 7, 2, marcado: true);
            Aplicacion.Pestana(0);
            Aplicacion.Pestana(1);
            Aplicacion.Pulsar(Aplicacion.Buscar<Button>(Fila(pagina, 950)).Single());

            var lista = Assert.IsType<PageColeccionMarcas>(Aplicacion.Arriba);
            var tarjeta = Assert.Single(Tarjetas(lista));
            Assert.Equal("#007", Aplicacion.Buscar<Label>(tarjeta).First().Text);
            // The count label shows "1p." for the single card.
            Assert.Equal("1p.", lista.FindByName<Label>("labNumProblemas").Text);
            Aplicacion.Pulsar(Aplicacion.Buscar<Button>(tarjeta).Single());
            Assert.Equal("#7", Goban.Texto(Assert.IsType<PageBoxView>(Aplicacion.Arriba), "lblEnunciado"));
        }

        [Fact]
        public void ResetearUnaColeccionBorraSusResultadosYUnaListaEspecialNoSePuede()
        {
            Aplicacion.ArrancarInstalacionNueva();
            // Collection 27 gets a result on problem 150, and collection 32 a bookmarked result on
            // the same number, which must survive the reset of 27.
            Guardar(27, 150, 2); Guardar(32, 150, 2, marcado: true);
            Aplicacion.Pestana(1);
            var pagina = (PageColecciones)Aplicacion.Principal.CurrentPage;
            Aplicacion.Pulsar(Aplicacion.Buscar<Button>(Fila(pagina, 27)).Single());
            var lista = (PageColeccionMarcas)Aplicacion.Arriba;

            // The flow is an options sheet, then Resetear, then a confirmation answered Sí, then a
            // notice answered Vale. Each answer runs the main thread.
            Aplicacion.Pulsar(lista.FindByName<Button>("btn_Ajustes"));
            Assert.Equal(T("Word_Opciones"), Assert.Single(Aplicacion.Dialogos).Title);
            Aplicacion.Responder(T("Dialogos_Resetear_Coleccion"));
            Assert.Equal(T("Dialogos_Se_perderan_todos_los_datos_RESETEO"), Assert.Single(Aplicacion.Dialogos).Message);
            Aplicacion.Responder(T("Dialogos_Si"));
            Aplicacion.Responder(T("Dialogos_Vale"));

            // The open list is cleared at once: the card of #150 and the percentage.
            Assert.Equal("question.png", Imagen(Tarjetas(lista)[49]));
            Assert.Equal("0%", lista.FindByName<Label>("labPorcentajeResueltos").Text);
            // The reset removes only collection 27's results.
            Assert.Empty(App.DAUtil_Resolucion.GetResolucionesFromColeccion(27));
            Assert.Single(App.DAUtil_Resolucion.GetResolucionesFromColeccion(32));

            Aplicacion.Pulsar(lista.FindByName<Button>("btn_Salir"));
            // Back on the tab, the percentage label of row 27 has dropped to 0%.
            Assert.Equal("0%", Rotulos(Fila(pagina, 27))[5]);
            // List 950 refuses a reset with a notice, and its stored result is untouched.
            Aplicacion.Pulsar(Aplicacion.Buscar<Button>(Fila(pagina, 950)).Single());
            Aplicacion.Pulsar(((PageColeccionMarcas)Aplicacion.Arriba).FindByName<Button>("btn_Ajustes"));
            Assert.Equal(T("Dialogos_EstaColeccionNoPuedeSerReseteada"), Assert.Single(Aplicacion.Dialogos).Message);
            Aplicacion.Responder(T("Dialogos_Vale"));
            Assert.Single(App.DAUtil_Resolucion.GetResolucionesFromColeccion(32));
        }

        [Fact]
        public void LaPaginaDeUnaColeccionSeVaciaAlResetearla()
        {
            Aplicacion.ArrancarInstalacionNueva();
            Guardar(26, 3, 3, 1);
            var globales = Aplicacion.Principal.datosGlobales;
            // IdColeccionActual is set to 26 before the page is made, and the page is pushed
            // modally without animation. Correr lets the push finish.
            globales.IdColeccionActual = 26;
            Aplicacion.Principal.Navigation.PushModalAsync(new PageColeccion(globales), false);
            Aplicacion.Correr();
            var pagina = Assert.IsType<PageColeccion>(Aplicacion.Arriba);
            Assert.Equal(("check.png", "1%"), (Imagen(Tarjetas(pagina)[2]), pagina.FindByName<Label>("labPorcentajeResueltos").Text));

            Aplicacion.Pulsar(pagina.FindByName<Button>("btn_Ajustes"));
            Aplicacion.Responder(T("Dialogos_Resetear_Coleccion"));
            Aplicacion.Responder(T("Dialogos_Si"));
            Aplicacion.Responder(T("Dialogos_Vale"));

            // The same page, without reopening, shows card #003 back to question.png and 0%.
            Assert.Equal(("question.png", "0%"), (Imagen(Tarjetas(pagina)[2]), pagina.FindByName<Label>("labPorcentajeResueltos").Text));
        }

        [Fact]
        public void EnLaListaDeMarcadosCadaTarjetaSeActualizaConSuProblemaAunqueOtraColeccionTengaElMismoNumero()
        {
            // #7 of collection 21 and #7 of 26 (prob0007.sgf of CC02: aj is wrong), both failed and bookmarked.
            Aplicacion.ArrancarInstalacionNueva();
            // Both results are failures: #7 of 21 with 3 attempts and #7 of 26 with none. The
            // second card is #7 of 26.
            Guardar(21, 7, 1, 3, marcado: true); Guardar(26, 7, 1, 0, marcado: true);
            Aplicacion.Pestana(1);
            Aplicacion.Pulsar(Aplicacion.Buscar<Button>(Fila((PageColecciones)Aplicacion.Principal.CurrentPage, 950)).Single());
            var lista = (PageColeccionMarcas)Aplicacion.Arriba;

            Aplicacion.Pulsar(Aplicacion.Buscar<Button>(Tarjetas(lista)[1]).Single());
            var tablero = Assert.IsType<PageBoxView>(Aplicacion.Arriba);
            Goban.Tocar(tablero, "aj");
            // Bookmarked meanwhile, so the list has no card for it.
            Guardar(31, 9, 2, marcado: true);
            Goban.Boton(tablero, "btn_Salir");

            Assert.Same(lista, Aplicacion.Arriba);
            // The attempts of each card: #7 of 21 keeps its 3, #7 of 26 has the new failure.
            Assert.Equal(new[] { "3", "1" }, Tarjetas(lista).Select(t => Aplicacion.Buscar<Label>(t).Last().Text));
            // 33% is 1 of 3: the bookmarked #9 of collection 31, stored as solved, counts in the
            // percentage though no card was added for it.
            Assert.Equal("33%", lista.FindByName<Label>("labPorcentajeResueltos").Text);
        }

        /// <summary>
        /// Reads the app's resources from App's assembly by base name. GetString uses the current
        /// UI culture and returns null for an unknown key.
        /// </summary>
        static readonly ResourceManager recursos = new ResourceManager("GoMaster.Idiomas.Textos", typeof(App).Assembly);

        /// <summary>A text of the app's Idiomas/Textos.resx.</summary>
        internal static string T(string clave) => recursos.GetString(clave);

        /// <summary>
        /// Unlike the Guardar in the Ajustes tests, this one also stamps the current time and can
        /// bookmark. Attempts default to 0.
        /// </summary>
        static void Guardar(int coleccion, int problema, int resultado, int intentos = 0, bool marcado = false) =>
            App.DAUtil_Resolucion.SaveResolucion(new Resolucion
            {
                IdColeccion = coleccion, IdProblema = problema, ResolucionEnum = resultado, Intentos = intentos,
                Marcado = marcado, Fecha = DateTime.Now
            });

        /// <summary>The rows of the list as the platform makes them: one cell per item, bound to it.</summary>
        internal static View[] Filas(ContentPage pagina)
        {
            var lista = pagina.FindByName<ListView>("ListaColecciones");
            var celdas = ((ITemplatedItemsView<Cell>)lista).TemplatedItems;
            // Indexing TemplatedItems makes each cell from the template. The cast fails if a cell
            // is not a ViewCell.
            return Enumerable.Range(0, celdas.Count).Select(i => ((ViewCell)celdas[i]).View).ToArray();
        }

        /// <summary>
        /// Single fails the test unless exactly one row is bound to that collection id.
        /// </summary>
        static View Fila(PageColecciones pagina, int id) =>
            Filas(pagina).Single(f => ((ColeccionViewModel)f.BindingContext).Id == id);

        /// <summary>The texts of the visible labels of a row, in XAML order.</summary>
        internal static string[] Rotulos(View fila) =>
            Aplicacion.Buscar<Label>(fila).Where(l => l.IsVisible).Select(l => l.Text).ToArray();

        /// <summary>The cards of the problem list, made from its template as the platform does.</summary>
        static View[] Tarjetas(ContentPage lista)
        {
            var vista = lista.FindByName<CollectionView>("ListaProblemas");
            return vista.ItemsSource.Cast<object>().Select(item =>
            {
                // Each call makes new cards bound to the current items, so cards read before an
                // action show the old state.
                var tarjeta = (View)vista.ItemTemplate.CreateContent();
                tarjeta.BindingContext = item;
                // Setting Parent puts the card under the CollectionView, as it would sit in the
                // real list.
                tarjeta.Parent = vista;
                return tarjeta;
            }).ToArray();
        }

        /// <summary>The result image of a card.</summary>
        static string Imagen(View tarjeta) => Goban.Archivo(Aplicacion.Buscar<Image>(tarjeta).First());
    }
}
