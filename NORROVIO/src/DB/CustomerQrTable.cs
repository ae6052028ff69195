using System;
using NORROVIO.Models;
using System.Threading.Tasks;
using SQLite;
using Xamarin.Forms;

namespace NORROVIO.DB
{
    public class CustomerQrTable
    {
        private static CustomerQrTable instance;
        private SQLiteAsyncConnection sqlConnection;

        /// <summary>
        /// Blocks until the table exists, so later calls can assume it is there.
        /// </summary>
        public CustomerQrTable()
        {
            sqlConnection = DependencyService.Get<ISQLite>().GetConnection();
            sqlConnection.CreateTableAsync<CustomerQR>().Wait();
        }

        /// <summary>
        /// This is used as a singleton
        /// </summary>
        public static CustomerQrTable Instance
        {
            get
            {
                // Not thread-safe: two first callers at once can each build an instance and run
                // table creation twice.
                if(instance == null)
                {
                    instance = new CustomerQrTable();
                }
                return instance;
            }
        }

        /// <summary>
        /// GET QR Code
        /// </summary>
        /// <returns></returns>
        public async Task<CustomerQR> GetQRCodeAsync()
        {
            // Only the first row is read; null when the table is empty.
            return await sqlConnection.Table<CustomerQR>().FirstOrDefaultAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// This will insert the customer QR
        /// </summary>
        /// <param name="customerQR"></param>
        /// <returns></returns>
        public async Task InsertQRCode(CustomerQR customerQR)
        {
            // Nothing stops a second row being inserted, and reads only ever see the first one.
            await sqlConnection.InsertAsync(customerQR);
        }

        /// <summary>
        /// Updates the customer QR with its customer ID
        /// </summary>
        /// <param name="customerQR"></param>
        /// <returns></returns>
        public async Task UpdateCustomerID(CustomerQR customerQR)
        {
            await sqlConnection.UpdateAsync(customerQR);
        }

        public async Task DeleteAll()
        {
            await sqlConnection.DeleteAllAsync<CustomerQR>();
        }

        public async Task DropTable()
        {
            // After a drop, this instance does not recreate the table, so later reads and writes
            // through it will fail.
            await sqlConnection.DropTableAsync<CustomerQR>();
        }
    }
}
