using System;
using Newtonsoft.Json;

namespace BelriZo.Core.Dalrotia
{
    /// <summary>
    /// A driver bundle info set as returned by the dalrotia API.
    /// </summary>
    [Serializable]
    public class DalrotiaDriver
    {
        /// <summary>
        /// The actual (unique) name used as identifier.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// The dalrotia internal driver / bundle name.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
        
        /// <summary>
        /// The readable, dalrotia service profile driver name.
        /// </summary>
        [JsonProperty("readable_name")]
        public string ReadableName { get; set; }
        
        /// <summary>
        /// The printer vendor as returned by the dalrotia API.
        /// </summary>
        [JsonProperty("vendor")]
        public string Vendor { get; set; }
        
        /// <summary>
        /// Driver / Bundle Operating System
        /// </summary>
        [JsonProperty("os")]
        public string OperatingSystem { get; set; }

        /// <summary>
        /// Driver / Bundle Architecture
        /// </summary>
        [JsonProperty("arch")]
        public string Architecture { get; set; }
    }
}
