/*
 * A single SQLite row holding usage counters, a streak of consecutive days of use, currency and
 * progress counts, and player preferences. The constructor sets the values for a fresh install.
 * Actualizar counts a launch and updates the day counter and the streak, and Edit writes the row
 * back through App.DAUtil_Settings. The colour and image methods switch on Tema: values 1 to 3
 * share a red look, 4 is green, 5 is grey where it has its own case, and any other value uses the
 * default look.
 */
using System;
using Xamarin.Forms;

namespace GoMaster
{
    public class Settings
    {
        private const int SEGUNDOSDOBLECLICK = 2;

        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int Id { get; set; }

        public DateTime FechaInstalacionApp { get; set; }
        /// <summary>
        /// FechaIniRacha to FechaFinRacha is the current run of consecutive days of use, kept up to
        /// date by Actualizar.
        /// </summary>
        public DateTime FechaIniRacha { get; set; }
        public DateTime FechaFinRacha { get; set; }
        public DateTime FechaUltimaUtilizacionApp { get; set; }
        public int VecesIniciadaApp { get; set; }
        public int DiasIniciadaApp { get; set; }
        public int Monedas { get; set; }
        public int Joyas { get; set; }
        public int Logros { get; set; }
        public int Resueltos1a { get; set; }
        public int Resueltos2a { get; set; }
        public int Piedras { get; set; }
        public int Gobans { get; set; }
        public int NivelCategoria { get; set; }
        public DateTime FechaUltimaPeticionValoracion { get; set; }
        public int PeticionesValoracion { get; set; }
        public bool PulsadoValorar { get; set; }

        public string Nick { get; set; }
        public int ColorPrimerMovimiento { get; set; }
        public int Disposicion { get; set; }
        public int TemaTablero { get; set; }
        public int TemaPiedras { get; set; }
        public int Tema { get; set; }
        public bool ConfirmarMovimiento { get; set; }
        public int Idioma { get; set; }
        public bool AyudaActiva { get; set; }

        public bool EfectosDeSonido { get; set; }
        public double VolumenEfectosSonido { get; set; }

        public bool Sombreado { get; set; }
        public bool EstadosDebug { get; set; }
        public int IdColeccionActual { get; set; }
        public int IdProblemaActual { get; set; }

        public Settings()
        {
            FechaInstalacionApp = DateTime.Now;
            FechaUltimaUtilizacionApp = DateTime.Today;
            VecesIniciadaApp = 0;
            // The install day counts as day one, so calling Actualizar again that same day leaves
            // the count at 1.
            DiasIniciadaApp = 1;
            ColorPrimerMovimiento = 0;
            Resueltos1a = 0;
            Resueltos2a = 0;
            IdColeccionActual = Constants.IdColeccion.COLECCION_POR_DEFECTO;
            IdProblemaActual = 1;
            EfectosDeSonido = true;
            VolumenEfectosSonido = 0.75;
            FechaIniRacha = DateTime.Today;
            FechaFinRacha = DateTime.Today;
            AyudaActiva = true;
        }

        public void Actualizar()
        {
            VecesIniciadaApp++;
            // Only the calendar date is compared: a last use yesterday at 23:50 and a launch today
            // at 00:10 count as a new day.
            if (FechaUltimaUtilizacionApp.Year != DateTime.Now.Year ||
                FechaUltimaUtilizacionApp.Month != DateTime.Now.Month ||
                FechaUltimaUtilizacionApp.Day != DateTime.Now.Day)
                DiasIniciadaApp++;


            // The time of day is stored here, which does no harm because the check above compares
            // only year, month and day.
            FechaUltimaUtilizacionApp = DateTime.Now;

            // The streak continues if its last day was yesterday or today; otherwise it restarts
            // today. Example: an end date three days ago sets both dates to today. Exact equality
            // works because both dates are written as DateTime.Today values.
            if (FechaFinRacha != DateTime.Today.AddDays(-1) && FechaFinRacha!=DateTime.Today)
                FechaIniRacha = DateTime.Today;
            
            FechaFinRacha = DateTime.Today;
            }

        public void Edit()
        {
            App.DAUtil_Settings.EditSettings(this);
        }



        /// <summary>
        /// Themes 1 to 3 give dark red, 4 dark green, 5 light grey, and any other value orange.
        /// </summary>
        public Color ColorFondoTablero()
        {
            if (Tema == 1)
                return Color.FromRgb(105, 0, 0);
            if (Tema == 2)
                return Color.FromRgb(105, 0, 0);
            if (Tema == 3)
                return Color.FromRgb(105, 0, 0);
            if (Tema == 4)
                return Color.DarkGreen;
            if (Tema == 5)
                return Color.LightGray;
            else
                return Color.FromRgb(244, 155, 61);
        }

        /// <summary>
        /// Page background colours follow the same theme groups as the board background.
        /// </summary>
        public Color ColorFondoPaginaJuego()
        {
            if (Tema == 1)
                return Color.FromRgb(200, 60, 60);
            if (Tema == 2)
                return Color.FromRgb(200, 60, 60);
            if (Tema == 3)
                return Color.FromRgb(200, 60, 60);
            if (Tema == 4)
                return Color.FromRgb(78, 186, 70);
            if (Tema == 5)
                return Color.FromRgb(135, 135, 135);
            else
                return Color.FromHex("#CA700F");
        }

        public Color ColorBotonNoHabil()
        {
            Color cFB;
            cFB  = ColorFondoPaginaJuego();
            // Keeps the hue, saturation and luminosity of the page background and sets alpha to
            // 0.8, so a disabled button is a slightly translucent version of the page colour.
            cFB = Color.FromHsla(cFB.Hue, cFB.Saturation, cFB.Luminosity, 0.8);
            return cFB;
        }


        /// <summary>
        /// Theme 5 has no case here, so it gets black lines like the default.
        /// </summary>
        public Color ColorLineasTablero()
        {
            if (Tema == 1)
                return Color.FromRgb(165, 0, 0);
            if (Tema == 2)
                return Color.FromRgb(165, 0, 0);
            if (Tema == 3)
                return Color.FromRgb(165, 0, 0);
            if (Tema == 4)
                return Color.Green;
            else
                return Color.Black;
        }

        /// <summary>
        /// Themes 1 to 4 all use the diamond image for white stones; other values use the default
        /// white stone.
        /// </summary>
        public string ImagenPiedraBlanca()
        {
            if (Tema== 1)
                return "diamondTrans.png";
            if (Tema == 2)
                return "diamondTrans.png";
            if (Tema == 3)
                return "diamondTrans.png";
            if (Tema == 4)
                return "diamondTrans.png";
            else
                return "BlancaTrans48.png";
        }

        /// <summary>
        /// Each of themes 1 to 4 has its own coloured jewel for black stones; other values use the
        /// default black stone.
        /// </summary>
        public string ImagenPiedraNegra()
        {
            if (Tema == 1)
                return "joyaGreen.png";
            if (Tema == 2)
                return "joyaYellow.png";
            if (Tema == 3)
                return "joyaBlue.png";
            if (Tema == 4)
                return "joyaRed.png";
            else
                return "NegraTrans48.png";
        }
    }
}
