/*
 * Flags meters in ForPP power management mode whose relays report a disconnected state.
 */
using System.Collections.Generic;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Relay;

namespace Valnevia.Swift.Model.Core.Diagnostics.Detectors
{
    internal class PowerManagementProblemDetector : IProblemDetector
    {
        public IEnumerable<IProblem> DetectProblems(BaseObject @object)
        {
            if (@object is MeterDevice)
            {
                var meter = (MeterDevice)@object;
                foreach (var problem in CheckPPMode(meter))
                {
                    yield return problem;
                }
            }
        }

        private IEnumerable<IProblem> CheckPPMode(MeterDevice meter)
        {
            // The mode value is read directly, without CanCheck; relays are checked only in ForPP
            // mode.
            if (meter.PowerManagement.Mode.Value == PowerManagementMode.ForPP)
            {
                foreach (var relay in meter.PowerManagement.Relays.AllRelays)
                {
                    if (relay.ObjectState.CanCheck())
                    {
                        // A checkable object state of 0 yields one DisconnectedRelayInPPMode
                        // warning per relay, so a meter can produce several;
                        // PowerManagementProblemsSolution handles these problems.
                        if (relay.ObjectState.Value == 0)
                        {
                            yield return new ParameterProblem(meter, relay.ObjectState, ProblemType.DisconnectedRelayInPPMode, Severity.Warning);
                        }
                    }
                }
            }
        }
    }
}
