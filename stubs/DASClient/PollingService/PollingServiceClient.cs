// Replacement for the polling service client of the Sunrise server's client library (DASClient,
// not in the tree): the server's service that runs commands on meters, over TCP.
using DASClient.CommandService;
using DASClient.SunriseSet;

namespace DASClient.PollingService
{
    /// <summary>
    /// Runs commands on the server's polling service; a call returns when the server has answered.
    /// </summary>
    public class PollingServiceClient : ServiceClient
    {
        /// <summary>The name the server serves the polling service under.</summary>
        public const string ServiceName = "polling";

        /// <summary>The one method of the service: run a command and answer it.</summary>
        public const string ExecuteMethod = "Execute";

        public static readonly Type[] KnownTypes = { typeof(CommandMessage), typeof(CommandAnswer) };

        public PollingServiceClient() : base(ServiceName)
        {
        }

        public CommandAnswer Execute(CommandMessage command) => (CommandAnswer)Call(ExecuteMethod, new object[] { command }, KnownTypes);
    }
}
