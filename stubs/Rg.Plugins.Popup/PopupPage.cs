// Stand-in for Rg.Plugins.Popup's PopupPage: a ContentPage shown over the current screen.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool HasSystemPadding { get; set; } = true;
    }
}
