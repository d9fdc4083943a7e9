using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace BelriZo.Core.AutoConnect.Data.Models
{
    /// <summary>
    /// Base of the rows that AutoConnectDataGenerator writes. Who generated a row, and with which
    /// versions, travels in XML as the JSON of its Comment element, for example
    /// {"GenerationTime":…,"OwnerId":…,"Version":…,"GeneratorVersion":1}. A row without an owner
    /// keeps its comment text as it was read.
    /// </summary>
    public class Generated
    {
        private string? _comment;

        [XmlIgnore]
        public DateTime GenerationTime { get; set; } = DateTime.Now;
        [XmlIgnore]
        public string? OwnerId { get; set; }
        [XmlIgnore]
        public string? Version { get; set; }
        [XmlIgnore]
        public int GeneratorVersion { get; set; }

        public string? Comment
        {
            get => OwnerId == null
                ? _comment
                : JsonConvert.SerializeObject(new { GenerationTime, OwnerId, Version, GeneratorVersion });
            set
            {
                _comment = value;
                if (value?.TrimStart().StartsWith("{") == true)
                {
                    JsonConvert.PopulateObject(value, this);
                }
            }
        }
    }
}
