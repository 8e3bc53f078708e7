using System.Collections.Generic;
using System.Drawing; //Para Point

namespace GoMaster
{
    /// <summary>
    /// One played move plus the game state before it, so undoing restores position, ko, status,
    /// comment and markers.
    /// </summary>
    public class Movimiento
    {
        public Point Lugar;                             //Posición donde se ha colocado la piedra
        /// <summary>
        /// Points of the stones captured by this move, to be put back on undo.
        /// </summary>
        public List<Point> ListComidas;         //Lista de las piedras que se han comido con el movimiento
        public bool EsBlanca;                           //Si la piedra es blanca o negra

        //Variables para tener en cuenta la posición y otras variables del juego en el momento
        //para poder dejarlo sin cambios en caso de que deshagamos el movimiento
        public Posicion PosicionAntesMovimiento;
        public Ko KoAntesMovimiento;
        public Estado EstadoAntesMovimiento;

        /// <summary>
        /// Comment shown before the move, restored on undo.
        /// </summary>
        public string ComentarioAntesMovimiento;

        public List<Point> ListCirculos;  //Lista de las marcas tipo circulo en el tablero
        public List<Point> ListCuadrados; //Lista de las marcas tipo cuadrado en el tablero
        public List<Point> ListTriangulos;//Lista de las marcas tipo triángulo en el tablero

        public Movimiento ()
        {

        }
    }
}
