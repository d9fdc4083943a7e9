/*
 * Exchanges binary messages over Unix domain stream sockets in two directions. Outgoing calls open
 * a fresh connection to the autoconnect socket, send a command, and for reads take a reply header
 * and payload. Incoming session requests are accepted one at a time on a socket bound to the
 * BelriZo path. Each message begins with a CloudProtocolHeader marshaled as raw struct bytes,
 * followed by UTF-8 strings whose byte lengths the header carries. Every connect, read and write
 * gets its own 90-second timeout linked to the constructor's token. CreateListeningSocket must run
 * before GetIncomingSessionRequest, which can then be called repeatedly on the same listening
 * socket.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Serilog;

namespace BelriZo.Service.AutoConnect.Data
{
    public class UnixSocketHandler
    {
        /// <summary>
        /// Sent as a 4-byte int in the header; only value 0 exists, and incoming versions are not
        /// checked.
        /// </summary>
        private enum CloudProtocolVersion
        {
            Version1 = 0,
        }

        /// <summary>
        /// These numbers go on the wire unchanged, so the peer must use the same values;
        /// renumbering breaks both directions.
        /// </summary>
        private enum CloudProtocolCommand
        {
            SetupDalrotia = 1,
            StartMonitoring = 2,
            StopMonitoring = 3,
            WriteDatabase = 17,
            WriteSettings = 18,
            ReadDatabase = 19,
            ReadSettings = 20,
            UpdatePrinters = 21
        }

        /// <summary>
        /// Field order is wire order: two int-sized enums and four uints make 24 bytes under the
        /// default sequential layout, copied in the machine's native byte order.
        /// </summary>
        private struct CloudProtocolHeader
        {
            public CloudProtocolVersion Version;
            public CloudProtocolCommand Command;
            public uint PayloadSize;
            /// <summary>
            /// The three id sizes and PayloadSize are UTF-8 byte counts, not character counts.
            /// </summary>
            public uint SessionidSize;
            public uint UseridSize;
            /// <summary>
            /// SendCommand never sets this, so outgoing headers carry zero here; only incoming
            /// requests use it.
            /// </summary>
            public uint BackendidSize;
        }

        /// <summary>
        /// Built only by GetIncomingSessionRequest from one received message.
        /// </summary>
        public class SessionRequest
        {
            public SessionAction SessionAction { get; set; }
            public string? SessionIdentifier { get; set; }
            public string? BackendIdentifier { get; set; }
            public string? UserIdentifier { get; set; }
            public string? Payload { get; set; }
        }

        public enum SessionAction
        {
            Setup,
            Start,
            Stop
        }

        /// <summary>
        /// Outgoing commands connect here.
        /// </summary>
        private const string AutoConnectSocket = "/tmp/com.dalroto.tpautoconnect.sock";
        /// <summary>
        /// The listening socket is bound here.
        /// </summary>
        private const string BelriZoSocket = "/tmp/com.dalroto.belrizo.sock";
        /// <summary>
        /// Parent of every per-operation timeout and the sole limit on waiting for an incoming
        /// connection.
        /// </summary>
        private CancellationToken _cancellationToken;

        public UnixSocketHandler(CancellationToken cancellationToken)
        {
            _cancellationToken = cancellationToken;
        }

        /// <summary>
        /// The linked source cancels when the outer token cancels or after 90 seconds, whichever
        /// comes first; callers dispose it with using.
        /// </summary>
        private CancellationTokenSource CreateTimedOutCancellationTokenSource()
        {
            var cancellationtTokenSource =
                CancellationTokenSource.CreateLinkedTokenSource(_cancellationToken);
            cancellationtTokenSource.CancelAfter(TimeSpan.FromSeconds(90));
            return cancellationtTokenSource;
        }

        /// <summary>
        /// Reads exactly Marshal.SizeOf(t) bytes, e.g. 24 for the header or 4 for a uint, then
        /// converts them to an instance of t.
        /// </summary>
        private async Task<object> Read(Socket sock, Type t)
        {
            using var cancellationTokenSource = CreateTimedOutCancellationTokenSource();

            var buffer = new byte[Marshal.SizeOf(t)];
            for (var read = 0; read < buffer.Length;)
            {
                var readBytes = 0;
                // The assignment keeps this call's byte count for the end-of-stream check and
                // advances the offset, because a receive may return fewer bytes than asked.
                read += readBytes = await sock.ReceiveAsync(new Memory<byte>(
                                                                buffer, read, buffer.Length - read),
                                                            SocketFlags.None,
                                                            cancellationTokenSource.Token);
                // A zero-byte receive means the peer closed the stream; since the loop runs only
                // while bytes are still missing, this ends in the exception.
                if (readBytes == 0)
                    if (read == buffer.Length)
                        break;
                    else
                        throw new InvalidDataException(
                            $"Expected data size was {buffer.Length}, but {read} received!");
            }

            // Pinning keeps the buffer's address fixed while PtrToStructure copies from it; the
            // handle is freed right after.
            GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            object? data = Marshal.PtrToStructure(handle.AddrOfPinnedObject(), t);
            handle.Free();
            return data!;
        }

        /// <summary>
        /// Reads exactly size bytes and decodes them as UTF-8; a size of 0 skips the loop and
        /// yields an empty string.
        /// </summary>
        private async Task<string> Read(Socket sock, int size)
        {
            using var cancellationTokenSource = CreateTimedOutCancellationTokenSource();

            var buffer = new byte[size];
            int read = 0;
            for (read = 0; read < buffer.Length;)
            {
                var readBytes = 0;
                read += readBytes = await sock.ReceiveAsync(new Memory<byte>(
                                                                buffer, read, buffer.Length - read),
                                                            SocketFlags.None,
                                                            cancellationTokenSource.Token);
                if (readBytes == 0)
                    if (read == buffer.Length)
                        break;
                    else
                        throw new InvalidDataException(
                            $"Expected data size was {buffer.Length}, but {read} received!");
            }

            // Confirms the full byte count arrived before decoding, logging the mismatch as fatal
            // as well as throwing.
            if (size != read)
            {
                Log.Fatal($"Expected string size was {size}, but read bytes were: {read}");
                throw new InvalidDataException(
                    $"Expected string size was {size}, but read bytes were: {read}");
            }

            return Encoding.UTF8.GetString(buffer);
        }

        /// <summary>
        /// Marshals o into a buffer sized for its runtime type, e.g. 24 bytes for a header or 4 for
        /// a uint, then sends all of it.
        /// </summary>
        private async Task Write(Socket sock, object o)
        {
            using var cancellationTokenSource = CreateTimedOutCancellationTokenSource();

            byte[] buffer = new byte[Marshal.SizeOf(o.GetType())];
            GCHandle gcHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            Marshal.StructureToPtr(o, gcHandle.AddrOfPinnedObject(), true);
            gcHandle.Free();

            int written = 0;
            // SendAsync may accept only part of the buffer, so sending resumes from the current
            // offset until all bytes are out.
            for (written = 0; written < buffer.Length;)
            {
                var writtenBytes = 0;
                written += writtenBytes =
                    await sock.SendAsync(new Memory<byte>(buffer, written,
                                                          buffer.Length -
                                                          written), SocketFlags.None,
                                         cancellationTokenSource.Token);
                if (writtenBytes == 0)
                    if (written == buffer.Length)
                        break;
                    else
                        throw new InvalidDataException(
                            $"Expected data size was {buffer.Length}, but {written} sent!");
            }
        }

        /// <summary>
        /// Sends the UTF-8 bytes of s with no length prefix or terminator; the receiver learns the
        /// length from the header, which SendCommand fills using the same encoding.
        /// </summary>
        private async Task Write(Socket sock, string s)
        {
            using var cancellationTokenSource = CreateTimedOutCancellationTokenSource();
            byte[] buffer = Encoding.UTF8.GetBytes(s);
            Log.Debug(
                "Writing UTF16 string as UTF8 byte array via unix socket. Byte size: {ByteSize}",
                buffer.Length);

            int written = 0;
            for (written = 0; written < buffer.Length;)
            {
                var writtenBytes = 0;
                written += writtenBytes =
                    await sock.SendAsync(new Memory<byte>(buffer, written,
                                                          buffer.Length -
                                                          written), SocketFlags.None,
                                         cancellationTokenSource.Token);
                if (writtenBytes == 0)
                    if (written == buffer.Length)
                        break;
                    else
                        throw new InvalidDataException(
                            $"Expected data size was {buffer.Length}, but {written} sent!");
            }
        }

        /// <summary>
        /// Each call opens a new stream connection that the caller owns and disposes; the connect
        /// attempt is bounded by the 90-second timeout.
        /// </summary>
        private async Task<Socket> Connect()
        {
            using var cancellationTokenSource = CreateTimedOutCancellationTokenSource();

            var sock = new Socket(AddressFamily.Unix, SocketType.Stream,
                                  ProtocolType.IP);

            await sock.ConnectAsync(new UnixDomainSocketEndPoint(AutoConnectSocket),
                                    cancellationTokenSource.Token);
            Log.Debug(
                $"Connected to unix socket {AutoConnectSocket}. Connected: {sock.Connected}, Blocking: {sock.Blocking}");
            return sock;
        }

        /// <summary>
        /// Binding fails when the socket path already exists, so a leftover file is deleted first;
        /// after listening, the path is restricted to its owner.
        /// </summary>
        public Socket CreateListeningSocket()
        {
            String socketAddr = BelriZoSocket;
            if (String.IsNullOrWhiteSpace(socketAddr))
                throw new NullReferenceException("socketAddr cannot be null");

            if (File.Exists(socketAddr))
            {
                Log.Debug("Deleting already existing socket " + socketAddr);
                File.Delete(socketAddr);
            }

            Socket socket =
                new Socket(AddressFamily.Unix, SocketType.Stream,
                           ProtocolType.IP);
            socket.Bind(new UnixDomainSocketEndPoint(socketAddr));
            socket.Listen();
            // 0x100 | 0x80 | 0x40 = 0x1C0, octal 0700: read, write and execute for the owner,
            // nothing for group or others.
            const int chmodPermissions_Owner =
                Interop.Sys.S_IRUSR | Interop.Sys.S_IWUSR | Interop.Sys.S_IXUSR;
            Interop.Sys.chmod(socketAddr, chmodPermissions_Owner);
            return socket;
        }

        /// <summary>
        /// Waits for one client and returns its accepted socket, which the caller must dispose;
        /// only the outer token bounds the wait, with no 90-second limit.
        /// </summary>
        private async Task<Socket> Listen(Socket socket)
        {
            Log.Debug("Socket prepared, waiting for connect...");
            var listenSocket = await socket.AcceptAsync(_cancellationToken);
            Log.Debug(
                $"Connected to socket. Connected: {socket.Connected}, Blocking: {socket.Blocking}");
            return listenSocket;
        }
        
        /// <summary>
        /// Sends header, ids and the UTF-8 payload without reading any reply; the connection closes
        /// when the method returns.
        /// </summary>
        public async Task WriteDatabase(string payload, string sessionId, string userId)
        {
            Log.Debug(
                $"Writing database via unix socket for sessionId: {sessionId}, userId: {userId}...");
            using var sock = await Connect();
                        
            await SendCommand(sock, CloudProtocolCommand.WriteDatabase, payload, sessionId, userId);
        }
        
        /// <summary>
        /// The uint is sent as a 4-byte payload after the ids, so PayloadSize is 4.
        /// </summary>
        public async Task WriteSettings(uint settings, string sessionId, string userId)
        {
            Log.Debug(
                $"Writing settings via unix socket for sessionId: {sessionId}, userId: {userId}...");
            using var sock = await Connect();
            await SendCommand(sock, CloudProtocolCommand.WriteSettings, settings, sessionId, userId);
        }
        
        /// <summary>
        /// Sends the request with no payload, then reads PayloadSize bytes straight after the reply
        /// header, without reading the id sizes the reply header carries.
        /// </summary>
        public async Task<string> ReadDatabase(string sessionId, string userId)
        {
            Log.Debug(
                $"Reading database via unix socket for sessionId: {sessionId}, userId: {userId}...");
            using var sock = await Connect();
            await SendCommand<string>(sock, CloudProtocolCommand.ReadDatabase, null, sessionId, userId);
            var header = await ReceiveCommand(sock);
            return await Read(sock, (int)header.PayloadSize);
        }

        /// <summary>
        /// After the reply header, reads a fixed 4 bytes as the uint; the reply's PayloadSize is
        /// not consulted.
        /// </summary>
        public async Task<uint> ReadSettings(string sessionId, string userId)
        {
            Log.Debug(
                $"Reading settings via unix socket for sessionId: {sessionId}, userId: {userId}...");
            using var sock = await Connect();
            await SendCommand<object>(sock, CloudProtocolCommand.ReadSettings, null, sessionId, userId);
            var header = await ReceiveCommand(sock);
            return (uint)await Read(sock, typeof(uint));
        }

        /// <summary>
        /// Only sends the command and reads no reply, so the result is always 0.
        /// </summary>
        public async Task<uint> TriggerUpdatePrinters(string sessionId, string userId)
        {
            Log.Debug(
                $"Triggering printer update via unix socket for sessionId: {sessionId}, userId: {userId}...");
            using var sock = await Connect();
            await SendCommand<object>(sock, CloudProtocolCommand.UpdatePrinters, null, sessionId, userId);
            return 0;
        }
        
        /// <summary>
        /// Accepts one connection, reads the header, then the session, user, backend and payload
        /// strings in that order, each sized by the header; the accepted socket is closed on return
        /// while the listening socket stays open for the next call.
        /// </summary>
        public async Task<SessionRequest> GetIncomingSessionRequest(Socket listeningSocket)
        {
            Log.Debug("Trying to create unix socket... /tmp/com.dalroto.belrizo.sock");
            using var socket = await Listen(listeningSocket);
            Log.Debug("Reading incoming session request via unix socket...");
            var header = await ReceiveCommand(socket);
            var sessionId = await Read(socket, (int)header.SessionidSize);
            var userId = await Read(socket, (int)header.UseridSize);
            var backendId = await Read(socket, (int)header.BackendidSize);
            var payload = await Read(socket, (int)header.PayloadSize);

            Log.Debug(
                $"Session request: sessionId: {sessionId}, userId: {userId}, command: {header.Command}, payload: {payload}");
            // StartMonitoring maps to Start, StopMonitoring to Stop and SetupDalrotia to Setup;
            // any other command, e.g. WriteDatabase (17), falls back to Start.
            return new SessionRequest()
            {
                SessionAction = header.Command == CloudProtocolCommand.StartMonitoring
                    ? SessionAction.Start
                    : header.Command == CloudProtocolCommand.StopMonitoring
                        ? SessionAction.Stop
                        : header.Command == CloudProtocolCommand.SetupDalrotia
                            ? SessionAction.Setup
                            : SessionAction.Start,
                SessionIdentifier = sessionId,
                BackendIdentifier = backendId,
                UserIdentifier = userId,
                Payload = payload
            };
        }

        /// <summary>
        /// Writes the header, then session id, user id and any payload, in the order the peer reads
        /// them.
        /// </summary>
        private async Task SendCommand<T>(Socket sock, CloudProtocolCommand command, T payload, string sessionId, string userId)
        {
            uint payloadLength = 0;
            // A string payload counts its UTF-8 bytes, so "ä" counts 2; a uint payload counts 4;
            // null or any other type leaves PayloadSize at 0.
            if (payload is string)
                payloadLength = (uint)Encoding.UTF8.GetByteCount((payload as string)!);
            else if (payload is uint)
                payloadLength = (uint)Marshal.SizeOf<T>();
            
            
            Log.Debug($"Payload length in bytes: {payloadLength}");
            await Write(sock,
                        new CloudProtocolHeader()
                        {
                            Version = CloudProtocolVersion.Version1,
                            Command = command,
                            PayloadSize = payloadLength,
                            SessionidSize = (uint)Encoding.UTF8.GetByteCount(sessionId),
                            UseridSize = (uint)Encoding.UTF8.GetByteCount(userId)
                        });

            await Write(sock, sessionId);
            await Write(sock, userId);
            // A null payload sends nothing after the ids, matching the zero PayloadSize in the
            // header.
            if (payload != null)
            {
                // Strings go out as UTF-8; any other payload is marshaled as struct bytes.
                if (payload is string)
                   await Write(sock, (payload as string)!);
                else 
                    await Write(sock, payload);
            }
        }
        
        /// <summary>
        /// Reads the fixed 24-byte header; enum fields are not range-checked, so unknown command
        /// numbers pass through as plain values.
        /// </summary>
        private async Task<CloudProtocolHeader> ReceiveCommand(Socket sock)
        {
            var header 
                = (CloudProtocolHeader)await Read(sock, typeof(CloudProtocolHeader));
            Log.Debug(
                $"Received header: Version: {header.Version}, Command: {header.Command}, SessionidSize: {header.SessionidSize}, UseridSize: {header.UseridSize}, BackendidSize: {header.BackendidSize}, PayloadSize: {header.PayloadSize}");
            return header;
        }
    }
}
