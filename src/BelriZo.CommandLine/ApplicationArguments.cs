/*
 * Holds the options that the CommandLine parser fills from the program's arguments. All of them
 * are optional and cover which user and session to act on, whether to stop an observer, endpoint
 * overrides and a hidden simulation switch.
 */
using CommandLine;

namespace BelriZo.CommandLine
{
	class ApplicationArguments
	{
		[Option('u', "user-sid", Required = false, HelpText = "User SID")]
		public string UserSid { get; set; }

		[Option('e', "backend-ident", Required = false, HelpText = "Backend User Identifier")]
		public string BackendId { get; set; }

		/// <summary>
		/// Nullable, so an omitted option stays null instead of becoming 0.
		/// </summary>
		[Option('c', "proc-session-id", Required = false, HelpText = "Process Session Id")]
		public int? ProcSessionId { get; set; }

		[Option("stop", Required = false, HelpText = "Stops session observer for UserSid")]
		public bool StopSessionObserver { get; set; }

		[Option("apiurl", Required = false, HelpText = "Overrides default API URL")]
		public string ApiUrl { get; set; }

		[Option("authurl", Required = false, HelpText = "Overrides default Auth URL")]
		public string AuthUrl { get; set; }

		[Option("autoconnect-sim-client", Required = false, Hidden =true)]
		public bool IsClientSim { get; set; }

	}
}
