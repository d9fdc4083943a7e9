using System;
using System.Threading;
using System.Threading.Tasks;

namespace BelriZo.Core.Dalrotia
{
    public interface IChangeNotifier
    {
        void AddChangeListener(ChangeType changeType, Func<ChangeNotificationCallbackParams, CancellationToken, Task<object>> func);
        void SetNoNewDataHandler(Func<NoNewDataCallbackParams, CancellationToken, Task> func);
        void SetExceptionHandler(Func<Exception, Task<PostBackendExceptionContinuation>> handler);
        Task Run(CancellationToken cancellationToken);
        void Stop();
    }

    /// <summary>
    /// Termination sets all eight low bits, so it overlaps Printers and Settings under a flag test.
    /// AnyChanges is the listener key for every kind of data change.
    /// </summary>
    [Flags]
    public enum ChangeType
    {
        Printers = 0b1,
        Settings = 0b10,
        AnyChanges = Printers | Settings,
        Termination = 0b11111111,
    }

    /// <summary>
    /// Not a flags enum; the values are plain codes even though written in binary.
    /// </summary>
    public enum PostBackendExceptionContinuation
    {
        Retry = 0b00,
        Repeat = 0b01,
        Restart = 0b10,
        Continue = 0b11,
        Terminate = 0b100,
    }
}
