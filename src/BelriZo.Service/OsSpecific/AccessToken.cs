/*
 * Runs an external token tool as a child process to read, refresh and write the access and refresh
 * tokens, optionally for a named user passed with -u, and always ends the argument list with -g.
 * Each public method starts a fresh process and waits at most ten seconds, or until the caller
 * cancels, then kills the process tree if it is still running. Reads return the first line of
 * standard output, trimmed, or null when the process did not start or timed out. SetTokens keeps
 * one token per call in instance fields and writes to the tool only once both are present.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Threading;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using Serilog;
using BelriZo.Core.Dalrotia;

namespace BelriZo.Service.OsSpecific
{
    class AccessToken
    {
        public AccessToken() { Reset(); }
        /// <summary>
        /// Both fields start as empty strings through Reset; empty means "not yet supplied", which
        /// SetTokens relies on to tell when a pair is complete.
        /// </summary>
        private string _accessToken, _refreshToken;


        private static string dalrotiaTokenToolPath = "/usr/local/lib/dalrotia-cups/bin/ez-cups-token";

        private static string dalrotiaTokenToolArgs = "-g";

        #region Private methods

        /// <summary>
        /// Logs only the length of the tool's output, never the token text, and returns the output
        /// unchanged.
        /// </summary>
        private static string OutputAndPassthrough(string s)
        {
            Log.Verbose("Output of ez-cups-token call has {Length} characters", s?.Length);
            return s;
        }

        #endregion

        #region Public methods

        public async Task<string> RefreshAccessToken(string userName = default, CancellationToken cancellationToken = default)
        {
            using Process proc = new()
            {
                StartInfo = new(dalrotiaTokenToolPath)
                {
                    RedirectStandardOutput = true
                }
            };
            // The arguments go in the order -r, then the optional -u and name, then -g; for
            // example -r -u u1 -g.
            proc.StartInfo.ArgumentList.Add("-r");
            if (userName != default)
            {
                proc.StartInfo.ArgumentList.Add("-u");
                proc.StartInfo.ArgumentList.Add(userName);
            }
            proc.StartInfo.ArgumentList.Add(dalrotiaTokenToolArgs);

            Log.Verbose("Starting {Proc} {Args}...", proc.StartInfo.FileName, string.Join(" ", proc.StartInfo.ArgumentList));
            string result = default;
            if (proc.Start())
            {
                using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                cts.CancelAfter(TimeSpan.FromSeconds(10));

                // If the 10 second timeout fires, the wait ends with the process still running, so
                // it is killed and this call returns null.
                await Task.WhenAny(proc.WaitForExitAsync(cts.Token));
                if (proc.HasExited)
                {
                    // Only the first line of output is used; ReadLineAsync returns null if the
                    // tool printed nothing, and the ?. keeps Trim from running on null.
                    result = OutputAndPassthrough((await proc.StandardOutput.ReadLineAsync())?.Trim());
                }
                else
                {
                    Log.Error("Process did not finish in a timely manner! Killing it.");
                    proc.Kill(true);
                }
            }

            return result;
        }

        public async Task<string> GetAccessToken(string userName = default, CancellationToken cancellationToken = default)
        {
            using Process proc = new()
            {
                StartInfo = new(dalrotiaTokenToolPath)
                {
                    RedirectStandardOutput = true
                }
            };
            if (userName is not null)
            {
                proc.StartInfo.ArgumentList.Add("-u");
                proc.StartInfo.ArgumentList.Add(userName);
            }
            proc.StartInfo.ArgumentList.Add(dalrotiaTokenToolArgs);

            Log.Verbose("Starting {Proc} {Args}...", proc.StartInfo.FileName, string.Join(" ", proc.StartInfo.ArgumentList));
            string result = default;
            if (proc.Start())
            {
                using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                cts.CancelAfter(TimeSpan.FromSeconds(10));

                // Task.WhenAny does not throw, so a timeout or caller cancellation that cancels
                // WaitForExitAsync raises no exception here; HasExited alone decides what happens
                // next.
                await Task.WhenAny(proc.WaitForExitAsync(cts.Token));
                if (proc.HasExited)
                {
                    result = OutputAndPassthrough((await proc.StandardOutput.ReadLineAsync())?.Trim());
                }
                else
                {
                    Log.Error("Process did not finish in a timely manner! Killing it.");
                    // Kill(true) ends the whole process tree, not only the tool itself.
                    proc.Kill(true);
                }
            }

            return result;
        }

        public async Task SetTokens(string accessToken,
                                    string refreshToken,
                                    string userName = default,
                                    CancellationToken cancellationToken = default)
        {
            // Only an exact empty string means "leave unchanged", so a call with one token and
            // string.Empty for the other updates just that one.
            if (accessToken != string.Empty)
            {
                _accessToken = accessToken;
            }

            if (refreshToken != string.Empty)
            {
                _refreshToken = refreshToken;
            }

            // Example: SetTokens("a", "") stores only the access token; a later SetTokens("", "r")
            // completes the pair and starts the write.
            if (_accessToken != string.Empty && _refreshToken != string.Empty)
            {
                // The pair reaches the tool on standard input as two quoted, comma-separated
                // values, refresh token first, as in "r","a".
                string rawTokenPairData = $"\"{_refreshToken}\",\"{_accessToken}\"";
                // The fields are cleared before the write is attempted, so a later write needs
                // both tokens again, even if this one fails or times out.
                Reset();
                using Process proc = new()
                {
                    StartInfo = new(dalrotiaTokenToolPath)
                    {
                        RedirectStandardInput = true,
                        RedirectStandardOutput = true
                    }
                };
                proc.StartInfo.ArgumentList.Add("-w");
                if (userName is not null)
                {
                    proc.StartInfo.ArgumentList.Add("-u");
                    proc.StartInfo.ArgumentList.Add(userName);
                }
                proc.StartInfo.ArgumentList.Add(dalrotiaTokenToolArgs);

                Log.Verbose("Persisting tokens...");
                if (proc.Start())
                {
                    // Standard input and output are only available after the process was started
                    proc.StandardInput.AutoFlush = true;
                    await proc.StandardInput.WriteAsync(rawTokenPairData);
                    // Closing standard input signals end of input, so the tool can finish reading
                    // before the wait begins.
                    proc.StandardInput.Close();

                    using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                    cts.CancelAfter(TimeSpan.FromSeconds(10));
                    Log.Verbose("Starting {Proc} {Args}...", proc.StartInfo.FileName, string.Join(" ", proc.StartInfo.ArgumentList));
                    await Task.WhenAny(proc.WaitForExitAsync(cts.Token));

                    if (proc.HasExited)
                    {
                        string o = (await proc.StandardOutput.ReadLineAsync())?.Trim();
                        // At most the first 30 characters of the output are logged.
                        Log.Verbose("Persisting tokens finished with the following output: {Output}", o?[..Math.Min(30, o.Length)]);
                    }
                    else
                    {
                        Log.Error("Process did not finish in a timely manner! Killing it.");
                        proc.Kill(true);
                    }
                }
            }
        }

        private void Reset() => _accessToken = _refreshToken = string.Empty;

        #endregion
    }
}
