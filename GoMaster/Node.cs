using System;
using System.Collections.Generic;

namespace GoMaster
{
    //Representa un nodo del juego
    public class Node
    {
        public string sgf;      //El problema sgf parseado que está dentro de este nodo
        public NodeType TipoNodo;      //El tipo de este nodo
        public List<Property> LPropiedades = new List<Property>();  //Una lista (o array) con las propiedades de este nodo.
        /// <summary>
        /// Splits the node text into properties; each one starts at the first letter after a closed
        /// value, so several values in a row stay with one property.
        /// </summary>
        public Node(string sgf)
        {
            this.sgf = sgf;
            System.Console.WriteLine("-----Nodo:  " + sgf);
            int start;
            int i;
            //Primero parsear si hay algo dentro delsgf de este nodo, como el texto AP[SGFMak 1.3]
            string txt = sgf;
            bool dentroCorchetes = false;       //Cierto cuando estamos dentro de un node tipo "AP[Qué Sgf?]"
            bool empiezaTipo = false;           //Cierto cuando estamos en el tipo de nodo y aún no están los corchetes
            // Index 0 is assumed to be the ';' that opens the node and is left out of the first
            // property.
            start = 1; //Siempre empieza en 1 porque empieza por un punto y coma ';'. 
            for (i = 0; i < txt.Length; i++)
            {
                // Any backslash skips the next character, inside or outside brackets.
                if (txt[i] == '\\')
                {
                    i++;    //Si hay un '\' en el corchete, saltar el siguiente caracter
                }
                else
                {
                    if ((txt[i] == '[') && (!dentroCorchetes))
                    {
                        dentroCorchetes = true;
                        empiezaTipo = true;
                    }

                    if (txt[i] == ']')
                    {
                        if (dentroCorchetes)
                        {
                            dentroCorchetes = false;
                        }
                    }

                    // A letter after a closed value ends the previous property; "B[aa]C[x]" splits
                    // into "B[aa]" and "C[x]".
                    if (!dentroCorchetes & empiezaTipo & (Utils.EsLetra(txt[i])))
                    {
                        if (i > 0)
                        {
                            LPropiedades.Add(new Property(txt.Substring(start, i - start)));
                            start = i;
                            empiezaTipo = false;
                        }
                    }

                }

            }

            // The last property has no letter after it, so it is added here; a node with no '['
            // yields no properties.
            if (empiezaTipo)
            {
                LPropiedades.Add(new Property(txt.Substring(start, txt.Length - start)));
                empiezaTipo = false;
            }

        }
    }
}
