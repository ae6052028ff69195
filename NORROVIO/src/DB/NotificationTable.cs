/*
 * Stores NotificationsModel rows through one SQLite connection, with async read, bulk insert,
 * update, clear and drop calls; the constructor creates the table before any of them run.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NORROVIO.DB;
using NORROVIO.Models;
using Xamarin.Forms;

[assembly: Dependency(typeof(NotificationTable))]
namespace NORROVIO.DB
{
    public class NotificationTable
    {

        private static NotificationTable instance;
        private SQLite.SQLiteAsyncConnection sqlConnection;

        public static NotificationTable Instance
        {
            get
            {
                if (instance == null)
                {
                    // Created on first access; later reads return this same object and its
                    // connection.
                    instance = new NotificationTable();
                }

                return instance;
            }
        }

        public NotificationTable()
        {
            sqlConnection = DependencyService.Get<ISQLite>().GetConnection();
            // Blocks until the table exists, so calls made right after construction find it;
            // sqlite-net keeps an existing table.
            sqlConnection.CreateTableAsync<NotificationsModel>().Wait();
        }

        public async Task<List<NotificationsModel>> GetNotifications()
        {
            return await sqlConnection.Table<NotificationsModel>().ToListAsync();
        }


        public async Task InsertAll(List<NotificationsModel> notifications)
        {
            // The true argument runs the batch in one transaction, so a failing row leaves none
            // inserted.
            await sqlConnection.InsertAllAsync(notifications,true);
        }

        public async Task UpdateAll(List<NotificationsModel> notifications)
        {
            await sqlConnection.UpdateAllAsync(notifications,true);
        }

        public async Task Update(NotificationsModel notifications)
        {
            // The row to change is found by the model's primary key.
            await sqlConnection.UpdateAsync(notifications);
        }

        public async Task DeleteAll()
        {
             await sqlConnection.DeleteAllAsync<NotificationsModel>();
        }

        public async Task DropTable()
        {
           await sqlConnection.DropTableAsync<NotificationsModel>();
        }

    }
}
