/*
 * Builds a report model that holds a copy of a user-input model, plus the reporting period and
 * meter identification. The static factory copies properties by reflection and then fills in the
 * period and meter fields. The two accordance flags are rendered as localized text by read-only
 * properties.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Strings.Properties;
using System;
using System.Linq;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.PowerQuality.Report
{
    public class FullUserInputReportModel : UserInputReportModel
    {
        private FullUserInputReportModel() : base() { }

        /// <summary>
        /// The period dates keep only the calendar day, so any time of day in from or to is
        /// dropped. Each one is formatted as day, month and four-digit year, followed by a fixed
        /// midnight suffix.
        /// </summary>
        public static FullUserInputReportModel Of(UserInputReportModel source, DateTime from, DateTime to, Device meter)
        {
            var model = new FullUserInputReportModel();
            CopyPropertiesValue(source, model);
            model.DateFrom = from.ToString("dd.MM.yyyy") + " (00 ч 00 мин)";
            model.DateTo = to.ToString("dd.MM.yyyy") + " (00 ч 00 мин)";
            model.MeterFullModelName = meter.GetFullModelName();
            model.MeterShortModelName = meter.ShortTypeName;
            model.SerialNumber = meter.Common.SerialNumber.Value;
            return model;
        }

        public string DateFrom { get; set; }
        public string DateTo { get; set; }
        public string MeterFullModelName { get; set; }
        public string MeterShortModelName { get; set; }
        public string SerialNumber { get; set; }

        public bool IsFrequencyAccordance { get; set; }
        public bool IsVoltageAccordance { get; set; }
        /// <summary>
        /// Maps the flag to one of two localized resource strings, so the report shows text and not
        /// a boolean.
        /// </summary>
        public string FrequencyAccordance
        {
            get
            {
                return IsFrequencyAccordance ? Resources.Dwell : Resources.NotDwell;
            }
        }
        public string VoltageAccordance
        {
            get
            {
                return IsVoltageAccordance ? Resources.Dwell : Resources.NotDwell;
            }
        }
        /// <summary>
        /// Copies by matching names. Every public property on the source's runtime type must have a
        /// same-named property on FullUserInputReportModel, or First throws
        /// InvalidOperationException. Because the runtime type is used, a subclass of the source
        /// type can add properties that have no match.
        /// </summary>
        private static void CopyPropertiesValue(UserInputReportModel source, FullUserInputReportModel target)
        {
            var sourcePropertyInfos = source.GetType().GetProperties();
            var targetPropertyInfos = typeof(FullUserInputReportModel).GetProperties();
            foreach (var sp in sourcePropertyInfos)
            {
                var value = sp.GetValue(source);
                targetPropertyInfos.First(t => t.Name == sp.Name).SetValue(target, value);
            }
        }
    }
}
