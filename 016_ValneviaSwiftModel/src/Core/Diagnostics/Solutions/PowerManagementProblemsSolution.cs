/*
 * Offers to unblock the relay behind a DisconnectedRelayInPPMode problem by handing that relay to
 * an action supplied from outside.
 */
using System;
using System.Linq;
using Valnevia.Swift.Strings.Properties;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Relay;

namespace Valnevia.Swift.Model.Core.Diagnostics.Solutions
{
    public class PowerManagementProblemsSolution : IProblemSolution
    {
        /// <summary>
        /// Static, so one action set through SetUnblockRelayAction is shared by every instance;
        /// until it is set, Execute does nothing.
        /// </summary>
        private static Action<RelayModule> UnblockRelay;

        public bool CanSolve(IProblem problem)
        {
            var meter = problem.AffectedObject as MeterDevice;
            var parameterDroblem = problem as IParameterProblem;
            if (meter == null || parameterDroblem == null)
                return false;

            return parameterDroblem.Type == ProblemType.DisconnectedRelayInPPMode;
        }

        public static void SetUnblockRelayAction(Action<RelayModule> unblockRelay)
        {
            UnblockRelay = unblockRelay;
        }

        public bool Execute(IProblem problem)
        {
            // Execute does not call CanSolve; GetRelay repeats its checks and may return null, and
            // that null is still passed to the action. The method returns false whether or not the
            // action ran.
            UnblockRelay?.Invoke(GetRelay(problem));
            return false;
        }

        public string GetDescription(IProblem problem)
        {
            return Resources.UnblockRelaySolutionDescription;
        }

        public int GetScore(IProblem problem)
        {
            return 0;
        }

        public string GetTitle(IProblem problem)
        {
            return Resources.UnblockRelaySolutionTitle;
        }

        private RelayModule GetRelay(IProblem problem)
        {
            var meter = problem.AffectedObject as MeterDevice;
            var parameterDroblem = problem as IParameterProblem;
            if (meter == null || parameterDroblem == null || parameterDroblem.Type != ProblemType.DisconnectedRelayInPPMode)
            {
                return null;
            }
            // Picks the first relay whose object state address equals the address of the problem's
            // parameter, or null if none matches.
            return meter.PowerManagement.Relays.AllRelays.FirstOrDefault(r => r.ObjectState.Address == parameterDroblem.AffectedParameter.Address);
        }
    }
}
