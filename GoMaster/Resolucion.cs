/*
 * A SQLite row recording the outcome on one problem within one collection: result code,
 * accumulated time, attempts, date, and bookmark and error flags. Rows are stored through
 * App.DAUtil_Resolucion. EditarOInsertarBBDD merges the current attempt with the stored row for
 * the same problem and collection, so the table does not collect duplicates. Read-only string
 * properties format the time and date and choose image file names from the result and the flags.
 */
using System;
using System.Linq;
using SQLite;
using Xamarin.Forms;

namespace GoMaster
{
    public class Resolucion
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int IdColeccion {get;set;}
        public int IdProblema { get; set; }
        /// <summary>
        /// Holds a Constants.Resolucion value as an int; the merge treats a larger value as further
        /// progress.
        /// </summary>
        public int ResolucionEnum { get; set; }
        public TimeSpan TiempoResolucion { get; set; }
        public int Intentos { get; set; }
        public DateTime Fecha { get; set; }
        public bool Marcado { get; set; }
        public bool ConError { get; set; }
        public bool Bloqueado { get; set; }

        public void InsertarBBDD()
        {
            App.DAUtil_Resolucion.SaveResolucion(this);
        }

        public void EditarBBDD()
        {
            App.DAUtil_Resolucion.EditResolucion(this);
        }

        public string StrTiempoResolucion
        {
            get
            {
                // Hours are folded into minutes and the Days part is not used; 1 h 2 min 5 s gives
                // "62'05''".
                int minutos = TiempoResolucion.Hours * 60 + TiempoResolucion.Minutes;
                return minutos.ToString() + "\'" + (TiempoResolucion.Seconds > 9 ? "" : "0") + TiempoResolucion.Seconds.ToString() + "\'\'";
            }
        }


        public string StrFecha
        {
            get
            {
                // Dates before 2000, including an unset DateTime.MinValue, display as an empty
                // string.
                if (Fecha.Year < 2000)
                    return "";

                return Fecha.ToString("d");
            }
        }


        public void EditarOInsertarBBDD()
        {


            // Only the first stored row for the pair is used; its Id is copied so that
            // EditResolucion updates that row.
            Resolucion previa = App.DAUtil_Resolucion.GetResolucion(IdProblema, IdColeccion).FirstOrDefault();
            if(previa != null)
            {
                Utils.MostrarMensajeConsolaDebug("Tiempo resolución previo: "+previa.TiempoResolucion.ToString());
                Id = previa.Id;
                // Once the stored row is solved on the first or second try, its result and time
                // stay fixed and only the flags are updated.
                if (previa.ResolucionEnum != (int)Constants.Resolucion.resuelto1a && previa.ResolucionEnum != (int)Constants.Resolucion.resuelto2a)
                {
                    // A strictly better result overwrites the stored row under its Id.
                    if (ResolucionEnum > previa.ResolucionEnum)
                    {

                        if (ResolucionEnum == (int)Constants.Resolucion.resuelto1a || ResolucionEnum == (int)Constants.Resolucion.resuelto2a)
                        {
                            // For a solved result, the time already held in this object is added
                            // to the stored time; otherwise the time elapsed since Fecha is added,
                            // so Fecha acts as the start of this attempt.
                            TiempoResolucion += previa.TiempoResolucion;
                        }
                        else
                        {
                            TiempoResolucion = previa.TiempoResolucion + (DateTime.Now - Fecha);
                        }
                        App.DAUtil_Resolucion.EditResolucion(this);
                        Utils.MostrarMensajeConsolaDebug("Tiempo resolución posterior: " + TiempoResolucion.ToString());
                        return;
                    }
                    else
                    {
                        // For an equal or worse result, the stored result is kept: elapsed time is
                        // added only if this attempt got past noIntentado, and the attempts and
                        // flags are copied over.
                        if (ResolucionEnum>(int)Constants.Resolucion.noIntentado) 
                          previa.TiempoResolucion += (DateTime.Now - Fecha);
                        previa.Intentos = Intentos;
                        previa.ConError = ConError;
                        previa.Marcado = Marcado;
                        App.DAUtil_Resolucion.EditResolucion(previa);
                    }
                } else
                {
                    previa.ConError = ConError;
                    previa.Marcado = Marcado;
                    App.DAUtil_Resolucion.EditResolucion(previa);
                }
                Utils.MostrarMensajeConsolaDebug("Tiempo resolución posterior: " + previa.TiempoResolucion.ToString());
            }
            else
            {
                // With no stored row, a row is saved only if the problem was attempted, and
                // elapsed time is added only for unsolved results.
                if (ResolucionEnum > (int)Constants.Resolucion.noIntentado)
                {
                    if (ResolucionEnum != (int)Constants.Resolucion.resuelto1a && ResolucionEnum != (int)Constants.Resolucion.resuelto2a)
                    {
                        TiempoResolucion += (DateTime.Now - Fecha);
                    }
                    App.DAUtil_Resolucion.SaveResolucion(this);
                    Utils.MostrarMensajeConsolaDebug("Tiempo resolución INICIAL: " + TiempoResolucion.ToString());
                }
                Utils.MostrarMensajeConsolaDebug("No se ha registrado el tiempo");
            }


        }



        public string ImagenResolucion
        {
            get
            {
                // Maps a first-try solve, a second-try solve and a failure to their icons; any
                // other code shows the question icon.
                if (ResolucionEnum == (int)Constants.Resolucion.resuelto1a)
                    return "whatsapp.png";
                if (ResolucionEnum == (int)Constants.Resolucion.resuelto2a)
                    return "check.png";
                if (ResolucionEnum == (int)Constants.Resolucion.Fallado)
                    return "close.png";
                else
                    return "question.png";
            }
        }

        public string ImagenMarcado
        {
            get
            {
                // Chooses an icon for the bookmark only, the error only, or both; with neither
                // flag set it returns an empty name.
                if (Marcado && !ConError)
                    return "bookmark.png";
                if (!Marcado && ConError)
                    return "bugB64.png";
                if (Marcado && ConError)
                    return "markBug64.png";
                else
                    return "";
            }
        }

        /// <summary>
        /// Debug text listing the ids, both image names and the formatted date.
        /// </summary>
        public override string ToString()
        {
            return "####-->[ID: " + Id.ToString() + "]" + "- ID Pro: " + IdProblema.ToString() + "/ ID Col: "+IdColeccion.ToString()
                 +"/ Img Res: "+ImagenResolucion+"/ Img Mar: "+ImagenMarcado+"/ Img Mar: "+StrFecha;
        }
    }

    
}
