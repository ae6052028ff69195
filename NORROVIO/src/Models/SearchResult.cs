/*
 * Typed shape of a geocoding search response: a status plus results, each with address parts, a
 * formatted address, geometry, a place id and type tags. Geometry nests bounds and viewport as
 * northeast/southwest pairs of Location points. FromJson and the ToJson extension both use
 * Converter.Settings, so reading and writing share the same date and metadata handling.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace NORROVIO.Models
{
    public class GoogleSearchResults
    {
        [JsonProperty("results")]
        public List<SearchResult> Results { get; set; }

        /// <summary>
        /// Kept as raw text, so callers must check it themselves before relying on Results.
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Returns a new object built from the JSON text, with absent keys left null or zero.
        /// </summary>
        public static GoogleSearchResults FromJson(string json) => JsonConvert.DeserializeObject<GoogleSearchResults>(json, Converter.Settings);
    }

    public class SearchResult
    {
        [JsonProperty("address_components")]
        public List<AddressComponent> AddressComponents { get; set; }

        [JsonProperty("formatted_address")]
        public string FormattedAddress { get; set; }

        [JsonProperty("geometry")]
        public Geometry Geometry { get; set; }

        [JsonProperty("place_id")]
        public string PlaceId { get; set; }

        [JsonProperty("types")]
        public List<string> Types { get; set; }
    }

    public class AddressComponent
    {
        [JsonProperty("long_name")]
        public string LongName { get; set; }

        [JsonProperty("short_name")]
        public string ShortName { get; set; }

        [JsonProperty("types")]
        public List<string> Types { get; set; }
    }

    public class Geometry
    {
        /// <summary>
        /// Stays null when a result carries no bounds, so check it before reading its corners.
        /// </summary>
        [JsonProperty("bounds")]
        public Bounds Bounds { get; set; }

        [JsonProperty("location")]
        public Location Location { get; set; }

        [JsonProperty("location_type")]
        public string LocationType { get; set; }

        [JsonProperty("viewport")]
        public Bounds Viewport { get; set; }
    }

    public class Bounds
    {
        [JsonProperty("northeast")]
        public Location Northeast { get; set; }

        [JsonProperty("southwest")]
        public Location Southwest { get; set; }
    }

    public class Location
    {
        /// <summary>
        /// Lat and Lng are plain doubles with no range check.
        /// </summary>
        [JsonProperty("lat")]
        public double Lat { get; set; }

        [JsonProperty("lng")]
        public double Lng { get; set; }
    }

    public static class Serialize
    {
        /// <summary>
        /// Extension method, called as results.ToJson(), so output matches what FromJson expects.
        /// </summary>
        public static string ToJson(this GoogleSearchResults self) => JsonConvert.SerializeObject(self, Converter.Settings);
    }
}
