using System;
using System.Linq;
using System.Collections.Generic;

using System.Drawing;

using GoMaster.Idiomas;

namespace GoMaster
{
	public class Tablero
	{
		public int[,] Board;
		Point Lugar;
		List<Movimiento> ListaMovimientos = new List<Movimiento>();
		List<Point> Comidas = new List<Point>();
		bool MueveBlanca;
		public Point Ultima;

		public int Size;

		public PageJuego PaginaJuego;

		public Ko Ko = new Ko();

		public Collection CollectionSGF;
		public Posicion PosicionActual;

		// Sólo se utiliza en el algoritmo de recorrer un árbol
		public List<Posicion> SiguientesMovimientos;

		//Determina si el jugador lleva la piedra negra o la blanca
		public Bando BandoJugador;

		//Estado de la resolución de problemas
		public Estado EstadoProblema;     // Si el problema está resuelto o no. O si el problema no tiene solución
		public Estado EstadoProblemaPrevio;

		public Point SupIzq = new Point(1, 1);
		public Point InfDer = new Point(13, 13);

		public Point SupIzqBot = new Point(1, 1);
		public Point InfDerBot = new Point(13, 13);

		public void ActualizarEstadoProblemaPrevio()
		{
			if (EstadoProblemaPrevio == Estado.Resuelto1) {
				return;
			}
			if (EstadoProblemaPrevio == Estado.Resuelto2) {
				return;
			}
			if (EstadoProblemaPrevio == Estado.Fallado || EstadoProblemaPrevio == Estado.FalladoFin) {
				if (EstadoResuelto) {
					EstadoProblemaPrevio = EstadoProblema;
				}
				return;
			}
			EstadoProblemaPrevio = EstadoProblema; // En cualquier otro caso
		}

		public bool EstadoFallado
		{
			get {
				if (EstadoProblema == Estado.Fallado || EstadoProblema == Estado.FalladoFin)
				{
					return true;
				}
				return false;
			}
		}

		public bool Resuelto2oPeor
		{
			get
			{
				if (EstadoProblema == Estado.Fallado || EstadoProblema == Estado.FalladoFin || EstadoProblema == Estado.Resuelto2 || FalladoPreviamente)
				{
					return true;
				}
				return false;
			}
		}

		public bool EstadoResuelto
		{
			get
			{
				if (EstadoProblema == Estado.Resuelto1 || EstadoProblema == Estado.Resuelto2)
				{
					return true;
				}
				return false;
			}
		}

		public bool FalladoPreviamente
		{
			get
			{
				if (EstadoFallado || EstadoProblemaPrevio == Estado.Fallado || EstadoProblemaPrevio == Estado.FalladoFin || EstadoProblemaPrevio == Estado.Resuelto2)
				{
					return true;
				}
				return false;
			}
		}

		public bool ResueltoPreviamente
		{
			get
			{
				if (EstadoResuelto || EstadoProblemaPrevio == Estado.Resuelto1 || EstadoProblemaPrevio == Estado.Resuelto2)
				{
					return true;
				}
				return false;
			}
		}

		public Tablero(PageJuego pageJuego, int size)
		{
			PaginaJuego = pageJuego;
			Size = size;
			// The array carries a one-cell frame on every side, so playable points run 1..size and
			// neighbour lookups from an edge stone land on a border cell instead of going out of
			// range.
			Board = new int[size + 2, size + 2];

			for (int i = 0; i < (size + 2); i++)
			{
				// Value 3 marks the frame; SePuedePonerDebidoA treats it as blocking, and since it
				// never equals 0, 1 or 2, liberty and group walks stop there.
				Board[i, 0] = Constants.Piedra.FUERA; /*ilegal*/ Board[i, size + 1] = Constants.Piedra.FUERA; /*ilegal*/
				Board[0, i] = Constants.Piedra.FUERA; /*ilegal*/ Board[size + 1, i] = Constants.Piedra.FUERA; /*ilegal*/
			}
		}

		public Tablero(int size)
		{
			Size = size;
			Board = new int[size + 2, size + 2];

			for (int i = 0; i < (size + 2); i++)
			{
				Board[i, 0] = Constants.Piedra.FUERA; /*ilegal*/ Board[i, size + 1] = Constants.Piedra.FUERA; /*ilegal*/
				Board[0, i] = Constants.Piedra.FUERA; /*ilegal*/ Board[size + 1, i] = Constants.Piedra.FUERA; /*ilegal*/
			}
		}

		public Tablero(PageJuego pageJuego, string sgf)
		{
			PaginaJuego = pageJuego;
			Size = 19;
			Board = new int[Size + 2, Size + 2];

			for (int i = 0; i < (Size + 2); i++)
			{
				Board[i, 0] = Constants.Piedra.FUERA; /*ilegal*/ Board[i, Size + 1] = Constants.Piedra.FUERA; /*ilegal*/
				Board[0, i] = Constants.Piedra.FUERA; /*ilegal*/ Board[Size + 1, i] = Constants.Piedra.FUERA; /*ilegal*/
			}

			Collection collectionSGF = new Collection(sgf);
			CollectionSGF = collectionSGF;

			foreach (Node nodo in collectionSGF.LArboles[0].Secuencia.LNodos)
			{
				foreach (Property propiedad in nodo.LPropiedades)
				{
					// Registrar blancas
					if (propiedad.PropertyId == PropertyId.AW)
					{
						foreach (string punto in propiedad.LValores)
						{
							// Setup stones go through RegistrarPiedra, which captures but never
							// records a move, so undo can never take them off the board.
							RegistrarPiedra(sgfPunto2Point(punto), true);
						}
					}

					// Registrar negras
					if (propiedad.PropertyId == PropertyId.AB)
					{
						foreach (string punto in propiedad.LValores)
						{
							RegistrarPiedra(sgfPunto2Point(punto), false);
						}
					}

					if (propiedad.PropertyId == PropertyId.C)
					{
						foreach (string comentario in propiedad.LValores)
						{
							PaginaJuego.MostrarComentario(comentario);
						}
					}
				}
			}
			Inicializaciones();
		}

		public Tablero(string sgf)
		{
			Size = 19;
			Board = new int[Size + 2, Size + 2];

			for (int i = 0; i < (Size + 2); i++)
			{
				Board[i, 0] = Constants.Piedra.FUERA; /*ilegal*/ Board[i, Size + 1] = Constants.Piedra.FUERA; /*ilegal*/
				Board[0, i] = Constants.Piedra.FUERA; /*ilegal*/ Board[Size + 1, i] = Constants.Piedra.FUERA; /*ilegal*/
			}

			Collection collectionSGF = new Collection(sgf);
			CollectionSGF = collectionSGF;

			foreach (Node nodo in collectionSGF.LArboles[0].Secuencia.LNodos)
			{
				foreach (Property propiedad in nodo.LPropiedades)
				{
					// Registrar blancas
					if (propiedad.PropertyId == PropertyId.AW)
					{
						foreach (string punto in propiedad.LValores)
						{
							// This constructor has no page; PonerPiedra records a move through
							// RegistrarMovimiento, which then skips the page.
							PonerPiedra(sgfPunto2Point(punto), true);
						}
					}

					// Registrar negras
					if (propiedad.PropertyId == PropertyId.AB)
					{
						foreach (string punto in propiedad.LValores)
						{
							PonerPiedra(sgfPunto2Point(punto), false);
						}
					}
				}
			}

			Inicializaciones();
		}

		void Inicializaciones()
		{
			SiguientesMovimientos = GetSiguientesMovimientos(CollectionSGF);
			BandoJugador = GetBandoJugador(CollectionSGF);
			MueveBlanca = BandoJugador == Bando.BLANCO;

			// Comprobar Si Tiene Solución
			bool tieneSolucion = ContieneSolucion(CollectionSGF.LArboles);
			// Without a page (the constructor that takes only the SGF) nothing is shown.
			PaginaJuego?.MostrarMensaje(tieneSolucion ? "Tiene Solución" : "No tiene Solución");

			// Actualizar los demás estados
			if (tieneSolucion) {EstadoProblema = Estado.NoIniciado;
			} else { EstadoProblema = Estado.Error; }
			PaginaJuego?.MostrarEstado(EstadoProblema);

			// Recortar Tablero
			Rectangle rectanguloContenedorTotal = AreaContenedora(CollectionSGF.LArboles);
			Rectangle rectanguloContenedorBotones = AreaContenedoraBotones(CollectionSGF.LArboles);

			// The view keeps two empty lines around every stone and move in the whole tree. For
			// example, stones spanning columns 3..7 give columns 1..9 before clamping.
			int PreleftIntersecciones = rectanguloContenedorTotal.X - 2;
			int PosrightIntersecciones = rectanguloContenedorTotal.Right + 2;
			int PretopIntersecciones = rectanguloContenedorTotal.Y - 2;
			int PosbotIntersecciones = rectanguloContenedorTotal.Bottom + 2;

			// The button area uses a one-line margin and only counts B and W moves, not the setup
			// stones.
			int PreleftBotones = rectanguloContenedorBotones.X - 1;
			int PosrightBotones = rectanguloContenedorBotones.Right + 1;
			int PretopBotones = rectanguloContenedorBotones.Y - 1;
			int PosbotBotones = rectanguloContenedorBotones.Bottom + 1;

			// Control de Tamaños Mínimos del tablero
			if (PreleftIntersecciones < 1) { PreleftIntersecciones = 1; }
			if (PretopIntersecciones < 1) { PretopIntersecciones = 1; }
			if (PosrightIntersecciones > Size) { PosrightIntersecciones = Size; }
			if (PosbotIntersecciones > Size) { PosbotIntersecciones = Size; }

			// Control de compensación vertical y horizontal de los márgenes de intersecciones
			if (PreleftBotones < 1) { PreleftBotones = 1; }
			if (PretopBotones < 1) { PretopBotones = 1; }
			if (PosrightBotones > Size) { PosrightBotones = Size; }
			if (PosbotBotones > Size) { PosbotBotones = Size; }

			// Control de la forma del tablero
			while ((PosrightIntersecciones - PreleftIntersecciones) > (PosbotIntersecciones - PretopIntersecciones))
			{
				// Growing the bottom here can push past Size, so the clamp after the loops is
				// still needed.
				if(PretopIntersecciones == 1)
				{
					PosbotIntersecciones++;
				}
				else
				{
					PretopIntersecciones--;
				}

			}

			while ((PosrightIntersecciones - PreleftIntersecciones) < (PosbotIntersecciones - PretopIntersecciones))
			{
                if (PreleftIntersecciones == 1)
                {
                    PosrightIntersecciones++;
                }
                else
                {
                    PreleftIntersecciones--;
                }
			}

			// Control de Tamaños Mínimos del tablero
			if (PreleftIntersecciones < 1) { PreleftIntersecciones = 1; }
			if (PretopIntersecciones < 1) { PretopIntersecciones = 1; }
			if (PosrightIntersecciones > Size) { PosrightIntersecciones = Size; }
			if (PosbotIntersecciones > Size) { PosbotIntersecciones = Size; }

			SupIzq = new Point(PreleftIntersecciones, PretopIntersecciones);
			InfDer = new Point(PosrightIntersecciones, PosbotIntersecciones);

            SupIzqBot = new Point(PreleftBotones, PretopBotones);
            InfDerBot = new Point(PosrightBotones, PosbotBotones);
		}

		public void Poner(int color, Point p)
		{
			Board[p.X, p.Y] = color;
		}

		/// <summary>
		/// Cuenta Libertades de una piedra y sus adyacentes del mismo color
		/// </summary>
		/// <param name="p">Coordenada de la piedra</param>
		public int Libertades(Point p)
		{
			// The lists start empty on purpose, because the recursive overload skips any point
			// already in the group list.
			List<Point> grupo = new List<Point>();
			List<Point> libres = new List<Point>();
			return Libertades(p, ref grupo, ref libres);
		}

		/// <summary>
		/// Registra las piedras del grupo en la coordenada en grupo y libertades en libs
		/// </summary>
		/// <param name="p">Coordenanda donde se busca las libertades</param>
		/// <param name="grupo">Lista donde se guardan las piedras del grupo.</param>
		/// <param name="libs">Lista donde se guardan las libertades del grupo.</param>
		public int Libertades(Point p, ref List<Point> grupo, ref List<Point> libs)
		{
			// The count is the number of distinct empty neighbours of the group. A point already
			// in libs is added to the list only once, so the decrement cancels the increment and
			// it is counted once.
			int l = 0;
			int c = Board[p.X, p.Y];

			// Returning 0 for a point already visited stops the recursion from looping between
			// neighbours of the same colour.
			if (grupo.Contains(p))
			{
				return 0;
			}
			else
			{
				grupo.Add(p);
			}

			// Neighbours that hold the other colour or the frame value 3 add nothing to the count.
			if (PiedraEn(Izquierda(p)) == Constants.Piedra.LIBRE)
			{
				if (!libs.Contains(Izquierda(p)))
				{
					libs.Add(Izquierda(p));
				}
				else { l--; }
				l++;
			}
			else if (PiedraEn(Izquierda(p)) == c)
			{
				l += Libertades(Izquierda(p), ref grupo, ref libs);
			}

			if (PiedraEn(Derecha(p)) == Constants.Piedra.LIBRE)
			{
				if (!libs.Contains(Derecha(p)))
				{
					libs.Add(Derecha(p));
				}
				else { l--; }
				l++;
			}
			else if (PiedraEn(Derecha(p)) == c)
			{
				l += Libertades(Derecha(p), ref grupo, ref libs);
			}

			if (PiedraEn(Arriba(p)) == Constants.Piedra.LIBRE)
			{
				if (!libs.Contains(Arriba(p)))
				{
					libs.Add(Arriba(p));
				}
				else { l--; }
				l++;
			}
			else if (PiedraEn(Arriba(p)) == c)
			{
				l += Libertades(Arriba(p), ref grupo, ref libs);
			}

			if (PiedraEn(Abajo(p)) == Constants.Piedra.LIBRE)
			{
				if (!libs.Contains(Abajo(p)))
				{
					libs.Add(Abajo(p));
				}
				else { l--; }
				l++;
			}
			else if (PiedraEn(Abajo(p)) == c)
			{
				l += Libertades(Abajo(p), ref grupo, ref libs);
			}

			return l;
		}
		public bool EsLibre(Point pos)
		{
			return Board[pos.X, pos.Y] == Constants.Piedra.LIBRE;
		}
		public bool EsBlanca(Point pos)
		{
			return Board[pos.X, pos.Y] == Constants.Piedra.BLANCA;
		}
		public bool EsNegra(Point pos)
		{
			return Board[pos.X, pos.Y] == Constants.Piedra.NEGRA;
		}

		/// <summary>
		/// El color del jugador que mueve (cuando es un tablero libre)
		/// </summary>
		public int ColorMueve()
		{
			return (MueveBlanca) ? Constants.Piedra.BLANCA : Constants.Piedra.NEGRA;
		}
		/// <summary>
		/// El color del jugador que no mueve (cuando es un tablero libre)
		/// </summary>
		public int ColorNoMueve()
		{
			return (MueveBlanca) ? Constants.Piedra.NEGRA : Constants.Piedra.BLANCA;
		}
		public int PiedraEn(Point p)
		{
			return Board[p.X, p.Y];
		}

		Point Izquierda(Point p)
		{
			return new Point(p.X - 1, p.Y);
		}

		Point Derecha(Point p)
		{
			return new Point(p.X + 1, p.Y);
		}
		Point Arriba(Point p)
		{
			// Arriba adds to Y and Abajo subtracts from it; PuedePoner and the capture check look
			// in all four directions, so the naming does not change the result.
			return new Point(p.X, p.Y + 1);
		}

		Point Abajo(Point p)
		{
			return new Point(p.X, p.Y - 1);
		}

		/// <summary>
		/// The point is legal if at least one neighbour is empty, is an own group keeping a second
		/// liberty, or is an enemy group in atari that this move would capture. Only one such
		/// neighbour is needed.
		/// </summary>
		public bool PuedePoner(Point pos)
		{
			bool sePuede = false;
			if (SePuedePonerDebidoA(Abajo(pos))) { sePuede = true; }
			if (SePuedePonerDebidoA(Arriba(pos))) { sePuede = true; }
			if (SePuedePonerDebidoA(Izquierda(pos))) { sePuede = true; }
			if (SePuedePonerDebidoA(Derecha(pos))) { sePuede = true; }
			return sePuede;
		}

		// Esta función comprueba que puede mover o poner una pieza en la posición pos
		public bool SePuedePonerDebidoA(Point pos)
		{
			//Si la posición está libre -> puedo poner
			int piedra = PiedraEn(pos);

			if (piedra == Constants.Piedra.LIBRE) { return true; }
			if (piedra == Constants.Piedra.FUERA) { return false; }

			//Si la piedra es de mi color y tiene más de una libertad -> Puedo poner
			if (piedra == ((MueveBlanca) ? Constants.Piedra.BLANCA : Constants.Piedra.NEGRA))
			{
				// The own group currently counts the target point as one of its liberties, so it
				// needs more than one to still breathe after the point is filled.
				if (Libertades(pos) > 1)
				{
					return true;
				}
			}
			else
			{
				// Si la piedra es de otro color y puedo matarla y por tanto poner
				if (Libertades(pos) == 1)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Registra un punto vacío en una posición determinada del board o matriz de piedras.
		/// </summary>
		/// <param name="pos">La posición donde se registrará la piedra vacía</param>
		public void Eliminar(Point pos)
		{
			Board[pos.X, pos.Y] = Constants.Piedra.LIBRE;
		}

		public void MatarGruposAdyacentesA(Point pos, List<Point> lpM)
		{
			// PonerPiedra sets MueveBlanca to the mover before calling this, so the inverted
			// ternary selects the opponent's colour, meaning the groups that can be captured.
			int colorEnemigo = (MueveBlanca) ? Constants.Piedra.NEGRA : Constants.Piedra.BLANCA;
			Point vecino;
			vecino = Abajo(pos);
			// Liberties are read before any stone is placed, so a group that counts exactly 1 has
			// the point being played as its last liberty.
			if (PiedraEn(vecino) == colorEnemigo && Libertades(vecino) == 1)
			{
				MatarGrupoEn(vecino, lpM);
			}
			vecino = Arriba(pos);
			if (PiedraEn(vecino) == colorEnemigo && Libertades(vecino) == 1)
			{
				MatarGrupoEn(vecino, lpM);
			}
			vecino = Izquierda(pos);
			if (PiedraEn(vecino) == colorEnemigo && Libertades(vecino) == 1)
			{
				MatarGrupoEn(vecino, lpM);
			}
			vecino = Derecha(pos);
			if (PiedraEn(vecino) == colorEnemigo && Libertades(vecino) == 1)
			{
				MatarGrupoEn(vecino, lpM);
			}
		}

		public void MatarGrupoEn(Point x, List<Point> lpM)
		{
			List<Point> l = new List<Point>();
			// PiedrasGrupo fills the list passed to it, so a fresh list is needed for each
			// capture.
			PiedrasGrupo(x, l).ForEach(delegate (Point pun)
			{
				lpM.Add(pun);
				Board[pun.X, pun.Y] = Constants.Piedra.LIBRE;
				// PaginaJuego is used without a null check here, so capturing requires a page; the
				// constructors without a page only avoid this when no capture happens.
				this.PaginaJuego.DIBUJARHueco(pun, Size);
			});
		}

		public int NumPiedrasGrupo(Point x)
		{
			List<Point> l = new List<Point>();
			return PiedrasGrupo(x, l).Count();
		}
		public List<Point> PiedrasGrupo(Point pos, List<Point> lnodos)
		{
			// Already-visited points end the recursion. The visited list doubles as the result
			// list.
			if (lnodos.Contains(pos))
			{
				return lnodos;
			}
			else
			{
				lnodos.Add(pos);
			}
			// An empty starting point gives an empty group, even though the point was already
			// added to the list.
			if (PiedraEn(pos) == Constants.Piedra.LIBRE)
			{
				return new List<Point>(); // Vacia
			}
			int color = PiedraEn(pos);
			Point p;
			p = Abajo(pos);
			if (PiedraEn(p) == color)
			{ lnodos = PiedrasGrupo(p, lnodos); }
			p = Arriba(pos);
			if (PiedraEn(p) == color)
			{ lnodos = PiedrasGrupo(p, lnodos); }
			p = Izquierda(pos);
			if (PiedraEn(p) == color)
			{ lnodos = PiedrasGrupo(p, lnodos); }
			p = Derecha(pos);
			if (PiedraEn(p) == color)
			{ lnodos = PiedrasGrupo(p, lnodos); }

			return lnodos;
		}

		/// <summary>
		/// This runs before the stone is placed. A neighbouring single enemy stone in atari means
		/// this move would capture it, and that stone's point becomes a candidate ko point.
		/// </summary>
		public Ko PosicionKo(Point pos)
		{
			Point vecino;
			// A new Ko is returned; this.Ko, the ko before the move, is left as it is.
			Ko ko = new Ko();

			vecino = Abajo(pos);
			if (PosibleKo(vecino))
			{
				ko.Asignar(vecino);
			}

			vecino = Arriba(pos);
			// A second candidate returns at once with the first point kept. The earlier calls to
			// Ko.Asignar presumably set Activo, otherwise this check has no effect.
			if (PosibleKo(vecino)) { if (!ko.Activo) { ko.Asignar(vecino); } else { return ko; } }

			vecino = Izquierda(pos);
			if (PosibleKo(vecino)) { if (!ko.Activo) { ko.Asignar(vecino); } else { return ko; } }

			vecino = Derecha(pos);
			if (PosibleKo(vecino)) { if (!ko.Activo) { ko.Asignar(vecino); } else { return ko; } }

			return ko;
		}

		public bool PosibleKo(Point pos)
		{
			if (EsLibre(pos))
			{
				return false;
			}
			else if (PiedraEn(pos) == ColorNoMueve())
			{
				// Ko only applies to capturing exactly one stone. Larger groups can be retaken at
				// once.
				if ((Libertades(pos) == 1) && (NumPiedrasGrupo(pos) == 1))
				{
					return true;
				}
			}
			return false;
		}

		public void RegistrarPiedra(Point pos, bool blanca)
		{
			int color = PiedraEn(pos);
			List<Point> lpMuertas = new List<Point>();

			if (color == Constants.Piedra.LIBRE)
			{
				Console.WriteLine(pos.ToString());
				// MueveBlanca is set to the colour being placed so that the capture step targets
				// the other side, then it is flipped to hand the turn over.
				this.MueveBlanca = blanca;

				MatarGruposAdyacentesA(pos, lpMuertas);
				this.Board[pos.X, pos.Y] = (blanca) ? Constants.Piedra.BLANCA : Constants.Piedra.NEGRA;
				this.MueveBlanca = !this.MueveBlanca;
			}

			Console.WriteLine("libertades: " + Libertades(pos).ToString());
			Console.WriteLine("piedras: " + NumPiedrasGrupo(pos).ToString());

			Console.WriteLine(pos.ToString());
		}

		public void PonerPiedra(Point pos, bool blanca)
		{
			Lugar = pos;
			int color = PiedraEn(pos);
			List<Point> lpMuertas = new List<Point>();

			if (color == Constants.Piedra.LIBRE)
			{
				Console.WriteLine(pos.ToString());
				this.MueveBlanca = blanca;

				MatarGruposAdyacentesA(pos, lpMuertas);
				this.Board[pos.X, pos.Y] = (blanca) ? Constants.Piedra.BLANCA : Constants.Piedra.NEGRA;
				// The capture list and Lugar have to be set before RegistrarMovimiento, because
				// the undo record copies them from these fields.
				this.Comidas = lpMuertas;
				// The record is made before the turn flips, so EsBlanca holds the colour that
				// played this stone.
				RegistrarMovimiento();
				this.MueveBlanca = !this.MueveBlanca;

				if (PaginaJuego != null) { PaginaJuego.DIBUJARPiedra(pos, Size, (Bando)((PiedraEn(pos) == Constants.Piedra.BLANCA) ? Constants.Piedra.BLANCA : Constants.Piedra.NEGRA)); }
			}

			Console.WriteLine("libertades: " + Libertades(pos).ToString());
			Console.WriteLine("piedras: " + NumPiedrasGrupo(pos).ToString());

			Console.WriteLine(pos.ToString());
		}

		private void RecorrerArbol(Point pos)
		{
			// A null next-move list means play has already left the solution tree, so the player's
			// move is left unanswered.
			if (SiguientesMovimientos == null) { return; }
			Posicion posInArbol = MovimientoEnArbol(pos);

			if (posInArbol != null)
			{
				// Actualizar Estado del Problema
				if (ContieneSolucion(posInArbol.Arbol))
				{
					if (EsComentarioSolucion(posInArbol.Comentario))
					{
						if (Resuelto2oPeor) { EstadoProblema = Estado.Resuelto2; }else{ EstadoProblema = Estado.Resuelto1; }
					}
					else
					{
						if (EstadoProblema == Estado.NoIniciado) {EstadoProblema = Estado.Iniciado;}
					}
				}
				else
				{
					// SiguientesMovimientos is not null at this point, so this branch gives
					// Fallado and never FalladoFin.
					if (!EstadoResuelto) { if (SiguientesMovimientos == null) { EstadoProblema = Estado.FalladoFin; } else { EstadoProblema = Estado.Fallado; } }
				}

				PaginaJuego.MostrarEstado(EstadoProblema);

				PosicionActual = posInArbol;
				SiguientesMovimientos = posInArbol.GetSiguientesMovimientos();
				PaginaJuego.MostrarComentario(posInArbol.Comentario);

				//Escogemos una posición al azar
				if (((SiguientesMovimientos != null) && (SiguientesMovimientos.Count > 0)) && (
					((MueveBlanca) && (BandoJugador == Bando.NEGRO)) || ((!MueveBlanca) && (BandoJugador == Bando.BLANCO))))
				{
					MovimientoAleatorio();
				}
			}
			else
			{
				if (SiguientesMovimientos != null)
					PaginaJuego.MostrarMensajeEmergente(Textos.Mensaje_NoHaySolucion);
				//El jugador se ha salido del árbol, de manera que no hay solución
				PosicionActual = null;
				// Since the list was just set to null, the check below always gives FalladoFin.
				SiguientesMovimientos = null;

				if (!EstadoResuelto) { if (SiguientesMovimientos == null) { EstadoProblema = Estado.FalladoFin; } else { EstadoProblema = Estado.Fallado; } }
				PaginaJuego.MostrarEstado(EstadoProblema);

				Console.WriteLine("Fuera del Arbol");
				PaginaJuego.MostrarMensaje("Fuera del Arbol");
			}
		}

		private void MovimientoAleatorio()
		{
			// A new Random is created on every call, so replies made in quick succession can
			// repeat the same choice.
			Random r = new Random(); //Posición Aleatoria de Siguientes Movimientos
			int index = r.Next(SiguientesMovimientos.Count);

			PosicionActual = SiguientesMovimientos[index];
			SiguientesMovimientos = PosicionActual.GetSiguientesMovimientos();
			PaginaJuego.MostrarComentario(PosicionActual.Comentario);

			// Actualizar Estado del Problema
			if (EsComentarioSolucion(PosicionActual.Comentario))
			{
				if (Resuelto2oPeor) { EstadoProblema = Estado.Resuelto2; } else { EstadoProblema = Estado.Resuelto1; }
			}

			if (EstadoFallado)
			{
				if (SiguientesMovimientos == null || SiguientesMovimientos.Count == 0)
				{
					EstadoProblema = Estado.FalladoFin;
				}
			}

			PaginaJuego.MostrarEstado(EstadoProblema);

			// The reply uses the same ko and capture steps as the player's move, but skips the
			// legality checks because the tree is trusted to hold legal moves.
			Point posicion = sgfPunto2Point(PosicionActual.CoordenadasString);
			Ultima = posicion;
			// The ko point is worked out before placing, because PosicionKo needs the capturable
			// neighbour still on the board, and set after it, so the move is recorded with the ko
			// that stood before it.
			Ko koNuevo = PosicionKo(posicion);
			PonerPiedra(posicion, MueveBlanca);
			Ko = koNuevo;

			// A stone that joins a group of two or more cannot be recaptured as a ko, so the
			// candidate is cleared.
			if (NumPiedrasGrupo(posicion) > 1)
			{
				Ko.Activo = false;
			}
		}

		// Define el comportamiento de jugador,
		// comprueba si se puede poner y actualiza el ko blanco o negro.
		/// <summary>
		/// Refresca la imagen del tablero y pone una piedra (un punto en la cuadricula).
		/// Si no se puede poner por reglas de juego, entonces no se actualiza la imagen del tablero.
		/// </summary>
		/// <param name="pos">Posición a comprobar que existe una piedra </param>
		public int PonerPiedraComprobando(Point pos, bool blanca)
		{
			if (!EsLibre(pos))
			{
				PaginaJuego.MostrarMensajeEmergente(Textos.Mensaje_MovimientoIlegalSitioOcupado);
				// Return codes: 0 placed, 1 suicide, 2 ko, 3 occupied. Only 0 leads to a tree
				// reply.
				return Constants.Movimiento.SITIO_OCUPADO;
			}

			if (!PuedePoner(pos))
			{
				PaginaJuego.MostrarMensajeEmergente(Textos.Mensaje_MovimientoIlegalSuicidio);
				return Constants.Movimiento.SUICIDIO;
			}

			// The ko check runs after PuedePoner, so a retake that would capture still gets
			// reported as a ko.
			if (Ko.Activo && pos.X == Ko.X && pos.Y == Ko.Y)
			{
				PaginaJuego.MostrarMensajeEmergente(Textos.Mensaje_MovimientoIlegalKo);
				return Constants.Movimiento.KO;
			}

			Ultima = pos;
			Ko koNuevo = PosicionKo(pos);
			PonerPiedra(pos, blanca);
			Ko = koNuevo;

			if (NumPiedrasGrupo(pos) > 1)
			{
				Ko.Activo = false;
			}

			return Constants.Movimiento.CORRECTO;
		}

		public void PonerSiguiente(int x, int y)
		{
			PonerSiguiente(x, y, MueveBlanca);
		}

		public void PonerSiguiente(int x, int y, bool blanca)
		{
			if ((x >= 1) && (x <= Size) && (y >= 1) && (y <= Size))
			{
				//////////////////     MOVIMIENTO     //////////////////
				Point p = new Point(x, y);
				if ((PonerPiedraComprobando(p, blanca) == Constants.Movimiento.CORRECTO))
				{
					//Mueve el otro jugador
					RecorrerArbol(p);
				}
			}
		}

		//Sobrecarga
		public void PonerPiedra(int posX, int posY, bool blanca)
		{
			PonerPiedra(new Point(posX, posY), blanca);
		}

		public void DibujarTableroVacio()
		{
			this.PaginaJuego.DIBUJARFondo(Size, SupIzq, InfDer, SupIzqBot, InfDerBot);			
		}

		public void DibujarTableroCompleto()
		{
            this.PaginaJuego.DIBUJARFondo(Size, SupIzq, InfDer, SupIzqBot, InfDerBot);
			DibujarPiedras();
			PaginaJuego.MostrarEstado(EstadoProblema);
		}

		public void DibujarPiedras()
		{
			// The loop runs over 0-based indexes and adds 1 to skip the frame.
			for (int x = 0; x < Size; x++)
			{
				for (int y = 0; y < Size; y++)
				{
					if (Board[x + 1, y + 1] != 0)
					{
						if (Board[x + 1, y + 1] == Constants.Piedra.BLANCA)
						{// Piedra blanca
							PaginaJuego.DIBUJARPiedra(new Point(x +1,y +1), Size, Bando.BLANCO);
						}
						if (Board[x + 1, y + 1] == Constants.Piedra.NEGRA)
						{
							PaginaJuego.DIBUJARPiedra(new Point(x + 1, y + 1), Size, Bando.NEGRO);
						}
					}
				}
			}
		}

		public Point sgfPunto2Point(string punto)
		{
			//Comprobar que es una coordenada válida en SGF
			//Formatos Válidos: [cg] (2 caracteres entre corchetes) [bb][bs][ss]
			//Coordenadas:         (carácter origen) 'a' -> 97
			//                     (Carácter fin)    't' -> 116
			//                                       ( 97 ... 116 )
			if (punto.Length != 4) { return new Point(); }
			if (punto[0] != '[') { return new Point(); }
			if (punto[3] != ']') { return new Point(); }

			Point res = new Point();
			res.X = punto[1] - 'a' + 1;
			res.Y = punto[2] - 'a' + 1;
			/////// |  X ( 'a' - 'a'  ) + 1 = 1 inicio de la columna 1 del tablero |
			/////// |  Y ( 'e' - 'a'  ) + 1 = 5 final  de la  fila   5 del tablero |
			return res;
		}

		public bool ContieneSolucion(List<GameTree> listGameTree)
		{
			foreach (GameTree unGameTree in listGameTree)
			{
				if (ContieneSolucion(unGameTree)) { return true; }
			}
			return false;
		}

		public bool ContieneSolucion(GameTree gameTree)
		{
			if (ContieneSolucion(gameTree.Secuencia.LNodos)) { return true; }
			if (ContieneSolucion(gameTree.LArboles)) { return true; }
			return false;
		}

		public bool ContieneSolucion(List<Node> listNodes)
		{
			foreach (Node unNodo in listNodes)
			{
				if (ContieneSolucion(unNodo)){ return true; }
			}
			return false;
		}

		public bool ContieneSolucion(Node node)
		{
			if (ContieneSolucion(node.LPropiedades)) { return true; }
			return false;
		}

		public bool ContieneSolucion(List<Property> listProperties)
		{
			foreach (Property unaPropiedad in listProperties)
			{
				if ( unaPropiedad.PropertyId==PropertyId.C )
				{
					if (unaPropiedad.LValores != null )
					{
						if ( unaPropiedad.LValores.Count > 0)
						{
							if( EsComentarioSolucion( unaPropiedad.LValores[0] ))
							{
								Console.WriteLine(unaPropiedad.LValores[0]);
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		public bool EsComentarioSolucion(string comentario)
		{
			if (string.IsNullOrEmpty(comentario)) { return false; }
			if (comentario.Contains("Correct.")) { return true; }
			if (comentario.Contains("RIGHT")) { return true; }
			if (comentario.Contains("Correct; advantageous ko.")) { return true; }
			if (comentario.Contains("Correct; disadvantageous ko.")) { return true; }
			return false;
		}
		//Devuelve la lista Siguientes Movimientos: el primer nodo con propiedad de movimiento de la secuencia principal,
		//o en su defecto el primer nodo de cada variación.
		public List<Posicion> GetSiguientesMovimientos(Collection collection)
		{
			List<Posicion> lReturn = new List<Posicion>();

			// Descenso Principal
			// (N1) (N2) (N3)->R1

			int nodoPrimerMovimiento = NodoPrimerMovimiento(collection.LArboles[0].Secuencia); // Aqui busco el primer nodo de la lista de nodos que tenga una propiedad de movimiento
			if (nodoPrimerMovimiento >= 0)// Si realmente es movimiento de Blancas o Negras
			{
				lReturn.Add(new Posicion(collection.LArboles[0], nodoPrimerMovimiento)); // lReturn = 1 N1: Nodo de propiedad de movimiento del primer árbol, que es por lo general el único...
				return lReturn;
			}

			// Descenso Variación
			if (collection.LArboles[0].LArboles.Count > 0)
			{
				foreach (GameTree Arbol in collection.LArboles[0].LArboles)
				{
					if (Arbol.Secuencia.LNodos.Count > 0)
					{
						lReturn.Add(new Posicion(Arbol, 0));
					}
				}
			} else {Console.WriteLine("Error Inesperado. No se pueden calcular los siguientes movimientos.");}

			return lReturn;
		}

		private int NodoPrimerMovimiento(Sequence sequence)
		{
			for (int i = 0; i < sequence.LNodos.Count; i++)
			{
				foreach (Property propiedad in sequence.LNodos[i].LPropiedades)
				{
					if (propiedad.PropertyId == PropertyId.B || propiedad.PropertyId == PropertyId.W)
					{
						return i; // Numero del primer nodo con movimiento
					}
				}
			}
			return -1;
		}

		public Bando GetBandoJugador(Collection collection)
		{
			int nodoPrimerMovimiento = NodoPrimerMovimiento(collection.LArboles[0].Secuencia);
			if (nodoPrimerMovimiento >= 0 && collection.LArboles[0].Secuencia.LNodos.Count > 0)
			{
				foreach (Property propiedad in collection.LArboles[0].Secuencia.LNodos[nodoPrimerMovimiento].LPropiedades)
				{
					if (propiedad.PropertyId == PropertyId.B) { return Bando.NEGRO; }
					if (propiedad.PropertyId == PropertyId.W) { return Bando.BLANCO; }
				}
			}

			foreach (GameTree arbol in collection.LArboles[0].LArboles)
			{
				//Si no tiene secunecia, no se guarda porque no hay movimientos
				if (arbol.Secuencia.LNodos.Count > 0)
				{
					foreach (Property propiedad in arbol.Secuencia.LNodos[0].LPropiedades)
					{
						if (propiedad.PropertyId == PropertyId.B) { return Bando.NEGRO; }
						if (propiedad.PropertyId == PropertyId.W) { return Bando.BLANCO; }
					}
				}
			}
			return Bando.ERROR;
		}

		public List<Posicion> GetSiguientesMovimientos(Posicion posicion)
		{
			return posicion.GetSiguientesMovimientos();
		}

		public Posicion MovimientoEnArbol(Point p)
		{
			IEnumerable<Posicion> movimientosEncontrados =
				from x in SiguientesMovimientos
				where sgfPunto2Point(x.CoordenadasString) == p
				select x;

			// If the same point appears in more than one branch, the first branch is taken.
			if (movimientosEncontrados.Count() == 0) { return null; }
			return movimientosEncontrados.FirstOrDefault();
		}

		//Saber Intersecciones Utilizadas
		public Rectangle AreaContenedora(List<GameTree> listGameTree)
		{
			// The rectangle (-1,-1,1,1) is the only one containing (-1,-1), so it serves as an
			// empty marker that UnionAreas ignores. Real points are 1-based and never hit it.
			Rectangle rectanguloContenedor = new Rectangle(-1,-1,1,1);
			foreach (GameTree unGameTree in listGameTree)
			{
				rectanguloContenedor = UnionAreas(rectanguloContenedor, AreaContenedora(unGameTree));
			}
			return rectanguloContenedor;
		}

		//Saber Intersecciones Utilizadas
		public Rectangle AreaContenedora(GameTree gameTree)
		{
			Rectangle rectanguloContenedor = new Rectangle(-1, -1, 1, 1);
			rectanguloContenedor = UnionAreas(rectanguloContenedor, AreaContenedora(gameTree.Secuencia.LNodos));
			rectanguloContenedor = UnionAreas(rectanguloContenedor, AreaContenedora(gameTree.LArboles));
			return rectanguloContenedor;
		}

		//Saber Intersecciones Utilizadas
		public Rectangle AreaContenedora(List<Node> listNodes)
		{
			Rectangle rectanguloContenedor = new Rectangle(-1, -1, 1, 1);
			foreach (Node unNodo in listNodes)
			{
				rectanguloContenedor = UnionAreas(rectanguloContenedor, AreaContenedora(unNodo));
			}
			return rectanguloContenedor;
		}

		//Saber Intersecciones Utilizadas
		public Rectangle AreaContenedora(Node node)
		{
			return AreaContenedora(node.LPropiedades);
		}

		//Saber Intersecciones Utilizadas
		public Rectangle AreaContenedora(List<Property> listProperties)
		{
			Rectangle rectanguloContenedor = new Rectangle(-1, -1, 1, 1);
			foreach (Property unaPropiedad in listProperties)
			{
				if (unaPropiedad.PropertyId == PropertyId.AB ||
					unaPropiedad.PropertyId == PropertyId.AW ||
					unaPropiedad.PropertyId == PropertyId.B ||
					unaPropiedad.PropertyId == PropertyId.W)
				{
					if ( unaPropiedad.LValores != null)
					{
						if (unaPropiedad.LValores.Count > 0)
						{
							rectanguloContenedor = UnionAreas(rectanguloContenedor, AreaContenedora(unaPropiedad.LValores));
						}
					}
				}
			}
			return rectanguloContenedor;
		}

		//Saber Intersecciones Utilizadas
		public Rectangle AreaContenedora(List<string> lValores)
		{
			Point punto;
			Rectangle rectanguloContenedor = new Rectangle(-1, -1, 1, 1);
			foreach (String sPunto in lValores)
			{
				punto = sgfPunto2Point(sPunto);
				if (rectanguloContenedor.Contains(-1,-1))
				{
					// A zero-size rectangle has Right equal to X, so a single stone at (4,6) gives
					// X=Right=4 and Y=Bottom=6.
					rectanguloContenedor = new Rectangle(punto.X, punto.Y, 0, 0);
				}
				else
				{
					rectanguloContenedor = Rectangle.Union(rectanguloContenedor, new Rectangle(punto.X, punto.Y, 0, 0));
				}
			}
			return rectanguloContenedor;
		}

		//Saber puntos utilizados en el tablero para adecuar su posición de botones
		public Rectangle AreaContenedoraBotones(List<GameTree> listGameTree)
		{
			Rectangle rectanguloContenedor = new Rectangle(-1, -1, 1, 1);
			foreach (GameTree unGameTree in listGameTree)
			{
				rectanguloContenedor = UnionAreas(rectanguloContenedor, AreaContenedoraBotones(unGameTree));
			}
			return rectanguloContenedor;
		}

		//Saber puntos utilizados en el tablero para adecuar su posición de botones
		public Rectangle AreaContenedoraBotones(GameTree gameTree)
		{
			Rectangle rectanguloContenedor = new Rectangle(-1, -1, 1, 1);
			rectanguloContenedor = UnionAreas(rectanguloContenedor, AreaContenedoraBotones(gameTree.Secuencia.LNodos));
			rectanguloContenedor = UnionAreas(rectanguloContenedor, AreaContenedoraBotones(gameTree.LArboles));
			return rectanguloContenedor;
		}

		//Saber puntos utilizados en el tablero para adecuar su posición de botones
		public Rectangle AreaContenedoraBotones(List<Node> listNodes)
		{
			Rectangle rectanguloContenedor = new Rectangle(-1, -1, 1, 1);
			foreach (Node unNodo in listNodes)
			{
				rectanguloContenedor = UnionAreas(rectanguloContenedor, AreaContenedoraBotones(unNodo));
			}
			return rectanguloContenedor;
		}

		//Saber puntos utilizados en el tablero para adecuar su posición de botones
		public Rectangle AreaContenedoraBotones(Node node)
		{
			return AreaContenedoraBotones(node.LPropiedades);
		}

		//Saber puntos utilizados en el tablero para adecuar su posición de botones
		public Rectangle AreaContenedoraBotones(List<Property> listProperties)
		{
			Rectangle rectanguloContenedor = new Rectangle(-1, -1, 1, 1);
			foreach (Property unaPropiedad in listProperties)
			{
				if (unaPropiedad.PropertyId == PropertyId.B ||
					unaPropiedad.PropertyId == PropertyId.W)
				{
					if (unaPropiedad.LValores != null)
					{
						if (unaPropiedad.LValores.Count > 0)
						{
							rectanguloContenedor = UnionAreas(rectanguloContenedor, AreaContenedoraBotones(unaPropiedad.LValores));
						}
					}
				}
			}
			return rectanguloContenedor;
		}

		//Saber puntos utilizados en el tablero para adecuar su posición de botones
		public Rectangle AreaContenedoraBotones(List<string> lValores)
		{
			Point punto;
			Rectangle rectanguloContenedor = new Rectangle(-1, -1, 1, 1);
			foreach (String sPunto in lValores)
			{
				punto = sgfPunto2Point(sPunto);
				if (rectanguloContenedor.Contains(-1, -1))
				{
					rectanguloContenedor = new Rectangle(punto.X, punto.Y, 0, 0);
				}
				else
				{
					rectanguloContenedor = Rectangle.Union(rectanguloContenedor, new Rectangle(punto.X, punto.Y, 0, 0));
				}
			}
			return rectanguloContenedor;
		}

		/// Adaptaciones para evitar errores comunes y poder utilizar "Rectangle.Union" wrapper
		public Rectangle UnionAreas(Rectangle r1, Rectangle r2)
		{
			// Either side being the empty marker returns the other side unchanged. Otherwise
			// Rectangle.Union would stretch the result out to (-1,-1).
			if (r1.Contains(-1, -1)) { return r2; }
			if (r2.Contains(-1, -1)) { return r1; }
			return Rectangle.Union(r1, r2);
		}

		public void RegistrarMovimiento()
		{
			Movimiento mov = new Movimiento()
			{
				ListComidas = this.Comidas,
				Lugar = this.Lugar,
				PosicionAntesMovimiento = PosicionActual,
				EsBlanca = this.MueveBlanca,
				KoAntesMovimiento = new Ko { Activo = this.Ko.Activo, punto = this.Ko.punto },
				EstadoAntesMovimiento = EstadoProblema
			};

			ListaMovimientos.Add(mov);
			PaginaJuego?.ActualizarResolucion(EstadoProblema);
		}

		// Para deshacer un movimiento, lo necesitamos ya hecho.
		public void DeshacerMovimiento()
		{
			// The earlier status is updated before anything is undone, so a failure or a solve is
			// remembered even after it is taken back.
			ActualizarEstadoProblemaPrevio();

			// Si hay menos de un movimiento registrado no se puede deshacer ningún movimiento
			if (ListaMovimientos.Count < 1) { return; }

			// Movimiento objetivo a deshacer
			Movimiento mov = (ListaMovimientos.Last());

			if (EstadoFallado)
			{
				if (mov.EstadoAntesMovimiento == Estado.Iniciado || mov.EstadoAntesMovimiento == Estado.NoIniciado)
				{
					PaginaJuego.IncrementarResolucionIntentos();
				}
			}

			foreach (Point pun in mov.ListComidas)
			{
				// Captured stones get back the colour opposite to whoever made the move being
				// undone.
				Board[pun.X, pun.Y] = mov.EsBlanca ? Constants.Piedra.NEGRA : Constants.Piedra.BLANCA;

				if (PaginaJuego != null) { PaginaJuego.DIBUJARPiedra(pun, Size, (Bando)(mov.EsBlanca ? Constants.Piedra.NEGRA : Constants.Piedra.BLANCA)); }
			}

			Point t = mov.Lugar;
			Board[t.X, t.Y] = Constants.Piedra.LIBRE;

			if (PaginaJuego != null) { PaginaJuego.DIBUJARHueco(t, Size); }

			ListaMovimientos.RemoveAt(ListaMovimientos.Count - 1);

			// Si deshizo todos los movimientos o el movimiento deshecho se realizó mientras movía el mismo color que el Jugador
			if (ListaMovimientos.Count < 1 || ((BandoJugador == Bando.BLANCO && mov.EsBlanca) || (BandoJugador == Bando.NEGRO && !mov.EsBlanca)))
			{
				MueveBlanca = mov.EsBlanca;
				Ko = mov.KoAntesMovimiento;
				EstadoProblema = mov.EstadoAntesMovimiento;
				if (ListaMovimientos.Count > 0)
				{
					PosicionActual = mov.PosicionAntesMovimiento;
					if (PosicionActual != null)
					{
						SiguientesMovimientos = PosicionActual.GetSiguientesMovimientos();
					}
					else
					{
						SiguientesMovimientos = null;
					}
				}
				else
				{
					SiguientesMovimientos = GetSiguientesMovimientos(CollectionSGF);
				}

				PaginaJuego.MostrarEstado(EstadoProblema);
				PaginaJuego.ActualizarResolucion(EstadoProblema);
			}
			else // Si se ha realizado el movimiento cuando mueve el color del Jugador y queda otro movimiento en la historia por deshacer
			{
				MueveBlanca = mov.EsBlanca;
				Ko = mov.KoAntesMovimiento; EstadoProblema = mov.EstadoAntesMovimiento;
				PosicionActual = mov.PosicionAntesMovimiento; if (PosicionActual != null) { SiguientesMovimientos = PosicionActual.GetSiguientesMovimientos(); } else { SiguientesMovimientos = null; }

				// The second undo pass starts from the player's move that now sits at the end of
				// the history.
				mov = (ListaMovimientos.Last());

				if (EstadoFallado) { if (mov.EstadoAntesMovimiento == Estado.Iniciado || mov.EstadoAntesMovimiento == Estado.NoIniciado) { PaginaJuego.IncrementarResolucionIntentos(); } }

				if (ListaMovimientos.Count == 1) // Si fue el primer movimiento restauramos el SiguientesMovimientos completo
				{
					SiguientesMovimientos = GetSiguientesMovimientos(CollectionSGF);
				}
				else // En caso contrario actualizamos SiguientesMovimientos sólo con las variables que guarda el movimiento
				{
					PosicionActual = mov.PosicionAntesMovimiento; if (PosicionActual != null) { SiguientesMovimientos = PosicionActual.GetSiguientesMovimientos(); } else { SiguientesMovimientos = null; }
				}

				// A null list means the earlier move lies outside the tree, so only the reply is
				// undone and the player's move stays.
				if (SiguientesMovimientos != null)
				{
					foreach (Point pun in mov.ListComidas)
					{
						Board[pun.X, pun.Y] = mov.EsBlanca ? Constants.Piedra.NEGRA : Constants.Piedra.BLANCA;

						if (PaginaJuego != null) { PaginaJuego.DIBUJARPiedra(pun, Size, (Bando)(mov.EsBlanca ? Constants.Piedra.NEGRA : Constants.Piedra.BLANCA)); }
					}

					t = mov.Lugar;
					Board[t.X, t.Y] = Constants.Piedra.LIBRE;

					if (PaginaJuego != null) { PaginaJuego.DIBUJARHueco(t, Size); }

					ListaMovimientos.RemoveAt(ListaMovimientos.Count - 1);

					MueveBlanca = mov.EsBlanca; Ko = mov.KoAntesMovimiento; EstadoProblema = mov.EstadoAntesMovimiento;
					PaginaJuego.MostrarEstado(EstadoProblema);
				}
				else // Hemos hecho un Undo de Undo en el árbol y no podemos deshacer movimientos hechos por el sistema
				{
					PaginaJuego.MostrarEstado(EstadoProblema);
				}
				// La siguiente instrucción actualiza los puntos pintados de rojo
				PaginaJuego.ActualizarResolucion(EstadoProblema);
			}
		}
	}
}
