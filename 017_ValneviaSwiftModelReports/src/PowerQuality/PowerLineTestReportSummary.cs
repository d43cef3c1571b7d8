/*
 * Carries the header fields of a power-line test report and round-trips a subset of them with
 * ReportSettings. The settings constructor reads that subset and CopyTo writes the same subset
 * back. StartDate, StopDate, DeviceCode, SerialNumber and DeviceType are set only directly and
 * never touch the settings.
 */
using System;


namespace Valnevia.Swift.Model.Reports.PowerQuality
{
    public class PowerLineTestReportSummary
    {
        /// <summary>
        /// Default state is protocol number 1 and empty strings. DeviceType is left out of the
        /// chained assignment and stays null, the numeric limits are 0, and the dates hold
        /// DateTime's default value.
        /// </summary>
        public PowerLineTestReportSummary()
        {
            ProtocolNumber = 1;
            Customer = CustomerAddress = SchemaPlace = SchemaAddress = PowerCenter = SerialNumber = DeviceCode = string.Empty;
        }

        public PowerLineTestReportSummary(ReportSettings settings)
        {
            ProtocolNumber = settings.ProtocolNumber;
            Customer = settings.Customer;
            CustomerAddress = settings.CustomerAddress;
            SchemaPlace = settings.SchemaPlace;
            SchemaAddress = settings.SchemaAddress;
            PowerCenter = settings.PowerCenter;
            Tmin = settings.Tmin;
            Tmax = settings.Tmax;
            Pmin = settings.Pmin;
            Pmax = settings.Pmax;
            Hmin = settings.Hmin;
            Hmax = settings.Hmax;
            Umin = settings.Umin;
            Umax = settings.Umax;
            Fmin = settings.Fmin;
            Fmax = settings.Fmax;
            CheckingProtocolNumber = settings.CheckingProtocolNumber;
            NextCheckingDate = settings.NextCheckingDate;
        }

        /// <summary>
        /// Any field added to the settings constructor above must be added here too, or it will be
        /// read from settings but never saved back.
        /// </summary>
        public void CopyTo(ReportSettings settings)
        {
            settings.ProtocolNumber = ProtocolNumber;
            settings.Customer = Customer;
            settings.CustomerAddress = CustomerAddress;
            settings.SchemaPlace = SchemaPlace;
            settings.SchemaAddress = SchemaAddress;
            settings.PowerCenter = PowerCenter;
            settings.Tmin = Tmin;
            settings.Tmax = Tmax;
            settings.Pmin = Pmin;
            settings.Pmax = Pmax;
            settings.Hmin = Hmin;
            settings.Hmax = Hmax;
            settings.Umin = Umin;
            settings.Umax = Umax;
            settings.Fmin = Fmin;
            settings.Fmax = Fmax;
            settings.CheckingProtocolNumber = CheckingProtocolNumber;
            settings.NextCheckingDate = NextCheckingDate;
        }

        public int ProtocolNumber { get; set; }

        public string Customer { get; set; }

        public string CustomerAddress { get; set; }

        public string SchemaPlace { get; set; }

        public string SchemaAddress { get; set; }

        public string PowerCenter { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime StopDate { get; set; }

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

        public string DeviceCode { get; set; }

        public string SerialNumber { get; set; }

        public string DeviceType { get; set; }

        public int CheckingProtocolNumber { get; set; }

        public DateTime NextCheckingDate { get; set; }

        /// <summary>
        /// Combines the checking protocol number with the next checking date, with the date written
        /// in the current culture's short date pattern. Protocol 12 gives "№12, " followed by that
        /// date.
        /// </summary>
        public string CheckingInfo => $"№{CheckingProtocolNumber}, {NextCheckingDate:d}";
    }
}
