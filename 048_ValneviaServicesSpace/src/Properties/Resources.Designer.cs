namespace Valnevia.Services.Space.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Valnevia.Services.Space.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string DefaultName {
            get {
                return ResourceManager.GetString("DefaultName", resourceCulture);
            }
        }

        public static string ExportingObject {
            get {
                return ResourceManager.GetString("ExportingObject", resourceCulture);
            }
        }

        public static string ImportingObject {
            get {
                return ResourceManager.GetString("ImportingObject", resourceCulture);
            }
        }

        public static string IsLastLinkTime {
            get {
                return ResourceManager.GetString("IsLastLinkTime", resourceCulture);
            }
        }

        public static string LinkDeactivationTimeMustBeGreaterThenCreationTime {
            get {
                return ResourceManager.GetString("LinkDeactivationTimeMustBeGreaterThenCreationTime", resourceCulture);
            }
        }

        public static string LinkIsDeactivated {
            get {
                return ResourceManager.GetString("LinkIsDeactivated", resourceCulture);
            }
        }

        public static string LinkTimesDoesNotSorted {
            get {
                return ResourceManager.GetString("LinkTimesDoesNotSorted", resourceCulture);
            }
        }

        public static string NumberOfCopiesDoesNotSame {
            get {
                return ResourceManager.GetString("NumberOfCopiesDoesNotSame", resourceCulture);
            }
        }

        public static string ObjectAlreadyLinkedWithThisObject {
            get {
                return ResourceManager.GetString("ObjectAlreadyLinkedWithThisObject", resourceCulture);
            }
        }

        public static string ObjectIsNotRootType {
            get {
                return ResourceManager.GetString("ObjectIsNotRootType", resourceCulture);
            }
        }

        public static string ObjectOfThatTypeCantBeAddedHere {
            get {
                return ResourceManager.GetString("ObjectOfThatTypeCantBeAddedHere", resourceCulture);
            }
        }

        public static string OtherPropertyDefinitionPassed {
            get {
                return ResourceManager.GetString("OtherPropertyDefinitionPassed", resourceCulture);
            }
        }

        public static string OtherPropertyOwnerPassed {
            get {
                return ResourceManager.GetString("OtherPropertyOwnerPassed", resourceCulture);
            }
        }

        public static string PropertyUnsupportedByObject {
            get {
                return ResourceManager.GetString("PropertyUnsupportedByObject", resourceCulture);
            }
        }

        public static string StreetShort {
            get {
                return ResourceManager.GetString("StreetShort", resourceCulture);
            }
        }

        public static string UnknownObjectDefinitionId {
            get {
                return ResourceManager.GetString("UnknownObjectDefinitionId", resourceCulture);
            }
        }

        public static string UnsupportedLinkBetweebObject {
            get {
                return ResourceManager.GetString("UnsupportedLinkBetweebObject", resourceCulture);
            }
        }

        public static string WrongItemsOrder {
            get {
                return ResourceManager.GetString("WrongItemsOrder", resourceCulture);
            }
        }

        public static string InvalidObjectType {
            get {
                return ResourceManager.GetString("InvalidObjectType", resourceCulture);
            }
        }

        public static string Replace {
            get {
                return ResourceManager.GetString("Replace", resourceCulture);
            }
        }

        public static string SomeAlreadyExist {
            get {
                return ResourceManager.GetString("SomeAlreadyExist", resourceCulture);
            }
        }
    }
}
