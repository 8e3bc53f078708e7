/*
 * Builds a settings screen in code and holds a shared DatosGlobales object that one control writes
 * back to. The constructor stores that object, then InitializeComponent creates the labels,
 * switches, slider, picker and drawn previews. It nests them into a vertically scrolling stack
 * under a fixed title and subtitle. The only event wired here is the sound-effects switch, whose
 * handler enables the slider and copies the switch state into the shared settings. Theme and stone
 * previews are drawn from coloured boxes and images placed at absolute coordinates, with a
 * transparent button laid over each one.
 */
using Xamarin.Forms;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;

namespace GoMaster
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageSettingsPopUp : ContentPage
    {
        /// <summary>
        /// Controls are kept as fields so that handlers, such as the sound-effects one, can read or
        /// change them after the page is built.
        /// </summary>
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
        private Button butTema00;
        private Button butTema01;
        private Button butTema02;
        private Button butTema03;
        private Button butTema04;
        private Button butTema05;
        private Image imgMarcoSeleccion;
        private Label lblColorTablero;
        private Label lblPiedraBlanca;
        private Label lblPiedraNegra;
        private Label lblNada;
        /// <summary>
        /// Shared state passed in by the caller; the sound-effects handler writes into its settings
        /// object.
        /// </summary>
        private DatosGlobales datosGlobales;

	    public PageSettingsPopUp (DatosGlobales datosGlobales)	{
            // Stored before the controls are built, so the field is already set by the time any
            // control event can reach the handler.
            this.datosGlobales = datosGlobales;
            InitializeComponent ();
		}

        /// <summary>
        /// Runs on every toggle of the sound-effects switch. The switch starts off and the slider
        /// starts disabled, so the two agree from the start. After each toggle the slider is
        /// enabled exactly when the switch is on, and the same boolean is written to
        /// datosGlobales.settings.EfectosDeSonido.
        /// </summary>
        void OnEfectosDeSonidoToggled (object sender, ToggledEventArgs e)
        {
            sldVolumenEfectosSonido.IsEnabled = swtEfectosDeSonido.IsToggled;
            datosGlobales.settings.EfectosDeSonido = swtEfectosDeSonido.IsToggled;
        }

        /// <summary>
        /// Builds the whole view tree in one pass. Each section's controls are created first and
        /// then added in display order to the opciones stack, which sits in a vertical ScrollView
        /// so the long list scrolls below the title and subtitle.
        /// </summary>
        private void InitializeComponent ()
        {
            BackgroundColor = Color.FromRgb (202, 112, 15);

            var lblTitulo = new Label {
                Text = "GO MASTER",
                FontSize = 40,
                FontFamily = FontResource ("CevicheOne"),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn (lblTitulo, 0);
            Grid.SetRow (lblTitulo, 0);

            var lblSettings = new Label {
                Text = "SETTINGS",
                FontFamily = FontResource ("Mplus1pMedium"),
                FontSize = 30,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            lblBotonAyuda = CreateRowLabel ("Botón Ayuda Activo:");
            swtBotonAyudaActivo = CreateSwitch ();

            lblEfectosDeSonido = CreateRowLabel ("Efectos de Sonido:");
            swtEfectosDeSonido = CreateSwitch ();
            // The handler is attached before the slider exists, but it only reads the slider when
            // the user toggles, and by then construction has set the slider field.
            swtEfectosDeSonido.Toggled += OnEfectosDeSonidoToggled;

            // The slider keeps its default 0 to 1 range, so 0.8 puts the thumb at 80 percent of
            // the track; it stays disabled until the switch turns on.
            sldVolumenEfectosSonido = new Slider {
                ThumbColor = Color.White,
                MinimumTrackColor = Color.Yellow,
                MaximumTrackColor = Color.Chocolate,
                Value = 0.8,
                IsEnabled = false
            };

            lblEstadosDebug = CreateRowLabel ("Estados en modo debug:");
            swtEstadosDebug = CreateSwitch ();

            lblSombreado = CreateRowLabel ("Sombreado Activo:");
            Sombreado = CreateSwitch ();

            lblTema = CreateRowLabel ("Tema:");
            // Six item names, the same count as the six theme previews built below; the title
            // colour is black at 0.6 alpha.
            pickerTema = new Picker {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Title = "Tema del Tablero",
                FontFamily = FontResource ("Mplus1pRegular"),
                FontSize = 18,
                TitleColor = new Color (0, 0, 0, 0.6),
                ItemsSource = new string[] { "Tablero Clásico", "Joyas A", "Joyas B", "Joyas C", "Joyas D", "Blanco y Negro" }
            };

            var filaDebug = CreateRow (lblEstadosDebug, swtEstadosDebug);
            filaDebug.IsVisible = true;
            var filaSombreado = CreateRow (lblSombreado, Sombreado);
            filaSombreado.IsVisible = true;
            var filaTema = CreateRow (lblTema, pickerTema);
            filaTema.HorizontalOptions = LayoutOptions.CenterAndExpand;
            filaTema.IsVisible = true;
            // TranslationY moves the row 6 units down when drawn without changing the space the
            // layout reserves for it.
            filaTema.TranslationY = 6;

            // The width fits six 100-unit previews spaced 105 apart from x = 5. The last one
            // starts at 530 and ends at 630, leaving a 5-unit margin inside 635, and the 110
            // height covers the previews drawn from y = 5 to 105.
            var temas = new AbsoluteLayout {
                BackgroundColor = Color.Transparent,
                HeightRequest = 110,
                WidthRequest = 635,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Each call returns the transparent button covering that preview, kept in the butTema
            // fields.
            butTema00 = AddThemeTile (temas, 5, Color.FromRgb (219, 174, 106), Color.Black, "BlancaTrans48.png", "NegraTrans48.png");
            butTema01 = AddThemeTile (temas, 110, Color.Brown, Color.Red, "joyaGreen64.png", "leucocito64.png");
            butTema02 = AddThemeTile (temas, 215, Color.Brown, Color.Red, "joyasb64.png", "leucocito64.png");
            butTema03 = AddThemeTile (temas, 320, Color.Brown, Color.Red, "joyaBlue64.png", "leucocito64.png");
            butTema04 = AddThemeTile (temas, 425, Color.DarkGreen, Color.Green, "joyas64.png", "leucocito64.png");
            butTema05 = AddThemeTile (temas, 530, Color.White, Color.Black, "BlancaTrans48.png", "NegraTrans48.png");
            // Added after the previews so it draws on top of them. Its 110-square rectangle at the
            // origin encloses the first preview, which spans 5 to 105 on both axes, leaving a
            // 5-unit border on each side; Scale 1.02 enlarges it slightly about its centre.
            imgMarcoSeleccion = new Image {
                Source = "cuadro64.png",
                BackgroundColor = Color.Transparent,
                Scale = 1.02
            };
            temas.Children.Add (imgMarcoSeleccion, new Rectangle (0, 0, 110, 110));

            // Horizontal scrolling lets the whole 635-wide strip be reached on a narrower screen.
            var scrollTemas = new ScrollView {
                Orientation = ScrollOrientation.Horizontal,
                HeightRequest = 110,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Content = temas
            };
            var pilaTemas = new StackLayout {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 110,
                Children = { scrollTemas }
            };

            lblColorTablero = CreateSectionLabel ("Color Tablero:", Color.Default);

            // Swatch layouts are sized to their tiles: four 50-wide tiles spaced 55 apart end at
            // 215, within the 220 width.
            var coloresTablero = CreateSwatchLayout (220, LayoutOptions.CenterAndExpand);
            AddColorTile (coloresTablero, 0, Color.White, Color.Black);
            AddColorTile (coloresTablero, 55, Color.Brown, Color.Red);
            AddColorTile (coloresTablero, 110, Color.Black, Color.White);
            AddColorTile (coloresTablero, 165, Color.DarkGreen, Color.Green);
            // The buttons are added after all tiles, and later children in an AbsoluteLayout draw
            // on top, so each transparent 50-square button covers the tile at the same x.
            AddButton (coloresTablero, 0, 0, 50);
            AddButton (coloresTablero, 55, 0, 50);
            AddButton (coloresTablero, 110, 0, 50);
            AddButton (coloresTablero, 165, 0, 50);

            lblPiedraBlanca = CreateSectionLabel ("Piedra Blanca:", Color.Transparent);

            // Five tiles spaced 55 apart end at 270, inside this 280 width.
            var piedrasBlancas = CreateSwatchLayout (280, LayoutOptions.CenterAndExpand);
            AddStoneTile (piedrasBlancas, 0, "BlancaTrans48.png");
            AddStoneTile (piedrasBlancas, 55, "joyas64.png");
            AddStoneTile (piedrasBlancas, 110, "joyasb64.png");
            AddStoneTile (piedrasBlancas, 165, "joyaBlue64.png");
            AddStoneTile (piedrasBlancas, 220, "joyaGreen64.png");
            AddButton (piedrasBlancas, 0, 0, 50);
            AddButton (piedrasBlancas, 55, 0, 50);
            AddButton (piedrasBlancas, 110, 0, 50);
            AddButton (piedrasBlancas, 165, 0, 50);
            AddButton (piedrasBlancas, 220, 0, 50);

            lblPiedraNegra = CreateSectionLabel ("Piedra Negra:", Color.Transparent);

            // Three tiles end at 160, exactly the width; unlike the other swatch layouts, this one
            // is aligned with EndAndExpand.
            var piedrasNegras = CreateSwatchLayout (160, LayoutOptions.EndAndExpand);
            AddStoneTile (piedrasNegras, 0, "NegraTrans48.png");
            AddStoneTile (piedrasNegras, 55, "leucocito64.png");
            AddStoneTile (piedrasNegras, 110, "linfocito64.png");
            AddButton (piedrasNegras, 0, 0, 50);
            AddButton (piedrasNegras, 55, 0, 50);
            AddButton (piedrasNegras, 110, 0, 50);

            lblNada = CreateSectionLabel ("", Color.Transparent);

            var opciones = new StackLayout {
                Margin = new Thickness (20),
                Children = {
                    CreateRow (lblBotonAyuda, swtBotonAyudaActivo),
                    CreateRow (lblEfectosDeSonido, swtEfectosDeSonido),
                    sldVolumenEfectosSonido,
                    filaDebug,
                    filaSombreado,
                    filaTema,
                    pilaTemas,
                    lblColorTablero,
                    CreateSwatchRow (coloresTablero),
                    lblPiedraBlanca,
                    CreateSwatchRow (piedrasBlancas),
                    lblPiedraNegra,
                    CreateSwatchRow (piedrasNegras),
                    lblNada
                }
            };

            var scrollOpciones = new ScrollView {
                Orientation = ScrollOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.FromRgb (244, 155, 61),
                Content = opciones
            };

            Content = new StackLayout {
                Children = { lblTitulo, lblSettings, scrollOpciones }
            };
        }

        /// <summary>
        /// Font names go through PageSettings.Fuente with the given key, so every control here
        /// resolves fonts the way that class does.
        /// </summary>
        private static string FontResource (string key)
        {
            return PageSettings.Fuente (key);
        }

        private static Label CreateLabel (string text, double padding)
        {
            return new Label {
                Text = text,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Fill,
                FontFamily = FontResource ("Mplus1pRegular"),
                FontSize = 18,
                Padding = padding
            };
        }

        /// <summary>
        /// Row labels get 5 units of padding and a transparent background, and sit left of a
        /// control in a CreateRow stack.
        /// </summary>
        private static Label CreateRowLabel (string text)
        {
            var label = CreateLabel (text, 5);
            label.BackgroundColor = Color.Transparent;
            return label;
        }

        /// <summary>
        /// Section labels have no padding and are drawn 6 units lower, the same offset given to the
        /// theme row.
        /// </summary>
        private static Label CreateSectionLabel (string text, Color background)
        {
            var label = CreateLabel (text, 0);
            label.BackgroundColor = background;
            label.TranslationY = 6;
            return label;
        }

        /// <summary>
        /// EndAndExpand pushes the switch to the right end of its horizontal row, leaving the label
        /// at the left.
        /// </summary>
        private static Switch CreateSwitch ()
        {
            return new Switch {
                OnColor = Color.Yellow,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
        }

        /// <summary>
        /// Label first, control second in a horizontal stack; the control's own HorizontalOptions
        /// decide where it sits in the remaining space.
        /// </summary>
        private static StackLayout CreateRow (View label, View control)
        {
            return new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Children = { label, control }
            };
        }

        /// <summary>
        /// Height is fixed at 50 to match the 50-unit tiles; the caller picks the width from the
        /// tile count.
        /// </summary>
        private static AbsoluteLayout CreateSwatchLayout (double width, LayoutOptions horizontalOptions)
        {
            return new AbsoluteLayout {
                BackgroundColor = Color.Transparent,
                HeightRequest = 50,
                WidthRequest = width,
                HorizontalOptions = horizontalOptions
            };
        }

        /// <summary>
        /// Wraps a swatch layout so it is centred across the page width.
        /// </summary>
        private static StackLayout CreateSwatchRow (AbsoluteLayout swatches)
        {
            return new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 50,
                Children = { swatches }
            };
        }

        /// <summary>
        /// Each box is placed by an absolute rectangle in layout units; a width or height of 1
        /// draws a line.
        /// </summary>
        private static void AddBox (AbsoluteLayout layout, Color color, double x, double y, double width, double height)
        {
            layout.Children.Add (new BoxView { Color = color }, new Rectangle (x, y, width, height));
        }

        private static void AddImage (AbsoluteLayout layout, string source, double x, double y, double size)
        {
            var image = new Image {
                Source = source,
                BackgroundColor = Color.Transparent
            };
            layout.Children.Add (image, new Rectangle (x, y, size, size));
        }

        /// <summary>
        /// The button is transparent, so the drawing beneath it stays visible while the button
        /// still takes taps.
        /// </summary>
        private static Button AddButton (AbsoluteLayout layout, double x, double y, double size)
        {
            var button = new Button { BackgroundColor = Color.Transparent };
            layout.Children.Add (button, new Rectangle (x, y, size, size));
            return button;
        }

        /// <summary>
        /// Draws a 100-square board at (x, 5) with horizontal lines at y 30 and 80 and vertical
        /// lines at x + 25 and x + 75. Each line is 75 long and runs to the tile's right or bottom
        /// edge. The 50-square stones are centred on grid crossings: the white one at (x + 25, 80)
        /// and the black one at (x + 75, 30). For x = 110, the black stone's centre is at (185,
        /// 30). The covering button is added last so it stays on top.
        /// </summary>
        private static Button AddThemeTile (AbsoluteLayout layout, double x, Color board, Color lines, string whiteStone, string blackStone)
        {
            AddBox (layout, board, x, 5, 100, 100);
            AddBox (layout, lines, x + 25, 30, 75, 1);
            AddBox (layout, lines, x + 25, 30, 1, 75);
            AddBox (layout, lines, x + 25, 80, 75, 1);
            AddBox (layout, lines, x + 75, 30, 1, 75);
            AddImage (layout, whiteStone, x, 55, 50);
            AddImage (layout, blackStone, x + 50, 5, 50);
            return AddButton (layout, x, 5, 100);
        }

        /// <summary>
        /// Draws a 50-square board with two 25-long lines that meet at its centre (x + 25, 25) and
        /// run right and down to the edges, forming one corner of a grid.
        /// </summary>
        private static void AddColorTile (AbsoluteLayout layout, double x, Color board, Color lines)
        {
            AddBox (layout, board, x, 0, 50, 50);
            AddBox (layout, lines, x + 25, 25, 25, 1);
            AddBox (layout, lines, x + 25, 25, 1, 25);
        }

        /// <summary>
        /// A brown 50-square board with the stone image placed over the same square.
        /// </summary>
        private static void AddStoneTile (AbsoluteLayout layout, double x, string stone)
        {
            AddBox (layout, Color.Brown, x, 0, 50, 50);
            AddImage (layout, stone, x, 0, 50);
        }
	}
}
