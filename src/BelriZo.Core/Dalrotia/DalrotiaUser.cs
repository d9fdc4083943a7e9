using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BelriZo.Core.Dalrotia
{
    /// <summary>
    /// Represents an dalrotia service profile.
    /// </summary>
    [Serializable]
    public class DalrotiaUser
    {
        /// <summary>
        /// The dalrotia service profile identifier.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Determines if the dalrotia service profile may use local printing.
        /// </summary>
        [JsonProperty("local_printing_enabled")]
        public bool LocalPrintingEnabled { get; set; }

        /// <summary>
        /// Determines if the dalrotia service profile may use self service printing.
        /// </summary>
        [JsonProperty("self_service_enabled")]
        public bool SelfServiceEnabled { get; set; }

        /// <summary>
        /// The list of user groups this service profile is assigned to.
        /// </summary>
        [JsonProperty("groups")]
        public IEnumerable<DalrotiaGroup> Groups { get; set; }
    }
}
