/*
 * Describes a stored profile tied to a printer model, with its data kept as one string.
 */
using System.Xml.Serialization;

namespace BelriZo.Core.AutoConnect.Data.Models
{
    public class ProfileEntry
    {
        /// <summary>
        /// Mapped to the XML element ID.
        /// </summary>
        [XmlElement("ID")]
        public string? Id { get; set; }
        public string? Name { get; set; }
        public string? PrinterModel { get; set; }
        public string? ProfileData { get; set; }
        public string? Comment { get; set; }
    }
}
