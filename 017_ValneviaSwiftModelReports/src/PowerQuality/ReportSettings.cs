/*
 * Plain settable holder for the protocol header fields; it has no logic, so whatever fills or
 * reads it decides the units and the checks of each value.
 */
using System;

namespace Valnevia.Swift.Model.Reports.PowerQuality
{
    /// <summary>
    /// The header fields of the power-quality test protocol that are kept between reports (see
    /// <see cref="PowerLineTestReportSummary"/>).
    /// </summary>
    public class ReportSettings
    {
        /// <summary>
        /// Stays 0 until set, like every int and double here.
        /// </summary>
        public int ProtocolNumber { get; set; }
        public string Customer { get; set; }
        public string CustomerAddress { get; set; }
        public string SchemaPlace { get; set; }
        public string SchemaAddress { get; set; }
        public string PowerCenter { get; set; }
        /// <summary>
        /// Each limit comes as a Min and Max pair; nothing here checks that the minimum is below
        /// the maximum.
        /// </summary>
        public double Tmin { get; set; }
        public double Tmax { get; set; }
        public double Pmin { get; set; }
        public double Pmax { get; set; }
        public double Hmin { get; set; }
        public double Hmax { get; set; }
        public double Umin { get; set; }
        public double Umax { get; set; }
        public double Fmin { get; set; }
        public double Fmax { get; set; }
        public int CheckingProtocolNumber { get; set; }
        /// <summary>
        /// Holds DateTime.MinValue until it is set.
        /// </summary>
        public DateTime NextCheckingDate { get; set; }
    }
}
