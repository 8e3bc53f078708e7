// Stand-in for Xamarin.Forms.Platform.Android's FormsAppCompatActivity and the Platform behind it:
// OnCreate takes the screen's dialogs over; LoadApplication makes the app current, lays its main
// page out on the phone screen and sends start and appearing. Modal push/pop and tab changes lay
// out and send appearing/disappearing as the Android renderers do. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Context
    {
        readonly List<Page> paginas = new List<Page>();

        /// <summary>The activity created last: the one on screen.</summary>
        internal static FormsAppCompatActivity Current { get; private set; }

        internal IReadOnlyList<Page> Pages => paginas;

        /// <summary>What Android calls to create the activity (Activity.performCreate).</summary>
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            Current = this;
            Screen.Subscribe(this);
        }

        protected void LoadApplication(Application application)
        {
            if (application == null)
                throw new ArgumentNullException(nameof(application));
            Application.SetCurrentApplication(application);
            application.NavigationProxy.Inner = new Navegacion(this);
            Presentar(application.MainPage);
            application.SendStart();
            application.MainPage.SendAppearing();
        }

        /// <summary>Lays a page out on the whole screen, as its renderer does; a tabbed page lays its
        /// tabs out too, and follows its tab changes.</summary>
        void Presentar(Page pagina)
        {
            paginas.Add(pagina);
            pagina.IsPlatformEnabled = true;
            if (pagina is TabbedPage pestanas)
            {
                foreach (var hija in pestanas.Children)
                    hija.IsPlatformEnabled = true;
                pestanas.PropertyChanging += CambiandoPestana;
                pestanas.PropertyChanged += CambiadaPestana;
            }
            pagina.Layout(Screen.Bounds);
        }

        void CambiandoPestana(object sender, PropertyChangingEventArgs e)
        {
            var pestanas = (TabbedPage)sender;
            if (e.PropertyName == nameof(TabbedPage.CurrentPage) && paginas.LastOrDefault() == pestanas)
                pestanas.CurrentPage?.SendDisappearing();
        }

        void CambiadaPestana(object sender, PropertyChangedEventArgs e)
        {
            var pestanas = (TabbedPage)sender;
            if (e.PropertyName == nameof(TabbedPage.CurrentPage) && paginas.LastOrDefault() == pestanas)
                pestanas.CurrentPage?.SendAppearing();
        }

        /// <summary>The navigation Android's Platform gives the application: modal pages only.</summary>
        class Navegacion : INavigation
        {
            readonly FormsAppCompatActivity actividad;

            public Navegacion(FormsAppCompatActivity actividad) => this.actividad = actividad;

            public IReadOnlyList<Page> ModalStack => actividad.paginas.Skip(1).ToList();

            public IReadOnlyList<Page> NavigationStack => Array.Empty<Page>();

            public Task PushModalAsync(Page page) => PushModalAsync(page, true);

            public Task PushModalAsync(Page page, bool animated)
            {
                actividad.paginas.Last().SendDisappearing();
                actividad.Presentar(page);
                page.SendAppearing();
                return Task.CompletedTask;
            }

            public Task<Page> PopModalAsync() => PopModalAsync(true);

            public Task<Page> PopModalAsync(bool animated)
            {
                if (actividad.paginas.Count < 2)
                    throw new InvalidOperationException("No modal page to pop");
                var pagina = actividad.paginas.Last();
                actividad.paginas.Remove(pagina);
                pagina.SendDisappearing();
                actividad.paginas.Last().SendAppearing();
                return Task.FromResult(pagina);
            }

            static Exception SinPila() =>
                new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");

            public Task PushAsync(Page page) => throw SinPila();

            public Task PushAsync(Page page, bool animated) => throw SinPila();

            public Task<Page> PopAsync() => throw SinPila();

            public Task<Page> PopAsync(bool animated) => throw SinPila();

            public Task PopToRootAsync() => throw SinPila();

            public Task PopToRootAsync(bool animated) => throw SinPila();

            public void InsertPageBefore(Page page, Page before) => throw SinPila();

            public void RemovePage(Page page) => throw SinPila();
        }
    }
}
