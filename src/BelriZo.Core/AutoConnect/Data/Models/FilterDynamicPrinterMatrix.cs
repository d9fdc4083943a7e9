using System.Xml.Serialization;

namespace BelriZo.Core.AutoConnect.Data.Models
{
    /// <summary>
    /// Says which columns of the dynamic printer matrix take part in matching: 1 on, 0 off;
    /// BitmaskSettings masks the rows' bitmask.
    /// </summary>
    public class FilterDynamicPrinterMatrix
    {
        [XmlElement("ID")]
        public string? Id { get; set; }
        public int AddressRangeGroupReference { get; set; }
        public int ClientName { get; set; }
        public int DriverName { get; set; }
        public int PrinterName { get; set; }
        public int ClassName { get; set; }
        public int UserOrGroupName { get; set; }
        public int BitmaskSettings { get; set; }
    }
}
