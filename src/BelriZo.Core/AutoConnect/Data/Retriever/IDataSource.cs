/*
 * Async read and write of a database structure kept as a string, plus a change signal per session
 * and an error-mode check.
 */
using System.Threading.Tasks;

namespace BelriZo.Core.AutoConnect.Data.Retriever
{
    public interface IDataSource
    {
        Task<string> GetDatabaseStructure();
        Task SetDatabaseStructure(string structure);
        Task SetPrinterSelfServiceEnabled(bool value);
        Task<(uint, uint)> TriggerDatabaseStructureChanged(int sessionId);
        Task<bool> IsInErrorMode();
    }
}
