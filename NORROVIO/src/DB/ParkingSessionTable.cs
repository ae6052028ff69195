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

        public async Task<List<ParkingSessionModel>> GetParkingSessions()
        {
            return await sqlConnection.Table<ParkingSessionModel>().ToListAsync();
        }


        /// <summary>
        /// The insert is started but not awaited, so this returns before the row is written, and a
        /// read straight after may not see it.
        /// </summary>
        public void InsertParkingSession(ParkingSessionModel ParkingSessionModel)
        {
            sqlConnection.InsertAsync(ParkingSessionModel);
        }

        public void InsertAllParkingSession(List<ParkingSessionModel> ParkingSessions)
        {
            // true makes the batch one transaction.
            sqlConnection.InsertAllAsync(ParkingSessions,true);
        }

        public Task<int> DeleteAll(){
            return sqlConnection.DeleteAllAsync<ParkingSessionModel>();
        }

        public void DropTable()
        {
            sqlConnection.DropTableAsync<ParkingSessionModel>();
        }

    }
}
