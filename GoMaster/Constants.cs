/*
 * Gathers the fixed values the app shares: integer codes for property identifiers, stone states
 * and move outcomes, rotation angles, display texts, image file names, collection ids and star
 * thresholds, plus enums for a few choices. Only ComentarioSolucion has behaviour. Its
 * AplicarRecursosIdiomas turns the English verdict phrases declared beside it into localized text.
 * It tries whole phrases first, and otherwise strips a known prefix and recurses on the rest.
 * Other code compares against these numbers, so changing one changes what that code means.
 */
using Xamarin.Forms;

namespace GoMaster
{
    public class Constants
    {
        /// <summary>
        /// Codes run from 0 to 63 in order with no repeats, so each number maps back to exactly one
        /// identifier. 0 marks an identifier that isn't recognized.
        /// </summary>
        public class Properties
        {
            public const int NO_INDENTIFICADA = 0;

            public const int B = 1;     //movimiento negro
            public const int KO = 2;

            public const int MN = 3;
            public const int W = 4;     //  movimiento blanco

            public const int AB = 5;    //Añadir piedra Negra
            public const int AE = 6;    //Elimina piedra.
            public const int AW = 7;    //Añadir piedra Blanca

            public const int PL = 8;
            public const int C = 9;
            public const int DM = 10;
            public const int GB = 11;
            public const int GW = 12;
            public const int HO = 13;
            public const int N = 14;
            public const int UC = 15;
            public const int V = 16;

            public const int BM = 17;   //Mal movimiento
            public const int DO = 18;   //Dudoso movimiento
            public const int IT = 19;   //Interesante movimiento

            public const int TE = 20;   //Bueno movimiento
            public const int AR = 21;
            public const int CR = 22;
            public const int DD = 23;
            public const int LB = 24;
            public const int LN = 25;
            public const int MA = 26;
            public const int SL = 27;
            public const int SQ = 28;
            public const int TR = 29;

            public const int AP = 30;
            public const int CA = 31;
            public const int FF = 32;
            public const int GM = 33;
            public const int ST = 34;
            public const int SZ = 35;

            public const int AN = 36;
            public const int BR = 37;
            public const int BT = 38;
            public const int CP = 39;

            public const int DT = 40;
            public const int EV = 41;
            public const int GN = 42;
            public const int GC = 43;
            public const int ON = 44;
            public const int OT = 45;
            public const int PB = 46;
            public const int PC = 47;
            public const int PW = 48;
            public const int RE = 49;

            public const int RO = 50;
            public const int RU = 51;
            public const int SO = 52;
            public const int TM = 53;
            public const int US = 54;
            public const int WR = 55;
            public const int WT = 56;

            public const int BL = 57;
            public const int OB = 58;
            public const int OW = 59;
            public const int WL = 60;
            public const int FG = 61;
            public const int PM = 62;
            public const int VW = 63;
        };

        /// <summary>
        /// Distinct codes for what a position holds: nothing, a black stone, a white stone, or
        /// FUERA.
        /// </summary>
        public class Piedra
        {
            public const int LIBRE = 0;
            public const int NEGRA = 1;
            public const int BLANCA = 2;
            public const int FUERA = 3;
        };


        /// <summary>
        /// Outcome codes for an attempted move: CORRECTO is 0 and every refusal is non-zero. KO
        /// here is 2, the same number as Properties.KO, so a bare int only has meaning next to the
        /// class it is compared with.
        /// </summary>
        public class Movimiento
        {
            public const int CORRECTO = 0;
            public const int SUICIDIO = 1;
            public const int KO = 2;
            public const int SITIO_OCUPADO = 3;
        };

        /// <summary>
        /// Angles 90 apart: ARRIBA 0, DERECHA 90, ABAJO 180, IZQUIERDA 270, so adding 90 gives the
        /// next direction in that cycle.
        /// </summary>
        public class RotacionTe
        {
            public const float ARRIBA = 0;
            public const float ABAJO = 180;
            public const float IZQUIERDA = 270;
            public const float DERECHA = 90;
        }
        /// <summary>
        /// Corner angles run INF_IZQ 0, SUP_IZQ 90, SUP_DER 180, INF_DER 270, so adding 90 steps to
        /// the next corner up the left side and across the top.
        /// </summary>
        public class RotacionEle
        {
            public const float SUP_IZQ = 90;
            public const float SUP_DER = 180;
            public const float INF_DER = 270;
            public const float INF_IZQ = 0;
        }

        /// <summary>
        /// Fixed Spanish prompts that are used as they stand. Unlike the ComentarioSolucion
        /// phrases, they are not passed through the Idiomas resources.
        /// </summary>
        public class Enunciado
        {
            public const string NEGRO_JUEGA = "Negro Juega";
            public const string BLANCO_JUEGA = "Blanco Juega";
        }


        /// <summary>
        /// The phrases are matched with == and StartsWith, both case-sensitive, so a comment that
        /// differs in spacing or punctuation falls through unchanged.
        /// </summary>
        public class ComentarioSolucion
        {
            public const string CORRECTO1 = "Correct.";
            public const string CORRECTO2 = "RIGHT";
            public const string CORRECTO_COMA = "Correct; ";
            public const string CORRECTO_KO_VENTAJOSO = "Correct; advantageous ko.";
            public const string CORRECTO_KO_DESVENTAJOSO = "Correct; disadvantageous ko.";
            public const string CORRECTO_SEKI = "Correct; seki.";
            public const string INCORRECTO1 = "Wrong.";
            public const string INCORRECTO_COMA = "Wrong; ";

            public const string KO_VENTAJOSO = "advantageous ko.";
            public const string KO_DESVENTAJOSO = "disadvantageous ko.";

            /// <summary>
            /// Exact phrases are tested before prefixes, so "Correct; seki." gets its own resource
            /// instead of being split at "Correct; ". Each prefix branch strips a non-empty prefix
            /// before recursing, so the recursion ends. A null argument passes the == tests and
            /// then throws at the first StartsWith.
            /// </summary>
            public static string AplicarRecursosIdiomas(string comentario)
            {
                if (comentario == CORRECTO1)
                {
                    return Idiomas.Textos.ComentarioSolucion_CORRECTO1;
                }
                else if (comentario == CORRECTO2)
                {
                    return Idiomas.Textos.ComentarioSolucion_CORRECTO2;
                }
                else if (comentario == CORRECTO_KO_VENTAJOSO)
                {
                    return Idiomas.Textos.ComentarioSolucion_CORRECTO_KO_VENTAJOSO;
                }
                else if (comentario == CORRECTO_KO_DESVENTAJOSO)
                {
                    return Idiomas.Textos.ComentarioSolucion_CORRECTO_KO_DESVENTAJOSO;
                }
                else if (comentario == CORRECTO_SEKI)
                {
                    return Idiomas.Textos.ComentarioSolucion_CORRECTO_SEKI;
                }
                else if (comentario == INCORRECTO1)
                {
                    return Idiomas.Textos.ComentarioSolucion_INCORRECTO1;
                }
                else if (comentario.StartsWith(CORRECTO_COMA))
                {
                    // For example, "Correct; see variation" becomes the localized prefix followed
                    // by "see variation" unchanged, because that remainder matches no phrase.
                    return Idiomas.Textos.ComentarioSolucion_CORRECTO_COMA + AplicarRecursosIdiomas(comentario.Substring(CORRECTO_COMA.Length));
                }
                else if (comentario.StartsWith(INCORRECTO_COMA))
                {
                    // Trace: "Wrong; advantageous ko." takes this branch. The remainder then
                    // matches KO_VENTAJOSO below, and the empty string left after that comes back
                    // as "".
                    return Idiomas.Textos.ComentarioSolucion_INCORRECTO_COMA + AplicarRecursosIdiomas(comentario.Substring(INCORRECTO_COMA.Length));
                }
                else if (comentario.StartsWith(KO_VENTAJOSO))
                {
                    return Idiomas.Textos.ComentarioSolucion_KO_VENTAJOSO + AplicarRecursosIdiomas(comentario.Substring(KO_VENTAJOSO.Length));
                }
                else if (comentario.StartsWith(KO_DESVENTAJOSO))
                {
                    // This test cannot be shadowed by the KO_VENTAJOSO test above, because
                    // "disadvantageous ko." does not start with "advantageous ko.".
                    return Idiomas.Textos.ComentarioSolucion_KO_DESVENTAJOSO + AplicarRecursosIdiomas(comentario.Substring(KO_DESVENTAJOSO.Length));
                }
                else
                {
                    // This also ends every recursion: an empty or unmatched remainder is appended
                    // untouched.
                    return comentario;
                }
            }

        }


        /// <summary>
        /// Members take 0 to 3 in declaration order, so inserting a member shifts the value of
        /// every member after it.
        /// </summary>
        public enum ColorPrimerMovimiento
        {
            Negro = 0,
            Blanco,
            SegunSGF,
            Aleatorio
        };

        public enum Disposicion
        {
            Fija = 0,
            Aleatoria,
            SegunSGF
        };

        /// <summary>
        /// Auto is 0, the enum's default value, so an Idioma that has never been assigned reads as
        /// Auto.
        /// </summary>
        public enum Idioma
        {
            Auto = 0,
            Castellano,
            Ingles,
        };

        /// <summary>
        /// Because it is nested, code outside Constants must name it Constants.Resolucion.
        /// noIntentado is 0, so it is the default value.
        /// </summary>
        public enum Resolucion
        {
            noIntentado = 0,
            Fallado,
            resuelto1a,
            resuelto2a
        };

        /// <summary>
        /// The numbering has gaps (25 and 30 are unused) and falls into ranges: twenties and
        /// thirties, then 901, the 950s and 960s, and 999.
        /// </summary>
        public class IdColeccion
        {
            public const int C_C_01_EASY_01 = 21;
            public const int C_C_01_EASY_02 = 22;
            public const int C_C_01_EASY_03 = 23;
            public const int C_C_01_EASY_04 = 24;

            public const int C_C_02_MEDIUM_01 = 26;
            public const int C_C_02_MEDIUM_02 = 27;
            public const int C_C_02_MEDIUM_03 = 28;
            public const int C_C_02_MEDIUM_04 = 29;

            public const int C_C_03_HARD_01 = 31;
            public const int C_C_03_HARD_02 = 32;

            public const int TUTORIAL_01 = 901;

            public const int PROB_MARCADOS_01 = 950;
            public const int PROB_MARCADOS_02 = 951;
            public const int PROB_MARC_BUG_01 = 960;
            public const int PROB_MARC_BUG_02 = 961;

            public const int PRUEBAS_01 = 999;

            /// <summary>
            /// Reuses 21, so the default collection is the same one as C_C_01_EASY_01.
            /// </summary>
            public const int COLECCION_POR_DEFECTO = 21;
        }

        public class Imagenes
        {
            public const string MARCADO_64 = "bookmark.png";
            public const string BUG_64 = "bugB64.png";
            public const string MARCADO_Y_BUG_64 = "markBug64.png";

            public const string FALLO_64 = "close.png";
            public const string INTERROGACION_64 = "question.png";
            public const string ASPA_BLANCA_64 = "cruzar64.png";
            public const string CUADRO_64 = "cuadro64.png";
            public const string MASCARA_64 = "mascara64.png";
            public const string BLANCA_TRANS_48 = "BlancaTrans48.png";
            public const string NEGRA_TRANS_48 = "NegraTrans48.png";

            public const string BASOFILO_64 = "diamondTrans.png";
            /// <summary>
            /// Same file as BASOFILO_64, so both constants show the same image.
            /// </summary>
            public const string LINFOCITO_64 = "diamondTrans.png";

            public const string JOYA_GREEN_64 = "joyaGreen.png";
            public const string JOYA_YELLOW = "joyaYellow.png";
            public const string JOYA_BLUE_64 = "joyaBlue.png";
            public const string JOYA_RED = "joyaRed.png";

            public const string COLECCION_CC_ELEMENTARY_64 = "fuji64.png";
            public const string COLECCION_CC_INTERMEDIATE_64 = "japan.png";
            public const string COLECCION_CC_ADVANCED_64 = "katana.png";
            public const string COLECCION_TUTORIAL_64 = "sushi.png";
        }


        /// <summary>
        /// Ascending thresholds of 50, 70 and 90, one for each star.
        /// </summary>
        public class PorcentajeEstrella
        {
            public const int PRIMERA = 50;
            public const int SEGUNDA = 70;
            public const int TERCERA = 90;
        }

    }
}
