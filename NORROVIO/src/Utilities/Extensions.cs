/*
 * Static helpers used across the app. Stream and Entry helpers read or correct input, and string
 * helpers turn server dates, durations, time left and prices into display text, giving empty or
 * default text when input is missing. The patch builders turn vehicle and favourite lists into
 * fixed, numbered slots of PatchModel operations. The dictionary readers do the reverse and skip
 * blank slots. The QR helpers keep one cached QR row in the local table, tagged with the signed-in
 * account number.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NORROVIO.Models;

namespace NORROVIO.Utilities
{
    /// <summary>
    /// it consists of helper methods
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Read a stream fully from its start (when seekable)
        /// to the end, restoring its position afterwards.
        /// </summary>
        /// <param name="input">The input stream.</param>
        /// <returns>The bytes.</returns>
        internal static byte[] ToByteArray(this Stream input)
        {
            // On a seekable stream, everything is read from position zero and the old position is
            // put back in the finally block. A non-seekable stream is read from wherever it is and
            // is left at its end.
            long initialPosition = 0;
            if (input.CanSeek)
            {
                initialPosition = input.Position;
                input.Position = 0;
            }

            try
            {
                byte[] buffer = new byte[4096];

                int bytesRead, totalBytesRead = 0;
                // Each Read fills the unused tail of the buffer, starting at totalBytesRead, so
                // short reads simply add up until the buffer is full.
                while ((bytesRead = input.Read(buffer, totalBytesRead, buffer.Length - totalBytesRead)) > 0)
                {
                    totalBytesRead += bytesRead;

                    // When the buffer is exactly full, one byte is probed. If it is -1, the stream
                    // ended on the boundary: the next Read asks for zero bytes, returns 0 and ends
                    // the loop. Otherwise the buffer doubles and the probed byte is kept. Example:
                    // a 5000-byte stream fills 4096 bytes, probes byte 4097, grows to 8192, then
                    // reads the last 903 bytes.
                    if (totalBytesRead == buffer.Length)
                    {
                        int lastByte = input.ReadByte();
                        if (lastByte != -1)
                        {
                            byte[] newBuffer = new byte[buffer.Length * 2];
                            Buffer.BlockCopy(buffer, 0, newBuffer, 0, buffer.Length);
                            Buffer.SetByte(newBuffer, totalBytesRead, (byte)lastByte);
                            buffer = newBuffer;
                            totalBytesRead++;  //means extra bytes
                        }
                    }
                }

                byte[] outBuffer = buffer;
                // The data is copied only when the buffer is larger than it, so the 5000-byte
                // example returns a 5000-byte array. A stream of exactly 4096 bytes returns the
                // working buffer itself, and an empty stream gives a zero-length array.
                if (buffer.Length != totalBytesRead)
                {
                    outBuffer = new byte[totalBytesRead];
                    Buffer.BlockCopy(buffer, 0, outBuffer, 0, totalBytesRead);
                }
                return outBuffer;
            }
            finally
            {
                if (input.CanSeek)
                {
                    input.Position = initialPosition;
                }
            }
        }
        /// <summary>
        /// removing last char in entry if text is not all digits
        /// </summary>
        /// <param name="Entrybox"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        internal static bool checkEntryCharacters(Xamarin.Forms.Entry Entrybox, string text)
        {
            // Null or whitespace text returns false and leaves the entry untouched. Otherwise, if
            // any character is not a digit, only the final character is dropped, which undoes one
            // typed keystroke: "12a" becomes "12".
            if (!String.IsNullOrWhiteSpace(text))
            {
                char[] textChars = text.ToCharArray();
                bool result = textChars.All(x => Char.IsDigit(x));
                Entrybox.Text = result ? text : text.Remove(text.Length - 1);
                return result;
            }
            return false;

        }
        /// <summary>
        /// Follows the same pattern as checkEntryCharacters, but Validator.isValidAlphaNumeric
        /// decides whether the last character stays.
        /// </summary>
        internal static bool ApplyAlphaNumericValidator(Xamarin.Forms.Entry Entrybox, string text)
        {
            if (!String.IsNullOrWhiteSpace(text))
            {
                bool result = Validator.isValidAlphaNumeric(text);
                Entrybox.Text = result ? text : text.Remove(text.Length - 1);
                return result;
            }
            return false;

        }
        /// <summary>
        /// formatting arrival time as log date
        /// </summary>
        /// <returns></returns>
        internal static string ToFormattedDateTime(this string arrivalTime)
        {
            string logDate = string.Empty;
            if (string.IsNullOrEmpty(arrivalTime))
            {
                return logDate;
            }
            // Convert.ToDateTime parses with the current culture, and SpecifyKind only labels the
            // result as UTC without shifting its clock values.
            DateTime datetimeUTC = DateTime.SpecifyKind(Convert.ToDateTime(arrivalTime), DateTimeKind.Utc);
            logDate = string.Format(AppConstants.DateTimeFormat, datetimeUTC.Day, datetimeUTC.ToString(AppConstants.Month), datetimeUTC.Year, datetimeUTC.Hour, datetimeUTC.Minute);
            return logDate;
        }

        /// <summary>
        /// calculate date diff bw logout and firstin
        /// </summary>
        /// <param name="firstIn"></param>
        /// <param name="logOut"></param>
        /// <returns></returns>
        internal static string ToFormattedDuration(this string firstIn, string logOut)
        {
            string logDate = string.Empty;
            if (string.IsNullOrEmpty(firstIn))
            {
                return logDate;
            }
            if (string.IsNullOrEmpty(logOut))
            {
                return logDate;
            }
            // Both strings must parse, or DateTime.Parse throws. Only the days, hours and minutes
            // of the difference are shown, so 09:00 to 10:30 the next day gives 1, 1, 30. A logout
            // earlier than first-in gives negative parts.
            DateTime firstInTime = DateTime.Parse(firstIn);
            DateTime logOutTime = DateTime.Parse(logOut);
            TimeSpan dt = logOutTime - firstInTime;
            logDate = string.Format(AppConstants.TimeConverter, dt.Days, dt.Hours, dt.Minutes);
            return logDate;
        }

        /// <summary>
        /// The server's "H.MM" is worded as the sessions page's countdown words it ("1 hrs 30");
        /// the countdown's own words and a missing value pass through.
        /// </summary>
        internal static string ToFormattedTimeLeft(this string timeLeft)
        {
            var parts = timeLeft?.Split('.');
            // Only a two-part value whose parts both parse as integers is reworded. "1.30" totals
            // 90 minutes and gives "1 hrs 30". "0.5" gives "0 hrs 05", since minutes are padded to
            // two digits. "0.00" or a negative total gives the expired text, and "1.2.3" passes
            // through.
            if (parts?.Length == 2 && int.TryParse(parts[0], out int hours) && int.TryParse(parts[1], out int minutes))
                return hours * 60 + minutes > 0 ? hours + " hrs " + minutes.ToString("00") : LanguageExtension.ParkingSessionSessionExpired;
            return timeLeft ?? string.Empty;
        }

        internal static string GetPrepaidBalanceInDollars(string rate)
        {
            // A missing rate shows PriceConverterDefault, while a rate with no dot or more than
            // one dot shows an empty string.
            if (string.IsNullOrEmpty(rate))
            {
                return AppConstants.PriceConverterDefault;
            }

            string displayPrice = string.Empty;
            string[] priceArray = rate.Split('.');
            if (priceArray.Length == 2)
            {
                // A fractional part shorter than two characters gets AppConstants.zero appended.
                // Convert.ToInt32 then throws if either part is not a whole number.
                if (priceArray[1].Length < 2)
                {
                    priceArray[1] = priceArray[1] + AppConstants.zero;
                }
                displayPrice = string.Format(AppConstants.ParkingRateConverter, Convert.ToInt32( priceArray[0]), Convert.ToInt32(priceArray[1]));
            }
            else
            {
                displayPrice= string.Empty;
            }
            return displayPrice;
        }
        /// <summary>
        /// Shows a registration as it is written: in capitals.
        /// </summary>
        internal static void FormatText(this Xamarin.Forms.Entry entry, string text)
        {
            // Text is written only when it changes case, so Text is never reset to the value it
            // already holds. Null text leaves the entry as it is.
            if (text != null && text != text.ToUpper())
                entry.Text = text.ToUpper();
        }

        /// <summary>
        /// return vrn list in replace/remove/add patch format
        /// </summary>
        /// <returns></returns>
        internal static List<PatchModel> GetVRNPatchList(List<VehicleModel> vehicleModelList, string op = "replace")
        {
            List<PatchModel> models = new List<PatchModel>();
            // Null or empty input gives an empty list. The default vehicle, if there is one, is
            // removed from the caller's own list, so the list passed in is changed.
            if (vehicleModelList != null && vehicleModelList.Count > 0)
            {
                var defaultVehicle = vehicleModelList.FirstOrDefault(p => p.IsDefault);
                if (defaultVehicle != null)
                {
                    models.Add(new PatchModel() { op = op, path = AppConstants.DefaultVRNPath, value = defaultVehicle.VRN });
                    vehicleModelList.Remove(defaultVehicle);
                }

                //filling up remaining vehicle
                for (int i = 1; i <= 4; i++)
                {
                    // Slots 2 to 5 always get a patch, with blanks for unused slots, so a shorter
                    // list clears stale ones. Example: [A default, B] puts A at the default path,
                    // B in slot 2 and blanks in 3 to 5. Without a default vehicle, the first
                    // vehicle lands in slot 2, and vehicles past the fourth remaining one are not
                    // sent.
                    if (vehicleModelList.Count >= i)
                    {
                        models.Add(new PatchModel() { op = op, path = AppConstants.VRNPath + (i + 1).ToString(), value = vehicleModelList[i - 1].VRN });
                    }
                    else
                    {
                        models.Add(new PatchModel() { op = op, path = AppConstants.VRNPath + (i + 1).ToString(), value = AppConstants.emptyString });
                    }
                }
            }
            return models;
        }

        /// <summary>
        /// vrn list from dictionary obs
        /// </summary>
        /// <param name="objectParams"></param>
        /// <returns></returns>
        internal static List<VehicleModel> ToList(Dictionary<string, object> objectParams)
        {
            List<VehicleModel> vehicleList = new List<VehicleModel>();
            for (int i = 1; i <= 5; i++)
            {
                // VRN1 to VRN5 are read in turn, skipping missing keys and blank values, and the
                // rest are packed into a list. Only the vehicle from slot 1 is marked default, so
                // when VRN1 is blank no vehicle is default.
                if (objectParams.ContainsKey(AppConstants.VRN + i.ToString()) && !string.IsNullOrEmpty(objectParams[AppConstants.VRN + i.ToString()].ToString().Trim(AppConstants.emptyString.ToCharArray())))
                {
                    vehicleList.Add(new VehicleModel() { VRN = objectParams[AppConstants.VRN + i.ToString()].ToString(), IsDefault = i == 1 });
                }
            }
            return vehicleList;
        }

        internal static List<PatchModel> ToList(List<FavoriteModel> models, string op = "replace")
        {
            List<PatchModel> patchModelList = new List<PatchModel>();

            for (int i = 1; i <= 5; i++)
            {
                // This always produces five patches, with blanks for unused slots; favourites
                // after the fifth are not sent.
                if (models.Count >= i)
                {
                    patchModelList.Add(new PatchModel() { op = op, path = AppConstants.FavCPPath + i.ToString(), value = models[i - 1].CarParkCode });
                }
                else
                {
                    patchModelList.Add(new PatchModel() { op = op, path = AppConstants.FavCPPath + i.ToString(), value = AppConstants.emptyString });
                }
            }


            return patchModelList;
        }
        internal static ObservableCollection<FavoriteModel> GetFavorites(this Dictionary<string, object> objectParams)
        {
            ObservableCollection<FavoriteModel> models = new ObservableCollection<FavoriteModel>();
            for (int i = 1; i <= 5; i++)
            {
                // Non-blank codes are kept in slot order, so blank slots leave no gaps in the
                // collection.
                string parkingCode = objectParams.ContainsKey(AppConstants.FavCP + i.ToString()) ? objectParams[AppConstants.FavCP + i.ToString()].ToString() : string.Empty;
                if (objectParams.ContainsKey(AppConstants.FavCP + i.ToString()) && !string.IsNullOrEmpty(parkingCode.Trim(AppConstants.emptyString.ToCharArray())))
                {
                    models.Add(new FavoriteModel() { CarParkCode = parkingCode });
                }
            }
            return models;
        }

        internal static List<PatchModel> GetRestorePatchList(string ctrlMethod, object model, string operator_ = null)
        {
            List<PatchModel> patchModelList = new List<PatchModel>();

            // Both comparisons ignore case. For customers, SET formats the model into VALUE_TRUE
            // and REMOVE sends an empty value; any other operator, including null, adds nothing.
            if (string.Compare(ctrlMethod, StringConstant.CUSTOMERS, true) == 0)
            {
                if (string.Compare(operator_, StringConstant.SET, true) == 0)
                {
                    patchModelList.Add(new PatchModel() { op = StringConstant.REPLACE2, path = StringConstant.ISDELETED, value = string.Format(StringConstant.VALUE_TRUE, model) });
                }
                if (string.Compare(operator_, StringConstant.REMOVE, true) == 0)
                {
                    patchModelList.Add(new PatchModel() { op = StringConstant.REPLACE2, path = StringConstant.ISDELETED, value = AppConstants.emptyString });
                }
            }

            // For guests the operator is ignored and one DELETED patch is always added. Any other
            // ctrlMethod returns an empty list.
            if (string.Compare(ctrlMethod, StringConstant.GUESTS, true) == 0)
            {
                patchModelList.Add(new PatchModel() { op = StringConstant.REPLACE2, path = StringConstant.DELETED, value = string.Format(StringConstant.VALUE_TRUEORNULL, model)});
            }

            return patchModelList;
        }

        /// <summary>
        /// One account patch: the value at the path, "replace" unless another op is given.
        /// </summary>
        internal static List<PatchModel> CreatePatchData(string path, string value, string op)
        {
            return new List<PatchModel>() { new PatchModel() { op = op ?? NORROVIOConstants.ApiConstants.REPLACE, path = path, value = value } };
        }

        /// <summary>
        /// Starts keeping the signed-in customer's data for offline use: the QR code is fetched
        /// and cached in the background.
        /// </summary>
        internal static void StartSyncSession()
        {
            // The task is not awaited, so the caller carries on at once and any exception stays on
            // the unobserved task.
            Task.Run(FetchQRTask);
        }

        /// <summary>
        /// The side menu opens on home once a new account reaches the dashboard.
        /// </summary>
        internal static void NavigateToDashboard()
        {
            App.masterMenuState = NORROVIO.Constants.Resources.ResourceLiterals.MenuHome;
        }

        /// <summary>
        /// Records the signed-in state: whether a PIN is set up. The fingerprint choice is written
        /// only where it is made (enrolment), since a PIN change turns fingerprint login on when
        /// its key exists.
        /// </summary>
        internal static void SetPreferences()
        {
            Xamarin.Essentials.Preferences.Set(ResourcePathConstants.HasPIN, App.HasPIN);
        }

        internal static async Task SaveQRCode(string QRCode)
        {
            // Any existing rows are deleted before the insert, so at most one QR row stays cached.
            // It gets an empty customer ID when no customer detail is loaded.
            if (await DB.CustomerQrTable.Instance.GetQRCodeAsync() != null) { await DB.CustomerQrTable.Instance.DeleteAll(); }

            var customerId = SessionManager.Instance.CustomerDetail != null ? SessionManager.Instance.CustomerDetail.AccountNumber : string.Empty;
            await DB.CustomerQrTable.Instance.InsertQRCode(new CustomerQR { QRCode = QRCode, CustomerID = customerId });
        }

        internal static async Task FetchQRTask()
        {
            // A customer ID is added only to a cached row that has none; with no row, or a row
            // that is already tagged, nothing changes.
            var customerId = SessionManager.Instance.CustomerDetail != null ? SessionManager.Instance.CustomerDetail.AccountNumber : string.Empty;
            var item = await DB.CustomerQrTable.Instance.GetQRCodeAsync();
            if (item != null)
            {
                if (string.IsNullOrEmpty(item.CustomerID))
                {
                    item.CustomerID = customerId;
                    DB.CustomerQrTable.Instance.UpdateCustomerID(item);
                }
            }
        }
    }
}
