/*
 * Adds a single plot time to the history summary fields.
 */
using System;
using System.Text.Json.Serialization;

namespace Talsaro.App.DaldaVik
{
    public class HistValueSummaryData: HistSummaryData
    {
        [JsonPropertyName("plotTimeGMT")]
        public DateTime PlotTimeGMT { get;set; }
    }
}
