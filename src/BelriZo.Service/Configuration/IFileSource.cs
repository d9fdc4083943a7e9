/*
 * Declares reading a named value from a file, with a fallback default, and persisting a named
 * value back.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BelriZo.Service.Configuration
{
    public interface IFileSource
    {
        Task<T?> GetFromFile<T>(string valueName, T? defaultValue, CancellationToken cancellationToken) where T : class;
        Task Persist<T>(string valueName, T value, CancellationToken cancellationToken) where T : class;
    }
}
