/*
 * Points at one node of a GameTree by index, reads its move and comment data, and finds the
 * positions that can follow it. The getters scan that node's properties and return the first
 * matching value as stored, with its brackets. GetSiguientesMovimientos moves along the same
 * tree's sequence, or, at the end of the sequence, into the first node of each child tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GoMaster
{
    public class Posicion
    {
        public GameTree Arbol;
        /// <summary>
        /// Index into Arbol.Secuencia.LNodos; the getters do not check bounds, so it must be a
        /// valid index.
        /// </summary>
        public int NumNodo;

        public Posicion(GameTree gameTree, int numNodo)
        {
            Arbol = gameTree;
            NumNodo = numNodo;
        }

        /// <summary>
        /// Returns the first B or W value, such as "[dd]" with its brackets, or null when the node
        /// holds no move.
        /// </summary>
        public string CoordenadasString
        {
            get
            {
                foreach (Property p in Arbol.Secuencia.LNodos[NumNodo].LPropiedades)
                {
                    if (p.PropertyId == PropertyId.B)
                    {
                        return p.LValores[0];
                    } else if (p.PropertyId == PropertyId.W)
                    {
                        return p.LValores[0];
                    }
                }
                return null;   
            }
        }

        /// <summary>
        /// Returns the first C value with its brackets, or null when the node has no comment.
        /// </summary>
        public string Comentario
        {
            get
            {
                foreach (Property p in Arbol.Secuencia.LNodos[NumNodo].LPropiedades)
                {
                    if (p.PropertyId == PropertyId.C)
                    {
                        return p.LValores[0];
                    }
                }
                return null;
            }
        }


        public Bando BandoMueve
        {
            get
            {
                foreach (Property p in Arbol.Secuencia.LNodos[NumNodo].LPropiedades)
                {
                    if (p.PropertyId == PropertyId.B)
                    {
                        return Bando.BLANCO;
                    }
                    else if (p.PropertyId == PropertyId.W)
                    {
                        return Bando.NEGRO;
                    }
                }
                return Bando.ERROR;
            }
        }

        public List<Posicion> GetSiguientesMovimientos()
        {
            List<Posicion> LPosicion = new List<Posicion>();
            // When NumNodo is the last index (Count 3, NumNodo 2), the sequence is used up and the
            // children in LArboles are tried; with no children the result is an empty list.
            if (Arbol.Secuencia.LNodos.Count <= NumNodo + 1)
            {
                //SI NO HAY MAS NODOS DENTRO DEL GAMETREE ACTUAL
                if (Arbol.LArboles.Count == 0)
                {
                    //SI NO HAY MAS VARIANTES DENTRO DE ESTE GAMETREE
                    return LPosicion;
                }
                else
                {
                    //SI EXISTEN VARIANTES, RETORNO EL PRIMER MOVIMIENTO DE CADA VARIANTE
                    foreach (GameTree v in Arbol.LArboles)
                    {
                        // Children with no nodes are skipped, and a child whose first node has no
                        // B or W property adds nothing.
                        if (v.Secuencia.LNodos.Count > 0)
                        {
                            foreach (Property p in v.Secuencia.LNodos[0].LPropiedades)
                            {
                                if (p.PropertyId == PropertyId.B || p.PropertyId == PropertyId.W)
                                {
                                    LPosicion.Add(new Posicion(v, 0));
                                }
                            }
                        }
                    }
                    return LPosicion;
                }
            }
        
            //Si hay algo mas que continuar
            foreach (Property p in Arbol.Secuencia.LNodos[NumNodo + 1].LPropiedades)
            {
                if (p.PropertyId == PropertyId.B || p.PropertyId == PropertyId.W)
                {
                    LPosicion.Add(new Posicion(Arbol, NumNodo + 1));
                }
            }
            return LPosicion;
        }
    }
}
