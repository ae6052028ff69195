/*
 * Password-reset payload: a key plus the status, display and request-status messages.
 */
namespace NORROVIO.Models
{
    public class ResetPasswordModel
    {
        public string Key { get; set; }

        public string StatusMessage { get; set; }

        public string DisplayMessage { get; set; }

        public string RequestStatus { get; set; }
    }
}
