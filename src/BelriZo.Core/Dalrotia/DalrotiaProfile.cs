using System;
using Newtonsoft.Json;

namespace BelriZo.Core.Dalrotia
{
    /// <summary>
    /// Represents a user service profile as returned by the dalrotia API.
    /// </summary>
    [Serializable]
    public class DalrotiaProfile
    {
        /// <summary>
        /// Determines if users may use dalrotia self service.
        /// </summary>
        [JsonProperty("self_service_enabled")]
        public bool SelfService { get; set; }
        
        /// <summary>
        /// Determines if users may use dalrotia locak printing.
        /// </summary>
        [JsonProperty("local_printing_enabled")]
        public bool LocalPrinting { get; set; }
        
        /// <summary>
        /// The unique identifier of the dalrotia organisation the user is in.
        /// </summary>
        [JsonProperty("organization_id")]
        public string OrganizationId { get; set; }
    }
}
