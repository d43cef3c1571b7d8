namespace Valnevia.Swift.Strings.Properties {
    // Keys of the tariff calendar and display config dialogs (020).
    public partial class Resources {
        public static string TariffCalendar {
            get {
                return ResourceManager.GetString("TariffCalendar", resourceCulture);
            }
        }

        public static string TariffCalendars {
            get {
                return ResourceManager.GetString("TariffCalendars", resourceCulture);
            }
        }

        public static string TariffCalendarIsEmpty {
            get {
                return ResourceManager.GetString("TariffCalendarIsEmpty", resourceCulture);
            }
        }

        public static string TariffCalendarFilesFilters {
            get {
                return ResourceManager.GetString("TariffCalendarFilesFilters", resourceCulture);
            }
        }

        public static string ImportTariffCalendarFailed {
            get {
                return ResourceManager.GetString("ImportTariffCalendarFailed", resourceCulture);
            }
        }

        public static string SaveUserChangesInTariffCalendarConfirmation {
            get {
                return ResourceManager.GetString("SaveUserChangesInTariffCalendarConfirmation", resourceCulture);
            }
        }

        public static string UndoUserChangesInTariffCalendarConfirmation {
            get {
                return ResourceManager.GetString("UndoUserChangesInTariffCalendarConfirmation", resourceCulture);
            }
        }

        public static string IndicatorsList {
            get {
                return ResourceManager.GetString("IndicatorsList", resourceCulture);
            }
        }

        public static string ManualLoop {
            get {
                return ResourceManager.GetString("ManualLoop", resourceCulture);
            }
        }

        public static string DisplayConfigIsEmpty {
            get {
                return ResourceManager.GetString("DisplayConfigIsEmpty", resourceCulture);
            }
        }

        public static string DisplayConfigFilesFilters {
            get {
                return ResourceManager.GetString("DisplayConfigFilesFilters", resourceCulture);
            }
        }

        public static string ImportDisplayConfigFailed {
            get {
                return ResourceManager.GetString("ImportDisplayConfigFailed", resourceCulture);
            }
        }

        public static string ListOfSelected {
            get {
                return ResourceManager.GetString("ListOfSelected", resourceCulture);
            }
        }

        public static string SaveUserChangesInDisplayConfigConfirmation {
            get {
                return ResourceManager.GetString("SaveUserChangesInDisplayConfigConfirmation", resourceCulture);
            }
        }
    }
}
