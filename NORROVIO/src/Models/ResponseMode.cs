/*
 * Bare status reply: status, display and request-status message text.
 */
namespace NORROVIO.Models
{
    public class ResponseMode
    {
        public string StatusMessage { get; set; }
        public string DisplayMessage { get; set; }
        public string RequestStatus { get; set; }

    }
}
