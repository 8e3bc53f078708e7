/*
 * Opens every problem of every non-special collection on a PageBoxView and tries to solve it by
 * playing the first green point that help marks, recording each problem that fails. A second test
 * builds TableroGo and Tablero straight from an embedded SGF resource, with no page, and counts
 * their stones.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace GoMaster.Tests
{
    public class Problemas
    {
        /// <summary>
        /// Every file of every collection (tutorial 901 and 21 to 32) opens on the board, and
        /// following the green help dot, whatever the opponent answers, solves it.
        /// </summary>
        [Fact]
        public void CadaProblemaDeCadaColeccionSeCargaEnElTableroYSeResuelveSiguiendoLaAyuda()
        {
            Aplicacion.ArrancarInstalacionNueva();
            var globales = Aplicacion.Principal.datosGlobales;
            var abiertos = new List<string>();
            var sinResolver = new List<string>();
            Goban.Consola(() =>
            {
                // Each remaining collection is opened at NumProblemaIni by setting the current ids
                // before the board is pushed, then walked with btn_Siguiente up to NumProblemaFin.
                foreach (var coleccion in globales.Colecciones.Where(c => !DatosGlobales.EsColeccionEspecial(c.Id)))
                {
                    (globales.IdColeccionActual, globales.IdProblemaActual) = (coleccion.Id, coleccion.NumProblemaIni);
                    Aplicacion.Principal.Navigation.PushModalAsync(new PageBoxView(globales), false);
                    Aplicacion.Correr();
                    var tablero = (PageBoxView)Aplicacion.Arriba;
                    for (int n = coleccion.NumProblemaIni; n <= coleccion.NumProblemaFin; n++)
                    {
                        // Keys join the collection Id and the statement label, so if btn_Siguiente
                        // failed to advance, the repeats would collapse under Distinct and the 689
                        // total (89 + 6 × 100) would fall short.
                        abiertos.Add(coleccion.Id + Goban.Texto(tablero, "lblEnunciado"));
                        if (!Resolver(tablero))
                            sinResolver.Add(coleccion.Id + Goban.Texto(tablero, "lblEnunciado"));
                        Goban.Boton(tablero, "btn_Siguiente");
                    }
                    Goban.Boton(tablero, "btn_Salir");
                }
            });
            Assert.Equal(89 + 6 * 100, abiertos.Distinct().Count());
            Assert.Empty(sinResolver);
        }

        [Fact]
        public void LosTablerosSinPaginaSeConstruyenDesdeElSgfConSusPiedras()
        {
            // prob0001.sgf of CC01: five black and two white setup stones.
            string sgf;
            // The resource is read by its manifest name from the App assembly.
            using (var lector = new System.IO.StreamReader(typeof(App).Assembly.GetManifestResourceStream("GoMaster.ProblemasCC01.prob0001.sgf")))
                sgf = lector.ReadToEnd();

            var tableroGo = new TableroGo(sgf);
            var tablero = new Tablero(sgf);

            // Cells holding 1 or 2 are counted as stones: 5 black plus 2 white give 7, and neither
            // board has started.
            Assert.Equal((Estado.NoIniciado, 7), (tableroGo.EstadoProblema, tableroGo.Board.Cast<int>().Count(c => c == 1 || c == 2)));
            Assert.Equal((Estado.NoIniciado, 7), (tablero.EstadoProblema, tablero.Board.Cast<int>().Count(c => c == 1 || c == 2)));
        }

        static bool Resolver(PageBoxView tablero)
        {
            // At most 30 moves; a problem counts as solved once imgEstado shows whatsapp.png or
            // check.png, and fails if help marks no green point or the moves run out.
            for (int jugada = 0; jugada < 30; jugada++)
            {
                if (new[] { "whatsapp.png", "check.png" }.Contains(Goban.Archivo(tablero, "imgEstado")))
                    return true;
                Goban.Boton(tablero, "btn_Ayuda");
                var verdes = Goban.Ayuda(tablero).verdes;
                if (verdes.Length == 0)
                    return false;
                // Only the first green point is played on each turn.
                Goban.Tocar(tablero, verdes[0]);
            }
            return false;
        }
    }
}
