using System.ComponentModel;
using Xamarin.Forms;

namespace GoMaster
{
    /// <summary>
    /// Representa una coleccion de problemas de Go
    /// </summary>
    public class Coleccion : INotifyPropertyChanged
    {
        // Esta clase implementa INotifyPropertyChanged para monitorizar cambios en las propiedades de resolucion

        /// <summary>
        /// Se produce ante un cambio de valor de una propiedad (para la que esta implementado el INotifyPropertyChanged))
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Dispara el evento de cambio de valor de propiedad
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // PropertyChanged is null while nothing is subscribed. The check avoids a
            // NullReferenceException when no binding is attached.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// NumEstrellas reads this field directly. Writing it outside the Porcentaje setter raises
        /// no PropertyChanged.
        /// </summary>
        public int _Porcentaje;       // de resolucion

        /// <summary>
        /// Only these counters and Porcentaje notify. Bloqueada and the other auto-properties
        /// change without raising PropertyChanged.
        /// </summary>
        private int _Resueltos1a;
        private int _Resueltos2a;
        private int _NumFallados;
        private int _NumFallosTotales;

        /// <summary>
        /// Id secuencial de la colección (para relacionarla con la tabla Resolucion)
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Nombre que aparecerá en el boton para abrir la colección
        /// </summary>
        public string Nombre { get; set; }
        /// <summary>
        /// Descripción que aparecerá en la página de la colección
        /// </summary>
        public string Descripcion { get; set; }
        /// <summary>
        /// Nivel de dificultad de la colección
        /// </summary>
        public int Nivel { get; set; }
        /// <summary>
        /// Número de problemas de la colección (calculada a partir de NumProblemaIni y NumProblemaFin)
        /// </summary>
        public int NumProblemas
        {
            // Both ends are inclusive: NumProblemaIni 1 and NumProblemaFin 50 give 50 problems. If
            // NumProblemaFin is below NumProblemaIni the count is zero or negative.
            get { return 1 + NumProblemaFin - NumProblemaIni; }
        }
        /// <summary>
        /// Indica si la colección está bloqueada
        /// </summary>
        public bool Bloqueada { get; set; } // de resolucion

        // Parametros para formar los nombres de fichero de problemas

        /// <summary>
        /// Carpeta dentro de Assembly Resource que contiene los ficheros de problemas de esta colección
        /// </summary>
        public string Carpeta { get; set; }
        /// <summary>
        /// Prefijo de los ficheros de problemas de esta colección
        /// </summary>
        public string PrefijoFicheros { get; set; }
        /// <summary>
        /// Número de dígitos del identificador numérico incrustado en el nombre de los ficheros de problemas
        /// </summary>
        public int NumCifras { get; set; }
        /// <summary>
        /// Número del primer problema de los ficheros de problemas
        /// </summary>
        public int NumProblemaIni { get; set; }
        /// <summary>
        /// Número del último problema de los ficheros de problemas
        /// </summary>
        public int NumProblemaFin { get; set; }

        /// <summary>
        /// Nombre de la imagen icono asociado a esta colección
        /// </summary>
        public string IconoImagen { get; set; }
        /// <summary>
        /// Color de fondo de esta colección
        /// </summary>
        public Color ColorFondo { get; set; }

        /// <summary>
        /// Orden ascendente de la colección en la lista de colecciones
        /// </summary>
        public int Orden { get; set; }

        /// <summary>
        /// propiedad ligada al evento de cambio de valor
        /// </summary>
        public int Porcentaje       // de resolucion
        {
            get 
            {
                return _Porcentaje;
            }
            set
            {
                // Raises PropertyChanged only on a real change, so assigning the same value again
                // notifies nobody. The other counters follow the same rule.
                if (_Porcentaje != value)
                {
                    _Porcentaje = value;
                    // Dispara el evento de cambio de valor de propiedad
                    OnPropertyChanged("Porcentaje");    
                }
                _Porcentaje = value;
            }
        }

        /// <summary>
        /// propiedad ligada al evento de cambio de valor
        /// </summary>
        public int Resueltos1a
        {
            get
            {
                return _Resueltos1a;
            }
            set
            {
                if (_Resueltos1a != value)
                {
                    _Resueltos1a = value;
                    // Dispara el evento de cambio de valor de propiedad
                    OnPropertyChanged("Resueltos1a");    
                }
                _Resueltos1a = value;
            }
        }
        /// <summary>
        /// propiedad ligada al evento de cambio de valor
        /// </summary>
        public int Resueltos2a
        {
            get
            {
                return _Resueltos2a;
            }
            set
            {
                if (_Resueltos2a != value)
                {
                    _Resueltos2a = value;
                    // Dispara el evento de cambio de valor de propiedad
                    OnPropertyChanged("Resueltos2a");    
                }
                _Resueltos2a = value;
            }
        }
        /// <summary>
        /// propiedad ligada al evento de cambio de valor
        /// </summary>
        public int NumFallados
        {
            get
            {
                return _NumFallados;
            }
            set
            {
                if (_NumFallados != value)
                {
                    _NumFallados = value;
                    // Dispara el evento de cambio de valor de propiedad
                    OnPropertyChanged("NumFallados");    
                }
                _NumFallados = value;
            }
        }
        /// <summary>
        /// propiedad ligada al evento de cambio de valor
        /// </summary>
        public int NumFallosTotales
        {
            get
            {
                return _NumFallosTotales;
            }
            set
            {
                if (_NumFallosTotales != value)
                {
                    _NumFallosTotales = value;
                    // Dispara el evento de cambio de valor de propiedad
                    OnPropertyChanged("NumFallosTotales");    
                }
                _NumFallosTotales = value;
            }
        }

        /// <summary>
        /// Propiedad calculada que obtiene el texto corto del nivel
        /// </summary>
        public string NivelTexto { get { return Utils.StrNivelCorto(this.Nivel); } }

        /// <summary>
        /// Propiedad calculada que obtiene el número de estrellas a partir de porcentaje y resueltos de 1a/2a
        /// </summary>
        public int NumEstrellas
        {
            get
            {
                // First-attempt share of solved problems as a truncated integer percentage. The
                // thresholds are strict: 9 first-attempt and 1 second-attempt solves give 900 / 10
                // = 90, which is not above 90, so the result is 2 stars. Because &&
                // short-circuits, the ratio is only computed once Porcentaje reaches 100. Below
                // that the result is always 0.
                if (_Porcentaje >= 100 && ((_Resueltos1a * 100) / (_Resueltos1a + _Resueltos2a)) > Constants.PorcentajeEstrella.TERCERA) // supera 90% primer intento?
                    return 3;
                if (_Porcentaje >= 100 && ((_Resueltos1a * 100) / (_Resueltos1a + _Resueltos2a)) > Constants.PorcentajeEstrella.SEGUNDA) // supera 70% primer intento?
                    return 2;
                // Exactly 50% still gives 0 stars. For example, 5 first-attempt and 5
                // second-attempt solves give 500 / 10 = 50.
                if (_Porcentaje >= 100 && ((_Resueltos1a * 100) / (_Resueltos1a + _Resueltos2a)) > Constants.PorcentajeEstrella.PRIMERA) // supera 50% primer intento?
                    return 1;
                else
                    return 0;
            }
        }
    }
}
