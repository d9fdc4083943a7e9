/*
 * Property bag with lowercase names: two integers and a nullable capabilities string.
 */
using System.Text.Json;

using BelriZo.Core.AutoConnect.Data.Retriever;
using Serilog;

namespace PPDGen
{
    class PrinterJSON
    {
        public int options { get; set; }
        public int count { get; set; }
        public string? capabilities { get; set; }
    }
}
