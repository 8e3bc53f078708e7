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
    /// The board page (PageBoxView) as a person sees and taps it. Points are SGF coordinates ("cb":
    /// column c, row b); the cell under a point is the button in AbsoluteLyoutTableroJuego whose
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

        /// <summary>Taps the board at each point in turn, as a person does.</summary>
        public static void Tocar(PageBoxView pagina, params string[] puntos)
        {
            foreach (var p in puntos)
                Aplicacion.Pulsar(Celda(pagina, p));
        }

        public static Button Celda(PageBoxView pagina, string punto)
        {
            var (i, j) = (punto[0] - 'a' + 1 - Ventana(pagina).X, punto[1] - 'a' + 1 - Ventana(pagina).Y);
            string id = (i * (int)Campo(pagina, "numColumnas") + j).ToString();
            return Capa(pagina).Children.OfType<Button>().Single(b => b.ClassId == id);
        }

        /// <summary>The stones on the board: SGF point → image file, each found by the cell it covers.</summary>
        public static Dictionary<string, string> Piedras(PageBoxView pagina)
        {
            var capa = Capa(pagina);
            int columnas = (int)Campo(pagina, "numColumnas");
            var celdas = capa.Children.OfType<Button>().Where(b => b.ClassId != null)
                .ToDictionary(b => AbsoluteLayout.GetLayoutBounds(b).Location, b => int.Parse(b.ClassId));
            return capa.Children.OfType<Image>().Where(im => Archivo(im).Contains("Trans48"))
                .ToDictionary(im =>
                {
                    int n = celdas[AbsoluteLayout.GetLayoutBounds(im).Location];
                    return $"{(char)('a' - 1 + n / columnas + Ventana(pagina).X)}{(char)('a' - 1 + n % columnas + Ventana(pagina).Y)}";
                }, Archivo);
        }

        /// <summary>Green (right) and red (wrong) help dots, as SGF points.</summary>
        public static (string[] verdes, string[] rojos) Ayuda(PageBoxView pagina)
        {
            var puntos = Capa(pagina).Children.OfType<BoxView>().Where(b => b.Color == Color.LimeGreen || b.Color == Color.OrangeRed).ToList();
            var botones = Capa(pagina).Children.OfType<Button>().Where(b => b.ClassId != null).ToList();
            string Punto(BoxView d)
            {
                var c = AbsoluteLayout.GetLayoutBounds(d).Center;
                var b = botones.Single(x => AbsoluteLayout.GetLayoutBounds(x).Contains(c));
                int n = int.Parse(b.ClassId), columnas = (int)Campo(pagina, "numColumnas");
                return $"{(char)('a' - 1 + n / columnas + Ventana(pagina).X)}{(char)('a' - 1 + n % columnas + Ventana(pagina).Y)}";
            }
            return (puntos.Where(d => d.Color == Color.LimeGreen).Select(Punto).ToArray(),
                    puntos.Where(d => d.Color == Color.OrangeRed).Select(Punto).ToArray());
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

        /// <summary>The text of an embedded problem file, e.g. "ProblemasCC01.prob0001.sgf".</summary>
        public static string Sgf(string ruta)
        {
            using (var lector = new StreamReader(typeof(PageBoxView).Assembly.GetManifestResourceStream("GoMaster." + ruta)))
                return lector.ReadToEnd();
        }

        static System.Drawing.Point Ventana(PageBoxView pagina) => ((TableroGo)Campo(pagina, "Tablero")).SupIzq;

        static object Campo(object o, string nombre) =>
            o.GetType().GetField(nombre, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }
}
