/*
 * Result of checking a saver: success text, message, status code, a numeric verify result and the
 * activation start date.
 */
using System;
namespace NORROVIO.Models
{
    public class SaverValidationResponseModel
    {
        public string Success { get; set; }

        public string Message { get; set; }

        public int StatusCode { get; set; }

        public int VerifySaverResult { get; set; }

        public DateTime ActivationStartDate { get; set; }
    }
}
