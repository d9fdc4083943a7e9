/*
 * Lists the retriever class kinds; nothing here acts on them, and as an unnumbered enum each
 * value's number follows its position, starting at zero.
 */
namespace BelriZo.Core.AutoConnect.Data.Retriever
{
    public enum ClassType
    {
        Default,
        DataSource,
        HighAvailability3Groups,
        DalroToServiceActiveConnections,
        DalroToPrinterInformation,
        DalroToServerGlobalExtension,
        Custom,
        WindowsRegistry,
        PrinterDriver
    }
}
