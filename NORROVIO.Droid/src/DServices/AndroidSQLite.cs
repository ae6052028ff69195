/*
 * Hands out one SQLite async connection shared by every caller of every instance, created lazily
 * on the first request.
 */
using NORROVIO.DB;
using NORROVIO.Utilities;
using SQLite;
using System;
using System.IO;

[assembly: Xamarin.Forms.Dependency(typeof(NORROVIO.Droid.DServices.AndroidSQLite))]
namespace NORROVIO.Droid.DServices
{
    public class AndroidSQLite : ISQLite
    {
        private static SQLiteAsyncConnection connection;

        public SQLiteAsyncConnection GetConnection()
        {
            if (connection == null)
            {
                var documentsPath = Environment.GetFolderPath
                     (Environment.SpecialFolder.Personal);
                // The database file lives in the Personal folder, and DateTime values are stored
                // as ticks.
                string path = Path.Combine(documentsPath, AppConfiguration.NORROVIO_DB);
                connection = new SQLiteAsyncConnection(path, storeDateTimeAsTicks: true);
            }
            return connection;
        }

    }
}
