/*
 * Serializable holder of optional header strings: executor, customer and installation place, plus
 * a computed creation timestamp.
 */
using System;

namespace Valnevia.Swift.Model.Reports.Protocols.Adjustment.DTO
{
    // Data part
    [Serializable]
    public class HeaderData
    {
        public string? Executor { get; set; }
        public string? Customer { get; set; }
        public string? InstallationPlace { get; set; }

        /// <summary>
        /// Not stored: every read formats the current local time with the current culture, so two
        /// reads give different values.
        /// </summary>
        public string DateTimeOfCreation => DateTime.Now.ToString();
    }
}
