/*
 * Holds template settings for a printer: name, driver, ports as one string, a comment and a
 * ThinPort flag.
 */
namespace BelriZo.Core.AutoConnect.Data.Models
{
    public class PrinterTemplate
    {
        public bool ThinPort { get; set; }
        public string? Name { get; set; }
        public string? Driver { get; set; }
        public string? Ports { get; set; }
        public string? Comment { get; set; }
    }
}
