/*
 * Classification and navigation helpers for measurement objects in the space. Most predicates only
 * ask the object's Definition whether it is analog, discrete or integral, and IsCimMeasurement is
 * true when any of the three applies. Navigation follows live Comes links from a measurement to
 * the agent or device that feeds it, or a Mapping link to a DsdtElement, and the reverse path
 * follows incoming Comes links. GetCimMeterSourcesDevices builds on GetCimMeasurementSource, and
 * GetLimitsInfo picks analog, cumulative or alternative limit sets by measurement kind.
 */
using Valnevia.Data.Measures;
using Valnevia.Data.Measures.Limits;
using Valnevia.Data.Space;
using Valnevia.Space.Dictionary;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Valnevia.Services.Space
{
    public static partial class CimObjectExtentions
    {
        /// <summary>
        /// Returns the pair as (device, agent). Both are null when none of the meter's measurement
        /// children has a source whose definition has a SideName property.
        /// </summary>
        public static (SpaceObject, SpaceObject) GetCimMeterSourcesDevices(this SpaceObject cimMeter)
        {
            var measurements = cimMeter.Children(IsCimMeasurement);
            // The measure type reported by the lookup is ignored. Sources are filtered for null
            // and duplicates, and the first one that has SideName is used.
            IReadOnlyObject source = measurements.Select(m => m.GetCimMeasurementSource(out var sm))        
                                         .Where(s => s != null)
                                         .Distinct()
                                         .Where(s => s.Definition.HasProperty(PropertyType.SideName))
                                         .FirstOrDefault();
            if (source == null)
                return (null, null);
            // Whichever end the measurement is linked to, the other end is reached through
            // AgentForDevice or DeviceForAgent.
            var agent = source.IsAgent() ? source : source.AgentForDevice();
            // The 'as' cast yields null for any end that is not a SpaceObject, so one or both
            // items can be null even when a source was found.
            return (((source.IsDevice() ? source : source.DeviceForAgent()) as SpaceObject), agent as SpaceObject);
        }

        public static bool IsIntegralMeasurement(this IReadOnlyObject obj)
        {
            return obj.Definition.IsIntegralMeasurement();
        }

        public static bool IsIntegralAnalogMeasurement(this IReadOnlyObject obj)
        {
            return obj.Definition.IsIntegralAnalogMeasurement();
        }

        /// <summary>
        /// Is an integral discrete measurement (positive and negative integral measurement for discrete node)
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool IsIntegralDiscreteMeasurement(this IReadOnlyObject obj)
        {
            return obj.Definition.IsIntegralDiscreteMeasurement();
        }

        public static bool IsCimMeasurement(this IReadOnlyObject obj)
        {
            // True for an object whose definition counts as analog, discrete or integral.
            return IsAnalogMeasurement(obj) || IsDiscreteMeasurement(obj) || IsIntegralMeasurement(obj);
        }

        public static bool IsManualCimMeasurement(this IReadOnlyObject obj)
        {
            if (obj == null)
                return false;
            // A missing ManualMeasurement property reads as false.
            return obj.Get<bool>(PropertyType.ManualMeasurement, false);
        }

        /// <summary>
        /// Searches in this order: the target itself if it is a measurement, then a measurement
        /// feeding the target, then one feeding the agent's target (for an agent) or the device's
        /// agent (for a device). Only that one extra hop is tried, and null is returned when
        /// nothing matches.
        /// </summary>
        public static IObject GetCimMeasureForTarget(this IObject target)
        {
            if (target.IsCimMeasurement())
                return target;

            var measure = GetCimMeasureForAgentOrDevice(target);
            if (measure != null)
                return measure;
            
            if (target.IsAgent())
            {
                return GetCimMeasureForAgentOrDevice(target.GetAgentTarget<IObject>());
            }
            else if (target.IsDevice())
            {
                return GetCimMeasureForAgentOrDevice(target.AgentForDevice());
            }

            return null;
        }

        public static bool IsBlockedCimMeasurement(this IReadOnlyObject obj)
        {
            if (obj == null)
                return false;
            // A missing BlockedValue property reads as false.
            return obj.Get<bool>(PropertyType.BlockedValue, false);
        }

        public static bool IsDiagramElement(this IReadOnlyObject obj)
        {
            return obj.Is(ObjectConsts.SymbolGroupStorage)
                || obj.Is(ObjectConsts.SymbolItem)
                || obj.Is(ObjectConsts.SymbolItemStorage);
        }

        /// <summary>
        /// The checks run in order, so a definition that is both analog and integral reports
        /// AnalogMeasure. Every integral measurement maps to PositiveIntegralMeasure, and anything
        /// else throws ArgumentException.
        /// </summary>
        public static MeasureType GetCimMeasureClass(this IReadOnlyObject cimMeasurement)
        {
            if (IsAnalogMeasurement(cimMeasurement))
                return MeasureType.AnalogMeasure;
            if (IsDiscreteMeasurement(cimMeasurement))
                return MeasureType.DiscreteMeasure;
            if (IsIntegralMeasurement(cimMeasurement))
                return MeasureType.PositiveIntegralMeasure;
            throw new ArgumentException(nameof(cimMeasurement));
        }

        public static IReadOnlyObject GetCimMeasurementSource(this IReadOnlyObject cimMeasurement, out MeasureType measureType)
        {
            return cimMeasurement.GetCimMeasurementSource(out measureType, out _);
        }

        /// <summary>
        /// Returns the first live link, in AllLinks order, that leads to a source able to supply
        /// this measurement, together with the measure type that matched and the link itself. When
        /// nothing matches, or the object is not a measurement, it returns null with measureType 0
        /// and cimLink null.
        /// </summary>
        public static IReadOnlyObject GetCimMeasurementSource(this IReadOnlyObject cimMeasurement, out MeasureType measureType, out IReadOnlyLink cimLink)
        {
            if (!cimMeasurement.IsCimMeasurement())
            {
                measureType = 0;
                cimLink = null;
                return null;
            }
            foreach (var l in cimMeasurement.AllLinks)
            {
                if (!l.IsAlive())
                    continue;
                if (l.Is(Relation.Comes))
                {
                    // First tries the exact type given by the measurement's definition ID, cast to
                    // MeasureType.
                    if (l.To.IsSupportExactly((MeasureType)cimMeasurement.Definition.ID))
                    {
                        measureType = (MeasureType)cimMeasurement.Definition.ID;
                        cimLink = l;
                        return l.To;
                    }
                    else
                    {
                        // This call cannot throw here, because the object was confirmed to be a
                        // measurement at the top of the method.
                        measureType = cimMeasurement.GetCimMeasureClass();
                        // A discrete measurement linked to an analog meter agent is treated as
                        // analog, so that agent still counts as its source.
                        if (measureType == MeasureType.DiscreteMeasure && l.To.Is(ObjectConsts.AnalogMeterDeviceAgent))
                        {
                            measureType = MeasureType.AnalogMeasure;
                        }
                        // A Comes link whose target supports neither the exact type nor the
                        // fallback class is skipped, and the search goes on to the next link.
                        if (!l.To.IsSupportExactly(measureType))
                            continue;
                        cimLink = l;
                        return l.To;
                    }
                }
                else if (l.Is(Relation.Mapping) && l.To.Is(ObjectConsts.DsdtElement))
                {
                    measureType = (MeasureType)cimMeasurement.Definition.ID;
                    cimLink = l;
                    return l.To;
                }
            }
            measureType = 0;
            cimLink = null;
            return null;
        }

        /// <summary>
        /// Gets cim measurement channel from the object with any of cim measurement (measure + calculated on measure).
        /// </summary>
        /// <typeparam name="O"></typeparam>
        /// <param name="object">Object to find in.</param>
        /// <param name="measure">Cim measurement class. |MeasureType.AnalogMeasure | MeasureType.DiscreteMeasure | MeasureType.PositiveIntegralMeasure </param>
        /// <returns></returns>
        public static O GetCimMeasureChannelInstance<O>(this O @object, MeasureType measure) where O : IReadOnlyObject
        {
            // The MeasureType value is cast straight to ObjectConsts, so this depends on each
            // measure type having the same number as the child object type it names.
            return @object.Child<O>((ObjectConsts)measure);
        }

        /// <summary>
        /// Checks if object has any instance of the measurement of given type, which can be measure or calculated channel on that measure.
        /// </summary>
        /// <typeparam name="O"></typeparam>
        /// <param name="object">Object to check.</param>
        /// <param name="measureType">Measurent type.</param>
        /// <param name="cimMeasureInstance">Any found instance, if any.</param>
        /// <returns></returns>
        public static bool IsObjectWithCimMeasure<O>(this O @object, MeasureType measureType, out O cimMeasureInstance) where O : IReadOnlyObject
        {
            if (@object == null)
            {
                cimMeasureInstance = default(O);
                return false;
            }
            // Unlike GetCimMeasureChannelInstance, the child type comes from ToObjectConsts rather
            // than from a numeric cast.
            cimMeasureInstance = @object.Child<O>(measureType.ToObjectConsts());
            return cimMeasureInstance != null;
        }

        public static bool IsAnalogMeasurement(this IReadOnlyObject obj)
        {
            return obj.Definition.IsAnalogMeasurement();
        }

        public static bool IsDiscreteMeasurement(this IReadOnlyObject obj)
        {
            return obj.Definition.IsDiscreteMeasurement();
        }

        /// <summary>
        /// Objects that are not measurements get NoLimits. Analog is checked first, then integral
        /// gets cumulative limits, and what remains (discrete) gets alternative limits.
        /// </summary>
        public static LimitsSetInfo GetLimitsInfo(this IReadOnlyObject cimMeasure)
        {
            if (!cimMeasure.IsCimMeasurement())
                return LimitsSetInfo.NoLimits;
            if (cimMeasure.IsAnalogMeasurement())
                return cimMeasure.GetAnalogLimitsInfo();
            if (cimMeasure.IsIntegralMeasurement())
            {
                return GetCumulativeLimitsInfo(cimMeasure);
            }
            else
            {
                return GetAlternativeLimitsInfo(cimMeasure);
            }            
        }

        private static LimitsSetInfo GetAlternativeLimitsInfo(IReadOnlyObject cimMeasure)
        {
            return GetLimitsInfo(cimMeasure, ObjectConsts.AlternativeLimitSets, ObjectConsts.AlternativeLimits);            
        }

        private static LimitsSetInfo GetCumulativeLimitsInfo(IReadOnlyObject cimMeasure)
        {
            return GetLimitsInfo(cimMeasure, ObjectConsts.CumulativeLimitSets, ObjectConsts.CumulativeLimits);            
        }

        public static LimitsSetInfo GetAnalogLimitsInfo(this IReadOnlyObject cimMeasure)
        {
            return GetLimitsInfo(cimMeasure, ObjectConsts.AnalogLimitSets, ObjectConsts.AnalogLimits);
        }


        /// <summary>
        /// A limit whose Value property is missing is reported with a value of 0.
        /// </summary>
        private static LimitInfo GetLimitInfo(IReadOnlyObject limit) => new LimitInfo(limit.Id, limit.Name, limit.Get<double>(PropertyType.Value, 0d));


        /// <summary>
        /// Returns the source of the first incoming Comes link whose source is a measurement, or
        /// null for a null input or when no such link exists.
        /// </summary>
        private static IObject GetCimMeasureForAgentOrDevice(IObject agentOrDevice)
        {
            if (agentOrDevice == null)
                return null;
            foreach (var l in agentOrDevice.IncomingLinks())
            {
                if (l.Is(Relation.Comes) && l.From.IsCimMeasurement())
                {
                    return l.From;
                }
            }
            return null;
        }
    }
}
