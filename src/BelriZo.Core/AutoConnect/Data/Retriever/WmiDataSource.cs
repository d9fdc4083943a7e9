/*
 * Reads, writes and invokes WMI classes on a local or named server for the AutoConnect data. Each
 * ClassType maps through ClassToString and ClassToNamespace to a class and a namespace under ROOT.
 * GetValue, SetValue and the instance path of InvokeMethod all go through
 * GetFirstWmiClassInstance, which queries through GetMultipleWmiClassInstances and caches the
 * first Default instance under a lock. A ManagementException in a query, or a FormatException in
 * SetValue, sets an error flag that IsInErrorMode reports, and nothing in this class clears it
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using BelriZo.Core.Dalrotia;
using Serilog;
using Serilog.Events;

namespace BelriZo.Core.AutoConnect.Data.Retriever
{
    public class WmiDataSource : IDataSource
    {
        public WmiDataSource(string serverName) : this()
        {
            ServerName = serverName;
        }

        /// <summary>
        /// Null or empty means the local machine: GetWmiClass then uses "." and
        /// GetMultipleWmiClassInstances writes "localhost" back into this property.
        /// </summary>
        public string ServerName { private get; set; }
        private bool _errorMode;

        private WmiDataSource()
        {
            _connections = new Dictionary<ClassType, WmiConnection>();
            _errorMode = false;
        }

        public virtual Task<string> GetDatabaseStructure()
        {
            // Reads the DatabaseStructure property of the first DataSource instance and turns it
            // back into text with Compressed using the Utf8 type; SetDatabaseStructure stores the
            // same property as compressed bytes.
            var res = Compressed.FromCompressed(GetValue("DatabaseStructure", ClassType.DataSource), Compressed.DecompressType.Utf8).ToString();
            return Task.FromResult(res);
        }

        public virtual Task SetDatabaseStructure(string structure)
        {
            // Null or empty input is only logged, nothing is written, and the task still completes
            // normally.
            if (!string.IsNullOrEmpty(structure))
            {
                SetValue("DatabaseStructure", Compressed.FromUncompressed(structure).AsBytes(), true,
                    ClassType.DataSource);
                Log.Debug("Persisting DatabaseStructure: {0}", structure);
            }
            else
            {
                Log.Error(
                    "Could not persist data structure because it's empty or null. " +
                    ((structure == null) ? "<null>" : "<empty>"));
            }

            return Task.CompletedTask;
        }

        public Task SetPrinterSelfServiceEnabled(bool value)
        {
            SetValue("PrinterSelfService", value ? 1 : 0, true, ClassType.Default);
            return Task.CompletedTask;
        }

        public Task<(uint, uint)> TriggerDatabaseStructureChanged(int sessionId)
        {
            Log.Information("Triggering AutoConnect because data source has changed...");

            var parameters = new Dictionary<string, object>
            {
                ["nSessionId"] = sessionId
            };

            // Called statically on the Default class with a one-minute timeout and nSessionId as
            // its only input.
            var method = InvokeMethod(ClassType.Default, "UpdatePrinters", parameters, bInstanceMethod: false, wmiCallTimeOut: TimeSpan.FromMinutes(1));
            // Each output falls back to 0xFFFFFFFF when the call returned nothing, or when the
            // value is missing or not a uint; the tuple holds ReturnValue first and nStatus
            // second.
            uint functionResult = method?.ContainsKey("nStatus") == true && method["nStatus"] is uint ? (uint)method["nStatus"] : 0xFFFFFFFF;
            return Task.FromResult((method?.ContainsKey("ReturnValue") == true && method["ReturnValue"] is uint ? (uint)method["ReturnValue"] : 0xFFFFFFFF, functionResult));
        }

        public Task<bool> IsInErrorMode()
        {
            return Task.FromResult(_errorMode);
        }
        private readonly object _monitor = new object();
        private IDictionary<ClassType, WmiConnection> _connections;

       

        /// <summary>
        /// Static methods (bInstanceMethod false) run on a freshly built ManagementClass that is
        /// disposed afterwards; instance methods run on the cached or first queried instance. Every
        /// entry in parameters is copied into the inputs by name, a null timeout becomes
        /// TimeSpan.MaxValue, and the outputs come back as a name-to-value dictionary, or null when
        /// WMI returned no output object.
        /// </summary>
        public IDictionary<string, object> InvokeMethod(ClassType classType, string name, IDictionary<string, object> parameters, bool bInstanceMethod=true, TimeSpan? wmiCallTimeOut = default)
        {
            using var wmiClass = bInstanceMethod ? null : GetWmiClass(classType);
            ManagementObject cls = wmiClass ?? GetFirstWmiClassInstance(classType);
            var p = cls.GetMethodParameters(name);
            foreach (var k in parameters)
            {
                p[k.Key] = k.Value;
            }

            var method = cls.InvokeMethod(name, p, new InvokeMethodOptions
            {
                Timeout = wmiCallTimeOut ?? TimeSpan.MaxValue
            });

            if (method == null)
            {
                return null;
            }

            return method.Properties.Cast<PropertyData>().ToDictionary(e => e.Name, e => e.Value);
        }

        private ManagementClass GetWmiClass(ClassType classType)
        {
            // With ServerName null and ClassType.DataSource this builds the path
            // \\.\ROOT\DalroTo:TPACDataSource.
            return new ManagementClass(new ManagementPath($"\\\\{ServerName ?? "."}\\ROOT\\{ClassToNamespace(classType)}:{ClassToString(classType)}"));
        }

       
        /// <summary>
        /// Only ClassType.Default results are cached, and only when an instance was found; every
        /// other type, and a Default lookup that found nothing, queries WMI again on the next call.
        /// </summary>
        private ManagementObject GetFirstWmiClassInstance(ClassType classType)
        {
            // The whole lookup, including the WMI query, runs under the lock, so concurrent
            // callers wait and at most one Default entry is ever added.
            lock (_monitor)
            {
                if (_connections.ContainsKey(classType))
                {
                    var conn = _connections[classType];
                    Log.Debug($"Returning cached connection for: {classType}, {ServerName}");
                    return conn.Connection;
                }
                else
                {
                    Log.Debug($"Creating new connection for: {classType}, {ServerName}...");
                    var first = GetMultipleWmiClassInstances(classType, null)?.FirstOrDefault();

                    if (classType == ClassType.Default && first != null)
                    {
                        _connections.Add(classType, new WmiConnection
                        {
                            Connection = first,
                            CreationTime = DateTime.Now
                        });
                    }

                    return first;
                }
                
            }
        }

        /// <summary>
        /// Returns a materialized list, so the objects stay usable after the searcher and
        /// collection are disposed, or null once a ManagementException has been logged and the
        /// error flag set.
        /// </summary>
        public IEnumerable<ManagementObject> GetMultipleWmiClassInstances(ClassType classType, string query, string customNameSpace = null)
        {
            if (string.IsNullOrEmpty(ServerName))
            {
                ServerName = "localhost";
            }

            // Known types use their fixed namespace; only a type with no mapping, such as Custom,
            // falls back to customNameSpace.
            var namespaceName = ClassToNamespace(classType) ?? customNameSpace;
            var queryToExecute = $"SELECT * FROM {ClassToString(classType)}";
            // For Custom the caller's query replaces the generated SELECT statement; for every
            // other type the query argument is ignored.
            if (classType == ClassType.Custom)
            {
                queryToExecute = query;
            }

            try
            {
                using var searcher = new ManagementObjectSearcher(
                    new ManagementScope($"\\\\" + ServerName + "\\ROOT\\" + namespaceName),
                    new ObjectQuery(queryToExecute));
                using var instances = searcher.Get();
                return instances.Cast<ManagementObject>().ToList();
            }
            catch (ManagementException ex)
            {
                Log.Fatal($"Could not contact WMI provider {classType}, namespace: {namespaceName}, query: {query} due to: {ex}");
                _errorMode = true;
            }
            return null;
        }

        private string ClassToString(ClassType classType)
        {
            switch (classType)
            {
                case ClassType.Default: return "TPAutoConnect";
                case ClassType.DataSource: return "TPACDataSource";
                case ClassType.HighAvailability3Groups: return "HA3Groups";
                case ClassType.DalroToServiceActiveConnections: return "TPPrintSvc_ActiveStatusConnections";
                case ClassType.DalroToPrinterInformation: return "GetPrintersInfo";
                case ClassType.DalroToServerGlobalExtension: return "TPSrvGlobalEx";
                case ClassType.WindowsRegistry: return "StdRegProv";
                case ClassType.PrinterDriver: return "Win32_PrinterDriver";
                default: return null;
            }
        }
        private string ClassToNamespace(ClassType classType)
        {
            switch (classType)
            {
                case ClassType.Default: return "DalroTo";
                case ClassType.DataSource: return "DalroTo";
                case ClassType.HighAvailability3Groups: return "DalroTo";
                case ClassType.DalroToServiceActiveConnections: return "DalroTo";
                case ClassType.DalroToPrinterInformation: return "DalroTo";
                case ClassType.DalroToServerGlobalExtension: return "DalroTo";
                case ClassType.WindowsRegistry: return "default";
                case ClassType.PrinterDriver: return "cimv2";
                default: return null;
            }
        }

        /// <summary>
        /// Returns null both when no instance exists and when the instance has no property of that
        /// name.
        /// </summary>
        public object GetValue(string property, ClassType classType = ClassType.Default)
        {
            var mo = GetFirstWmiClassInstance(classType);
            if (mo == null)
            {
                return null;
            }

            return mo.Properties.Cast<PropertyData>().FirstOrDefault(x => x.Name == property)?.Value;
        }

        public IEnumerable<object> GetValues(string property, ClassType classType = ClassType.Default)
        {
            var mo = GetMultipleWmiClassInstances(classType, null);
            if (mo == null)
            {
                return null;
            }

            // Instances that lack the property or hold null for it are dropped, so the result can
            // be shorter than the instance list.
            return mo.Select(e => e.Properties.Cast<PropertyData>().FirstOrDefault(x => x.Name == property)?.Value).Where(e => e != null);
        }

        /// <summary>
        /// Returns false when no instance exists or the value could not be converted. On a
        /// FormatException the property is reset to the default of its current value's type: 0 for
        /// a uint, or null for a reference type or an empty property. The error flag is set, and
        /// with bCommit the object is still written back with Put.
        /// </summary>
        public bool SetValue(string property, object value, bool bCommit = true, ClassType classType = ClassType.Default)
        {
            var result = true;
            var mo = GetFirstWmiClassInstance(classType);
            if (mo == null)
            {
                return false;
            }

            try
            {
                mo[property] = value;
            }
            catch (System.FormatException ex)
            {
                Log.Error(ex, $"could not SetValue prop '{property}' => '{value}'");
                mo[property] = GetDefaultValue(mo[property]?.GetType());
                _errorMode = true;
                result = false;
            }

            if (bCommit)
            {
                mo.Put();
            }

            return result;
        }

        private object GetDefaultValue(Type t)
        {
            if (t?.IsValueType == true)
            {
                return Activator.CreateInstance(t);
            }
            return null;
        }

        private struct WmiConnection
        {
            public DateTime CreationTime;
            public ManagementObject Connection;
        }
    }

}
