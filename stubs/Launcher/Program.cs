// Stand-in for the Android device: creates the main activity and calls its OnCreate as Android
// does, then runs the main loop until Ctrl+C, printing each page that comes on screen.
using System;
using System.Linq;
using System.Threading;
using GoMaster.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Launcher
{
    public static class Lanzador
    {
        /// <summary>Starts the app as Android does: a new MainActivity, then its OnCreate (no saved state).</summary>
        public static MainActivity Arrancar()
        {
            var actividad = new MainActivity();
            actividad.PerformCreate(null);
            return actividad;
        }

        static void Main()
        {
            Arrancar();
            MainThread.RunFor(TimeSpan.Zero);
            Imprimir();
            bool pendiente = false;
            Application.Current.PageAppearing += (s, pagina) =>
            {
                if (pendiente)
                    return;
                pendiente = true;
                MainThread.Post(() => { pendiente = false; Imprimir(); });
            };
            using (var salir = new CancellationTokenSource())
            {
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; salir.Cancel(); };
                MainThread.Loop(salir.Token);
            }
        }

        /// <summary>Prints the page on top of the screen: its tabs, then the texts a person sees.</summary>
        static void Imprimir()
        {
            var pagina = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.LastOrDefault() ?? Screen.TopPage;
            Console.WriteLine($"[pantalla] {pagina.GetType().Name}{(string.IsNullOrEmpty(pagina.Title) ? "" : " «" + pagina.Title + "»")}");
            if (pagina is TabbedPage pestanas)
            {
                Console.WriteLine("  " + string.Join(" | ", pestanas.Children.Select(p => p == pestanas.CurrentPage ? "[" + p.Title + "]" : p.Title)));
                pagina = pestanas.CurrentPage;
            }
            Console.WriteLine("  " + string.Join(" · ", Textos(pagina)));
        }

        static System.Collections.Generic.IEnumerable<string> Textos(Element elemento)
        {
            if (elemento is VisualElement v && !v.IsVisible)
                yield break;
            var texto = (elemento as Label)?.Text ?? (elemento as Button)?.Text;
            if (!string.IsNullOrWhiteSpace(texto))
                yield return texto.Trim();
            foreach (var hijo in ((IElementController)elemento).LogicalChildren)
                foreach (var t in Textos(hijo))
                    yield return t;
        }
    }
}
