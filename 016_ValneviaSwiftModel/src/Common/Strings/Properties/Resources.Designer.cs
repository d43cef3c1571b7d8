namespace Common.Strings.Properties
{
    /// <summary>
    /// Strings of the resource file beside this class.
    /// </summary>
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("Common.Strings.Properties.Resources", typeof(Resources).Assembly);

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string Add => ResourceManager.GetString("Add", Culture);
        public static string IncorrectConfiguration => ResourceManager.GetString("IncorrectConfiguration", Culture);
        public static string ActiveTariffCalendar => ResourceManager.GetString("ActiveTariffCalendar", Culture);
        public static string Checking => ResourceManager.GetString("Checking", Culture);
        public static string Close => ResourceManager.GetString("Close", Culture);
        public static string Confirmation => ResourceManager.GetString("Confirmation", Culture);
        public static string DataDelayControl => ResourceManager.GetString("DataDelayControl", Culture);
        public static string Day => ResourceManager.GetString("Day", Culture);
        public static string DeviceAddress => ResourceManager.GetString("DeviceAddress", Culture);
        public static string DeviceType => ResourceManager.GetString("DeviceType", Culture);
        public static string Enable => ResourceManager.GetString("Enable", Culture);
        public static string Error => ResourceManager.GetString("Error", Culture);
        public static string Export => ResourceManager.GetString("Export", Culture);
        public static string FromGreaterThenToErrorMessage => ResourceManager.GetString("FromGreaterThenToErrorMessage", Culture);
        public static string Import => ResourceManager.GetString("Import", Culture);
        public static string LoadingDictionary => ResourceManager.GetString("LoadingDictionary", Culture);
        public static string NoData => ResourceManager.GetString("NoData", Culture);
        public static string Ok => ResourceManager.GetString("Ok", Culture);
        public static string PassiveTariffCalendar => ResourceManager.GetString("PassiveTariffCalendar", Culture);
        public static string Remove => ResourceManager.GetString("Remove", Culture);
        public static string Saving => ResourceManager.GetString("Saving", Culture);
        public static string Season => ResourceManager.GetString("Season", Culture);
        public static string Summer => ResourceManager.GetString("Summer", Culture);
        public static string Thresholds => ResourceManager.GetString("Thresholds", Culture);
        public static string UnknownTariffCalendar => ResourceManager.GetString("UnknownTariffCalendar", Culture);
        public static string UnknownDisplayConfig => ResourceManager.GetString("UnknownDisplayConfig", Culture);
        public static string Week => ResourceManager.GetString("Week", Culture);
        public static string Winter => ResourceManager.GetString("Winter", Culture);
        public static string WrongDataFormat => ResourceManager.GetString("WrongDataFormat", Culture);

        // Measure names and relay states kept with the configurator strings of 018.
        public static string UFullName => Valnevia.Swift.Strings.Properties.Resources.UFullName;
        public static string UaFullName => Valnevia.Swift.Strings.Properties.Resources.UaFullName;
        public static string UbFullName => Valnevia.Swift.Strings.Properties.Resources.UbFullName;
        public static string UcFullName => Valnevia.Swift.Strings.Properties.Resources.UcFullName;
        public static string PowerPEAverFullName => Valnevia.Swift.Strings.Properties.Resources.PowerPEAverFullName;
        public static string PowerPEaAverFullName => Valnevia.Swift.Strings.Properties.Resources.PowerPEaAverFullName;
        public static string PowerPEbAverFullName => Valnevia.Swift.Strings.Properties.Resources.PowerPEbAverFullName;
        public static string PowerPEcAverFullName => Valnevia.Swift.Strings.Properties.Resources.PowerPEcAverFullName;
        public static string PowerPECurrentFullName => Valnevia.Swift.Strings.Properties.Resources.PowerPECurrentFullName;
        public static string PowerPEaCurrentFullName => Valnevia.Swift.Strings.Properties.Resources.PowerPEaCurrentFullName;
        public static string PowerPEbCurrentFullName => Valnevia.Swift.Strings.Properties.Resources.PowerPEbCurrentFullName;
        public static string PowerPEcCurrentFullName => Valnevia.Swift.Strings.Properties.Resources.PowerPEcCurrentFullName;
        public static string IFullName => Valnevia.Swift.Strings.Properties.Resources.IFullName;
        public static string IaFullName => Valnevia.Swift.Strings.Properties.Resources.IaFullName;
        public static string IbFullName => Valnevia.Swift.Strings.Properties.Resources.IbFullName;
        public static string IcFullName => Valnevia.Swift.Strings.Properties.Resources.IcFullName;
        public static string IdiffFullName => Valnevia.Swift.Strings.Properties.Resources.IdiffFullName;
        public static string MagneticFieldTimeFullName => Valnevia.Swift.Strings.Properties.Resources.MagneticFieldTimeFullName;
        public static string TFullName => Valnevia.Swift.Strings.Properties.Resources.TFullName;
        public static string IntensityMagneticField => Valnevia.Swift.Strings.Properties.Resources.IntensityMagneticField;
        public static string On => Valnevia.Swift.Strings.Properties.Resources.On;
        public static string Off => Valnevia.Swift.Strings.Properties.Resources.Off;
        public static string File => Valnevia.Swift.Strings.Properties.Resources.File;
        public static string Exit => Valnevia.Swift.Strings.Properties.Resources.Exit;
        public static string All => Valnevia.Swift.Strings.Properties.Resources.All;
        public static string Number => ResourceManager.GetString("Number", Culture);
    }
}
