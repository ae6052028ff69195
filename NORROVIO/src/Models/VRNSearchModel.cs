/*
 * Paged search result in which totals, page number and page size arrive as strings, not numbers.
 */
using System.Collections.Generic;
namespace NORROVIO.Models
{
    public class VRNSearchModel
    {
        [Newtonsoft.Json.JsonPropertyAttribute("totalNumberOfRecords")]
        public string TotalNumberOfRecords { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("pageNumber")]
        public string PageNumber { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("resultsPerPage")]
        public string ResultsPerPage { get; set; }

        /// <summary>
        /// Items are untyped objects, and Newtonsoft fills each one as a JSON token object.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("items")]
        public List<object> Items { get; set; }
    }
}
