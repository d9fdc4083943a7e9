/*
 * Lists logged-on accounts through the given WmiDataSource and the session ids of local processes.
 */
using System.Linq;
using Flurl.Util;
using System.Diagnostics;

using System.Management;
using System.Collections.Generic;
using BelriZo.Core.AutoConnect.Data.Retriever;

namespace BelriZo.Service
{
    public class WindowsSessions
    {
        private readonly WmiDataSource _wmi;

        public WindowsSessions(WmiDataSource wmi)
        {
            this._wmi = wmi;
        }

        /// <summary>
        /// Runs Win32_LogonSession as a Custom query in cimv2, follows each session to its related
        /// Win32_Account objects and builds a LogonSession from each account's properties. Distinct
        /// uses SID equality, so an account with several logon sessions appears once. Returns null
        /// when the query failed; the rest runs lazily when the result is enumerated.
        /// </summary>
        public IEnumerable<LogonSession> GetActiveLogonSessions()
        {
            var data = _wmi.GetMultipleWmiClassInstances(ClassType.Custom,
                "SELECT * FROM Win32_LogonSession", "cimv2");
            if (data == null)
            {
                return null;
            }

            return data
                .SelectMany(e => e.GetRelated("Win32_Account").Cast<ManagementObject>())
                .Select(e => e.Properties.ToKeyValuePairs())
                .Select(e => e.ToDictionary(n => n.Item1, n => n.Item2))
                .Select(e => new LogonSession(e))
                .Distinct();
        }

        /// <summary>
        /// Built from the running processes, so it holds one entry per session that currently runs
        /// at least one process.
        /// </summary>
        public IEnumerable<int> GetActiveSessionIds()
        {
            return Process.GetProcesses()
                .Select(e => e.SessionId)
                .Distinct();
        }
    }
}
