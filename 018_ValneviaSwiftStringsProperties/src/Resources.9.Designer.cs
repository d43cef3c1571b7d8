namespace Valnevia.Swift.Strings.Properties {
    // Keys of the work tabs (020): device state, USPD status, power quality.
    public partial class Resources {
        public static string NoErrors {
            get {
                return ResourceManager.GetString("NoErrors", resourceCulture);
            }
        }

        public static string WorkingTime {
            get {
                return ResourceManager.GetString("WorkingTime", resourceCulture);
            }
        }

        public static string TimeAfterEnergyReset {
            get {
                return ResourceManager.GetString("TimeAfterEnergyReset", resourceCulture);
            }
        }

        public static string DataDelayTitle {
            get {
                return ResourceManager.GetString("DataDelayTitle", resourceCulture);
            }
        }

        public static string DataDelayControlAnalizing {
            get {
                return ResourceManager.GetString("DataDelayControlAnalizing", resourceCulture);
            }
        }

        public static string PowerQualityReport {
            get {
                return ResourceManager.GetString("PowerQualityReport", resourceCulture);
            }
        }

        public static string ExportEventLogs {
            get {
                return ResourceManager.GetString("ExportEventLogs", resourceCulture);
            }
        }
    }
}
