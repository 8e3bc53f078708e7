/*
 * Splits SGF text into its top-level game trees. The constructor first cleans the text, then scans
 * it while tracking whether it is inside a bracketed value and how deep it is in parentheses. Each
 * time the depth returns to zero, the balanced "( ... )" span is passed to a new GameTree and
 * appended to LArboles. The scan also echoes the text to the console, with markers between
 * separator lines. In both passes a backslash skips the next character, so an escaped bracket or
 * parenthesis does not change the state.
 */
using System;
using System.Collections.Generic;

namespace GoMaster
{
    public class Collection
    {
        public string sgf;
        public List<GameTree> LArboles = new List<GameTree>();

        public Collection(String sgf)
        {
            this.sgf = sgf;
            // Cleaning comes first, so the substring indices used for GameTree refer to refinado
            // and not to the raw sgf.
            String refinado = eliminarNoImprimibles(sgf);

            bool dentroCorchetes = false;
            int _ini = 0, fin=0;
            int numNivelParent = 0;

            
                Console.WriteLine("======================");
            for (int i=0; i<refinado.Length;i++)
            {
                Console.Write(refinado[i]);
                // Both branches skip the next character, inside brackets or not, so an escaped "]"
                // does not close a value.
                if (dentroCorchetes && refinado[i] == '\\')
                {
                    i++;
                }
                else if (refinado[i] == '\\')
                {
                    i++;
                }
                else
                {
                    if (refinado[i] == '[' && !dentroCorchetes)
                    {
                        dentroCorchetes = true;
                        Console.WriteLine();
                    }
                    // A "]" outside brackets is ignored.
                    if (refinado[i] == ']'){ 
                        if(dentroCorchetes)
                        {
                            dentroCorchetes = false;
                            Console.Write(">#");
                        }
                    }
                    // Parentheses count only outside brackets, and only the outermost "(" records
                    // the start. Example "(;A[x](;B[y]))": depth is 1 at index 0, 2 at 6, 1 at 12
                    // and 0 at 13, giving one tree of the whole text.
                    if (!dentroCorchetes && refinado[i] == '(') 
                    {
                        if (numNivelParent == 0)
                        {
                            _ini = i;
                            Console.Write("#");
                        }
                        else
                            Console.Write("%");
                        numNivelParent++;
                        
                    }
                    if (!dentroCorchetes && refinado[i] == ')')
                    {
                        numNivelParent--;
                        if (numNivelParent == 0)
                        {
                            fin = i;
                            // The length fin - _ini + 1 includes both the opening and the closing
                            // parenthesis.
                            LArboles.Add(new GameTree(refinado.Substring(_ini, fin - _ini + 1)));
                            Console.Write("#");
                        }
                        else
                            Console.Write("%");
                    }
                }
            }
                Console.WriteLine("======================");
        }

        /// <summary>
        /// Removes CR, LF and spaces from the runs between bracketed values and copies each value,
        /// brackets included, unchanged; _fin marks where the next unbracketed run starts. Example
        /// "( ;A [x y] )" gives "(;A[x y])".
        /// </summary>
        private String eliminarNoImprimibles(String cad)
        {
            String cadRes = "";

            bool dentroCorchetes = false;
            int _ini = 0;
            int _fin = 0;

            for (int i = 0; i < cad.Length; i++)
            {
                if (dentroCorchetes && cad[i] == '\\')
                {
                    i++;
                }
                else if (!dentroCorchetes && cad[i] == '\\')
                {
                    i++;
                }
                else
                {
                    if (!dentroCorchetes && cad[i] == '[')
                    {
                        cadRes += cad.Substring(_fin, i - _fin).Replace("\r\n", "").Replace("\n", "").Replace("\r", "").Replace(" ", "");
                        dentroCorchetes = true;
                        _ini = i;
                    }
                    if (dentroCorchetes && cad[i] == ']')
                    {
                        cadRes += cad.Substring(_ini, i - _ini + 1);
                        dentroCorchetes = false;
                        _fin = i+1;
                    }
                    
                    
                }
            }
            // The tail after the last "]" is cleaned the same way; with no brackets at all, the
            // whole input is cleaned.
            cadRes += cad.Substring(_fin, cad.Length-_fin).Replace("\r\n", "").Replace("\n", "").Replace("\r", "").Replace(" ", "");

            return cadRes;
            
        }
    }
}
