/*
 * Describes one printer with its share, server, driver, port and location, plus color and duplex
 * as booleans; it defines no equality, so instances compare by reference.
 */
namespace BelriZo.Core.AutoConnect.Data.Models
{
    public class Printer
    {
        public bool IsShared { get; set; }
        public string? Name { get; set; }
        public string? ShareName { get; set; }
        public string? ServerName { get; set; }
        public string? Driver { get; set; }
        public string? Location { get; set; }
        public string? Port { get; set; }
        public bool Color { get; set; }
        public bool Duplex { get; set; }
        public string? Comment { get; set; }
    }
}
