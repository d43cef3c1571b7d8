/*
 * Checks each meter device for integration and averaging period problems and yields them lazily,
 * so no check runs until the caller enumerates the result. DetectProblems ignores objects that are
 * not MeterDevice and runs three checks in a fixed order: the meter's own integration period,
 * whether it agrees with other meters on the channel, and whether the two averaging times agree.
 * Every check reads values only through CanCheck, defined at the bottom, which skips null
 * parameters and uncertain values that the user has not set.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;

namespace Valnevia.Swift.Model.Core.Diagnostics.Detectors
{
    internal class AccountingProblemDetector : IProblemDetector
    {
        private readonly ISwiftCore _core;

        public AccountingProblemDetector(ISwiftCore core)
        {
            _core = core ?? throw new ArgumentNullException(nameof(core));
        }

        public IEnumerable<IProblem> DetectProblems(BaseObject @object)
        {
            if (@object is MeterDevice)
            {
                var meter = (MeterDevice)@object;
                foreach (var problem in CheckIntegrationPeriodValue(meter))
                {
                    yield return problem;
                }

                foreach (var problem in CheckIntegrationPeriodInChannel(meter))
                {
                    yield return problem;
                }

                foreach (var problem in CheckAuxAverPeriods(meter))
                {
                    yield return problem;
                }
            }
        }

        /// <summary>
        /// Runs the same majority vote as CheckIntegrationPeriodInChannel, once for the power
        /// averaging time and once for the discretes averaging time, so a meter can yield zero, one
        /// or two problems here.
        /// </summary>
        private IEnumerable<IProblem> CheckAuxAverPeriods(MeterDevice meter)
        {
            if (meter.Common.PowerAveragingTime.CanCheck())
            {
                var channel = meter.Channel;
                // Both counters start at 1 to count this meter itself; length then counts every
                // other checkable meter on the channel, and counter counts only those with the
                // same value.
                int counter = 1, length = 1;
                foreach (var device in channel.Devices.Where(d => d != meter && d is MeterDevice).Cast<MeterDevice>())
                {
                    var parameter = device.Common.PowerAveragingTime;
                    if (parameter.CanCheck())
                    {
                        length++;
                        if (parameter.Value == meter.Common.PowerAveragingTime.Value)
                        {
                            counter++;
                        }
                    }
                }
                // A problem is raised unless matching meters are a strict majority, and integer
                // division makes a tie fail. Example: this meter plus three others with one match
                // gives counter 2 and length 4, so 2 <= 2 flags it; with two matches, 3 <= 2 does
                // not. A meter alone on its channel gives 1 <= 0 and is never flagged.
                if (counter <= length / 2)
                {
                    yield return new ParameterProblem(meter, meter.Common.PowerAveragingTime, ProblemType.ValueIsNotSameInChannel, Severity.Error);
                }
            }
            if (meter.Common.DiscretesAveragingTime.CanCheck())
            {
                var channel = meter.Channel;
                int counter = 1, length = 1;
                foreach (var device in channel.Devices.Where(d => d != meter && d is MeterDevice).Cast<MeterDevice>())
                {
                    var parameter = device.Common.DiscretesAveragingTime;
                    if (parameter.CanCheck())
                    {
                        length++;
                        if (parameter.Value == meter.Common.DiscretesAveragingTime.Value)
                        {
                            counter++;
                        }
                    }
                }
                if (counter <= length / 2)
                {
                    yield return new ParameterProblem(meter, meter.Common.DiscretesAveragingTime, ProblemType.ValueIsNotSameInChannel, Severity.Error);
                }
            }
        }

        private IEnumerable<IProblem> CheckIntegrationPeriodInChannel(MeterDevice meter)
        {
            // Only meters whose integration period passes CanCheck take part in the vote; if this
            // meter's own period fails CanCheck, the check is skipped entirely.
            if (meter.ElectricPower.IntegrationPeriod.CanCheck())
            {
                var channel = meter.Channel;
                int counter = 1, length = 1;
                foreach (var device in channel.Devices.Where(d => d != meter && d is MeterDevice).Cast<MeterDevice>())
                {
                    var integrationPeriod = device.ElectricPower.IntegrationPeriod;
                    if (integrationPeriod.CanCheck())
                    {
                        length++;
                        if (integrationPeriod.Value == meter.ElectricPower.IntegrationPeriod.Value)
                        {
                            counter++;
                        }
                    }
                }
                if (counter <= length / 2)
                {
                    yield return new ParameterProblem(meter, meter.ElectricPower.IntegrationPeriod, ProblemType.ValueIsNotSameInChannel, Severity.Error);
                }
            }
        }

        private IEnumerable<IProblem> CheckIntegrationPeriodValue(MeterDevice meter)
        {
            var period = meter.ElectricPower.IntegrationPeriod;
            if (period.CanCheck())
            {
                // Only 900, 1800 and 3600 pass; any other value yields ValueIsNotRecommended, and
                // the profile comparisons below still run.
                switch (period.Value)
                {
                    case 900:
                    case 1800:
                    case 3600:
                        break;
                    default:
                        yield return new ParameterProblem(meter, period, ProblemType.ValueIsNotRecommended, Severity.Error);
                        break;
                }

                // The period is compared with three other parameters fetched by address and
                // converted with Convert.ToInt32; each mismatch yields its own problem against the
                // same period parameter, so up to three such problems can appear.
                var p1 = meter.Get("CID=7;LN=1.0.99.1.1.255;Att=4");
                if (p1.CanCheck() && period.Value != Convert.ToInt32(p1.Value))
                {
                    yield return new ParameterProblem(meter, period, ProblemType.DifferentIntegrationPeriodsInPhaseProfiles, Severity.Error);
                }

                var p2 = meter.Get("CID=7;LN=1.0.99.1.2.255;Att=4");
                if (p2.CanCheck() && period.Value != Convert.ToInt32(p2.Value))
                {
                    yield return new ParameterProblem(meter, period, ProblemType.DifferentIntegrationPeriodsInPhaseProfiles, Severity.Error);
                }

                var p3 = meter.Get("CID=7;LN=1.0.99.1.3.255;Att=4");
                if (p3.CanCheck() && period.Value != Convert.ToInt32(p3.Value))
                {
                    yield return new ParameterProblem(meter, period, ProblemType.DifferentIntegrationPeriodsInPhaseProfiles, Severity.Error);
                }
            }
        }
    }

    internal static class DetectorExtentions
    {
        public static bool CanCheck(this Parameter parameter)
        {
            if (parameter == null)
            {
                return false;
            }

            // Null never counts as checkable; a non-null value counts when it is certain, or when
            // it is user-set even if uncertain.
            return !parameter.IsUncertainValue || parameter.IsUserValue;
        }
    }
}
