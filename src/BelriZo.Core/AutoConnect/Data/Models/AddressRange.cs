using System.Xml.Serialization;

namespace BelriZo.Core.AutoConnect.Data.Models
{
    /// <summary>
    /// One address pattern of a range group; "*" matches every address.
    /// </summary>
    public class AddressRange
    {
        [XmlElement("ID")]
        public string? Id { get; set; }
        public int Order { get; set; }
        public int ProtoIPv4 { get; set; }
        public string? Value { get; set; }
        public string? Comment { get; set; }
    }
}
