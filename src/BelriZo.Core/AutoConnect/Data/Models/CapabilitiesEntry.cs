using System;
using System.Xml.Serialization;

namespace BelriZo.Core.AutoConnect.Data.Models
{
    /// <summary>
    /// Capabilities of one printer as JSON, referenced by Target.CapabilitiesID. Equality compares
    /// the data and the owner, not the Id, so an identical entry of the same owner can be reused.
    /// </summary>
    public class CapabilitiesEntry : Generated, IEquatable<CapabilitiesEntry>
    {
        [XmlElement("ID")]
        public string? Id { get; set; }
        public string? CapabilitiesData { get; set; }

        public bool Equals(CapabilitiesEntry? other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return CapabilitiesData == other.CapabilitiesData && OwnerId == other.OwnerId;
        }

        public override bool Equals(object? obj)
        {
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((CapabilitiesEntry)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(CapabilitiesData, OwnerId);
        }
    }
}
