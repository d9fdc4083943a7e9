/*
 * Remote settings in a global part and a per-user part; a null value means unset, not zero.
 */
namespace BelriZo.Core.AutoConnect.Data.Models
{
    public class RemoteConfig
    {
        public SubConfig? Global { get; set; }
        public SubConfig? PerUser { get; set; }
    }

    public class SubConfig
    {
        public int? PrinterSelfService { get; set; }
    }
}
