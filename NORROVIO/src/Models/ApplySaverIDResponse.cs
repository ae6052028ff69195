/*
 * Saver-ID apply result: a SaverID list, a message, Success as text, and integer status and
 * verify-result codes.
 */
using System.Collections.Generic;

namespace NORROVIO.Models
{
    public class ApplySaverIDResponse
    {
        public List<SaverID> Data { get; set; }
        public string Message { get; set; }
        public string Success { get; set; }
        public int StatusCode { get; set; }
        public int VerifySaverResult { get; set; }
    }
}
