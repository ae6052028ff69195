/*
 * Exercises three local tables through their own methods, each test emptying its table first and
 * then reading rows back after every awaited write. The notification test covers insert, update
 * and delete, the session test mixes bulk and single inserts, and the QR test covers the empty
 * case and an id update.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NORROVIO.DB;
using NORROVIO.Models;
using Xunit;

namespace NORROVIO.Tests
{
    public class LocalTableTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so TestPlatform.Init runs before each test.
        /// </summary>
        public LocalTableTests() => TestPlatform.Init();

        [Fact]
        public async Task NotificationChoicesAreSavedUpdatedAndCleared()
        {
            var table = new NotificationTable();
            // Emptying first keeps rows already in the table from changing the order and counts
            // asserted below.
            await table.DeleteAll();
            await table.InsertAll(new List<NotificationsModel>
            {
                new NotificationsModel { NotificationsType = "ParkingReminder", Sms = true, Email = false },
                new NotificationsModel { NotificationsType = "VehicleReminder", Sms = false, Email = true },
            });

            var saved = await table.GetNotifications();
            Assert.Equal(new[] { "ParkingReminder", "VehicleReminder" }, saved.Select(n => n.NotificationsType));
            Assert.True(saved[0].Sms);

            // The row that was read is edited and written back, then read again to show the change
            // was stored.
            saved[0].Sms = false;
            await table.Update(saved[0]);
            Assert.False((await table.GetNotifications())[0].Sms);

            await table.DeleteAll();
            Assert.Empty(await table.GetNotifications());
        }

        [Fact]
        public async Task CachedSessionsAreReadAfterTheirInsertEnds()
        {
            var table = new ParkingSessionTable();
            await table.DeleteAll();
            await table.InsertAllParkingSession(new List<ParkingSessionModel> { new ParkingSessionModel { TransactionId = "T1", VRN = "SA12 MPL" } });
            // One row comes from the bulk insert and one from the single insert; both come back in
            // insertion order.
            await table.InsertParkingSession(new ParkingSessionModel { TransactionId = "T2" });

            Assert.Equal(new[] { "T1", "T2" }, (await table.GetParkingSessions()).Select(p => p.TransactionId));
        }

        [Fact]
        public async Task CachedQrIsTheFirstRowSaved()
        {
            var table = new CustomerQrTable();
            await table.DeleteAll();
            // An empty table answers null.
            Assert.Null(await table.GetQRCodeAsync());

            await table.InsertQRCode(new CustomerQR { CustomerID = "C1", QRCode = "iVBORw0KGgo=" });
            var qr = await table.GetQRCodeAsync();
            Assert.Equal("C1", qr.CustomerID);

            // The id is changed on the row that was read, and a fresh read shows the new value.
            qr.CustomerID = "C2";
            await table.UpdateCustomerID(qr);
            Assert.Equal("C2", (await table.GetQRCodeAsync()).CustomerID);
        }
    }
}
