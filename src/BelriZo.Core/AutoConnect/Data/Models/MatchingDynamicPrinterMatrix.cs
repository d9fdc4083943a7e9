/*
 * Holds one row of the dynamic printer matrix and gives it value equality, so two rows read from
 * separate sources compare and hash alike when their matching fields agree. Equals and GetHashCode
 * use the same nine fields, including OwnerId from the base class. Both leave out Id and Order, so
 * rows that differ only in identity or position count as equal.
 */
using System;
using System.Xml.Serialization;

namespace BelriZo.Core.AutoConnect.Data.Models
{
    public class MatchingDynamicPrinterMatrix : Generated, IEquatable<MatchingDynamicPrinterMatrix>
    {
        /// <summary>
        /// XmlSerializer reads and writes Id under the element name ID rather than Id.
        /// </summary>
        [XmlElement("ID")]
        public string? Id { get; set; }
        public string? AddressRangeGroupReference { get; set; }
        public int Order { get; set; }
        public string? ClientName { get; set; }
        public string? DriverName { get; set; }
        public string? PrinterName { get; set; }
        public string? ClassName { get; set; }
        public string? UserOrGroupName { get; set; }
        public int BitmaskSettings { get; set; } = 0;
        public string? TargetString { get; set; }

        public bool Equals(MatchingDynamicPrinterMatrix? other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Strings compare by value with ==, and two nulls are equal, but a null field does not
            // equal an empty string.
            return AddressRangeGroupReference == other.AddressRangeGroupReference
                && ClientName == other.ClientName
                && DriverName == other.DriverName
                && PrinterName == other.PrinterName
                && ClassName == other.ClassName
                && UserOrGroupName == other.UserOrGroupName
                && BitmaskSettings == other.BitmaskSettings
                && TargetString == other.TargetString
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

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((MatchingDynamicPrinterMatrix)obj);
        }

        public override int GetHashCode()
        {
            // A HashCode instance with Add is used because HashCode.Combine takes at most eight
            // values, and nine are hashed here.
            HashCode hash = new HashCode();
            hash.Add(AddressRangeGroupReference);
            hash.Add(ClientName);
            hash.Add(DriverName);
            hash.Add(PrinterName);
            hash.Add(ClassName);
            hash.Add(UserOrGroupName);
            hash.Add(BitmaskSettings);
            hash.Add(TargetString);
            hash.Add(OwnerId);
            return hash.ToHashCode();
        }
    }
}
