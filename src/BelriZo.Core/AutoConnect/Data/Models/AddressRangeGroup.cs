using System.Collections.Generic;
using System.Xml.Serialization;

namespace BelriZo.Core.AutoConnect.Data.Models
{
    /// <summary>
    /// Named set of address ranges; generated rows refer to it by Name through
    /// AddressRangeGroupReference ("%" is the catch-all group).
    /// </summary>
    public class AddressRangeGroup
    {
        [XmlElement("ID")]
        public string? Id { get; set; }
        public string? Name { get; set; }
        public List<AddressRange>? Addresses { get; set; }
        public string? Comment { get; set; }
    }
}
