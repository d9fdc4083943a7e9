/*
 * One key and value pair, and either may be null.
 */
namespace BelriZo.Core.AutoConnect.Data.Models
{
    public class MetadataElement
    {
        public string? Key { get; set; }
        public string? Value { get; set; }
    }
}
