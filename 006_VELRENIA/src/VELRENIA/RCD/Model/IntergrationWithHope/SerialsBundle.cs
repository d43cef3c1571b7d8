using System;

namespace VELRENIA.RCD.Model.IntergrationWithHope
{
    /// <summary>
    /// A meter and the DP-01 display configured for it, kept in the "history" collection.
    /// </summary>
    public class SerialsBundle
    {
        public SerialsBundle()
        {
        }

        public SerialsBundle(string meterSerialNumber, string dpSerialNumber)
        {
            MeterSerialNumber = meterSerialNumber;
            DpSerialNumber = dpSerialNumber;
            DateOfConfiguring = DateTime.Now;
        }

        public string MeterSerialNumber { get; set; } = string.Empty;

        public string DpSerialNumber { get; set; } = string.Empty;

        public DateTime DateOfConfiguring { get; set; }

        /// <summary>
        /// Set once the pair has been handed to the Hope program.
        /// </summary>
        public bool IsSendedToHope { get; set; }
    }
}
