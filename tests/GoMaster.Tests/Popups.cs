/*
 * Checks the two store offers, the rating request and the Pro version popup, from the Settings
 * tab, the collections tab and the board. Each popup is expected as the top page, its buttons are
 * picked by text, and the store links opened are read from Aplicacion.Enlaces.
 * ArrancarConResueltos opens every test: it stores the counters and restarts the app so the
 * Settings tab is built from them.
 */
using System;
using System.Linq;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xunit;

namespace GoMaster.Tests
{
    public class Popups
    {
        [Fact]
        public void TrasLosUmbralesAjustesYElTableroPidenValorarSiAbreLaTiendaYNoGraciasCierra()
        {
            // 11 first-try solves on day 1 keep the rating button hidden; 111 on day 5 show it.
            var ajustes = ArrancarConResueltos(11);
            Assert.False(Ajustes.Campo<Grid>(ajustes, "gridBotonValorar").IsVisible);
            ajustes = ArrancarConResueltos(111, 5);
            var valorar = Ajustes.Campo<Grid>(ajustes, "gridBotonValorar");
            Assert.True(valorar.IsVisible);

            Aplicacion.Pulsar(Aplicacion.Buscar<Button>(valorar).Single());
            // Declining closes the popup back to the main page and opens no link.
            Aplicacion.Pulsar(Boton(Assert.IsType<PopUpPageReviewApp>(Aplicacion.Arriba), Colecciones.T("ValoracionApp_NoGracias")));
            Assert.Same(Aplicacion.Principal, Aplicacion.Arriba);
            Assert.Empty(Aplicacion.Enlaces);

            // The 112th problem solved at the first try, on the fifth day: the board asks.
            var tablero = Goban.Jugar();
            // Help is pressed first so that the first green point can be read and played.
            Goban.Boton(tablero, "btn_Ayuda");
            Goban.Tocar(tablero, Goban.Ayuda(tablero).verdes.First());
            // Accepting sets PulsadoValorar, opens exactly one store link and leaves the board on
            // top.
            Aplicacion.Pulsar(Boton(Assert.IsType<PopUpPageReviewApp>(Aplicacion.Arriba), "Sí, 5 estrellas"));

            Assert.True(Aplicacion.Principal.datosGlobales.settings.PulsadoValorar);
            Assert.Equal(new Uri("market://details?id=es.garrevia.GoMaster.Tsumego"), Assert.Single(Aplicacion.Enlaces));
            Assert.Same(tablero, Aplicacion.Arriba);
        }

        [Fact]
        public void LaVersionProSeOfreceEnAjustesYColeccionesYSuBotonAbreLaTienda()
        {
            var ajustes = ArrancarConResueltos(101);
            var instalar = Ajustes.Campo<Grid>(ajustes, "gridBotonInstalarPro");
            Assert.True(instalar.IsVisible);
            Aplicacion.Pulsar(Aplicacion.Buscar<Button>(instalar).Single());
            Aplicacion.Pulsar(Boton(Assert.IsType<PopUpProVersion>(Aplicacion.Arriba), "Instalar"));
            Assert.Equal(new Uri("market://details?id=es.garrevia.GoMasterPro.Tsumego"), Assert.Single(Aplicacion.Enlaces));
            Assert.Same(Aplicacion.Principal, Aplicacion.Arriba);

            // The collections tab carries its own offer, a StackLayout with the same name as the
            // Settings grid; declining there adds no link, so Enlaces still holds only the earlier
            // one.
            Aplicacion.Pestana(1);
            var oferta = Aplicacion.Principal.CurrentPage.FindByName<StackLayout>("gridBotonInstalarPro");
            Assert.True(oferta.IsVisible);
            Aplicacion.Pulsar(Aplicacion.Buscar<Button>(oferta).Single());
            Aplicacion.Pulsar(Boton(Assert.IsType<PopUpProVersion>(Aplicacion.Arriba), Colecciones.T("ValoracionApp_NoGracias")));
            Assert.Same(Aplicacion.Principal, Aplicacion.Arriba);
            Assert.Single(Aplicacion.Enlaces);
        }

        /// <summary>Starts the app with this many problems solved at the first try, on this day of
        /// use, and shows the Settings tab.</summary>
        static PageSettings ArrancarConResueltos(int resueltos1a, int dias = 1)
        {
            Aplicacion.ArrancarInstalacionNueva();
            var ajustes = Aplicacion.Principal.datosGlobales.settings;
            (ajustes.Resueltos1a, ajustes.DiasIniciadaApp) = (resueltos1a, dias);
            App.DAUtil_Settings.EditSettings(ajustes);
            Aplicacion.Arrancar();
            Aplicacion.Pestana(2);
            return (PageSettings)Aplicacion.Principal.CurrentPage;
        }

        /// <summary>
        /// Single throws unless exactly one button in the popup has this text.
        /// </summary>
        static Button Boton(Page popup, string texto) => Aplicacion.Buscar<Button>(popup).Single(b => b.Text == texto);
    }
}
