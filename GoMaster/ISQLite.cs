using SQLite;

namespace GoMaster
{
    /// <summary>
    /// Interfaz para acceder a Datos Sqlite, la concreción de esta interfaz esta en InterfacesPlataformas que luego se concretiza en cada plataforma.
    /// </summary>
    public interface ISQLite
    {
        /// <summary>
        /// Returns the SQLite connection; this interface sets no rule for sharing or closing it.
        /// </summary>
        SQLiteConnection GetConnection();
    }

}
