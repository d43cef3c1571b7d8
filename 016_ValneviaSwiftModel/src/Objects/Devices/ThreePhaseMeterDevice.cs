/*
 * Extends the meter base class for three-phase devices. It supplies ThreePhaseProfiles through the
 * CreateProfiles factory, and once the base parameters are added it creates a PowerQualityIndices
 * child through an overridable factory method.
 */
using System.Collections.Generic;
using Valnevia.Swift.Model.Objects.Devices.Accounting;
using Valnevia.Swift.Model.Objects.Devices.Measures;
using Valnevia.Swift.Model.Objects.Devices.Monitoring;
using Valnevia.Swift.Model.Objects.Devices.Profile;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.ThreePhase;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices
{
    public abstract class ThreePhaseMeterDevice : MeterDevice
    {
        internal ThreePhaseMeterDevice(IObjectBase device, IObjectBase agent)
            : base(device, agent)
        {
        }

        /// <summary>
        /// This cast holds only while CreateProfiles returns a ThreePhaseProfiles; a subclass that
        /// overrides it with another type makes this getter throw InvalidCastException.
        /// </summary>
        public new ThreePhaseProfiles Profiles => (ThreePhaseProfiles) base.Profiles;

        public PowerQualityIndices PowerQualityIndices { get; private set; } // PKE

        protected override void AddParameters(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            base.AddParameters(properties);

            PowerQualityIndices = AddChild(CreatePowerQualityIndices(properties));
        }

        protected override Profiles CreateProfiles(IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            return new ThreePhaseProfiles(this, properties);
        }

        /// <summary>
        /// Virtual, so a subclass can substitute its own indices object.
        /// </summary>
        protected virtual PowerQualityIndices CreatePowerQualityIndices(
            IReadOnlyDictionary<string, IPropertyBase> properties)
        {
            return new PowerQualityIndices(this, properties);
        }
    }
}
