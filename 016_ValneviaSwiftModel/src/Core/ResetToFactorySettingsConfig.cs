/*
 * Holds two options for a reset to factory settings, setting the system time and switching on all
 * relays; both default to true.
 */
namespace Valnevia.Swift.Model.Core
{
    public class ResetToFactorySettingsConfig
    {
        #region Construction

        public ResetToFactorySettingsConfig()
        {
            SetSystemTime = true;
            SwitchOnAllRelays = true;
        }

        #endregion

        #region Properties

        public bool SetSystemTime { get; set; }
        public bool SwitchOnAllRelays { get; set; }

        #endregion
    }
}
