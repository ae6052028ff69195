/*
 * Defines how callers get an asynchronous sqlite-net connection through an interface.
 */
using SQLite;

namespace NORROVIO.DB
{
    public interface ISQLite
    {
        SQLiteAsyncConnection GetConnection();
    }
}
