/*
 * Turns four pass/fail flags into conclusion sentences. Each text property inserts the corresponds
 * or not-corresponds resource, upper-cased by current-culture rules, into its own format resource,
 * so all the wording comes from resources.
 */
using Valnevia.Swift.Strings.Properties;


namespace Valnevia.Swift.Model.Reports.PowerQuality.ThreePhase
{
    public class PowerLineTestConclusion
    {
        /// <summary>
        /// Each flag defaults to false, so a check that is never set reads as not corresponding.
        /// </summary>
        public bool IsFCorrespond { get; set; }
        public bool IsUCorrespond { get; set; }
        public bool IsK2Correspond { get; set; }
        public bool IsK0Correspond { get; set; }

        public string F => 
            string.Format(Resources.PowerQualityFTestConclusion, 
                IsFCorrespond ? Resources.Corresponds.ToUpper() : Resources.NotCorresponds.ToUpper());

        public string U => 
            string.Format(Resources.PowerQualityUTestConclusion, 
                IsUCorrespond ? Resources.Corresponds.ToUpper() : Resources.NotCorresponds.ToUpper());

        public string K2 => 
            string.Format(Resources.PowerQualityK2TestConclusion, 
                IsK2Correspond ? Resources.Corresponds.ToUpper() : Resources.NotCorresponds.ToUpper());

        public string K0 => 
            string.Format(Resources.PowerQualityK0TestConclusion, 
                IsK0Correspond ? Resources.Corresponds.ToUpper() : Resources.NotCorresponds.ToUpper());
    }
}
