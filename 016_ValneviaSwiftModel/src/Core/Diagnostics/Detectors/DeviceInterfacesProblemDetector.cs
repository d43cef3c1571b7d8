/*
 * Yields configuration problems for device communication interfaces: PLC and ZigBee settings on
 * each device, and duplicate addresses in a communicator's network maps. DetectProblems walks
 * every interface of a Device and routes Plc and ZigBee ones to their checks. The ValneviaMk01
 * branch is a separate if, so an object matching both gets both sets of results. The network key
 * and channel checks tally the values of all devices on the same channel into a value-to-count
 * dictionary, and IsSameKey judges the device's value against that tally. Results are lazy
 * iterators, evaluated only when enumerated.
 */
using System;
using System.Linq;
using Grid;
using Valnevia.Swift.Model.Objects;
using System.Collections.Generic;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Interfaces;

namespace Valnevia.Swift.Model.Core.Diagnostics.Detectors
{
    internal class DeviceInterfacesProblemDetector : IProblemDetector
    {
        private readonly ISwiftCore _core;

        public DeviceInterfacesProblemDetector(ISwiftCore core)
        {
            _core = core ?? throw new ArgumentNullException(nameof(core));
        }

        public IEnumerable<IProblem> DetectProblems(BaseObject @object)
        {
            if (@object is Device)
            {
                var device = (Device)@object;
                foreach (var interfaceObject in device.Interfaces.AllInterfaces)
                {
                    if (interfaceObject is Plc)
                    {
                        foreach (var problem in CheckPlc(device, (Plc)interfaceObject))
                        {
                            yield return problem;
                        }
                    }

                    if (interfaceObject is ZigBee)
                    {
                        foreach (var problem in CheckZigBee(device, (ZigBee)interfaceObject))
                        {
                            yield return problem;
                        }
                    }
                }
            }

            if (@object is ValneviaMk01)
            {
                var communicator = (ValneviaMk01)@object;
                foreach (var problem in CheckPlcMap(communicator))
                {
                    yield return problem;
                }
                foreach (var problem in CheckZigBeeMap(communicator))
                {
                    yield return problem;
                }
            }
        }

        /// <summary>
        /// Groups the PLC map by address and reports at most one NonUniqueAddressesInPlc problem,
        /// however many addresses repeat, because the loop breaks after the first duplicated group.
        /// </summary>
        private IEnumerable<IProblem> CheckPlcMap(ValneviaMk01 communicator)
        {
            var keys = communicator.NetMap.Plc.Devices.GroupBy(d => d.Address);
            foreach (var key in keys)
            {
                if (key.Count() > 1)
                {
                    yield return new Problem(communicator, ProblemType.NonUniqueAddressesInPlc, Severity.Error);
                    break;
                }
            }
        }

        /// <summary>
        /// Same as CheckPlcMap for the ZigBee map, yielding at most one NonUniqueAddressesInZigBee
        /// problem.
        /// </summary>
        private IEnumerable<IProblem> CheckZigBeeMap(ValneviaMk01 communicator)
        {
            var keys = communicator.NetMap.ZigBee.Devices.GroupBy(d => d.Address);
            foreach (var key in keys)
            {
                if (key.Count() > 1)
                {
                    yield return new Problem(communicator, ProblemType.NonUniqueAddressesInZigBee, Severity.Error);
                    break;
                }
            }
        }

        private IEnumerable<IProblem> CheckZigBee(Device device, ZigBee zigbee)
        {
            // A disabled ZigBee interface only warns; the key and channel checks still run
            // afterwards.
            if (zigbee.Enabled.CanCheck() && !zigbee.Enabled.Value)
            {
                yield return new ParameterProblem(device, zigbee.Enabled, ProblemType.ZigBeeIsDisabled, Severity.Warning);
            }

            foreach (var problem in CheckZigBeeNetKey(device, zigbee))
            {
                yield return problem;
            }

            foreach (var problem in CheckZigBeeChannel(device, zigbee))
            {
                yield return problem;
            }
        }

        private IEnumerable<IProblem> CheckZigBeeChannel(Device device, ZigBee zigbee)
        {
            if (zigbee.ChannelMask.CanCheck())
            {
                uint zigbeeChannel = zigbee.ChannelMask.Value;

                // Counts how many devices on this device's channel use each channel mask value;
                // devices whose mask fails CanCheck are left out of the tally.
                var keys = device.Channel.Devices.Where(d => d.Interfaces.ZigBee.ChannelMask.CanCheck())
                                                 .Select(d => d.Interfaces.ZigBee.ChannelMask)
                                                 .GroupBy(nk => nk.Value)
                                                 .ToDictionary(nk => nk.Key, nk => nk.ToArray().Length);
                if (!IsSameKey(zigbeeChannel, keys))
                {
                    yield return new ParameterProblem(device, zigbee.ChannelMask, ProblemType.ValueIsNotSameInChannel, Severity.Error);
                }
            }
        }

        private IEnumerable<IProblem> CheckZigBeeNetKey(Device device, ZigBee zigbee)
        {
            if (zigbee.NetKey.CanCheck())
            {
                int netkey = zigbee.NetKey.Value;

                var keys = device.Channel.Devices.Where(d => d.Interfaces.ZigBee.NetKey.CanCheck())
                                                 .Select(d => d.Interfaces.ZigBee.NetKey)
                                                 .GroupBy(nk => nk.Value)
                                                 .ToDictionary(nk => nk.Key, nk => nk.ToArray().Length);
                if (!IsSameKey(netkey, keys))
                {
                    yield return new ParameterProblem(device, zigbee.NetKey, ProblemType.ValueIsNotSameInChannel, Severity.Error);
                }
            }
        }

        /// <summary>
        /// Returns true only when the key is present and its count is strictly greater than every
        /// other value's count. Example: counts {A:3, B:1} pass for A and fail for B. A tie {A:2,
        /// B:2} fails for both, so both sides get flagged. A key missing from the dictionary fails,
        /// and a single value passes because All over an empty set is true.
        /// </summary>
        private bool IsSameKey<ValueType>(ValueType key, Dictionary<ValueType, int> keys)
        {
            if (!keys.ContainsKey(key))
            {
                return false;
            }

            return keys.Where(k => !k.Key.Equals(key)).All(k => k.Value < keys[key]);
        }

        private IEnumerable<IProblem> CheckPlc(Device device, Plc plc)
        {
            // Mirrors CheckZigBee: a disabled PLC interface warns, then the net key and net size
            // checks still run.
            if (plc.Enabled.CanCheck() && !plc.Enabled.Value)
            {
                yield return new ParameterProblem(device, plc.Enabled, ProblemType.PlcIsDisabled, Severity.Warning);
            }

            foreach (var problem in CheckPlcNetKey(device, plc))
            {
                yield return problem;
            }

            foreach (var problem in CheckPlcNetSize(device, plc))
            {
                yield return problem;
            }
        }

        private IEnumerable<IProblem> CheckPlcNetKey(Device device, Plc plc)
        {
            if (plc.NetKey.CanCheck())
            {
                // PLC keys are compared by their EncodedValue strings, so the string overload of
                // IsSameKey is used.
                string netkey = plc.NetKey.Value.EncodedValue();
                var keys = device.Channel.Devices.Where(d => d.Interfaces.Plc.NetKey.CanCheck())
                                                 .Select(d => d.Interfaces.Plc.NetKey.Value.EncodedValue())
                                                 .GroupBy(k => k)
                                                 .ToDictionary(nk => nk.Key, nk => nk.ToArray().Length);
                if (!IsSameKey(netkey, keys))
                {
                    yield return new ParameterProblem(device, plc.NetKey, ProblemType.ValueIsNotSameInChannel, Severity.Error);
                }
            }
        }

        private bool IsSameKey(string key, Dictionary<string, int> keys)
        {
            if (!keys.ContainsKey(key))
            {
                return false;
            }

            // Same rule as the generic overload, comparing keys with string inequality.
            return keys.Where(k => k.Key != key).All(k => k.Value < keys[key]);
        }

        private IEnumerable<IProblem> CheckPlcNetSize(Device device, Plc plc)
        {
            // Only communicators are checked, since the required size comes from their PLC network
            // map.
            if (device is ValneviaMk01)
            {
                var communicator = (ValneviaMk01)device;
                if (plc.NetSize.CanCheck())
                {
                    var requiredModemsAmount = communicator.NetMap.Plc.Devices.Count();
                    // Warns when the configured size leaves less than 20 percent reserve over the
                    // devices in the map. Example: 20 devices need 24, so 23 warns and 24 passes;
                    // an empty map needs 0, so a non-negative size never warns.
                    if (plc.NetSize.Value < requiredModemsAmount * 1.2)
                    {
                        yield return new ParameterProblem(device, plc.NetSize, ProblemType.ValueIsLessThanRecommended, Severity.Warning);
                    }
                }
            }
        }
    }
}
