// Stand-in for AutoConnect (another program), the peer of both Unix sockets of BelriZo.Service.
// It serves /tmp/com.dalroto.tpautoconnect.sock, keeping in a folder what the service writes:
// database.xml (WriteDatabase; ReadDatabase answers it), settings (WriteSettings; ReadSettings
// answers it) and updates.log (a line "session user" for each UpdatePrinters). It also sends
// SetupDalrotia, StartMonitoring and StopMonitoring requests to /tmp/com.dalroto.belrizo.sock.
// Every message is a header of six little-endian uint32 (version, command, payload size,
// session id size, user id size, backend id size), then session id, user id, backend id, payload.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace AutoConnect
{
    public static class AutoConnectPeer
    {
        public const string AutoConnectSocket = "/tmp/com.dalroto.tpautoconnect.sock";
        public const string BelriZoSocket = "/tmp/com.dalroto.belrizo.sock";

        public const uint SetupDalrotia = 1, StartMonitoring = 2, StopMonitoring = 3;
        private const uint WriteDatabase = 17, WriteSettings = 18, ReadDatabase = 19, ReadSettings = 20, UpdatePrinters = 21;

        /// <summary>Sends one session request to the service.</summary>
        public static async Task Send(uint command, string sessionId, string userId = "", string backendId = "", string payload = "")
        {
            using var socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            await socket.ConnectAsync(new UnixDomainSocketEndPoint(BelriZoSocket));
            await SendMessage(socket, command, Encoding.UTF8.GetBytes(payload), sessionId, userId, backendId);
        }

        /// <summary>Answers the service on the AutoConnect socket until cancelled.</summary>
        public static async Task Serve(string storeDir, CancellationToken cancellationToken)
        {
            Directory.CreateDirectory(storeDir);
            File.Delete(AutoConnectSocket);
            using var listener = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            listener.Bind(new UnixDomainSocketEndPoint(AutoConnectSocket));
            listener.Listen();
            try
            {
                while (true)
                {
                    using var connection = await listener.AcceptAsync(cancellationToken);
                    await Answer(connection, storeDir);
                }
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                File.Delete(AutoConnectSocket);
            }
        }

        private static async Task Answer(Socket connection, string storeDir)
        {
            var header = await Receive(connection, 24);
            uint Field(int i) => BinaryPrimitives.ReadUInt32LittleEndian(header.AsSpan(i * 4));
            var command = Field(1);
            var sessionId = Encoding.UTF8.GetString(await Receive(connection, (int)Field(3)));
            var userId = Encoding.UTF8.GetString(await Receive(connection, (int)Field(4)));
            await Receive(connection, (int)Field(5));
            var payload = await Receive(connection, (int)Field(2));

            var database = Path.Combine(storeDir, "database.xml");
            var settings = Path.Combine(storeDir, "settings");
            switch (command)
            {
                case WriteDatabase:
                    await File.WriteAllBytesAsync(database, payload);
                    break;
                case WriteSettings:
                    await File.WriteAllTextAsync(settings, BinaryPrimitives.ReadUInt32LittleEndian(payload).ToString());
                    break;
                case ReadDatabase:
                    var stored = File.Exists(database) ? await File.ReadAllBytesAsync(database) : Array.Empty<byte>();
                    await SendMessage(connection, ReadDatabase, stored, "", "", "");
                    break;
                case ReadSettings:
                    var value = new byte[4];
                    var storedSettings = File.Exists(settings) ? uint.Parse(await File.ReadAllTextAsync(settings)) : 0;
                    BinaryPrimitives.WriteUInt32LittleEndian(value, storedSettings);
                    await SendMessage(connection, ReadSettings, value, "", "", "");
                    break;
                case UpdatePrinters:
                    await File.AppendAllTextAsync(Path.Combine(storeDir, "updates.log"), $"{sessionId} {userId}\n");
                    break;
            }
        }

        private static async Task SendMessage(Socket socket, uint command, byte[] payload, string sessionId, string userId, string backendId)
        {
            var ids = Encoding.UTF8.GetBytes(sessionId + userId + backendId);
            var message = new byte[24 + ids.Length + payload.Length];
            uint[] header = { 0, command, (uint)payload.Length, (uint)Encoding.UTF8.GetByteCount(sessionId),
                              (uint)Encoding.UTF8.GetByteCount(userId), (uint)Encoding.UTF8.GetByteCount(backendId) };
            for (var i = 0; i < header.Length; i++)
                BinaryPrimitives.WriteUInt32LittleEndian(message.AsSpan(i * 4), header[i]);
            ids.CopyTo(message, 24);
            payload.CopyTo(message, 24 + ids.Length);
            await socket.SendAsync(message, SocketFlags.None);
        }

        private static async Task<byte[]> Receive(Socket socket, int size)
        {
            var buffer = new byte[size];
            for (var read = 0; read < size;)
            {
                var n = await socket.ReceiveAsync(buffer.AsMemory(read), SocketFlags.None);
                if (n == 0)
                    throw new EndOfStreamException($"expected {size} bytes, got {read}");
                read += n;
            }
            return buffer;
        }
    }
}
