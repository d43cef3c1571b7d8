/*
 * Holds one settable double, NominalU, for three-phase power-quality reports.
 */
namespace Valnevia.Swift.Model.Reports.PowerQuality.ThreePhase
{
    public class ExtendedInfo
    {
        public double NominalU { get; set; }
    }
}
