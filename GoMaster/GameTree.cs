using System;
using System.Collections.Generic;
using System.Drawing; //Para el Point Struct
using GoMaster.Idiomas;

namespace GoMaster
{
    //Representa un árbol del juego
    public class GameTree
    {
        public string sgf;
        public Sequence Secuencia;  //Lista de nodes que forman una secuencia del juego
        public List<GameTree> LArboles = new List<GameTree>();  //Sub-árboles de este árbol

        /// <summary>
        /// Inicializa una instancia de la clase GameTree. Es el constructor.
        /// A partir de un string con el contenido del fichero .sgf, o con parte
        /// del contenido sgf de un problema, se inicializan todos los datos del
        /// arbol del juego de ese problema, incluyendo recursivamente todos los
        /// sub-arboles existentes en el interior de un par de paréntesis '(' y ')'
        /// </summary>
        /// <param name="sgf">fichero .sgf</param>
        public GameTree (string sgf)
        {
            this.sgf = sgf;
            //Podemos quitar los parentesis del principio y del final
            string sgfDentro = sgf.Substring(1, sgf.Length - 2);
            bool dentroCorchetes = false;       //Cierto cuando estamos dentro de un node tipo "AP[Qué Sgf?]"
            bool encontradoArbol = false;       //Se pone a true cuando se encuentra en el string de enntrada
                                                //algo, si es que hay algo, que no pertenezca al primer nodo
                                                //Es decir, cuando se asignará la primera Sequence
            int pos1 = 0, pos2 = 0;      //Posición de incio y fin de un nuevo arbol que estaba entre paréntesis
            int numNivelParent = 0;   //Cuando numNivelParent es 0, para dar comienzo un nuevo fraccionamiento de arbol o separación de árbol
            for (int i = 0; i < sgfDentro.Length; i++)
            {
                // Escapes are skipped inside and outside brackets alike, so an escaped ']' never
                // ends a value and an escaped '(' never opens a subtree.
                if (dentroCorchetes && (sgfDentro[i] == '\\'))
                {
                    i++;    //Si hay un '\' en el corchete, saltar el siguiente caracter
                }
				//Un '\' fuera de los corchetes también hace saltar el siguiente caracter
				else if (sgfDentro[i]=='\\')
				{
					i++;    //Si hay un '\', saltar el siguiente caracter
				}
				else
                {
                    if ((sgfDentro[i] == '[') && (!dentroCorchetes))
                    {
                        dentroCorchetes = true;
                    }
                    if (sgfDentro[i] == ']')
                    {
                        if (dentroCorchetes)
                        {
                            dentroCorchetes = false;
                        }
                    }
                    //Aquí comienza la separacion de subarboles y la inclusión de secuencias en este árbol padre
                    if (!dentroCorchetes && (sgfDentro[i]=='('))
                    {
                        // The text before the first top-level '(' becomes this tree's own
                        // sequence; it is assigned only once.
                        if (!encontradoArbol)
                        {
                            Secuencia =new Sequence(sgfDentro.Substring(0, i));
                            encontradoArbol = true;
                        }
                        // Only the outermost '(' records a start, so nested variations are left
                        // whole for the recursive call.
                        if (numNivelParent == 0)
                        {
                            pos1 = i;
                        }
                        numNivelParent = numNivelParent + 1;
                    }

                    if (!dentroCorchetes && (sgfDentro[i] == ')'))
                    {
                        numNivelParent = numNivelParent - 1;
                        // Back at depth zero the span from pos1 to i, parentheses included, is
                        // parsed recursively as one subtree.
                        if (numNivelParent == 0)
                        {
                            pos2 = i;
                            LArboles.Add(new GameTree(sgfDentro.Substring(pos1, pos2 - pos1 + 1)));
                        }
                    }
                }

            }

            // With no '(' at all the whole inner text is a single sequence and LArboles stays
            // empty.
            if (!encontradoArbol)
            {
                Secuencia = new Sequence(sgfDentro);
                encontradoArbol = true;
            }
        }
    }
}
