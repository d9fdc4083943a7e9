/*
 * Holds one connector record mapped to JSON through Newtonsoft property names, with value equality
 * over all ten string fields. The typed Equals, the object Equals and GetHashCode use the same
 * fields, so equal connectors hash alike and can serve as set members or dictionary keys.
 */
using System;
using Newtonsoft.Json;

namespace BelriZo.Core.Dalrotia
{
    /// <summary>
    /// Represents a print server on an dalrotia organization.
    /// </summary>
    [Serializable]
    public class DalrotiaConnector : IEquatable<DalrotiaConnector>
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("readable_name")]
        public string ReadableName { get; set; }
        
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("tpuid")]
        public string TPUID { get; set; }
        
        [JsonProperty("status")]
        public string Status { get; set; }
        
        [JsonProperty("location")]
        public string Location { get; set; }

        [JsonProperty("organization_id")]
        public string OrganizationId { get; set; }

        [JsonProperty("os_type")]
        public string OsType { get; set; }
        
        [JsonProperty("internal_ip")]
        public string InternalIp { get; set; }

        [JsonProperty("hostname")]
        public string Hostname { get; set; }
        
        public bool Equals(DalrotiaConnector other)
        {
            // The class defines no == operator, so this is a reference check; the string fields
            // below compare ordinally and case-sensitively, and two nulls match.
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            
            return Id == other.Id
                   && ReadableName == other.ReadableName
                   && Type == other.Type
                   && TPUID == other.TPUID
                   && Status == other.Status
                   && Location == other.Location
                   && OrganizationId == other.OrganizationId
                   && OsType == other.OsType
                   && InternalIp == other.InternalIp
                   && Hostname == other.Hostname;
        }

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Only an object of exactly this runtime type passes, so a derived instance is never
            // equal through this overload.
            if (obj.GetType() != this.GetType()) return false;
            
            return Equals((DalrotiaConnector) obj);
        }

        public override int GetHashCode()
        {
            // The setters are public, so changing a field after storing a connector in a hash set
            // leaves it under its old hash; System.HashCode is seeded per process, so these values
            // must not be persisted.
            HashCode hash = new HashCode();
            
            hash.Add(Id);
            hash.Add(ReadableName);
            hash.Add(Type);
            hash.Add(TPUID);
            hash.Add(Status);
            hash.Add(Location);
            hash.Add(OrganizationId);
            hash.Add(OsType);
            hash.Add(InternalIp);
            hash.Add(Hostname);

            return hash.ToHashCode();
        }
    }
}
