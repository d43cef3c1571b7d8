/*
 * Maps energy measure types to their imbalance and imbalance-percentage counterparts through a
 * fixed table of sixteen triples. Each lookup scans the table for the triple that holds the given
 * type in any of its three positions and returns the requested member of that triple, so any one
 * member leads to the other two. A type found in no triple gives MeasureType.None.
 */
using System;

namespace Valnevia.Data.Measures
{
    /// <summary>
    /// One row of the table: a value type together with its imbalance type and imbalance percentage
    /// type.
    /// </summary>
    internal class ImbalanceTypeLink
    {
        public ImbalanceTypeLink(MeasureType valueType, MeasureType imbalanceType, MeasureType imbalancePercentageType)
        {
            ValueType = valueType;
            ImbalanceType = imbalanceType;
            ImbalancePercentageType = imbalancePercentageType;
        }

        public MeasureType ValueType { get; }

        public MeasureType ImbalanceType { get; }

        public MeasureType ImbalancePercentageType { get; }
    }

    internal static class ImbalanceTypesLinks
    {
        /// <summary>
        /// Filled once by the static constructor and only read afterwards; lookups stop at the
        /// first row that contains the type.
        /// </summary>
        private static readonly ImbalanceTypeLink[] _links;

        static ImbalanceTypesLinks()
        {
            _links = new[]
            {
                new ImbalanceTypeLink(MeasureType.PEEnergy, MeasureType.PEEnergyImbalance, MeasureType.PEEnergyImbalancePercentage),
                new ImbalanceTypeLink(MeasureType.PIEnergy, MeasureType.PIEnergyImbalance, MeasureType.PIEnergyImbalancePercentage),
                new ImbalanceTypeLink(MeasureType.QEEnergy, MeasureType.QEEnergyImbalance, MeasureType.QEEnergyImbalancePercentage),
                new ImbalanceTypeLink(MeasureType.QIEnergy, MeasureType.QIEnergyImbalance, MeasureType.QIEnergyImbalancePercentage),
                new ImbalanceTypeLink(MeasureType.PEaEnergy, MeasureType.PEaEnergyImbalance, MeasureType.PEaEnergyImbalancePercentage),
                new ImbalanceTypeLink(MeasureType.PIaEnergy, MeasureType.PIaEnergyImbalance, MeasureType.PIaEnergyImbalancePercentage),
                new ImbalanceTypeLink(MeasureType.QEaEnergy, MeasureType.QEaEnergyImbalance, MeasureType.QEaEnergyImbalancePercentage),
                new ImbalanceTypeLink(MeasureType.QIaEnergy, MeasureType.QIaEnergyImbalance, MeasureType.QIaEnergyImbalancePercentage),
                new ImbalanceTypeLink(MeasureType.PEbEnergy, MeasureType.PEbEnergyImbalance, MeasureType.PEbEnergyImbalancePercentage),
                new ImbalanceTypeLink(MeasureType.PIbEnergy, MeasureType.PIbEnergyImbalance, MeasureType.PIbEnergyImbalancePercentage),
                new ImbalanceTypeLink(MeasureType.QEbEnergy, MeasureType.QEbEnergyImbalance, MeasureType.QEbEnergyImbalancePercentage),
                new ImbalanceTypeLink(MeasureType.QIbEnergy, MeasureType.QIbEnergyImbalance, MeasureType.QIbEnergyImbalancePercentage),
                new ImbalanceTypeLink(MeasureType.PEcEnergy, MeasureType.PEcEnergyImbalance, MeasureType.PEcEnergyImbalancePercentage),
                new ImbalanceTypeLink(MeasureType.PIcEnergy, MeasureType.PIcEnergyImbalance, MeasureType.PIcEnergyImbalancePercentage),
                new ImbalanceTypeLink(MeasureType.QEcEnergy, MeasureType.QEcEnergyImbalance, MeasureType.QEcEnergyImbalancePercentage),
                new ImbalanceTypeLink(MeasureType.QIcEnergy, MeasureType.QIcEnergyImbalance, MeasureType.QIcEnergyImbalancePercentage)
            };
        }

        /// <summary>
        /// QEaEnergyImbalancePercentage is found in the QEa row and gives QEaEnergy; a value type
        /// maps to itself.
        /// </summary>
        public static MeasureType ToValueType(MeasureType type)
        {
            foreach (var link in _links)
            {
                if (link.ValueType == type || link.ImbalanceType == type || link.ImbalancePercentageType == type)
                {
                    return link.ValueType;
                }
            }

            // Returned for any type that is in none of the rows, including None itself.
            return MeasureType.None;
        }

        /// <summary>
        /// PIEnergy gives PIEnergyImbalance and PIEnergyImbalancePercentage gives
        /// PIEnergyImbalance; an imbalance type maps to itself.
        /// </summary>
        public static MeasureType ToImbalanceType(MeasureType type)
        {
            foreach (var link in _links)
            {
                if (link.ValueType == type || link.ImbalanceType == type || link.ImbalancePercentageType == type)
                {
                    return link.ImbalanceType;
                }
            }

            return MeasureType.None;
        }

        /// <summary>
        /// QIcEnergyImbalance gives QIcEnergyImbalancePercentage; a type in no row gives None.
        /// </summary>
        public static MeasureType ToImbalancePercentageType(MeasureType type)
        {
            foreach (var link in _links)
            {
                if (link.ValueType == type || link.ImbalanceType == type || link.ImbalancePercentageType == type)
                {
                    return link.ImbalancePercentageType;
                }
            }

            return MeasureType.None;
        }
    }
}
