/*
 * Keeps an OPC property and a space property in step in both directions. Writes on the OPC side go
 * through the base class and are then pushed to the space with UpdateProperty. The space
 * property's Changed event copies space changes back through base.Set. A flag and a sender check
 * stop either write from echoing back, and enum-linked definitions are translated between OPC
 * numbers and space values.
 */
using Valnevia.Data.Space;
using Valnevia.Data.Space.Opc;
using Valnevia.Services.Space;
using Valnevia.Services.Space.Extensions;
using Valnevia.Services.Space.Opc;

namespace MireRio.SyncedPluginsSpace;

public sealed class OpcSyncedProperty : OpcProperty
{
    private readonly ISpace _space;
    private IProperty _spaceProperty;
    /// <summary>
    /// True while Set or the Changed handler runs, so a Changed event raised by that same write is
    /// ignored instead of being copied back.
    /// </summary>
    private bool _insideSetSpaceProperty;

    public OpcSyncedProperty(ISpace space, IProperty spaceProperty, int id, IOpcObject owner, IOpcPropertyDefinition definition, object value, DateTime timestamp, Quality quality)
    : base(id, owner, definition, value, timestamp, quality)
    {
        _space = space;
        if (spaceProperty is not null)
        {
            SpaceProperty = spaceProperty;
        }
    }

    /// <summary>
    /// Gets or sets SpaceProperty.
    /// </summary>
    public IProperty SpaceProperty
    {
        get => _spaceProperty;
        set => SetSpaceProperty(value);
    }

    public override void Set(object sender, object value, DateTime timestamp, SeasonType season, Quality quality, bool updated, bool save, bool notify)
    {
        _insideSetSpaceProperty = true;

        try
        {
            base.Set(sender, value, timestamp, season, quality, updated, save, notify);

            if (SpaceProperty is not null)
            {
                var convertedValue = SpaceProperty.Definition.LinkedWithEnum() ? OpcEnumValueToValue(SpaceProperty.Definition, Convert.ToInt32(value)) : value;
                // The cast requires SpaceProperty to be the concrete Property type; any other
                // IProperty makes it throw InvalidCastException.
                _space.UpdateProperty(sender, (Property)SpaceProperty, convertedValue, quality, timestamp);
            }
        }
        finally
        {
            _insideSetSpaceProperty = false;
        }
    }

    protected override bool SetValue(object value, bool save, bool notify)
    {
        var res = base.SetValue(value, save, notify);

        if (SpaceProperty is not null)
        {
            var convertedValue = SpaceProperty.Definition.LinkedWithEnum() ? OpcEnumValueToValue(SpaceProperty.Definition, Convert.ToInt32(value)) : value;
            _space.UpdateProperty(this, (Property)SpaceProperty, convertedValue);
        }

        return res;
    }

    protected override bool SetQuality(Quality value, Quality oldValue, bool save, bool notify)
    {
        var res = base.SetQuality(value, oldValue, save, notify);

        if (SpaceProperty is not null)
        {
            // Only the quality changed, so the space property's current value is written back
            // together with the new quality.
            _space.UpdateProperty(this, (Property)SpaceProperty, SpaceProperty.Value, value);
        }

        return res;
    }

    protected override bool SetTimestamp(DateTime value, bool save, bool notify)
    {
        var res = base.SetTimestamp(value, save, notify);

        if (SpaceProperty is not null)
        {
            _space.UpdateProperty(this, (Property)SpaceProperty, SpaceProperty.Value, SpaceProperty.Quality, value);
        }

        return res;
    }

    private void SetSpaceProperty(IProperty value)
    {
        if (_spaceProperty is not null)
        {
            _spaceProperty.Changed -= this.SpaceProperty_Changed;
        }

        _spaceProperty = value;

        if (value is not null)
        {
            // Properties tagged NoPluginValueControll are not watched, so later space changes to
            // them do not reach the OPC side.
            if (!value.Definition.CheckTag(TagKnownID.NoPluginValueControll))
            {
                _spaceProperty.Changed += this.SpaceProperty_Changed;
            }

            var spaceValue = _spaceProperty.GetValueAsObject();
            // Calls base.SetValue rather than the override, so seeding from the space does not
            // write the same value straight back to it.
            base.SetValue(value.Definition.LinkedWithEnum() ? ValueToOpcEnumValue(value.Definition, spaceValue) : spaceValue, true, true);
        }
    }

    private void SpaceProperty_Changed(object sender, PropertyChangedEventArgs e)
    {
        // Updates sent from SetValue, SetQuality and SetTimestamp pass this as sender, so they are
        // dropped here.
        if (sender == this || _insideSetSpaceProperty)
        {
            return;
        }

        _insideSetSpaceProperty = true;

        try
        {
            var spaceValue = e.Property.GetValueAsObject();
            var opcValue = SpaceProperty.Definition.LinkedWithEnum() ? ValueToOpcEnumValue(SpaceProperty.Definition, spaceValue) : spaceValue;
            // Uses base.Set so that the incoming space value is not pushed back to the space by
            // this class's Set override.
            base.Set(sender, opcValue, e.Property.Timestamp.UtcDateTime, e.Property.Quality, true, true);
        }
        finally
        {
            _insideSetSpaceProperty = false;
        }
    }

    /// <summary>
    /// Returns the Value of the first entry whose OPCValue matches, or null when no entry matches.
    /// </summary>
    private object OpcEnumValueToValue(IPropertyDefinition propertyDefinition, int opcEnumValue) => propertyDefinition.ValueEnum.Values.FirstOrDefault(ev => ev.OPCValue == opcEnumValue)?.Value;

    /// <summary>
    /// Reverse lookup: normalizes each entry's Value against the definition before comparing, and
    /// yields null when no entry equals the space value.
    /// </summary>
    private object ValueToOpcEnumValue(IPropertyDefinition propertyDefinition, object value) => propertyDefinition.ValueEnum.Values.FirstOrDefault(ev => Equals(ev.Value.NormalizeValue(propertyDefinition), value))?.OPCValue;
}
