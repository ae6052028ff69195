/*
 * Envelope holding a list of SaverID records in Data.
 */
using System.Collections.Generic;

namespace NORROVIO.Models
{
    public class GetSaverIDResponse
    {
        public List<SaverID> Data { get; set; }
    }
}
