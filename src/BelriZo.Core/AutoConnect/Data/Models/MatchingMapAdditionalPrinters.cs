/*
 * Describes one mapping row that adds printers for a client, a user or group, an address range or
 * a MAC address, and gives it value equality. The typed Equals, the object override and
 * GetHashCode agree on seven fields, including the inherited OwnerId. Id and Order are left out of
 * all three, so two rows that differ only there compare equal and hash alike.
 */
using System;
using System.Xml.Serialization;

namespace BelriZo.Core.AutoConnect.Data.Models
{
    public class MatchingMapAdditionalPrinters : Generated, IEquatable<MatchingMapAdditionalPrinters>
    {
        [XmlElement("ID")]
        public string? Id { get; set; }
        public int SpecifiesDefaultPrinter { get; set; } = 0;
        public string? UserOrGroupName { get; set; }
        public string? AddressRangeGroupReference { get; set; }
        [XmlElement("MACAddress")]
        public string? MacAddress { get; set; }
        public string? ClientName { get; set; }
        public string? TargetGroupReference { get; set; }
        public int Order { get; set; } = 0;

        public bool Equals(MatchingMapAdditionalPrinters? other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return SpecifiesDefaultPrinter == other.SpecifiesDefaultPrinter
                && UserOrGroupName == other.UserOrGroupName
                && AddressRangeGroupReference == other.AddressRangeGroupReference
                && MacAddress == other.MacAddress
                && ClientName == other.ClientName
                && TargetGroupReference == other.TargetGroupReference
                && OwnerId == other.OwnerId;
        }

        public override bool Equals(object? obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type match is required, so an instance of a derived type never equals a
            // base instance even when every field matches.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((MatchingMapAdditionalPrinters)obj);
        }

        public override int GetHashCode()
        {
            // Seven values fit in one HashCode.Combine call, and this field list must stay in step
            // with Equals.
            return HashCode.Combine(
                SpecifiesDefaultPrinter,
                UserOrGroupName,
                AddressRangeGroupReference,
                MacAddress,
                ClientName,
                TargetGroupReference,
                OwnerId);
        }
    }
}
