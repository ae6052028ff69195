/*
 * A notification preference row kept in SQLite, with one row per NotificationsType. Sms and Email
 * raise PropertyChanged whenever they are set, while IsEnableSms and IsEnableEmail are plain
 * properties that send no notification.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

using SQLite;
using Xamarin.Forms;

namespace NORROVIO.Models
{
    public class NotificationsModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Auto-incremented primary key that SQLite assigns when the row is inserted.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public string NotificationsType { get; set; }
        public bool IsEnableSms { get; set; }
        public bool IsEnableEmail { get; set; }
        /// <summary>
        /// This backing field is public, and writing it directly skips the change notification that
        /// the Sms setter raises.
        /// </summary>
        public bool sms;
        public bool Sms
        {
            set
            {
                sms = value;
                OnPropertyChanged();
            }
            get
            {
                return sms;
            }
        }

        /// <summary>
        /// Same as sms: a direct write here raises no PropertyChanged for Email.
        /// </summary>
        public bool email;
        public bool Email
        {
            set
            {
                email = value;
                OnPropertyChanged();
            }
            get
            {
                return email;
            }
        }

        #region INotifyPropertyChanged
        private void OnPropertyChanged([CallerMemberName]string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
