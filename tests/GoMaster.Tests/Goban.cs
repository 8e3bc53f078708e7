using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace GoMaster.Tests
{
    /// <summary>
    /// The board pages (PageBoxView, and PageJuego for tapping) as a person sees and taps them. Points
    /// are SGF coordinates ("cb": column c, row b); the cell under a point is the board button whose
    /// ClassId is i * numColumnas + j of the board window.
    /// </summary>
    static class Goban
    {
        /// <summary>Taps Play on the Actual tab and returns the board page that opens.</summary>
        public static PageBoxView Jugar()
        {
            Aplicacion.Pestana(0);
            Aplicacion.Pulsar(Aplicacion.Buscar<Button>(Aplicacion.Principal.Children[0]).First());
            return Assert.IsType<PageBoxView>(Aplicacion.Arriba);
        }

        /// <summary>Taps the named button of a page (btn_Deshacer, btn_Salir, ...).</summary>
        public static void Boton(Page pagina, string nombre) => Aplicacion.Pulsar(pagina.FindByName<Button>(nombre));

        /// <summary>Taps the board at each point in turn, as a person does (PageBoxView or PageJuego).</summary>
        public static void Tocar(Page pagina, params string[] puntos)
        {
            foreach (var p in puntos)
                Aplicacion.Pulsar(Celda(pagina, p));
        }

        static Button Celda(Page pagina, string punto)
        {
            var (i, j) = (punto[0] - 'a' + 1 - Ventana(pagina).X, punto[1] - 'a' + 1 - Ventana(pagina).Y);
            string id = (i * (int)Campo(pagina, "numColumnas") + j).ToString();
            var capa = (Element)pagina.FindByName<AbsoluteLayout>("AbsoluteLyoutTableroJuego") ?? pagina.FindByName<Grid>("GridTableroJuego");
            return Aplicacion.Buscar<Button>(capa).Single(b => b.ClassId == id);
        }

        /// <summary>The stones on the board: SGF point → image file, each found by the cell it covers.</summary>
        public static Dictionary<string, string> Piedras(PageBoxView pagina)
        {
            var celdas = Celdas(pagina).ToDictionary(b => AbsoluteLayout.GetLayoutBounds(b).Location);
            return Capa(pagina).Children.OfType<Image>().Where(im => Archivo(im).Contains("Trans48"))
                .ToDictionary(im => Punto(pagina, celdas[AbsoluteLayout.GetLayoutBounds(im).Location]), Archivo);
        }

        /// <summary>Green (right) and red (wrong) help dots, as SGF points of the cells they sit in.</summary>
        public static (string[] verdes, string[] rojos) Ayuda(PageBoxView pagina)
        {
            string[] Puntos(Color color) => Capa(pagina).Children.OfType<BoxView>().Where(d => d.Color == color)
                .Select(d => Punto(pagina, Celdas(pagina).Single(b => AbsoluteLayout.GetLayoutBounds(b).Contains(AbsoluteLayout.GetLayoutBounds(d).Center))))
                .ToArray();
            return (Puntos(Color.LimeGreen), Puntos(Color.OrangeRed));
        }

        static IEnumerable<Button> Celdas(PageBoxView pagina) => Capa(pagina).Children.OfType<Button>().Where(b => b.ClassId != null);

        static string Punto(Page pagina, Button celda)
        {
            int n = int.Parse(celda.ClassId), columnas = (int)Campo(pagina, "numColumnas");
            return $"{(char)('a' - 1 + n / columnas + Ventana(pagina).X)}{(char)('a' - 1 + n % columnas + Ventana(pagina).Y)}";
        }

        public static AbsoluteLayout Capa(PageBoxView pagina) => pagina.FindByName<AbsoluteLayout>("AbsoluteLyoutTableroJuego");

        /// <summary>The image file an Image shows ("" for none).</summary>
        public static string Archivo(Image imagen) => (imagen.Source as FileImageSource)?.File ?? "";

        public static string Archivo(Page pagina, string nombre) => Archivo(pagina.FindByName<Image>(nombre));

        public static string Texto(Page pagina, string nombre) => pagina.FindByName<Label>(nombre).Text;

        /// <summary>The stored result of a problem, as the database file holds it (null if none).</summary>
        public static Resolucion Guardada(int coleccion, int problema)
        {
            using (var conexion = new SQLiteConnection(Aplicacion.RutaBaseDeDatos))
                return conexion.Table<Resolucion>().Where(r => r.IdColeccion == coleccion && r.IdProblema == problema).FirstOrDefault();
        }

        /// <summary>What the app prints while the action runs (the sound and ad stand-ins print).</summary>
        public static string Consola(Action accion)
        {
            var antes = Console.Out;
            var escrito = new StringWriter();
            Console.SetOut(escrito);
            try { accion(); }
            finally { Console.SetOut(antes); }
            return escrito.ToString();
        }

        /// <summary>The board point of the window's first cell (the board's SupIzq).</summary>
        static System.Drawing.Point Ventana(Page pagina)
        {
            var tablero = Campo(pagina, "Tablero");
            return (System.Drawing.Point)tablero.GetType().GetField("SupIzq").GetValue(tablero);
        }

        static object Campo(object o, string nombre) =>
            o.GetType().GetField(nombre, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }
}
