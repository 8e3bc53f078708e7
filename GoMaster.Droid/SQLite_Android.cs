using System;
using System.IO;
using GoMaster.Droid;
using SQLite;
using Xamarin.Forms;

[assembly: Dependency(typeof(SQLite_Android))]
namespace GoMaster.Droid
{
    /// <summary>
    /// Android side of ISQLite: the database file GoMaster.db3 in the app's personal folder.
    /// </summary>
    public class SQLite_Android : ISQLite
    {
        /// <summary>
        /// Each call opens a new connection to the same file. The folder is created if missing
        /// (on Android it always exists; on Linux it is $HOME/Documents).
        /// </summary>
        public SQLiteConnection GetConnection()
        {
            var carpeta = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
            return new SQLiteConnection(Path.Combine(carpeta, "GoMaster.db3"));
        }
    }
}
