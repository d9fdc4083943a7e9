/*
 * Describes one server address with its names, IPv4 and IPv6 addresses, status details, operating
 * system and architecture; Id is serialized as ID.
 */
using System;
using System.Xml.Serialization;

namespace BelriZo.Core.AutoConnect.Data.Models
{
    public class ServerAddress
    {
        [XmlElement("ID")]
        public string? Id { get; set; }
        public int Status { get; set; }
        public string? StatusComment { get; set; }
        public string? FailedStatusReason { get; set; }
        /// <summary>
        /// Order is stored as given, and this type neither sorts nor checks it.
        /// </summary>
        public int Order { get; set; }
        public string? ServerName { get; set; }
        public string? FqdnServerName { get; set; }
        public string? IpAddress { get; set; }
        public string? Ip6Address { get; set; }
        public string? OperatingSystem { get; set; }
        public string? Uptime { get; set; }
        public string? OsArchitecture { get; set; }
        public string? Comment { get; set; }
    }
}
