using System.Drawing; //Para Point

namespace GoMaster
{
    public class Ko
    {
        /// <summary>
        /// A Point is a value type, so the stored point is a copy of whatever was passed in.
        /// </summary>
        public Point punto;  //Punto encima del tablero indicando el Ko
        //Cuando coincide con uno de los puntos de abajo este indicará que en dicho
        //punto no se podrá colocar la piedra.

        public bool Activo    //Indica si el Ko está activo
        {
            get;
            set;
        }

        /// <summary>
        /// The default ko sits at (0, 0) but is inactive, so that point is not blocked.
        /// </summary>
        public Ko ()
            : this(0, 0)
        { 
            this.Activo = false;
        }

        public Ko (Point pos)
        {
            this.punto = pos;
            this.Activo = true;
        }

        /// <summary>
        /// This constructor leaves Activo at its default of false, unlike the Point constructor.
        /// </summary>
        public Ko (int x, int y)
        {
            this.punto = new Point(x, y);
        }

        /// <summary>
        /// Reassigning always activates the ko; Desactivar keeps the old point and only clears the
        /// flag.
        /// </summary>
        public void Asignar (Point pos)
        {
            this.punto = pos;
            this.Activo = true;
        }
        public void Desactivar ()
        {
            this.Activo = false;
        }
        public int X
        {
            get
            {
                return this.punto.X;
            }
        }

        public int Y
        {
            get
            {
                return this.punto.Y;
            }
        }
    }
}
