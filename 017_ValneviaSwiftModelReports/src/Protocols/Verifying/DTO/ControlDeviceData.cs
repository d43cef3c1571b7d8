/*
 * Holds one row of the measuring-instruments table. ComposeControlDevices prints its eight
 * properties as eight cells in declaration order, with Num converted to text.
 */
using System;

namespace Valnevia.Swift.Model.Reports.Protocols.Verifying.DTO
{

    [Serializable]
    public class ControlDeviceData
    {
        public int Num { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string FactoryNumber { get; set; }
        public string VerificationDate { get; set; }
        public string Range { get; set; }
        public string Permissions { get; set; }
        public string AllowableDeviation { get; set; }
    }
}
