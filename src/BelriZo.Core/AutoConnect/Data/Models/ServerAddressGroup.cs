/*
 * A named group of server addresses.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BelriZo.Core.AutoConnect.Data.Models
{
    public class ServerAddressGroup
    {
        [XmlElement("ID")]
        public string? Id { get => Name; set {; } }
        public string? Name { get; set; }
        public string? Comment { get; set; }
        public int Mode { get; set; }
        public List<ServerAddress>? Addresses { get; set; }
    }
}
