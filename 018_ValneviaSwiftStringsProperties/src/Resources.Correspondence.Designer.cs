namespace Valnevia.Swift.Strings.Properties {
    public partial class Resources {
        
        public static string Corresponds {
            get {
                return ResourceManager.GetString("Corresponds", resourceCulture);
            }
        }
        
        public static string NotCorresponds {
            get {
                return ResourceManager.GetString("NotCorresponds", resourceCulture);
            }
        }
    }
}
