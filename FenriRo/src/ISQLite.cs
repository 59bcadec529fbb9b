/*
 * Platform hook that hands the shared code a SQLite connection.
 */
using SQLite;

namespace FenriRo
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
    }
}
