/*
 * Holds one problem's display state for data binding, and each setter raises PropertyChanged only
 * when the value changes. Two stored values drive the icon names. The attempt count picks the
 * attempts icon. ImagenMarcado may name a combined bookmark-and-bug image, and it is split into
 * two separate icons.
 */
using System.ComponentModel;

namespace GoMaster
{
    public class ProblemaViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        string _ImagenResolucion;
        public string ImagenResolucion { get { return _ImagenResolucion; } set { if (_ImagenResolucion != value) { _ImagenResolucion = value; OnPropertyChanged("ImagenResolucion"); } } }

        string _SIdProblema;
        public string SIdProblema { get { return _SIdProblema; } set { if (_SIdProblema != value) { _SIdProblema = value; OnPropertyChanged("SIdProblema"); } } }


        string _StrFecha;
        public string StrFecha { get { return _StrFecha; } set { if (_StrFecha != value) { _StrFecha = value; OnPropertyChanged("StrFecha"); } } }


        int _Intentos;
        /// <summary>
        /// ImagenIntentos is computed from this count, so it is re-signalled too.
        /// </summary>
        public int Intentos { get { return _Intentos; } set { if (_Intentos != value) { _Intentos = value; OnPropertyChanged("Intentos"); OnPropertyChanged("ImagenIntentos"); } } }


        string _ImagenMarcado;
        /// <summary>
        /// Any count above zero shows close.png, and zero or less shows the blank cuadro64.png.
        /// </summary>
        public string ImagenIntentos { get { if (_Intentos > 0) return "close.png"; else return "cuadro64.png"; } }
        /// <summary>
        /// Both split icons read this value, so a change re-signals them as well.
        /// </summary>
        public string ImagenMarcado { get { return _ImagenMarcado; } set { if (_ImagenMarcado != value) { _ImagenMarcado = value; OnPropertyChanged("ImagenMarcado"); OnPropertyChanged("ImagenSoloMarcado"); OnPropertyChanged("ImagenSoloBug"); } } }
        
        /// <summary>
        /// markBug64.png carries both marks, so it turns on the bookmark here and the bug in
        /// ImagenSoloBug. Any other value, null included, falls back to cuadro64.png.
        /// </summary>
        public string ImagenSoloMarcado { get { if (_ImagenMarcado == "bookmark.png" || _ImagenMarcado == "markBug64.png") return "bookmark.png"; else return "cuadro64.png"; } }
        public string ImagenSoloBug { get { if (_ImagenMarcado == "bugB64.png" || _ImagenMarcado == "markBug64.png") return "bugB64.png"; else return "cuadro64.png"; } }

        string _StrTiempoResolucion;
        public string StrTiempoResolucion { get { return _StrTiempoResolucion; } set { if (_StrTiempoResolucion != value) { _StrTiempoResolucion = value; OnPropertyChanged("StrTiempoResolucion"); } } }
        int _IdProblema;
        public int IdProblema { get { return _IdProblema; } set { if (_IdProblema != value) { _IdProblema = value; OnPropertyChanged("IdProblema"); } } }

        int _IdColeccionReal;
        public int IdColeccionReal { get { return _IdColeccionReal ; } set { if (_IdColeccionReal != value) { _IdColeccionReal = value; OnPropertyChanged("IdColeccionReal"); } } }
        int _IdProblemaReal;
        public int IdProblemaReal { get { return _IdProblemaReal; } set { if (_IdProblemaReal != value) { _IdProblemaReal = value; OnPropertyChanged("IdProblemaReal"); } } }
        string _NombreColeccion;
        public string NombreColeccion { get { return _NombreColeccion; } set { if (_NombreColeccion != value) { _NombreColeccion = value; OnPropertyChanged("NombreColeccion"); } } }

        /// <summary>
        /// With no handler attached, the null-conditional invoke makes this do nothing.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); }
    }
}
