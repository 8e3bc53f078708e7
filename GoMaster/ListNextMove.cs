using System.Collections.Generic;

namespace GoMaster
{
    //Representa una clase con el arbol del juego a jugar y en número de nodes que se va a tener en cuenta en ese nivel
    public class NextMove
    {
        public GameTree GameTree;
        public int NodeNumber;

        public NextMove(GameTree GameTree)
        {
            this.GameTree = GameTree;
            // Node counting starts at 1 for each branch.
            NodeNumber = 1;
        }
    }

    //Representa una lista de árboles del juego, los siguientes movimientos a realizar en cada momento
    public class ListNextMove
    {
        public List<NextMove> Lista;

        public ListNextMove (List<GameTree> listGameTree)
        {
            Lista = new List<NextMove>();
            foreach (GameTree gameTree in listGameTree)
            {
                Lista.Add(new NextMove(gameTree));
            }
        }

        /// <summary>
        /// Takes the children of the first tree, so the collection must hold at least one tree or
        /// indexing throws.
        /// </summary>
        public ListNextMove (Collection collection)
            : this (collection.LArboles[0].LArboles)
        {
        }
    }
}
