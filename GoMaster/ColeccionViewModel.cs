/*
 * Wraps one Coleccion record for data binding. The constructor copies its fields and derives three
 * values from them: the first-attempt percentage, the failures-per-solve text and the untried
 * count. After that, each setter compares with the stored value and, only when it differs, raises
 * PropertyChanged for itself and for every computed property that reads it. The computed
 * properties include the two bar rectangles, the n/m text and the star flags. Their getters read
 * the backing fields, so setting a count is enough to refresh them.
 */
using System.ComponentModel;

using Xamarin.Forms;

namespace GoMaster
{
    public class ColeccionViewModel : INotifyPropertyChanged
    {   public event PropertyChangedEventHandler PropertyChanged;

        // identificador de la coleccion
        public int Id { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public int Nivel { get; set; }
        int _NumProblemas;
        /// <summary>
        /// The bars and the fraction text divide by this total, so a change re-signals them along
        /// with the count.
        /// </summary>
        public int NumProblemas { get { return _NumProblemas; } set { if (_NumProblemas != value) { _NumProblemas = value; OnPropertyChanged("NumProblemas"); OnPropertyChanged("LBporcentaje1a"); OnPropertyChanged("LBporcentajeResueltos"); OnPropertyChanged("FraccionProgreso"); } } }
        public bool Bloqueada { get; set; }
        public string Carpeta { get; set; }
        public int NumCifras { get; set; }
        public int NumProblemaIni { get; set; }
        public int NumProblemaFin { get; set; }

        public int _Porcentaje;
        /// <summary>
        /// Completion and first-attempt rate together decide the stars, so this setter and the
        /// Porcentaje1a one re-signal all three star flags.
        /// </summary>
        public int Porcentaje { get { return _Porcentaje; } set { if (_Porcentaje != value) { _Porcentaje = value; OnPropertyChanged("Porcentaje"); OnPropertyChanged("Estralla1visible"); OnPropertyChanged("Estralla2visible"); OnPropertyChanged("Estralla3visible"); } } }
        int _Porcentaje1a ;
        public int Porcentaje1a { get { return _Porcentaje1a; } set { if (_Porcentaje1a != value) { _Porcentaje1a = value; OnPropertyChanged("Porcentaje1a"); OnPropertyChanged("Estralla1visible"); OnPropertyChanged("Estralla2visible"); OnPropertyChanged("Estralla3visible"); } } }
        string _FallosPorAciertoTexto;
        public string FallosPorAciertoTexto { get { return _FallosPorAciertoTexto; } set { if (_FallosPorAciertoTexto != value) { _FallosPorAciertoTexto = value; OnPropertyChanged("FallosPorAciertoTexto"); } } }
       
        /// <summary>
        /// A star needs Porcentaje at least 100 and a first-attempt rate strictly above a
        /// threshold. This flag uses TERCERA, the one NumEstrellas needs for three stars, while
        /// Estralla3visible uses PRIMERA, the one for a single star.
        /// </summary>
        public bool Estralla1visible { get { return _Porcentaje >= 100 && _Porcentaje1a > Constants.PorcentajeEstrella.TERCERA ; }}
        public bool Estralla2visible { get { return _Porcentaje >= 100 && _Porcentaje1a > Constants.PorcentajeEstrella.SEGUNDA; } }
        public bool Estralla3visible { get { return _Porcentaje >= 100 && _Porcentaje1a > Constants.PorcentajeEstrella.PRIMERA; } }
        int _NumFallados;
        public int NumFallados { get { return _NumFallados; } set { if (_NumFallados != value) { _NumFallados = value; OnPropertyChanged("NumFallados"); } } }
                
        int _NumFallosTotales;
        public int NumFallosTotales { get { return _NumFallosTotales; } set { if (_NumFallosTotales != value) { _NumFallosTotales = value; OnPropertyChanged("NumFallosTotales"); } } }

        /// <summary>
        /// The width is the fraction of problems solved at first try: 3 of 12 gives 0.25, and with
        /// none it stays 0 without dividing. The height is fixed at 1.
        /// </summary>
        public Rectangle LBporcentaje1a { get { double fraccion = 0d; if (_Resueltos1a > 0) fraccion = 1d * _Resueltos1a / _NumProblemas; return new Rectangle(0,0, fraccion, 1 ); } }
        /// <summary>
        /// Like the bar above, but it counts first- and second-attempt solves together: 3 plus 2
        /// out of 20 gives 0.25.
        /// </summary>
        public Rectangle LBporcentajeResueltos { get { double fraccion = 0d; if (_Resueltos1a + _Resueltos2a > 0) fraccion = 1d * (_Resueltos1a+_Resueltos2a) / _NumProblemas; return new Rectangle(0, 0, fraccion, 1); } }
        int _Resueltos1a;
        /// <summary>
        /// Both bar widths and the fraction text use this count, so all are re-signalled.
        /// </summary>
        public int Resueltos1a { get { return _Resueltos1a; } set { if (_Resueltos1a != value) { _Resueltos1a = value; OnPropertyChanged("Resueltos1a"); OnPropertyChanged("LBporcentaje1a"); OnPropertyChanged("LBporcentajeResueltos"); OnPropertyChanged("FraccionProgreso"); } } }
        int _Resueltos2a;
        public int Resueltos2a { get { return _Resueltos2a; } set { if (_Resueltos2a != value) { _Resueltos2a = value; OnPropertyChanged("Resueltos2a"); OnPropertyChanged("LBporcentaje1a"); OnPropertyChanged("LBporcentajeResueltos"); OnPropertyChanged("FraccionProgreso"); } } }


        string _NivelTexto;
        public string NivelTexto { get { return _NivelTexto; } set { if (_NivelTexto != value) { _NivelTexto = value; OnPropertyChanged("NivelTexto"); } } }


        int _NoIntentados;
        public int NoIntentados { get { return _NoIntentados; } set { if (_NoIntentados != value) { _NoIntentados = value; OnPropertyChanged("NoIntentados"); } } }

        string _IconoImagen ;

        /// <summary>
        /// This setter and the ColorFondo one raise no PropertyChanged, so a bound view gets the
        /// value only when it reads it.
        /// </summary>
        public string IconoImagen { get { return _IconoImagen; } set { if (_IconoImagen != value) { _IconoImagen = value; } } }
        Color _ColorFondo;

        public Color ColorFondo { get { return _ColorFondo; } set { if (_ColorFondo != value) { _ColorFondo = value; } } }


       /// <summary>
       /// Built on each read, so 5 first-attempt and 3 second-attempt solves of 20 problems give
       /// "8/20".
       /// </summary>
       public string FraccionProgreso { get { return string.Format("{0}/{1}", (_Resueltos1a + _Resueltos2a).ToString(), _NumProblemas.ToString()); } }

        /// <summary>
        /// Devuelve el numero de estrellas que tiene una coleccion
        /// </summary>
        public int NumEstrellas { get { if (_Porcentaje >= 100 && _Porcentaje1a > Constants.PorcentajeEstrella.TERCERA) return 3; else if (_Porcentaje >= 100 && _Porcentaje1a > Constants.PorcentajeEstrella.SEGUNDA) return 2; else if (_Porcentaje >= 100 && _Porcentaje1a > Constants.PorcentajeEstrella.PRIMERA) return 1; else return 0; } }

        int _TotalEstrellas;
        /// <summary>
        /// Cuantas estrellas lleva ganado
        /// </summary>
        public int TotalEstrellas { get { return _TotalEstrellas; } set { if (_TotalEstrellas != value) { _TotalEstrellas = value; OnPropertyChanged("TotalEstrellas"); } } }

        string _TotalColeccionesCompletadas;
        /// <summary>
        /// n/m       n de colecciones que ha completado del total
        /// </summary>
        public string TotalColeccionesCompletadas { get { return _TotalColeccionesCompletadas; } set { if (_TotalColeccionesCompletadas != value) { _TotalColeccionesCompletadas = value; OnPropertyChanged("TotalColeccionesCompletadas"); } } }

        string _PorcentajeColeccionesCompletadas;
        /// <summary>
        /// xx x% de las colecciones ya completadas al 100% con al menos 1 estrella
        /// </summary>
        public string PorcentajeColeccionesCompletadas { get { return _PorcentajeColeccionesCompletadas; } set { if (_PorcentajeColeccionesCompletadas != value) { _PorcentajeColeccionesCompletadas = value; OnPropertyChanged("PorcentajeColeccionesCompletadas"); } } }



        /// <summary>
        /// The notifications raised by the setters here reach no handler, since nothing can
        /// subscribe before the constructor returns.
        /// </summary>
        public ColeccionViewModel( Coleccion col)
        {
            Bloqueada = col.Bloqueada;
            Carpeta = col.Carpeta;
            Descripcion = col.Descripcion;
            Id = col.Id;
            Nivel = col.Nivel;
            NivelTexto = col.NivelTexto;
            Nombre = col.Nombre;
            NumCifras = col.NumCifras;
            NumProblemaFin = col.NumProblemaFin;
            NumProblemaIni = col.NumProblemaIni;
            NumProblemas = col.NumProblemas;
            Porcentaje = col.Porcentaje;
            // This is the share of solves made at first try, in whole percent truncated by integer
            // division: 3 and 1 give 100*3/4 = 75, and 2 and 1 give 66. When Resueltos1a is zero
            // the result is 0 without dividing.
            Porcentaje1a = col.Resueltos1a == 0 ? 0 : 100 * col.Resueltos1a / (col.Resueltos1a + col.Resueltos2a);

            Resueltos1a = col.Resueltos1a;
            Resueltos2a = col.Resueltos2a;

            NumFallosTotales = col.NumFallosTotales;
            NumFallados = col.NumFallados;
            // Failures per second-attempt solve, with two decimals in the current culture's
            // format: 7 over 2 gives 3.50. With no second-attempt solves the text is 0.00 instead
            // of a division.
            FallosPorAciertoTexto = (col.Resueltos2a == 0 ? 0d : (double)col.NumFallosTotales / col.Resueltos2a).ToString("0.00");
            // Problems neither solved nor failed count as untried: 20 less 5, 3 and 2 leaves 10.
            NoIntentados = col.NumProblemas - col.Resueltos1a - col.Resueltos2a - col.NumFallados;
            IconoImagen = col.IconoImagen;
            ColorFondo = col.ColorFondo;

        }


        protected virtual void OnPropertyChanged(string propertyName)
        {   PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));  }
    }
}
