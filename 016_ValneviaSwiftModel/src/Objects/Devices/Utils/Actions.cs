/*
 * Provides two process-wide ActionsDictionary instances, one for measure thresholds and one for
 * relays. Each is loaded from an XML file in the assembly folder, named by application settings.
 */
using System.IO;
using Valnevia.Swift.Model.Properties;
using VELRENIA.Model.DLMS;

namespace Valnevia.Swift.Model.Objects.Devices.Utils
{
    internal static class Actions
    {
        static Actions()
        {
            // Lazy defers reading each file until its property is first read, and its default
            // thread-safe mode runs each loader at most once, even under concurrent access.
            _measureThresholdActions = new System.Lazy<ActionsDictionary>(LoadActionsDictionary);
            _relayActions = new System.Lazy<ActionsDictionary>(LoadRelayActions);
        }

        #region Фабричные методы для создания пробелов и действий
        
        public static ActionsDictionary MeasureThresholdActions => _measureThresholdActions.Value;

        public static ActionsDictionary RelayActions => _relayActions.Value;

        #endregion

        #region Приватные и внутренние методы и поля

        private static readonly System.Lazy<ActionsDictionary> _measureThresholdActions;
        private static readonly System.Lazy<ActionsDictionary> _relayActions;

        private static ActionsDictionary LoadActionsDictionary()
        {
            var ad = new ActionsDictionary();
            // The settings file name is combined with the assembly folder, so a relative setting
            // resolves next to the assembly rather than the working directory.
            ad.Load(Path.Combine(Valnevia.Swift.Model.Utils.GetAssemblyFolder(), Settings.Default.ThresholdActionsXml));
            return ad;
        }

        private static ActionsDictionary LoadRelayActions()
        {
            var ad = new ActionsDictionary();
            ad.Load(Path.Combine(Valnevia.Swift.Model.Utils.GetAssemblyFolder(), Settings.Default.RelayActionsXml));
            return ad;
        }
        #endregion
    }
}
