using Xamarin.Forms;
using GoMaster.Idiomas;

namespace GoMaster
{
    public partial class PageStats : ContentPage
    {
        /// <summary>
        /// Builds the header grid and collection list; one template loader keeps references to the
        /// page and its containers.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = Color.FromRgb(202, 112, 15);
            BackgroundImage = "fondoTablero.jpg";

            var contenido = new StackLayout();

            var cabecera = new StackLayout
            {
                BackgroundColor = Color.FromRgb(202, 112, 15),
                HeightRequest = 110
            };

            var rejilla = new Grid
            {
                HeightRequest = 110
            };
            rejilla.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ColorFondo"));
            rejilla.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
            rejilla.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            rejilla.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
            rejilla.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            rejilla.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });

            var titulo = new Label
            {
                Text = Textos.AppName_GO_MASTER,
                FontSize = 40,
                FontFamily = (string)Application.Current.Resources["CevicheOne"],
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(titulo, 0);
            Grid.SetRow(titulo, 0);
            Grid.SetColumnSpan(titulo, 3);
            rejilla.Children.Add(titulo);

            var imagenAtras = new Image
            {
                Source = ImageSource.FromFile("back64.png"),
                Margin = new Thickness(10),
                BackgroundColor = Color.Transparent,
                HeightRequest = 50
            };
            Grid.SetColumn(imagenAtras, 0);
            Grid.SetRow(imagenAtras, 1);
            rejilla.Children.Add(imagenAtras);

            btn_Salir = new Button
            {
                Text = "",
                Padding = new Thickness(0),
                Margin = new Thickness(3),
                BackgroundColor = Color.FromRgba(245, 245, 220, 51),
                CornerRadius = 11,
                HeightRequest = 50,
                WidthRequest = 50
            };
            Grid.SetColumn(btn_Salir, 0);
            Grid.SetRow(btn_Salir, 1);
            rejilla.Children.Add(btn_Salir);

            var estadisticas = new Label
            {
                Text = Textos.Word_ESTADISTICAS,
                HeightRequest = 50,
                FontFamily = (string)Application.Current.Resources["Mplus1pMedium"],
                FontSize = 30,
                TextColor = Color.White,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(estadisticas, 1);
            Grid.SetRow(estadisticas, 1);
            rejilla.Children.Add(estadisticas);

            cabecera.Children.Add(rejilla);
            contenido.Children.Add(cabecera);

            var desplazamiento = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var pilaLista = new StackLayout();

            ListaColecciones = new ListView
            {
                RowHeight = 250
            };
            ListaColecciones.SetBinding(ListView.ItemsSourceProperty, new Binding("OCcolecciones"));

            var cargador = new PlantillaColeccion
            {
                root = this
            };
            var plantilla = new DataTemplate(cargador.LoadDataTemplate);
            cargador.parentValues = new object[] { plantilla, ListaColecciones, pilaLista, desplazamiento, contenido, this };
            ListaColecciones.ItemTemplate = plantilla;

            pilaLista.Children.Add(ListaColecciones);
            desplazamiento.Content = pilaLista;
            contenido.Children.Add(desplazamiento);

            Content = contenido;
        }
    }
}
