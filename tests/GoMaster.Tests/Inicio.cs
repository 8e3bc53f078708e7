/*
 * Tests of start-up: the first start on a fresh install and a second start in the same folder,
 * checked on the screen and in the Settings row read straight from the database file. A second
 * test calls ActualizarDatos on the Actual page directly to show and hide the tutorial button.
 */
using System.IO;
using System.Linq;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace GoMaster.Tests
{
    public class Inicio
    {
        [Fact]
        public void ElPrimerInicioGuardaLosAjustesYMuestraElProblema1YElSiguienteCuentaUnInicioMas()
        {
            var app = Aplicacion.ArrancarInstalacionNueva();

            var principal = Aplicacion.Principal;
            Assert.Same(principal, Aplicacion.Arriba);
            Assert.Equal(new[] { "Actual", "Colección", "Ajustes" }, principal.Children.Select(p => p.Title));
            var actual = Assert.IsType<PageActual>(principal.CurrentPage);
            Assert.Equal("#001", actual.FindByName<Label>("lblNumProblema").Text);
            Assert.Equal("Life and Death Easy I", actual.FindByName<Label>("lblNombreColeccion").Text);
            // A fresh install writes exactly one Settings row: one start, collection 21, problem
            // 1.
            var primero = Assert.Single(LeerAjustes());
            Assert.Equal((1, 21, 1), (primero.VecesIniciadaApp, primero.IdColeccionActual, primero.IdProblemaActual));

            // A second start keeps HOME, so it makes a new App over the same file. It updates the
            // same row, now with 2 starts.
            Aplicacion.Arrancar();

            Assert.NotSame(app, Application.Current);
            var segundo = Assert.Single(LeerAjustes());
            Assert.Equal(primero.Id, segundo.Id);
            Assert.Equal(2, segundo.VecesIniciadaApp);
        }

        [Fact]
        public void ActualizarLaPaginaActualQuitaYDevuelveElTutorialYCambiaElAnuncio()
        {
            Aplicacion.ArrancarInstalacionNueva();
            var actual = (PageActual)Aplicacion.Principal.Children[0];
            var globales = Aplicacion.Principal.datosGlobales;
            var marco = actual.FindByName<Grid>("GridMarcoPrincipal");
            var tutorial = actual.FindByName<Grid>("GridBotonTutorial");

            // At problem 11 the tutorial grid is taken out of the frame, and at problem 1 it is
            // put back.
            globales.IdProblemaActual = 11;
            actual.ActualizarDatos(globales);
            Assert.DoesNotContain(tutorial, marco.Children);

            globales.IdProblemaActual = 1;
            actual.ActualizarDatos(globales);
            Assert.Contains(tutorial, marco.Children);
            // The sixth row of the frame is 70 high and holds a single standard banner.
            Assert.Equal(70, marco.RowDefinitions[5].Height.Value);
            Assert.Equal(AdBanner.Sizes.Standardbanner, Assert.Single(marco.Children.OfType<AdBanner>()).Size);
        }

        /// <summary>The Settings rows as the file on disk holds them.</summary>
        static Settings[] LeerAjustes()
        {
            // Checked first because a new SQLiteConnection would otherwise create an empty file at
            // that path.
            Assert.True(File.Exists(Aplicacion.RutaBaseDeDatos));
            using (var conexion = new SQLiteConnection(Aplicacion.RutaBaseDeDatos))
                return conexion.Table<Settings>().ToArray();
        }
    }
}
