namespace Valnevia.Swift.Strings.Properties {
    // Keys of the device configuration and the commands panel (020).
    public partial class Resources {
        public static string RS485Interface {
            get {
                return ResourceManager.GetString("RS485Interface", resourceCulture);
            }
        }

        public static string TunnelGroup {
            get {
                return ResourceManager.GetString("TunnelGroup", resourceCulture);
            }
        }

        public static string RS485DataConfig {
            get {
                return ResourceManager.GetString("RS485DataConfig", resourceCulture);
            }
        }

    }
}
