/*
 * Session status read from JSON: an account id and, for a short and a long session each, an active
 * flag and an expiry kept as a string.
 */
using Newtonsoft.Json;

namespace NORROVIO.Models
{
    public class SessionTokenModel
    {
        [JsonProperty("accountId")]
        public int AccountId { get; set; }
        [JsonProperty("shortSessionActive")]
        public bool ShortSessionActive { get; set; }
        [JsonProperty("shortSessionExpiry")]
        public string ShortSessionExpiry { get; set; }
        [JsonProperty("longSessionActive")]
        public bool LongSessionActive { get; set; }
        [JsonProperty("longSessionExpiry")]
        public string LongSessionExpiry { get; set; }
    }
}
