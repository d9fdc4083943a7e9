using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using BelriZo.Core.AutoConnect.Data.Retriever;

namespace BelriZo.Core.Dalrotia
{
    /// <summary>
    /// Represents the printer properties as returned by the dalrotia API.
    /// </summary>
    [Serializable]
    public class DalrotiaPrinterProperties
    {
        [JsonProperty("options")]
        public uint Options { get; set; }
        
        [JsonProperty("count")]
        public uint Count { get; set; }
        
        [JsonProperty("capabilities")]
        public string Capabilities { get; set; }

        /// <summary>
        /// Stores the capabilities compressed and then Base64-encoded. GetCapabilitiesString
        /// reverses this, reading the stored bytes as GZip.
        /// </summary>
        public void ApplyCapabilities(string value)
        {
            Capabilities = Convert.ToBase64String(Compressed.FromUncompressed(value).AsBytes());
        }

        public string GetCapabilitiesString()
        {
            // This throws if Capabilities is null or is not valid Base64.
            return Compressed.FromCompressed(Convert.FromBase64String(Capabilities), Compressed.DecompressType.GZip).ToString();
        }
    }
    
    /// <summary>
    /// Represents a printer on an organization.
    /// </summary>
    [Serializable]
    public class DalrotiaPrinter : IEquatable<DalrotiaPrinter>
    {
        /// <summary>
        /// The dalrotia unique identifier for the given printer that stems from the _full_ driver name.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }
        
        /// <summary>
        /// The name of the printer, as showing on the user's mobile device.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Describes the driver bundle information.
        /// </summary>
        [JsonProperty("driver")]
        public DalrotiaDriver Driver { get; set; }
        
        /// <summary>
        /// The unique printer id to use for the Pull or Direct Print services of dalrotia.
        /// </summary>
        [JsonProperty("tp_id")]
        public int TpId { get; set; }
        
        /// <summary>
        /// OK, ERROR, ENABLED
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// The vendor name / manufacturer of the printer (e.g. Hewlett-Packard)
        /// </summary>
        [JsonProperty("vendor_name")]
        public string VendorName { get; set; }
        
        /// <summary>
        /// The vendor model name (e.g. 'HP LaserJet P1100 Printer (PCL)')
        /// </summary>
        [JsonProperty("model_name")]
        public string ModelName { get; set; }

        /// <summary>
        /// A manually configured location specification
        /// </summary>
        [JsonProperty("location")]
        public string Location { get; set; }

        /// <summary>
        /// If the JSON omits supported_formats, this default applies. An explicit null in the JSON
        /// replaces it with null.
        /// </summary>
        [JsonProperty("supported_formats")]
        public string[] SupportedFormats { get; set; } = new[] { "EMF", "RAW" };

        /// <summary>
        /// The unique identifier of the associated print server to use.
        /// </summary>
        [JsonProperty("connector_id")]
        public string ConnectorId { get; set; }
        
        /// <summary>
        /// Encoded and compressed printer properties.
        /// </summary>
        [JsonProperty("blob_capabilities")]
        public DalrotiaPrinterProperties Properties { get; set; }

        /// <summary>
        /// The connector associated with this printer.
        /// </summary>
        [JsonProperty("connector")]
        public DalrotiaConnector Connector { get; set; }

        /// <summary>
        /// Instance equality compares Id, Name and the encoded Capabilities. Other fields, such as
        /// Status or ConnectorId, do not affect equality.
        /// </summary>
        private DalrotiaPrinterComparer _comparer 
            = new DalrotiaPrinterComparer(
                DalrotiaPrinterComparer.ComparableProperty.IdNameAndCapabilities
            );
        public DalrotiaPrinter SetConnectorId(string connectorId)
        {
            ConnectorId = connectorId;
            return this;
        }

        public DalrotiaPrinter SetId(string id)
        {
            Id = id;
            return this;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DalrotiaPrinter);
        }

        public override int GetHashCode()
        {
            // The hash uses only Id. That agrees with Equals, because equal printers always share
            // an Id. Printers without an Id share one hash.
            return Id?.GetHashCode() ?? 0;
        }

        public bool Equals(DalrotiaPrinter other)
        {
            return _comparer.Equals(this, other);
        }
    }

    /// <summary>
    /// Compares two dalrotia printer instances for their properties.
    /// </summary>
    public class DalrotiaPrinterComparer : IEqualityComparer<DalrotiaPrinter>
    {
        public enum ComparableProperty
        {
            Id,
            Name,
            Capabilities,
            IdNameAndCapabilities
        }

        private readonly ComparableProperty _comp;
        public DalrotiaPrinterComparer(ComparableProperty comp)
        {
            _comp = comp;
        }
        
        /// <summary>
        /// Two nulls are not equal here, since the result is false whenever either side is null.
        /// </summary>
        public bool Equals(DalrotiaPrinter x, DalrotiaPrinter y)
        {
            var result = x != null && y != null;
            if (result)
            {
                if (_comp == ComparableProperty.Id || _comp == ComparableProperty.IdNameAndCapabilities)
                {
                    result &= x.Id == y.Id;
                }
                if (_comp == ComparableProperty.Capabilities || _comp == ComparableProperty.IdNameAndCapabilities)
                {
                    result &= x.Properties?.Capabilities == y.Properties?.Capabilities;
                }
                if (_comp == ComparableProperty.Name || _comp == ComparableProperty.IdNameAndCapabilities)
                {
                    result &= x.Name == y.Name;
                }
            }
            return result;
        }

        /// <summary>
        /// Hashes the compared property: Name or Capabilities alone, else the printer's own hash,
        /// which is Id-based. It throws on a null argument.
        /// </summary>
        public int GetHashCode(DalrotiaPrinter obj)
        {
            return _comp switch
            {
                ComparableProperty.Name => obj.Name?.GetHashCode() ?? 0,
                ComparableProperty.Capabilities => obj.Properties?.Capabilities?.GetHashCode() ?? 0,
                _ => obj.GetHashCode()
            };
        }
    }
}
