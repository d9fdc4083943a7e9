using System;
using Newtonsoft.Json;

namespace BelriZo.Core.Dalrotia
{
    /// <summary>
    /// Represents a user group on an organization.
    /// </summary>
    [Serializable]
    public class DalrotiaGroup
    {
        /// <summary>
        /// The dalrotia unique identifier for the given group.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }
        
        /// <summary>
        /// The dalrotia unique identifier for the given group.
        /// NOTE: Should really be the same as Id above, but user data returns it as 'group_id'.
        /// </summary>
        [JsonProperty("group_id")]
        public string GroupId { get => Id; set => Id = value; }

        /// <summary>
        /// The readable name of the group.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
        
        /// <summary>
        /// Determines if users that belong to this group can use local printing.
        /// </summary>
        [JsonProperty("local_printing_enabled")]
        public bool LocalPrinting { get; set; }

        /// <summary>
        /// The unique identifier of the dalrotia organization this group is part of.
        /// </summary>
        [JsonProperty("organization_id")]
        public string OrganizationId { get; set; }
    }
}
