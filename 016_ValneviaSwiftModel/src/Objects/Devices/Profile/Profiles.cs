/*
 * Groups a meter's load profiles into one object. The constructor looks up each profile's property
 * by a fixed key, wraps it in a Profile or BillingProfile, adds it as a child and subscribes to
 * its Changed event, so a change in any profile is re-raised on the group's own Changed event.
 * ThreePhaseProfiles runs the base constructor first and then adds nine per-phase profiles the
 * same way. ClearProfilesLog empties the stored profile data in the source object tree and then
 * sets IsClean.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grid;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.DLMS;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.Profile
{
    public class Profiles : BaseObject
    {
        /// <summary>
        /// Every key used below must be present in properties, because the dictionary indexer
        /// throws on a missing key. The supplied property set therefore has to cover each profile
        /// built here.
        /// </summary>
        internal Profiles(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
                        : base(device.DeviceObject)
        {
            if (device == null) throw new ArgumentException(nameof(device));
            if (properties == null) throw new ArgumentException(nameof(properties));

            // AddChild returns the profile it was given with its own type. That is why the result
            // can be stored in the read-only property and then subscribed to.
            IntervalProfile = AddChild(new Profile(device, properties["CID=7;LN=1.0.99.1.0.255;Att=2"]));
            IntervalProfile.Changed += OnProfileChanged;
            DayProfile = AddChild(new BillingProfile(device, properties["CID=7;LN=1.0.98.2.0.255;Att=2"]));
            DayProfile.Changed += OnProfileChanged;
            MonthProfile = AddChild(new BillingProfile(device, properties["CID=7;LN=1.0.98.1.0.255;Att=2"]));
            MonthProfile.Changed += OnProfileChanged;
        }

        /// <summary>
        /// Shared handler for every child profile, including those that ThreePhaseProfiles adds.
        /// With no subscribers it does nothing; otherwise the args' Raise helper re-raises the
        /// event on this object's Changed.
        /// </summary>
        internal void OnProfileChanged(object sender, Core.TypedEventArgs<ProfileBase> e)
        {
            if (Changed != null)
            {
                e.Raise(this, ref Changed);
            }
        }

        /// <summary>
        /// Searches Children in order for a ProfileBase whose Address equals the given one. It
        /// returns the first match, or null when nothing matches.
        /// </summary>
        public ProfileBase GetProfile(ParameterAddress profile)
        {
            return Children.FirstOrDefault(c => c is ProfileBase && ((ProfileBase) c).Address == profile) as ProfileBase;
        }

        public Profile IntervalProfile { get; }

        public BillingProfile DayProfile { get; }

        public BillingProfile MonthProfile { get; }

        /// <summary>
        /// In this class only ClearProfilesLog sets this flag, and it sets it to true. Resetting it
        /// is left to callers through the public setter.
        /// </summary>
        public bool IsClean { get; set; }

        /// <summary>
        /// The list of object kinds is fixed at twelve: interval, day and month, each in four
        /// variants. It is used whether or not this instance is three-phase. Each found child with
        /// a ParamProfile property gets an empty byte array with Good quality, and children without
        /// one are skipped.
        /// </summary>
        public void ClearProfilesLog()
        {
            foreach (var child in SourceObject.GetChildFromTree(
                new List<ObjectConsts>
                {
                    ObjectConsts.IntervalProfile, ObjectConsts.PhasedIntervalProfile, ObjectConsts.PhaseSIntervalProfile, ObjectConsts.PhaseTIntervalProfile,
                    ObjectConsts.DayProfile, ObjectConsts.PhasedDayProfile, ObjectConsts.PhaseSDayProfile, ObjectConsts.PhaseTDayProfile,
                    ObjectConsts.MonthProfile, ObjectConsts.PhasedMonthProfile, ObjectConsts.PhaseSMonthProfile, ObjectConsts.PhaseTMonthProfile
                }))
            {
                var profile = child.FindProperty(PropertyType.ParamProfile);
                if (profile != null) profile.Set(profile, new byte[0], Quality.Good);
            }

            IsClean = true;
        }

        public event EventHandler<Core.TypedEventArgs<ProfileBase>> Changed;
    }

    /// <summary>
    /// The base constructor builds the shared interval, day and month profiles first. This class
    /// then adds A, B and C versions of each, all wired to the same OnProfileChanged forwarder.
    /// </summary>
    public class ThreePhaseProfiles : Profiles
    {
        internal ThreePhaseProfiles(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
                                    : base(device, properties)
        {
            IntervalProfileA = AddChild(new Profile(device, properties["CID=7;LN=1.0.99.1.1.255;Att=2"]));
            IntervalProfileA.Changed += OnProfileChanged;
            IntervalProfileB = AddChild(new Profile(device, properties["CID=7;LN=1.0.99.1.2.255;Att=2"]));
            IntervalProfileB.Changed += OnProfileChanged;
            IntervalProfileC = AddChild(new Profile(device, properties["CID=7;LN=1.0.99.1.3.255;Att=2"]));
            IntervalProfileC.Changed += OnProfileChanged;

            DayProfileA = AddChild(new BillingProfile(device, properties["CID=7;LN=1.0.98.2.1.255;Att=2"]));
            DayProfileA.Changed += OnProfileChanged;
            DayProfileB = AddChild(new BillingProfile(device, properties["CID=7;LN=1.0.98.2.2.255;Att=2"]));
            DayProfileB.Changed += OnProfileChanged;
            DayProfileC = AddChild(new BillingProfile(device, properties["CID=7;LN=1.0.98.2.3.255;Att=2"]));
            DayProfileC.Changed += OnProfileChanged;

            MonthProfileA = AddChild(new BillingProfile(device, properties["CID=7;LN=1.0.98.1.1.255;Att=2"]));
            MonthProfileA.Changed += OnProfileChanged;
            MonthProfileB = AddChild(new BillingProfile(device, properties["CID=7;LN=1.0.98.1.2.255;Att=2"]));
            MonthProfileB.Changed += OnProfileChanged;
            MonthProfileC = AddChild(new BillingProfile(device, properties["CID=7;LN=1.0.98.1.3.255;Att=2"]));
            MonthProfileC.Changed += OnProfileChanged;
        }

        public Profile IntervalProfileA { get; }
        public Profile IntervalProfileB { get; }
        public Profile IntervalProfileC { get; }

        public BillingProfile DayProfileA { get; }
        public BillingProfile DayProfileB { get; }
        public BillingProfile DayProfileC { get; }

        public BillingProfile MonthProfileA { get; }
        public BillingProfile MonthProfileB { get; }
        public BillingProfile MonthProfileC { get; }
    }
}
