using System.Xml.Serialization;

namespace BelriZo.Core.AutoConnect.Data.Models
{
    /// <summary>
    /// Says which columns of the map list take part in matching: 1 on, 0 off.
    /// </summary>
    public class FilterMapAdditionalPrinters
    {
        [XmlElement("ID")]
        public string? Id { get; set; }
        public int UserOrGroupName { get; set; }
        public int AddressRangeGroupReference { get; set; }
        public int ClientName { get; set; }
        [XmlElement("MACAddress")]
        public int MacAddress { get; set; }
    }
}
