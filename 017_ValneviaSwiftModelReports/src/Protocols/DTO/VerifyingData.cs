/*
 * Verification and display settings for the report as text.
 */
namespace Valnevia.Swift.Model.Reports.Protocols.DTO
{
    public class VerifyingData
    {
        /// <summary>
        /// Dashes every string property, so a field the factory leaves unset prints "-" instead of
        /// staying null.
        /// </summary>
        public VerifyingData()
        {
            FillerHelper.FillStringPropertyWithDash(this);
        }

        public string ?VerificationDate
        {
            get;set;
        }

        public string ?WorkingMode
        {
            get; set;
        }

        public string ?ClockMode
        {
            get; set;
        }

        public string ?DisplayEnergyType
        {
            get; set;
        }

        public string ?PulseOutputs
        {
            get; set;
        }
    }
}
