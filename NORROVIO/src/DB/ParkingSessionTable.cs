/*
 * Keeps parking sessions in a SQLite table through an async connection from the platform's ISQLite
 * service, offering a full read, single and batch inserts, a bulk delete and a table drop. The
 * constructor waits until the table exists, so any instance, whether from Instance or from the
 * assembly's Dependency registration, can be queried right away.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NORROVIO.DB;
using NORROVIO.Models;
using Xamarin.Forms;

[assembly: Dependency(typeof(ParkingSessionTable))]
namespace NORROVIO.DB
{
    public class ParkingSessionTable
    {

        private static ParkingSessionTable instance;
        private SQLite.SQLiteAsyncConnection sqlConnection;

        /// <summary>
        /// Builds one shared instance on first read; the constructor stays public, so
        /// DependencyService or callers can still create others, each calling GetConnection again.
        /// </summary>
        public static ParkingSessionTable Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ParkingSessionTable();
                }

                return instance;
            }
        }

        public ParkingSessionTable()
        {
            sqlConnection = DependencyService.Get<ISQLite>().GetConnection();
            // Blocks until the table exists; the methods below rely on it.
            sqlConnection.CreateTableAsync<ParkingSessionModel>().Wait();
        }

        /// <summary>
        /// Loads every row into memory; an empty table gives an empty list.
        /// </summary>
        public async Task<List<ParkingSessionModel>> GetParkingSessions()
        {
            return await sqlConnection.Table<ParkingSessionModel>().ToListAsync();
        }


        public Task<int> InsertParkingSession(ParkingSessionModel ParkingSessionModel)
        {
            return sqlConnection.InsertAsync(ParkingSessionModel);
        }

        public Task<int> InsertAllParkingSession(List<ParkingSessionModel> ParkingSessions)
        {
            // true makes the batch one transaction.
            return sqlConnection.InsertAllAsync(ParkingSessions,true);
        }

        /// <summary>
        /// The task's result is the number of rows deleted, zero on an empty table.
        /// </summary>
        public Task<int> DeleteAll(){
            return sqlConnection.DeleteAllAsync<ParkingSessionModel>();
        }

        public void DropTable()
        {
            sqlConnection.DropTableAsync<ParkingSessionModel>();
        }

    }
}
