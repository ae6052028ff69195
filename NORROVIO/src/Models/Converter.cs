/*
 * Shared Newtonsoft settings: metadata keys get no special handling, and zone-less ISO dates are
 * read as UTC.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace NORROVIO.Models
{
    internal static class Converter
    {
        /// <summary>
        /// DateParseHandling.None keeps date-like text as strings unless the target is DateTime.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters =
            {
                new IsoDateTimeConverter { DateTimeStyles = DateTimeStyles.AssumeUniversal }
            },
        };
    }
}
