/*
 * Shows a popup with two choices: one only closes it, and the other records in the shared settings
 * that rating was pressed, opens the store review page and then closes the popup.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using GoMaster;
using GoMaster.Idiomas;
using Plugin.StoreReview;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GoMaster
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpProVersion : PopupPage
    {
        /// <summary>
        /// Shared state whose settings receive the rating flag.
        /// </summary>
        private DatosGlobales datosGlobales;

        public PopUpProVersion(DatosGlobales datosGlobales)
        {
            this.datosGlobales = datosGlobales;
            InitializeComponent();
        }

        async void NoGraciasClicked(object sender, EventArgs args)
        {
            await PopupNavigation.PopAsync(true);
        }

        void CincoEstrellasClicked(object sender, EventArgs args)
        {
            datosGlobales.settings.PulsadoValorar = true;
            CrossStoreReview.Current.OpenStoreReviewPage("es.garrevia.GoMasterPro.Tsumego");            
            PopupNavigation.PopAsync(true);
        }

    }
}
