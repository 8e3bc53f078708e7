/*
 * Follows the same pattern for Settings rows: the constructor gets a connection from ISQLite and
 * creates the table if it is absent. Update and Delete match rows by primary key.
 */
using System.Collections.Generic; //For List<>
using SQLite;
using Xamarin.Forms;

namespace GoMaster
{
    public class DataAccess_Settings
    {
        SQLiteConnection dbConn;

        public DataAccess_Settings()
        {
            dbConn = DependencyService.Get<ISQLite>().GetConnection();
            dbConn.CreateTable<Settings>();
        }

        public List<Settings> GetAllSettings()
        {
            return dbConn.Query<Settings>("Select * From [Settings]");
        }

        public int SaveSettings(Settings settings)
        {
            // Returns the number of rows added.
            return dbConn.Insert(settings);
        }

        public int DeleteSettings(Settings settings)
        {
            return dbConn.Delete(settings);
        }

        public int EditSettings(Settings settings)
        {
            return dbConn.Update(settings);
        }
    }
}
