namespace Valnevia.Swift.Strings.Properties {
    // Keys of the file menu and the channel tree (020).
    public partial class Resources {
        public static string SaveSpace {
            get {
                return ResourceManager.GetString("SaveSpace", resourceCulture);
            }
        }

        public static string SaveAsSpace {
            get {
                return ResourceManager.GetString("SaveAsSpace", resourceCulture);
            }
        }

        public static string ImportSpaceChannel {
            get {
                return ResourceManager.GetString("ImportSpaceChannel", resourceCulture);
            }
        }

        public static string Mb02 {
            get {
                return ResourceManager.GetString("Mb02", resourceCulture);
            }
        }
    }
}
