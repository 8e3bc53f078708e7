using GoMaster.Idiomas;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GoMaster
{
    public partial class PageStats : ContentPage
    {
        public PageStats()
        {
            // Builds the XAML tree; ListaColecciones stays null until this runs.
            InitializeComponent();
        }
    }
}
