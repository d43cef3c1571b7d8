/*
 * Typed user settings persisted through ApplicationSettingsBase. Each property reads and writes
 * the base indexer under its own name and starts from its DefaultSettingValue string until a user
 * value exists. Changes are persisted only when the base class's Save is called.
 */
using System.Configuration;

namespace VELRENIA.RCD.Properties
{
    /// <summary>
    /// User settings of the program, kept between starts.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that access through it is thread-safe. Default is the
        /// single shared wrapper.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Each getter's cast must match the property type, because the default string is converted
        /// to that type. A mismatch throws InvalidCastException on read.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool UsbRfFlag { get => (bool)this[nameof(UsbRfFlag)]; set => this[nameof(UsbRfFlag)] = value; }

        [UserScopedSetting, DefaultSettingValue("")]
        public string DisplayAddress { get => (string)this[nameof(DisplayAddress)]; set => this[nameof(DisplayAddress)] = value; }

        [UserScopedSetting, DefaultSettingValue("1")]
        public int DisplayType { get => (int)this[nameof(DisplayType)]; set => this[nameof(DisplayType)] = value; }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int CounterType { get => (int)this[nameof(CounterType)]; set => this[nameof(CounterType)] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool IsUserWantIntergrationWithHope { get => (bool)this[nameof(IsUserWantIntergrationWithHope)]; set => this[nameof(IsUserWantIntergrationWithHope)] = value; }

        [UserScopedSetting, DefaultSettingValue("3")]
        public byte CountRetry { get => (byte)this[nameof(CountRetry)]; set => this[nameof(CountRetry)] = value; }

        [UserScopedSetting, DefaultSettingValue("COM1")]
        public string PortName { get => (string)this[nameof(PortName)]; set => this[nameof(PortName)] = value; }

        [UserScopedSetting, DefaultSettingValue("1000")]
        public int TimeoutAnswer { get => (int)this[nameof(TimeoutAnswer)]; set => this[nameof(TimeoutAnswer)] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool Upgraded { get => (bool)this[nameof(Upgraded)]; set => this[nameof(Upgraded)] = value; }
    }
}
