using System;

namespace GoMaster
{
    public class Problema
    {
        public Resolucion Resolucion  // Resolucion que apunta a un problema en concreto, 
        {                              // usado en listados de problemas especiales: bookmarks y bugs
            get;
            set;
        }
        public int IdColeccion
        {
            get;
            set;
        }
        public int IdProblema //Tambien letra "#"
        {
            get;
            set;
        }
        public string SIdProblema  // Para mostrar el nº de problema
        {
            get
            {
                // Pads to at least three digits, e.g. 7 gives "#007" and 1234 stays "#1234".
                return "#" + IdProblema.ToString().PadLeft(3).Replace(' ', '0');
            }
        }
        public Problema()
        {

        }
    }
}
