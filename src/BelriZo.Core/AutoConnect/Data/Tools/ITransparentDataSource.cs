/*
 * Covariant source of data of type T, fetched through GetData with a force flag.
 */
namespace BelriZo.Core.AutoConnect.Data.Tools
{
    public interface ITransparentDataSource<out T>
    {
        T GetData(bool force);
    }
}
