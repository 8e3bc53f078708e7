/*
 * Tests for the Ajustes tab and the pages it opens, each starting from a fresh install. Controls
 * built in code are reached through their private fields by reflection and changed as a person
 * would. The stored Settings row is then read back from the database file over a separate SQLite
 * connection, so each check sees what reached disk. Results for the statistics page are written
 * through the app's own data-access object, so the running app sees them. The private popup
 * handler is invoked by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace GoMaster.Tests
{
    public class Ajustes
    {
        [Fact]
        public void LosInterruptoresElVolumenYElTemaSeGuardanEnLosAjustes()
        {
            Aplicacion.ArrancarInstalacionNueva();
            Aplicacion.Pestana(2);
            var pagina = Assert.IsType<PageSettings>(Aplicacion.Principal.CurrentPage);

            // Turning sound off must disable the volume slider. Sound is turned back on so that
            // the stored row ends with sound on and a volume of 0.3.
            Campo<Switch>(pagina, "swtBotonAyudaActivo").IsToggled = false;
            Campo<Switch>(pagina, "swtEfectosDeSonido").IsToggled = false;
            Assert.False(Campo<Slider>(pagina, "sldVolumenEfectosSonido").IsEnabled);
            Campo<Switch>(pagina, "swtEfectosDeSonido").IsToggled = true;
            Campo<Slider>(pagina, "sldVolumenEfectosSonido").Value = 0.3;
            // The theme button and the picker stay in step: tapping button 4 selects index 4.
            Aplicacion.Pulsar(Campo<Button>(pagina, "butTema04"));
            Assert.Equal(4, Campo<Picker>(pagina, "pickerTema").SelectedIndex);
            var guardados = Guardados();
            Assert.Equal((false, true, 0.3, 4), (guardados.AyudaActiva, guardados.EfectosDeSonido, guardados.VolumenEfectosSonido, guardados.Tema));

            // Setting the picker directly queues no tap. The main thread is run to idle so any
            // queued save finishes before the file is read.
            Campo<Picker>(pagina, "pickerTema").SelectedIndex = 2;
            Aplicacion.Correr();
            Assert.Equal(2, Guardados().Tema);

            // The new theme shows on the board. Problem 1 has five black and two white stones, so
            // theme 2 draws five joyaYellow and two diamondTrans images.
            var tablero = Goban.Jugar();
            Assert.Equal(Color.FromRgb(105, 0, 0), Goban.Capa(tablero).BackgroundColor);
            var piedras = Goban.Capa(tablero).Children.OfType<Image>().Select(Goban.Archivo).ToList();
            Assert.Equal(5, piedras.Count(a => a == "joyaYellow.png"));
            Assert.Equal(2, piedras.Count(a => a == "diamondTrans.png"));
        }

        [Fact]
        public void LasEstadisticasMuestranElResumenYUnaFilaPorColeccionConProblemasYSeCierran()
        {
            Aplicacion.ArrancarInstalacionNueva();
            // Collection 22, problems 101 to 200: 99 stored with code 2 and no attempts, and
            // problem 200 with code 3 after 2 attempts. Collection 31 gets one code 1 result.
            for (int i = 101; i <= 200; i++)
                Guardar(22, i, i == 200 ? 3 : 2, i == 200 ? 2 : 0);
            Guardar(31, 5, 1, 3);
            Aplicacion.Pestana(2);
            // The statistics page opens from the last button on the Ajustes tab.
            var estadisticas = Aplicacion.Buscar<Button>(Aplicacion.Principal.CurrentPage).Last();

            Aplicacion.Pulsar(estadisticas);

            var stats = Assert.IsType<PageStats>(Aplicacion.Arriba);
            var filas = Colecciones.Filas(stats).Select(f => (ColeccionViewModel)f.BindingContext).ToArray();
            // The summary, then every collection but the empty bookmarked and faulty lists.
            Assert.Equal(new[] { Colecciones.T("Titulo_ESTADISTICAS_GENERALES"), "Turorial (BETA)", "Life and Death Easy I", "Life and Death Easy II",
                "Life and Death Medium I", "Life and Death Medium II", "Life and Death Hard I", "Life and Death Hard II" }, filas.Select(f => f.Nombre));
            // Row 0 is the summary. The first two labels and the "/" separators are dropped before
            // comparing. The percentages are truncated: 100/689 is 14.5 % and shows 14%, 99 of 100
            // shows 99%, and 1 of 9 shows 11%.
            var resumen = Colecciones.Rotulos(Colecciones.Filas(stats)[0]);
            // 100 solved of 689 is 14 %: 99 first try, 1 later, 1 failed, 588 untried; 3 stars, 1 of 9 completed.
            Assert.Equal(new[] { "14%", "100/689", "99", "1", "1", "588", "99%", 5d.ToString("0.00"), "689", "3", "1", "11%" },
                resumen.Where(t => t != "/").Skip(2).ToArray());
            // Row 3 is collection 22: all 100 solved, 99 at the first try and 1 later, with no
            // failures and none untried.
            var fila22 = Colecciones.Rotulos(Colecciones.Filas(stats)[3]);
            Assert.Equal(new[] { "100%", "100/100", "99", "1", "0", "0", "99%", 2d.ToString("0.00"), "100", "3", "N/A", "N/A" },
                fila22.Where(t => t != "/").Skip(2).ToArray());
            // The seventh visible label of the seventh row must read 1. Collection 31's failed
            // problem is the only stored result outside collection 22.
            Assert.Equal("1", Colecciones.Rotulos(Colecciones.Filas(stats)[6])[6]);

            // Salir closes the statistics page and leaves the main page on top.
            Aplicacion.Pulsar(stats.FindByName<Button>("btn_Salir"));
            Assert.Same(Aplicacion.Principal, Aplicacion.Arriba);
        }

        [Fact]
        public void LaPaginaDeAjustesEmergenteSeAbreYSuSonidoHabilitaElVolumen()
        {
            Aplicacion.ArrancarInstalacionNueva();
            Aplicacion.Pestana(2);
            var pagina = (PageSettings)Aplicacion.Principal.CurrentPage;

            // The handler is private, so it is invoked by reflection with a new button. The run to
            // idle lets the popup push complete before the top of the screen is read.
            typeof(PageSettings).GetMethod("OnButtonSettingsPopUpClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(pagina, new object[] { new Button(), EventArgs.Empty });
            Aplicacion.Correr();

            var emergente = Assert.IsType<PageSettingsPopUp>(Aplicacion.Arriba);
            var volumen = Campo<Slider>(emergente, "sldVolumenEfectosSonido");
            // On a fresh install the popup's slider starts disabled, and its own sound switch
            // enables it.
            Assert.False(volumen.IsEnabled);
            Campo<Switch>(emergente, "swtEfectosDeSonido").IsToggled = true;
            Assert.True(volumen.IsEnabled);
        }

        /// <summary>A control the page builds in code and keeps in a private field.</summary>
        internal static T Campo<T>(Page pagina, string nombre) =>
            (T)pagina.GetType().GetField(nombre, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pagina);

        /// <summary>
        /// Writes through the app's data-access object, so pages built later read the result. No
        /// date is set.
        /// </summary>
        static void Guardar(int coleccion, int problema, int resultado, int intentos) =>
            App.DAUtil_Resolucion.SaveResolucion(new Resolucion { IdColeccion = coleccion, IdProblema = problema, ResolucionEnum = resultado, Intentos = intentos });

        /// <summary>The Settings row as the file on disk holds it.</summary>
        static Settings Guardados()
        {
            // Single fails the test unless the file holds exactly one Settings row.
            using (var conexion = new SQLiteConnection(Aplicacion.RutaBaseDeDatos))
                return conexion.Table<Settings>().Single();
        }
    }
}
