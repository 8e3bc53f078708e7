/*
 * Shows usage statistics from a shared DatosGlobales object and lets the user change the theme,
 * the help button, sound effects and volume. The owner must call ActualizarDatos(DatosGlobales)
 * first: it stores the object, copies its settings into the controls and only then hooks the
 * change handlers. Each switch, slider, picker or theme-button change ends in GuardarConfig, which
 * copies every control back into the parent MainPage's settings and persists them through
 * App.DAUtil_Settings. Other buttons open modal pages or popups that receive the same
 * DatosGlobales.
 */
using System;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using GoMaster.Idiomas;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;

namespace GoMaster
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class PageSettings : ContentPage
  {
    /// <summary>
    /// Shared data set by ActualizarDatos(DatosGlobales); every method below that reads settings
    /// needs it set first.
    /// </summary>
    DatosGlobales datosGlobales;
    public PageSettings()
    {
      InitializeComponent();
      this.Title = Textos.TabConfiguracion;
    }
    public void Inicializaciones()
    {
      // The order of these six names matches the theme indexes 0 to 5 used by the butTema buttons
      // and stored in settings.Tema.
      pickerTema.ItemsSource = new string[] { Textos.SettingsTema_TableroClasico, Textos.SettingsTema_JoyasA, Textos.SettingsTema_JoyasB, Textos.SettingsTema_JoyasC, Textos.SettingsTema_JoyasD, Textos.SettingsTema_BlancoYNegro };
      // Handlers are attached after ActualizarDatos has loaded the stored values, so that first
      // load does not trigger saves.
      butTema00.Clicked += ButTema00_Clicked;
      butTema01.Clicked += ButTema01_Clicked;
      butTema02.Clicked += ButTema02_Clicked;
      butTema03.Clicked += ButTema03_Clicked;
      butTema04.Clicked += ButTema04_Clicked;
      butTema05.Clicked += ButTema05_Clicked;
      swtBotonAyudaActivo.Toggled += SwtBotonAyudaActivo_Toggled;
      swtEfectosDeSonido.Toggled += SwtEfectosDeSonido_Toggled;
      sldVolumenEfectosSonido.ValueChanged += SldVolumenEfectosSonido_ValueChanged;
      //con estas condiciones ocultaré los botones hasta no haber sido utilizada la app un número de días:
      if ( ( datosGlobales.settings.Resueltos1a > 10 && datosGlobales.settings.DiasIniciadaApp > 5 ) || datosGlobales.settings.Resueltos1a > 100 )
      {
        // For example, 50 solved with 3 days stays hidden, 50 solved with 6 days shows, and more
        // than 100 solved shows whatever the day count.
        gridBotonValorar.IsVisible = true;
        gridBotonInstalarPro.IsVisible = true;
      }
      // Hooked last, so setting SelectedIndex from settings during the first load doesn't call
      // SituarMarco.
      pickerTema.SelectedIndexChanged += PickerTema_SelectedIndexChanged;
    }
    void SldVolumenEfectosSonido_ValueChanged(object sender, ValueChangedEventArgs e)
    {
      //aquí guardo la configuración
      GuardarConfig();

    }

    void SwtEfectosDeSonido_Toggled(object sender, ToggledEventArgs e)
    {
      //aquí guardo la configuración
      GuardarConfig();

    }

    void SwtBotonAyudaActivo_Toggled(object sender, ToggledEventArgs e)
    {
      //aquí guardo la configuración
      GuardarConfig();
    }

    void PickerTema_SelectedIndexChanged(object sender, EventArgs e)
    {
      SituarMarco(pickerTema.SelectedIndex);
    }

    void ButTema05_Clicked(object sender, EventArgs e)
    {
      SituarMarco(5);
    }

    void ButTema04_Clicked(object sender, EventArgs e)
    {
      SituarMarco(4);
    }

    void ButTema03_Clicked(object sender, EventArgs e)
    {
      SituarMarco(3);
    }

    void ButTema02_Clicked(object sender, EventArgs e)
    {
      SituarMarco(2);
    }

    void ButTema01_Clicked(object sender, EventArgs e)
    {
      SituarMarco(1);
    }

    void ButTema00_Clicked(object sender, EventArgs e)
    {
      SituarMarco(0);
    }
    /// <summary>
    /// Marks the chosen theme: it syncs the picker and settings.Tema, moves the frame image, then
    /// saves.
    /// </summary>
    void SituarMarco(int tema)
    {
      // On a button click this fires the picker's change event, which calls SituarMarco again with
      // the same index; setting an unchanged index raises no further event, so the chain stops
      // there.
      pickerTema.SelectedIndex = tema;
      datosGlobales.settings.Tema = tema;
      // Buttons sit 105 units apart and the frame is 110 square, so theme 3 places it at x = 315.
      AbsoluteLayout.SetLayoutBounds(imgMarcoSeleccion, new Rectangle(105 * tema, 0, 110, 110));
      GuardarConfig();
    }
    /// <summary>
    /// Order matters: the field must be set before ActualizarDatos reads it, and Inicializaciones
    /// runs afterwards so the loaded values aren't saved back.
    /// </summary>
    public void ActualizarDatos(DatosGlobales datosGlobales)
    {
      this.datosGlobales = datosGlobales;
      ActualizarDatos();
      Inicializaciones();
    }
    void ActualizarDatos()
    {
      lblDatos1.Text = Textos.Stats_Veces_Iniciada_la_Aplicacion + ": " + datosGlobales.settings.VecesIniciadaApp;
      lblDatos2.Text = Textos.Stats_Fecha_Ultima_Utilizacion + ": " + datosGlobales.settings.FechaUltimaUtilizacionApp;
      // The streak counts both ends: a start and end on the same date gives 1, and dates three
      // days apart give 4.
      lblDatos3.Text = Textos.Stats_Racha_Actual_Dias_Consecutivos + ": " + ( 1 + ( datosGlobales.settings.FechaFinRacha - datosGlobales.settings.FechaIniRacha ).TotalDays );
      lblDatos4.Text = Textos.Stats_Fecha_Instalacion_de_la_Aplicacion + ": " + datosGlobales.settings.FechaInstalacionApp;
      lblDatos5.Text = "Resueltos 1a: " + datosGlobales.settings.Resueltos1a;
      lblDatos6.Text = "Resueltos 2a: " + datosGlobales.settings.Resueltos2a;
      lblDatos7.Text = Textos.Stats_Fecha_Inicio_de_la_Racha + ": " + datosGlobales.settings.FechaIniRacha;
      lblDatos8.Text = Textos.Stats_Fecha_Fin_de_la_Racha + ": " + datosGlobales.settings.FechaFinRacha;
      lblDatos9.Text = Textos.Stats_Dias_Iniciada_la_Aplicacion + ": " + datosGlobales.settings.DiasIniciadaApp;

      Sombreado.IsToggled = datosGlobales.settings.Sombreado;
      swtEstadosDebug.IsToggled = datosGlobales.settings.EstadosDebug;
      swtBotonAyudaActivo.IsToggled = datosGlobales.settings.AyudaActiva;
      swtEfectosDeSonido.IsToggled = datosGlobales.settings.EfectosDeSonido;
      sldVolumenEfectosSonido.Value = datosGlobales.settings.VolumenEfectosSonido;
      pickerTema.SelectedIndex = datosGlobales.settings.Tema;
      AbsoluteLayout.SetLayoutBounds(imgMarcoSeleccion, new Rectangle(105 * datosGlobales.settings.Tema, 0, 110, 110));
    }
    protected override void OnAppearing()
    {
      // Refreshes labels and controls from settings each time the tab shows.
      ActualizarDatos();
    }
    void OnButtonGuardarConfigClicked(object sender, EventArgs args)
    {
      GuardarConfig();
    }
    void GuardarConfig()
    {
      // Writes into the parent MainPage's DatosGlobales rather than the field, so the page must be
      // hosted directly by a MainPage for the cast to succeed.
      DatosGlobales _datosGlobales = ((MainPage)this.Parent).datosGlobales;
      _datosGlobales.settings.Sombreado = Sombreado.IsToggled;
      _datosGlobales.settings.EstadosDebug = swtEstadosDebug.IsToggled;
      _datosGlobales.settings.AyudaActiva = swtBotonAyudaActivo.IsToggled;
      _datosGlobales.settings.EfectosDeSonido = swtEfectosDeSonido.IsToggled;
      _datosGlobales.settings.VolumenEfectosSonido = sldVolumenEfectosSonido.Value;
      // When saving, the picker index is the source of truth for the theme.
      _datosGlobales.settings.Tema = pickerTema.SelectedIndex;
      App.DAUtil_Settings.EditSettings(_datosGlobales.settings);

    }
    void OnButtonSettingsPopUpClicked(object sender, EventArgs args)
    {
      DatosConfigEtc.EvitarDobleClick(sender);
      Navigation.PushModalAsync(new PageSettingsPopUp(datosGlobales), false);
    }
    void OnButtonStatsClicked(object sender, EventArgs args)
    {
      DatosConfigEtc.EvitarDobleClick(sender);
      Navigation.PushModalAsync(new PageStats(datosGlobales), false);
    }
    void OnButtonResetRateClicked(object sender, EventArgs args)
    {
      // Clears the rating-request history: MinValue as the last request date, zero requests and
      // not pressed.
      datosGlobales.settings.FechaUltimaPeticionValoracion = DateTime.MinValue;
      datosGlobales.settings.PeticionesValoracion = 0;
      datosGlobales.settings.PulsadoValorar = false;
      // The colour change is the only visible sign that the reset was done.
      butResetRate.BackgroundColor = Color.SteelBlue;
      App.DAUtil_Settings.EditSettings(datosGlobales.settings);
    }
    async void OnButtonPopUpClicked(object sender, EventArgs args)
    {
      await PopupNavigation.Instance.PushAsync(new PopUpPageReviewApp(datosGlobales), true);
    }
    async void OnButtonInstallClicked(object sender, EventArgs args)
    {
      PopUpProVersion popup = new PopUpProVersion(datosGlobales);
      popup.WidthRequest = 350;
      popup.Padding = 0;
      popup.HasSystemPadding = false;
      await PopupNavigation.Instance.PushAsync(popup, true);
    }
    void OnEfectosDeSonidoToggled(object sender, ToggledEventArgs e)
    {
      // The volume slider is usable only while sound effects are on; this updates the in-memory
      // setting without persisting it.
      sldVolumenEfectosSonido.IsEnabled = swtEfectosDeSonido.IsToggled;
      datosGlobales.settings.EfectosDeSonido = swtEfectosDeSonido.IsToggled;
    }
  }
}
