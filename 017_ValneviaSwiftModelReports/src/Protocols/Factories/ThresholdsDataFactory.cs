/*
 * Reads event threshold settings from a meter into the two threshold report objects.
 * GetThresholdsData fills H and L string pairs through SetThresholdValue, which finds target
 * properties by name with reflection; GetThresholdsSpodesData copies Spodes values and marks the
 * result present.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.RegisterMonitors;
using Valnevia.Swift.Model.Reports.Protocols.DTO;
using System;
using System.Linq;

namespace Valnevia.Swift.Model.Reports.Protocols.Factories;

public static class ThresholdsDataFactory
{
    /// <summary>
    /// A meter matching neither type check comes back all dashes with IsEnabled false.
    /// </summary>
    public static ThresholdsData GetThresholdsData(ClassicMeterDevice meter)
    {
        var data = new ThresholdsData();

        if (meter is ValneviaC05 relayMeter)
        {
            data.SetThresholdValue(relayMeter.EventThresholds.RegisterMonitors.U, "Ua");
            data.SetThresholdValue(relayMeter.EventThresholds.RegisterMonitors.I, "Ia");
            data.SetThresholdValue(relayMeter.EventThresholds.RegisterMonitors.Idiff, "ID");
            data.SetThresholdValue(relayMeter.EventThresholds.RegisterMonitors.PowerActiveDirectInstant, "Pa");
            data.SetThresholdValue(relayMeter.EventThresholds.RegisterMonitors.Temperature, "T");

        }

        // If a meter passed both checks, this block would run second and could overwrite Ua, Ia,
        // Pa and T.
        if (meter is ClassicThreePhaseMeterDevice threePhaseMeter)
        {
            data.SetThresholdValue(threePhaseMeter.EventThresholds.RegisterMonitors.Ua, "Ua");
            data.SetThresholdValue(threePhaseMeter.EventThresholds.RegisterMonitors.Ub, "Ub");
            data.SetThresholdValue(threePhaseMeter.EventThresholds.RegisterMonitors.Uc, "Uc");

            data.SetThresholdValue(threePhaseMeter.EventThresholds.RegisterMonitors.Ia, "Ia");
            data.SetThresholdValue(threePhaseMeter.EventThresholds.RegisterMonitors.Ib, "Ib");
            data.SetThresholdValue(threePhaseMeter.EventThresholds.RegisterMonitors.Ic, "Ic");

            data.SetThresholdValue(threePhaseMeter.EventThresholds.RegisterMonitors.PowerActiveDirectInstantA, "Pa");
            data.SetThresholdValue(threePhaseMeter.EventThresholds.RegisterMonitors.PowerActiveDirectInstantB, "Pb");
            data.SetThresholdValue(threePhaseMeter.EventThresholds.RegisterMonitors.PowerActiveDirectInstantC, "Pc");
            data.SetThresholdValue(threePhaseMeter.EventThresholds.RegisterMonitors.PowerActiveDirectInstantABC, "Psum");

            data.SetThresholdValue(threePhaseMeter.EventThresholds.RegisterMonitors.Temperature, "T");
        }

        return data;
    }

    internal static ThresholdsSpodesData GetThresholdsSpodesData(ClassicMeterDevice meter)
    {
        var data = new ThresholdsSpodesData();

        // Returns an empty result, IsPresent false and strings null, when VoltageOver is
        // uncertain; only that value decides, the others are not checked.
        if (meter.EventThresholds.ThresholdsBySpodes.VoltageOver.Value.IsUncertainValue)
        {
            return data;
        }

        data.IsPresent = true;
        data.Umax = DataFactory.GetString(meter.EventThresholds.ThresholdsBySpodes.VoltageOver.Value);
        data.Umin = DataFactory.GetString(meter.EventThresholds.ThresholdsBySpodes.VoltageDown.Value);
        data.TgFiOverload = DataFactory.GetString(meter.EventThresholds.ThresholdsBySpodes.TangensFiOverload.Value);


        // Ubreak is read only for three-phase meters and stays null otherwise.
        if (meter is ClassicThreePhaseMeterDevice threePhaseMeterDevice)
        {
            data.Ubreak = DataFactory.GetString(threePhaseMeterDevice.EventThresholds.ThresholdsBySpodes.VoltageBreak.Value);
        }

        return data;
    }

    /// <summary>
    /// Looks up the properties whose names contain propertyName and writes the calculated minimum
    /// to the L one and the maximum to the H one. E.g. "Pb" matches PbH and PbL; thresholds of (10,
    /// 50) give PbL "10" and PbH "50", formatted with the current culture.
    /// </summary>
    private static void SetThresholdValue(this ThresholdsData target, RegisterMonitor source, string propertyName)
    {
        try
        {
            // Registers with undefined actions are skipped, leaving the dashes and IsEnabled as
            // they were.
            if (!source.Actions.Value.IsUndefined)
            {
                target.IsEnabled = true;

                var props = target.GetType().GetProperties()
                    .Where(p => p.Name.Contains(propertyName));

                if (props.Count() != 2)
                {
                    throw new Exception($"В получателе найдено {props.Count()} свойств, а требуется {2}");
                }

                (double minThresholds, double maxThresholds) = source.GetCalclatedThresholds();

                foreach (var prop in props)
                {
                    if (prop.Name == propertyName + "L")
                    {
                        prop.SetValue(target, minThresholds.ToString());
                    }
                    else if (prop.Name == propertyName + "H")
                    {
                        prop.SetValue(target, maxThresholds.ToString());
                    }
                    else
                    {
                        // Reached when a matched name holds the prefix but ends in neither L nor
                        // H.
                        throw new Exception("В получателе не найдено свойство с требуемым постфиксом в имени");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure inside is rethrown as a plain Exception whose message prefixes the
            // original one, kept as the inner exception.
            throw new Exception($"Грязный хак сломался: {ex.Message}", ex);
        }
    }
}
