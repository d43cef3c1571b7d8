namespace Valnevia.Swift.Strings.Properties {
    // Keys of the configurator's shell (021): the work-mode choice, the remote mode's dialogs, the main window.
    public partial class Resources {
        public static string SelectAddressSpaceFile {
            get {
                return ResourceManager.GetString("SelectAddressSpaceFile", resourceCulture);
            }
        }

        public static string AddressSpaceFileFilter {
            get {
                return ResourceManager.GetString("AddressSpaceFileFilter", resourceCulture);
            }
        }

        public static string SelectSunriseChannelTitle {
            get {
                return ResourceManager.GetString("SelectSunriseChannelTitle", resourceCulture);
            }
        }

        public static string SunriseConnectionParameters {
            get {
                return ResourceManager.GetString("SunriseConnectionParameters", resourceCulture);
            }
        }

        public static string ConnectingToSunrise {
            get {
                return ResourceManager.GetString("ConnectingToSunrise", resourceCulture);
            }
        }

        public static string UnsupportedSunriseDictionaryVersion {
            get {
                return ResourceManager.GetString("UnsupportedSunriseDictionaryVersion", resourceCulture);
            }
        }

        public static string SunriseConnectionFailed {
            get {
                return ResourceManager.GetString("SunriseConnectionFailed", resourceCulture);
            }
        }

        public static string CopiedToClipboard {
            get {
                return ResourceManager.GetString("CopiedToClipboard", resourceCulture);
            }
        }
    }
}
