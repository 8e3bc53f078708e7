using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GoMaster;
using Launcher;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace GoMaster.Tests
{
    /// <summary>
    /// Starts the app as the launcher does (MainActivity on the Android stand-in) and drives it as a
    /// person would. The main thread's clock is simulated: running it never sleeps. Each start is a
    /// new App, but Xamarin.Forms and the app's data access stay from earlier starts in this process,
    /// so the database is not empty unless ArrancarInstalacionNueva made it so.
    /// </summary>
    public static class Aplicacion
    {
        static Aplicacion() => NuevoHome();

        /// <summary>The HOME folder the database lives under ($HOME/Documents/GoMaster.db3).</summary>
        public static string Home { get; private set; }

        public static string RutaBaseDeDatos => Path.Combine(Home, "Documents", "GoMaster.db3");

        /// <summary>New MainActivity, OnCreate, then runs the main thread until idle. Popups an earlier
        /// start left open are closed first: they belong to the earlier app.</summary>
        public static App Arrancar()
        {
            while (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.PopAsync(false);
            Lanzador.Arrancar();
            Correr();
            return (App)Application.Current;
        }

        /// <summary>A first start on a new phone: HOME at a fresh folder, and the app's data-access
        /// objects dropped (a new process would not have them), so the database starts empty.</summary>
        public static App ArrancarInstalacionNueva()
        {
            NuevoHome();
            foreach (var campo in typeof(App).GetFields(BindingFlags.NonPublic | BindingFlags.Static)
                         .Where(c => c.FieldType.Name.StartsWith("DataAccess_")))
                campo.SetValue(null, null);
            return Arrancar();
        }

        public static MainPage Principal => (MainPage)Application.Current.MainPage;

        /// <summary>What is on top of the screen: the last popup, else the last modal page, else the main page.</summary>
        public static Page Arriba => PopupNavigation.Instance.PopupStack.LastOrDefault() ?? Screen.TopPage;

        /// <summary>Runs the main thread until nothing is queued and no timer is left; a timer's wait
        /// passes at once.</summary>
        public static void Correr() =>
            Assert.True(MainThread.RunUntilIdle(), "the main thread is still busy after a minute of simulated time");

        /// <summary>Runs the main thread for a span of simulated time, e.g. to stop before a timer.</summary>
        public static void Correr(TimeSpan lapso) => MainThread.RunFor(lapso);

        /// <summary>Taps a button and runs the main thread until idle.</summary>
        public static void Pulsar(Button boton)
        {
            boton.SendClicked();
            Correr();
        }

        /// <summary>Shows tab i of the main page (0 Actual, 1 Colección, 2 Ajustes) and runs until idle.</summary>
        public static void Pestana(int i)
        {
            Principal.CurrentPage = Principal.Children[i];
            Correr();
        }

        /// <summary>Dialogs open, oldest first (DisplayAlert and DisplayActionSheet).</summary>
        public static IReadOnlyList<Screen.Dialog> Dialogos => Screen.Dialogs;

        /// <summary>Answers the newest dialog with one of its buttons and runs until idle.</summary>
        public static void Responder(string boton)
        {
            Assert.NotEmpty(Screen.Dialogs);
            Screen.Dialogs.Last().Answer(boton);
            Correr();
        }

        /// <summary>Addresses given to Device.OpenUri since this start.</summary>
        public static IReadOnlyList<Uri> Enlaces => Screen.OpenedUris;

        /// <summary>Every element of type T under root (root included), in the order of the page's XAML.</summary>
        public static IEnumerable<T> Buscar<T>(Element raiz) where T : Element
        {
            if (raiz is T t)
                yield return t;
            foreach (var hijo in ((IElementController)raiz).LogicalChildren)
                foreach (var e in Buscar<T>(hijo))
                    yield return e;
        }

        /// <summary>The rows of a ListView, as its cells hold them.</summary>
        public static IEnumerable<View> Filas(ListView lista) =>
            ((ITemplatedItemsView<Cell>)lista).TemplatedItems.OfType<ViewCell>().Select(c => c.View);

        /// <summary>The items of a CollectionView, built from its template as its renderer would
        /// (no renderer runs here, so the view holds none until asked).</summary>
        public static IEnumerable<View> Filas(ItemsView lista) =>
            lista.ItemsSource.Cast<object>().Select(item =>
            {
                var plantilla = lista.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, lista) : lista.ItemTemplate;
                var vista = (View)plantilla.CreateContent();
                vista.BindingContext = item;
                return vista;
            });

        static void NuevoHome()
        {
            Home = Directory.CreateTempSubdirectory("GoMaster.Tests-").FullName;
            Environment.SetEnvironmentVariable("HOME", Home);
        }
    }
}
