/*
 * Plays problems on the board Goban.Jugar opens and reads the console text Goban.Consola returns,
 * checking sound lines and the ad marker; another test expects the rating popup after enough
 * solves. Settings are changed on the in-memory object before the board is opened.
 */
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace GoMaster.Tests
{
    /// <summary>Sound, the rating request and the interstitial ad, on collection 21's problems.</summary>
    public class Sesion
    {
        [Fact]
        public void LasJugadasYLosBotonesSuenanSoloConLosEfectosDeSonidoActivos()
        {
            Aplicacion.ArrancarInstalacionNueva();
            var tablero = Goban.Jugar();
            // With default settings, a move plays trueno.wav at 0.75 and the help button plays
            // boton1.wav at 0.38.
            string oido = Goban.Consola(() => { Goban.Tocar(tablero, "nh"); Goban.Boton(tablero, "btn_Ayuda"); });
            Assert.Contains("[sonido] trueno.wav volumen 0.75", oido);
            Assert.Contains("[sonido] boton1.wav volumen 0.38", oido);
            Goban.Boton(tablero, "btn_Salir");

            Aplicacion.Pestana(2);
            // Switching off the effects on the Settings tab must silence moves and buttons alike.
            Ajustes.Campo<Switch>(Aplicacion.Principal.CurrentPage, "swtEfectosDeSonido").IsToggled = false;
            tablero = Goban.Jugar();
            oido = Goban.Consola(() => { Goban.Tocar(tablero, "ng"); Goban.Boton(tablero, "btn_Ayuda"); Goban.Boton(tablero, "btn_Salir"); });
            Assert.DoesNotContain("[sonido]", oido);
        }

        [Fact]
        public void TrasMasDe111ResueltosUnoMasAbreLaValoracion()
        {
            Aplicacion.ArrancarInstalacionNueva();
            var ajustes = Aplicacion.Principal.datosGlobales.settings;
            (ajustes.DiasIniciadaApp, ajustes.Resueltos2a) = (5, 111);
            var tablero = Goban.Jugar();

            Goban.Tocar(tablero, "nh");

            var valorar = Assert.IsType<PopUpPageReviewApp>(Aplicacion.Arriba);
            Aplicacion.Pulsar(Aplicacion.Buscar<Button>(valorar).Single(b => b.Text == Colecciones.T("ValoracionApp_NoGracias")));
            Assert.Same(tablero, Aplicacion.Arriba);
        }

        [Fact]
        public void ElDecimoProblemaFalladoDeLaSesionMuestraElAnuncio()
        {
            // The wrong first moves of problems 1 to 10.
            string[] fallos = { "ng", "gb", "dq", "ck", "eb", "kb", "lc", "ch", "as", "sm" };
            Aplicacion.ArrancarInstalacionNueva();
            Aplicacion.Principal.datosGlobales.settings.DiasIniciadaApp = 7;
            var tablero = Goban.Jugar();

            // Select is lazy, so the ten touches run only when ToArray enumerates it, once and in
            // order; each yields its 1-based problem number when its output contains [anuncio],
            // else 0, which Where drops. The result [10] means only the tenth failure shows the
            // ad.
            var conAnuncio = fallos.Select((punto, i) =>
            {
                string salida = Goban.Consola(() => Goban.Tocar(tablero, punto));
                Goban.Boton(tablero, "btn_Siguiente");
                return salida.Contains("[anuncio]") ? i + 1 : 0;
            }).Where(n => n > 0);

            Assert.Equal(new[] { 10 }, conAnuncio.ToArray());
        }
    }
}
