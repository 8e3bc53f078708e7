using GoMaster.Idiomas;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GoMaster
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageStats : ContentPage
    {
        public PageStats()
        {
            // Builds the XAML tree; listaPersonas stays null until this runs.
            InitializeComponent();
        }
    }
}
