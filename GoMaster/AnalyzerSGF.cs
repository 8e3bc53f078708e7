/*
 * Parses pieces of SGF game-record text at two levels. Sequence splits a sequence string into node
 * strings at each ';' outside a bracketed value and passes each one to Node. Property splits one
 * property string into its identifier and its list of bracketed values, then maps the identifier
 * to a PropertyId. Both scanners follow the same rules: a backslash skips the next character, and
 * one open flag tracks brackets, so a '[' inside an open value does not start a new one. Neither
 * class fills TipoPropiedad; PropertyId is set only at the end of the Property constructor.
 */
using System;
using System.Collections.Generic;

namespace GoMaster
{
    public class Property
    {
        /// <summary>
        /// Raw text given to the constructor, kept unchanged and also written to the console.
        /// </summary>
        public string sgf;
        /// <summary>
        /// Holds the characters before the first '['; it stays empty when the text has no '[',
        /// which makes PropertyId NO_INDENTIFICADA.
        /// </summary>
        public string PropIdent = "";
        /// <summary>
        /// Each value keeps its brackets: for "AB[aa][bb]" the list is "[aa]" and then "[bb]".
        /// </summary>
        public List<string> LValores = new List<string>();

        /// <summary>
        /// Not assigned by the constructor.
        /// </summary>
        public PropertyType TipoPropiedad;
        public PropertyId PropertyId;

        public Property(string sgf)
        {
            PropIdent = "";
            this.sgf = sgf;
            Console.WriteLine(sgf);
            //ESTADOS DEL PARSER
            string property = sgf;

            bool corcheteAbierto = false;
            bool start = false;
            int start_index = 0;

            // Scanning starts at 1 and treats index 0 as part of the identifier, so a '[' in that
            // position is not seen as opening a value.
            for (int i = 1; i < property.Length; i++)
            {
                // The extra increment plus the loop's own increment skips the escaped character,
                // so an escaped ']' does not close a value; both branches do the same thing,
                // inside or outside brackets.
                if (corcheteAbierto && property[i] == '\\')
                {
                    i++;
                    continue;
                }
                else if (property[i] == '\\')
                {
                    i++;
                    continue;
                }

                //Detectar el ident
                if (property[i] == '[')
                {
                    // Only the first '[' sets the identifier; later brackets leave it unchanged.
                    if (!start)
                    {
                        PropIdent = property.Substring(0, i);
                        start = true;
                    }
                    // start_index moves only when no value is open, so a literal '[' inside a
                    // value stays part of that value's text.
                    if (!corcheteAbierto)
                    {
                        corcheteAbierto = true;
                        start_index = i;
                    }
                }

                //DETECTAR CORCHETE CORRESPONDIENTE
                if (property[i] == ']')
                {
                    if (corcheteAbierto)
                    {
                        corcheteAbierto = false;

                    }
                }
                //Si detectamos el último corchete
                if (!corcheteAbierto && property[i] == ']' && i > 0)
                {
                    LValores.Add(property.Substring(start_index, i - start_index + 1));
                    start_index = i;
                }
            }
            // The identifier is resolved only after the scan, once PropIdent is final.
            this.PropertyId = StrToPropertyId(PropIdent);
        }

        /// <summary>
        /// Matches the identifier exactly and case-sensitively against the listed codes; anything
        /// else, including the empty string, gives NO_INDENTIFICADA.
        /// </summary>
        private PropertyId StrToPropertyId(string propIdent)
        {
            //Move properties

            if (propIdent == "B") return PropertyId.B;
            else if (propIdent == "KO") return PropertyId.KO;
            else if (propIdent == "MN") return PropertyId.MN;
            else if (propIdent == "W") return PropertyId.W;

            //Setup properties

            else if (propIdent == "AB") return PropertyId.AB;
            else if (propIdent == "AE") return PropertyId.AE;
            else if (propIdent == "AW") return PropertyId.AW;
            else if (propIdent == "PL") return PropertyId.PL;

            //Node Annotation Properties

            else if (propIdent == "C") return PropertyId.C;
            else if (propIdent == "DM") return PropertyId.DM;
            else if (propIdent == "GB") return PropertyId.GB;
            else if (propIdent == "GW") return PropertyId.GW;
            else if (propIdent == "HO") return PropertyId.HO;
            else if (propIdent == "N") return PropertyId.N;
            else if (propIdent == "UC") return PropertyId.UC;
            else if (propIdent == "V") return PropertyId.V;


            //Move annotation Properties

            else if (propIdent == "BM") return PropertyId.BM;
            else if (propIdent == "DO") return PropertyId.DO;
            else if (propIdent == "IT") return PropertyId.IT;
            else if (propIdent == "TE") return PropertyId.TE;

            //Markup Properties

            else if (propIdent == "AR") return PropertyId.AR;
            else if (propIdent == "CR") return PropertyId.CR;
            else if (propIdent == "DD") return PropertyId.DD;
            else if (propIdent == "LB") return PropertyId.LB;
            else if (propIdent == "LN") return PropertyId.LN;
            else if (propIdent == "MA") return PropertyId.MA;
            else if (propIdent == "SL") return PropertyId.SL;
            else if (propIdent == "SQ") return PropertyId.SQ;
            else if (propIdent == "TR") return PropertyId.TR;

            //Root Properties

            else if (propIdent == "AP") return PropertyId.AP;
            else if (propIdent == "CA") return PropertyId.CA;
            else if (propIdent == "FF") return PropertyId.FF;
            else if (propIdent == "GM") return PropertyId.GM;
            else if (propIdent == "ST") return PropertyId.ST;
            else if (propIdent == "SZ") return PropertyId.SZ;

            //Game info Properties

            else if (propIdent == "AN") return PropertyId.AN;
            else if (propIdent == "BR") return PropertyId.BR;
            else if (propIdent == "BT") return PropertyId.BT;
            else if (propIdent == "CP") return PropertyId.CP;
            else if (propIdent == "DT") return PropertyId.DT;
            else if (propIdent == "EV") return PropertyId.EV;
            else if (propIdent == "GN") return PropertyId.GN;
            else if (propIdent == "GC") return PropertyId.GC;
            else if (propIdent == "ON") return PropertyId.ON;
            else if (propIdent == "OT") return PropertyId.OT;
            else if (propIdent == "PB") return PropertyId.PB;
            else if (propIdent == "PC") return PropertyId.PC;
            else if (propIdent == "PW") return PropertyId.PW;
            else if (propIdent == "RE") return PropertyId.RE;
            else if (propIdent == "RO") return PropertyId.RO;
            else if (propIdent == "RU") return PropertyId.RU;
            else if (propIdent == "SO") return PropertyId.SO;
            else if (propIdent == "TM") return PropertyId.TM;
            else if (propIdent == "US") return PropertyId.US;
            else if (propIdent == "WR") return PropertyId.WR;
            else if (propIdent == "WT") return PropertyId.WT;

            //Timing properties
            else if (propIdent == "BL") return PropertyId.BL;
            else if (propIdent == "OB") return PropertyId.OB;
            else if (propIdent == "OW") return PropertyId.OW;
            else if (propIdent == "WL") return PropertyId.WL;

            //Miscellanoues properties

            else if (propIdent == "FG") return PropertyId.FG;
            else if (propIdent == "PM") return PropertyId.PM;
            else if (propIdent == "VW") return PropertyId.VW;

            return PropertyId.NO_INDENTIFICADA;
        }
    }

    /// <summary>
    /// Cuts a sequence string into node strings, each led by its ';', and builds one Node from
    /// each.
    /// </summary>
    public class Sequence
    {
        public string sgf;
        public List<Node> LNodos = new List<Node>();

        public Sequence(string sgf)
        {
            this.sgf = sgf;
            string sequence = sgf;
            bool corcheteAbierto = false;
            int start_index = 0;
            // Scanning starts at 0, but the i > 0 test below keeps a leading ';' from producing an
            // empty first segment.
            for (int i = 0; i < sequence.Length; i++)
            {
                if (corcheteAbierto && sequence[i] == '\\')
                {
                    i++;
                    continue;
                }
                else if (sequence[i] == '\\')
                {
                    i++;
                    continue;
                }

                // As in Property, a '[' opens a value only when none is open, so a nested '[' does
                // not change the state.
                if (sequence[i] == '[' && !corcheteAbierto)
                {
                    corcheteAbierto = true;
                }

                //DETECTAR CORCHETE CORRESPONDIENTE
                if (sequence[i] == ']')
                {
                    if (corcheteAbierto)
                    {
                        corcheteAbierto = false;

                    }
                }

                // Trace for ";B[aa];W[bb]": the test skips the ';' at 0, and the ';' at 6 adds
                // ";B[aa]" and moves start_index to 6. A ';' inside a value such as C[a;b] does
                // not split.
                if (!corcheteAbierto && sequence[i] == ';' && i > 0)
                {
                    LNodos.Add(new Node(sequence.Substring(start_index, i - start_index)));
                    start_index = i;
                    continue;
                }
            }

            // The last segment is always added after the loop, so each node string keeps its
            // leading ';', and an empty input still yields one Node built from an empty string.
            LNodos.Add(new Node(sequence.Substring(start_index, sequence.Length - start_index)));
        }
    }
}
