/*
 * Shows a popup asking the user to rate the app. Declining only closes it; accepting sets a flag
 * on the shared settings, opens the store review page for a fixed app id, then closes the popup.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using GoMaster.Idiomas;
using Plugin.StoreReview;

namespace GoMaster
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpPageReviewApp : PopupPage
    {
        /// <summary>
        /// Shared state from the caller; only its settings flag is written here.
        /// </summary>
        DatosGlobales datosGlobales;

        public PopUpPageReviewApp(DatosGlobales datosGlobales)
        {
            this.datosGlobales = datosGlobales;

            InitializeComponent();
        }


        async void NoGraciasClicked(object sender, EventArgs args)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.PopAsync(true);
        }

        void CincoEstrellasClicked(object sender, EventArgs args)
        {
            // Other code holding the same DatosGlobales instance sees this flag.
            datosGlobales.settings.PulsadoValorar = true;
            CrossStoreReview.Current.OpenStoreReviewPage("es.garrevia.GoMaster.Tsumego");

            // Same animated close as the decline handler.
            Rg.Plugins.Popup.Services.PopupNavigation.PopAsync(true);
        }
    }
}
