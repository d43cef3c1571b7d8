namespace Valnevia.Hawk.Drivers.Spodes.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new global::System.Resources.ResourceManager("Valnevia.Hawk.Drivers.Spodes.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string WrittenFromProgress => ResourceManager.GetString("WrittenFromProgress", Culture);

        internal static string ReadedFromProgress => ResourceManager.GetString("ReadedFromProgress", Culture);

        internal static string ReadTableRows => ResourceManager.GetString("ReadTableRows", Culture);
    }
}
