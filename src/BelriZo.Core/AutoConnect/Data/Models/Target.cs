/*
 * Describes one printer target inside a target group, with value equality based only on how the
 * printer appears in a session. Equals and GetHashCode use the same eight fields. Id,
 * TargetGroupId, ProfileId, CapabilitiesID, Comment and ValidationError are left out, so two
 * targets that differ only in identifiers or notes compare equal.
 */
using System;
using System.Xml.Serialization;

namespace BelriZo.Core.AutoConnect.Data.Models
{
    public class Target : IEquatable<Target>
    {
        public string? ValidationError { get; set; }

        [XmlElement("ID")]
        public string? Id { get; set; }
        public string? TargetGroupId { get; set; }
        [XmlElement("ProfileID")]
        public string? ProfileId { get; set; }
        public int IsDefaultPrinter { get; set; }
        public string? TargetString { get; set; }
        public string? SessionPrinterName { get; set; }
        public string? PrinterModel { get; set; }
        /// <summary>
        /// Color and Duplex are ints serialized as IsColor and IsDuplex, not booleans as on
        /// Printer.
        /// </summary>
        [XmlElement("IsColor")]
        public int Color { get; set; }
        [XmlElement("IsDuplex")]
        public int Duplex { get; set; }
        public string? PrinterLocation { get; set; }
        public string? PrinterComment { get; set; }
        public string? CapabilitiesID { get; set; }
        public string? Comment { get; set; }

        public bool Equals(Target? other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Example: two targets with the same TargetString and printer details but Ids 1 and 2
            // are equal here.
            return IsDefaultPrinter == other.IsDefaultPrinter
                && TargetString == other.TargetString
                && SessionPrinterName == other.SessionPrinterName
                && PrinterModel == other.PrinterModel
                && Color == other.Color
                && Duplex == other.Duplex
                && PrinterLocation == other.PrinterLocation
                && PrinterComment == other.PrinterComment;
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

            return Equals((Target)obj);
        }

        public override int GetHashCode()
        {
            // Eight values is the most HashCode.Combine accepts in one call, so adding a ninth
            // field needs a HashCode instance, as in the matrix row type.
            return HashCode.Combine(
                IsDefaultPrinter,
                TargetString,
                SessionPrinterName,
                PrinterModel,
                Color,
                Duplex,
                PrinterLocation,
                PrinterComment);
        }
    }
}
