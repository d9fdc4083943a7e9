using System;
using System.Linq;
using BelriZo.Core.AutoConnect.Data.Retriever;

namespace BelriZo.Tests
{
    /// <summary>
    /// Builds capability blocks as a client sends them: six lists of zero-terminated strings, each
    /// list closed by one more zero.
    /// </summary>
    internal static class Capabilities
    {
        public static readonly string[][] Sample =
        {
            new[] { "*15,Automatic", "7,Tray 1" },
            new[] { "*9,2100,2970,A4¶42,42,2058,2886", "1,2159,2794,Letter¶42,42,2075,2710" },
            new[] { "300", "*0600" },
            new[] { "128" },
            new[] { "2", "256" },
            new[] { "22,3", "10,1", "32,3", "20,1", "42,14", "92,7" },
        };

        public static string Block(params string[][] lists) =>
            string.Concat(lists.Select(list => string.Concat(list.Select(s => s + "\0")) + "\0"));

        public static string Json(int options, params string[][] lists) =>
            $"{{\"options\":{options},\"count\":{lists.Length},\"capabilities\":\"" +
            Convert.ToBase64String(Compressed.FromUncompressed(Block(lists)).AsBytes()) + "\"}";
    }
}
