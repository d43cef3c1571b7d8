namespace Valnevia.Swift.Strings.Properties {
    // Keys of the work tabs (020): device state, USPD status, power quality, the net maps' subscribers.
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

        public static string Subscribers {
            get {
                return ResourceManager.GetString("Subscribers", resourceCulture);
            }
        }

        public static string ZigBeeKey {
            get {
                return ResourceManager.GetString("ZigBeeKey", resourceCulture);
            }
        }

        public static string ZigBeeChannel {
            get {
                return ResourceManager.GetString("ZigBeeChannel", resourceCulture);
            }
        }
    }
}
