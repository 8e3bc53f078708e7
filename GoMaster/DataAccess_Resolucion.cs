/*
 * Wraps a sqlite-net connection for reading and writing Resolucion rows. The constructor takes a
 * connection from the ISQLite dependency service and creates the table if it is absent, so every
 * later method can rely on it existing. Queries bind each ? placeholder to an argument in order
 * and return mapped lists. Insert adds a row, while Update and Delete find the row by its primary
 * key.
 */
using System.Collections.Generic; //For List<>

using SQLite;
using Xamarin.Forms;


namespace GoMaster
{
    public class DataAccess_Resolucion
    {
        SQLiteConnection dbConn;

        public DataAccess_Resolucion()
        {
            dbConn = DependencyService.Get<ISQLite>().GetConnection();
            dbConn.CreateTable<Resolucion>();
        }

        public List<Resolucion> GetResolucion(int idPro, int idCol)
        {
            return dbConn.Query<Resolucion>("Select * From [Resolucion] Where idProblema=? And idColeccion=?", idPro, idCol);
        }


        public List<Resolucion> GetAllResoluciones()
        {
            return dbConn.Query<Resolucion>("Select * From [Resolucion]");
        }

        public List<Resolucion> GetResolucionesFromColeccion(int idCol)
        {
            return dbConn.Query<Resolucion>("Select * From [Resolucion] Where idColeccion=?", idCol);
        }

        public List<Resolucion> GetResolucionesMarcadas()
        {
            return dbConn.Query<Resolucion>("Select * From [Resolucion] Where marcado=true");
        }


        /// <summary>
        /// A marked collection is checked before a bug collection, and in both of those cases idCol
        /// plays no part in the query. Any other id filters by idColeccion.
        /// </summary>
        public List<Resolucion> GetResolucionesFromColeccionOrMarkeds(int idCol)
        {
            if (DatosGlobales.EsColeccionMarcados(idCol))
            {
                return dbConn.Query<Resolucion>("Select * From [Resolucion] Where marcado=true");
            }
            else if (DatosGlobales.EsColeccionBugs(idCol))
            {
                return dbConn.Query<Resolucion>("Select * From [Resolucion] Where conError=true");
            }
            else
            {
                return dbConn.Query<Resolucion>("Select * From [Resolucion] Where idColeccion=?", idCol);
            }
        }

        public int SaveResolucion(Resolucion resolucion)
        {
            return dbConn.Insert(resolucion);
        }

        public int DeleteResolucion(Resolucion resolucion)
        {
            return dbConn.Delete(resolucion);
        }

        public List<Resolucion> DeleteResolucionesColeccion(int idCol)
        {
            // The DELETE runs through Query and yields no result rows, so the returned list is
            // always empty and the count of removed rows is not reported.
            return dbConn.Query<Resolucion>("Delete From [Resolucion] Where idColeccion=?", idCol);
        }

        public int EditResolucion(Resolucion resolucion)
        {
            return dbConn.Update(resolucion);
        }
    }
}
