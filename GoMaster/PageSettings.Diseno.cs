/*
 * Builds the settings page in code rather than XAML: one rounded Frame holds a vertical stack with
 * a title, label-and-switch rows, a volume slider, a theme picker, hidden Pro and rating button
 * grids, a horizontally scrolling strip of theme thumbnails, a statistics button and nine hidden
 * data labels. Shared static helpers give every row, round button and thumbnail the same styling.
 * Each control that is needed after construction is stored in a field. Click and toggle handlers
 * are attached as the controls are created.
 */
using GoMaster.Idiomas;
using Plugin.SimpleAudioPlayer;
using Plugin.StoreReview;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GoMaster
{
    public partial class PageSettings : ContentPage
    {
        #region Variables

        public static bool Sombra;

        public int Idioma = 0;

        private static string[,] grafico = new string[0, 0];

        #endregion Variables

        #region Controles

        private Frame frmMarco;
        private Label lblBotonAyuda;
        private Switch swtBotonAyudaActivo;
        private Label lblEfectosDeSonido;
        private Switch swtEfectosDeSonido;
        private Slider sldVolumenEfectosSonido;
        private Label lblEstadosDebug;
        private Switch swtEstadosDebug;
        private Label lblSombreado;
        private Switch Sombreado;
        private Label lblTema;
        private Picker pickerTema;
        private Grid gridBotonInstalarPro;
        private Grid gridBotonValorar;
        private Button butResetRate;
        private Button butTema00;
        private Button butTema01;
        private Button butTema02;
        private Button butTema03;
        private Button butTema04;
        private Button butTema05;
        private Image imgMarcoSeleccion;
        private Label lblDatos1;
        private Label lblDatos2;
        private Label lblDatos3;
        private Label lblDatos4;
        private Label lblDatos5;
        private Label lblDatos6;
        private Label lblDatos7;
        private Label lblDatos8;
        private Label lblDatos9;

        #endregion Controles

        #region Diseño

        /// <summary>
        /// Children appear in the order they are added, so the row sequence here is the on-screen
        /// order. Theme thumbnails sit 105 units apart, starting at 5 and ending at 530. The last
        /// one ends at 630, which matches the layer's WidthRequest. The selection frame starts at
        /// (0,0,110,110), over the first thumbnail. In the rating grid the star image is added
        /// after its button, so it draws on top. In the statistics grid the button is added last,
        /// so it covers its icon and label. Content is assigned only once the whole tree is built.
        /// </summary>
        private void InitializeComponent()
        {
            SetValue(BackgroundImageProperty, "fondoTablero.jpg");

            StackLayout contenido = new StackLayout();

            frmMarco = new Frame
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(12),
                Margin = new Thickness(8),
                HasShadow = true,
                CornerRadius = 40,
                BackgroundColor = Color.FromRgb(250, 162, 75),
                Content = contenido
            };

            // Título
            contenido.Children.Add(new Label
            {
                Text = Textos.Titulo_CONFIGURACION,
                FontFamily = Fuente("Mplus1pMedium"),
                FontSize = 30,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            });

            // Botón de ayuda
            lblBotonAyuda = CrearEtiqueta(Textos.Settings_BotonAyudaActivo);
            swtBotonAyudaActivo = CrearInterruptor();
            contenido.Children.Add(CrearFila(lblBotonAyuda, swtBotonAyudaActivo, true));

            // Efectos de sonido
            lblEfectosDeSonido = CrearEtiqueta(Textos.Settings_EfectosDeSonido);
            swtEfectosDeSonido = CrearInterruptor();
            swtEfectosDeSonido.Toggled += OnEfectosDeSonidoToggled;
            contenido.Children.Add(CrearFila(lblEfectosDeSonido, swtEfectosDeSonido, true));

            sldVolumenEfectosSonido = new Slider
            {
                ThumbColor = Color.White,
                MinimumTrackColor = Color.Yellow,
                MaximumTrackColor = Color.Chocolate,
                Value = 0.8,
                IsEnabled = false
            };
            contenido.Children.Add(sldVolumenEfectosSonido);

            // Estados en modo debug
            lblEstadosDebug = CrearEtiqueta("Estados en modo debug:");
            swtEstadosDebug = CrearInterruptor();
            contenido.Children.Add(CrearFila(lblEstadosDebug, swtEstadosDebug, false));

            // Sombreado
            lblSombreado = CrearEtiqueta("Sombreado Activo:");
            Sombreado = CrearInterruptor();
            contenido.Children.Add(CrearFila(lblSombreado, Sombreado, false));

            // Tema del tablero
            lblTema = CrearEtiqueta(Textos.Settings_Tema);
            lblTema.WidthRequest = 100;
            pickerTema = new Picker
            {
                WidthRequest = 220,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Title = Textos.Settings_TemaDelTablero,
                FontFamily = Fuente("Mplus1pRegular"),
                FontSize = 18,
                TitleColor = Color.Black,
                ItemsSource = new string[]
                {
                    "Tablero Clásico",
                    "Joyas A",
                    "Joyas B",
                    "Joyas C",
                    "Joyas D",
                    "Blanco y Negro"
                }
            };
            StackLayout filaTema = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = true
            };
            filaTema.Children.Add(lblTema);
            filaTema.Children.Add(pickerTema);
            contenido.Children.Add(filaTema);

            // Instalar versión Pro
            gridBotonInstalarPro = new Grid
            {
                HeightRequest = 80,
                IsVisible = false,
                RowDefinitions = { new RowDefinition { Height = new GridLength(80) } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1) },
                    new ColumnDefinition { Width = new GridLength(82) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(5) }
                }
            };
            gridBotonInstalarPro.Children.Add(new Label
            {
                Text = Textos.InstalarVersionPro,
                Margin = new Thickness(0, 0, 0, 0),
                FontSize = 19,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White,
                FontFamily = Fuente("Mplus1pBold")
            }, 2, 0);
            Button butInstalar = CrearBotonRedondo(new Thickness(1), Color.FromRgba(245, 245, 220, 34));
            butInstalar.Clicked += OnButtonInstallClicked;
            gridBotonInstalarPro.Children.Add(butInstalar, 2, 0);
            Grid.SetColumnSpan(butInstalar, 1);
            gridBotonInstalarPro.Children.Add(new Image
            {
                Margin = new Thickness(0, 0, 0, 0),
                Source = "icon.png"
            }, 1, 0);
            contenido.Children.Add(gridBotonInstalarPro);

            // Valorar la aplicación
            gridBotonValorar = CrearGridBoton();
            gridBotonValorar.IsVisible = false;
            gridBotonValorar.Children.Add(new Label
            {
                Text = Textos.ValoracionApp_ValoraApp,
                Margin = new Thickness(10, 0, 0, 0),
                FontSize = 22,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White,
                FontFamily = Fuente("Mplus1pBold")
            }, 2, 0);
            Button butValorar = CrearBotonRedondo(new Thickness(5), Color.FromRgba(245, 245, 220, 51));
            butValorar.Clicked += OnButtonPopUpClicked;
            gridBotonValorar.Children.Add(butValorar, 1, 0);
            Grid.SetColumnSpan(butValorar, 2);
            gridBotonValorar.Children.Add(new Image
            {
                Margin = new Thickness(25, 0, 0, 0),
                Source = "estrella.png"
            }, 1, 0);
            contenido.Children.Add(gridBotonValorar);

            butResetRate = new Button
            {
                Text = "Reset Rate",
                IsVisible = false,
                BackgroundColor = Color.Goldenrod
            };
            butResetRate.Clicked += OnButtonResetRateClicked;
            contenido.Children.Add(butResetRate);

            // Selección de tema mediante miniaturas
            AbsoluteLayout capaTemas = new AbsoluteLayout
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = 110,
                WidthRequest = 630,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            butTema00 = AgregarTema(capaTemas, 5, Color.FromRgb(219, 174, 106), Color.Black, "BlancaTrans48.png", "NegraTrans48.png");
            butTema01 = AgregarTema(capaTemas, 110, Color.Brown, Color.Red, "joyaGreen.png", "diamondTrans.png");
            butTema02 = AgregarTema(capaTemas, 215, Color.Brown, Color.Red, "joyaYellow.png", "diamondTrans.png");
            butTema03 = AgregarTema(capaTemas, 320, Color.Brown, Color.Red, "joyaBlue.png", "diamondTrans.png");
            butTema04 = AgregarTema(capaTemas, 425, Color.DarkGreen, Color.Green, "joyaRed.png", "diamondTrans.png");
            butTema05 = AgregarTema(capaTemas, 530, Color.White, Color.Black, "BlancaTrans48.png", "NegraTrans48.png");
            imgMarcoSeleccion = new Image
            {
                Source = "cuadro64.png",
                BackgroundColor = Color.Transparent,
                Scale = 1.02
            };
            capaTemas.Children.Add(imgMarcoSeleccion, new Rectangle(0, 0, 110, 110));

            ScrollView scrollTemas = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                HeightRequest = 110,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Content = capaTemas
            };
            StackLayout contenedorTemas = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 210
            };
            contenedorTemas.Children.Add(scrollTemas);
            contenido.Children.Add(contenedorTemas);

            // Estadísticas
            Grid gridEstadisticas = CrearGridBoton();
            gridEstadisticas.Children.Add(new Image
            {
                Margin = new Thickness(25, 0, 0, 0),
                Source = "analitica64.png"
            }, 1, 0);
            gridEstadisticas.Children.Add(new Label
            {
                Text = Textos.Word_ESTADISTICAS,
                Margin = new Thickness(30, 0, 0, 0),
                FontSize = 22,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White,
                FontFamily = Fuente("Mplus1pBold")
            }, 2, 0);
            Button butEstadisticas = CrearBotonRedondo(new Thickness(5), Color.FromRgba(245, 245, 220, 119));
            butEstadisticas.Clicked += OnButtonStatsClicked;
            gridEstadisticas.Children.Add(butEstadisticas, 1, 0);
            Grid.SetColumnSpan(butEstadisticas, 2);
            contenido.Children.Add(gridEstadisticas);

            // Datos
            StackLayout datos = new StackLayout();
            lblDatos1 = CrearDato();
            lblDatos2 = CrearDato();
            lblDatos3 = CrearDato();
            lblDatos4 = CrearDato();
            lblDatos5 = CrearDato();
            lblDatos6 = CrearDato();
            lblDatos7 = CrearDato();
            lblDatos8 = CrearDato();
            lblDatos9 = CrearDato();
            datos.Children.Add(lblDatos1);
            datos.Children.Add(lblDatos2);
            datos.Children.Add(lblDatos3);
            datos.Children.Add(lblDatos4);
            datos.Children.Add(lblDatos5);
            datos.Children.Add(lblDatos6);
            datos.Children.Add(lblDatos7);
            datos.Children.Add(lblDatos8);
            datos.Children.Add(lblDatos9);
            contenido.Children.Add(new ScrollView { Content = datos });

            Content = frmMarco;
        }

        /// <summary>
        /// Looks a font key up in the application resources and returns null if there is no running
        /// Application or the key is missing.
        /// </summary>
        internal static string Fuente(string clave)
        {
            object valor = null;
            if (Application.Current != null)
            {
                Application.Current.Resources.TryGetValue(clave, out valor);
            }
            // A resource declared with OnPlatform is turned into the string for the current
            // platform by its implicit conversion to string.
            if (valor is OnPlatform<string> porPlataforma)
            {
                return porPlataforma;
            }
            return valor as string;
        }

        private static Label CrearEtiqueta(string texto)
        {
            return new Label
            {
                Text = texto,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent,
                FontFamily = Fuente("Mplus1pRegular"),
                FontSize = 18,
                Padding = new Thickness(5)
            };
        }

        private static Switch CrearInterruptor()
        {
            return new Switch
            {
                OnColor = Color.Yellow,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
        }

        /// <summary>
        /// Passing visible as false hides the whole row, as is done for the debug and shading rows.
        /// </summary>
        private static StackLayout CrearFila(Label etiqueta, Switch interruptor, bool visible)
        {
            StackLayout fila = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                IsVisible = visible
            };
            fila.Children.Add(etiqueta);
            fila.Children.Add(interruptor);
            return fila;
        }

        /// <summary>
        /// Four columns of 10, 60, star and 10 units: the icon goes in column 1 and the label in
        /// column 2.
        /// </summary>
        private static Grid CrearGridBoton()
        {
            return new Grid
            {
                HeightRequest = 70,
                RowDefinitions = { new RowDefinition { Height = new GridLength(70) } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(10) },
                    new ColumnDefinition { Width = new GridLength(60) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(10) }
                }
            };
        }

        /// <summary>
        /// A CornerRadius of 35 is half the 70-unit height, which gives the button fully rounded
        /// ends.
        /// </summary>
        private static Button CrearBotonRedondo(Thickness margen, Color fondo)
        {
            return new Button
            {
                Text = "",
                Margin = margen,
                HeightRequest = 70,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 35,
                BorderWidth = 3,
                BorderColor = Color.White,
                BackgroundColor = fondo
            };
        }

        /// <summary>
        /// Draws a 100×100 board thumbnail with its top-left corner at (x, 5) and returns a
        /// transparent button laid over it. For x = 110, the grid lines run at x 135 and 185 and at
        /// y 30 and 80. fichaA fills the lower-left 50×50 quarter and fichaB the upper-right
        /// quarter.
        /// </summary>
        private static Button AgregarTema(AbsoluteLayout capa, double x, Color fondo, Color lineas, string fichaA, string fichaB)
        {
            capa.Children.Add(new BoxView { Color = fondo }, new Rectangle(x, 5, 100, 100));
            capa.Children.Add(new BoxView { Color = lineas }, new Rectangle(x + 25, 30, 75, 1));
            capa.Children.Add(new BoxView { Color = lineas }, new Rectangle(x + 25, 30, 1, 75));
            capa.Children.Add(new BoxView { Color = lineas }, new Rectangle(x + 25, 80, 75, 1));
            capa.Children.Add(new BoxView { Color = lineas }, new Rectangle(x + 75, 30, 1, 75));
            capa.Children.Add(new Image { Source = fichaA, BackgroundColor = Color.Transparent }, new Rectangle(x, 55, 50, 50));
            capa.Children.Add(new Image { Source = fichaB, BackgroundColor = Color.Transparent }, new Rectangle(x + 50, 5, 50, 50));
            // The button is added after the drawing, so it sits on top of the whole tile.
            Button boton = new Button { BackgroundColor = Color.Transparent };
            capa.Children.Add(boton, new Rectangle(x, 5, 100, 100));
            return boton;
        }

        /// <summary>
        /// Data labels start hidden with placeholder text.
        /// </summary>
        private static Label CrearDato()
        {
            return new Label
            {
                Text = "DATOS",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false
            };
        }

        #endregion Diseño
    }
}
