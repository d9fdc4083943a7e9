using System;
using BelriZo.Core.AutoConnect.Data.Tools;

namespace BelriZo.Core.AutoConnect.Updater
{
    /// <summary>
    /// Caches what the loader returns and loads again when forced or when the copy is older than
    /// the given span.
    /// </summary>
    public class LoadLimited<T> : ITransparentDataSource<T>
    {
        private readonly TimeSpan _maxAge;
        private readonly Func<T> _load;
        private readonly object _monitor = new object();
        private T _data;
        private DateTime _loadedAt = DateTime.MinValue;

        public LoadLimited(TimeSpan maxAge, Func<T> load)
        {
            _maxAge = maxAge;
            _load = load;
        }

        public T GetData(bool force)
        {
            lock (_monitor)
            {
                if (force || DateTime.Now - _loadedAt > _maxAge)
                {
                    _data = _load();
                    _loadedAt = DateTime.Now;
                }

                return _data;
            }
        }
    }
}
