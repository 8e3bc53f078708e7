/*
 * Code-behind for a Xamarin.Forms page with compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GoMaster
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstilosPage : ContentPage
    {
        public EstilosPage()
        {
            // Builds the XAML-declared controls before any use.
            InitializeComponent();
        }
    }
}
