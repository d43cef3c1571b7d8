namespace Valnevia.Swift.Strings.Properties {
    public partial class Resources {
        
        public static string ZigBeeModuleFilesFilters {
            get {
                return ResourceManager.GetString("ZigBeeModuleFilesFilters", resourceCulture);
            }
        }
        
        public static string ZigBeeModuleFilesFiltersTar {
            get {
                return ResourceManager.GetString("ZigBeeModuleFilesFiltersTar", resourceCulture);
            }
        }
        
        public static string ZigBeeRoutes {
            get {
                return ResourceManager.GetString("ZigBeeRoutes", resourceCulture);
            }
        }
        
        public static string ZigbeeUpdateFirmwareAttention {
            get {
                return ResourceManager.GetString("ZigbeeUpdateFirmwareAttention", resourceCulture);
            }
        }
    }
}
