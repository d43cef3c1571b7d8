/*
 * Represents one property of a space object, holding its current value, quality and timestamp,
 * plus a lazily loaded value history. The constructor checks the record against the passed owner
 * and definition, then fills state from it. Set and AddToHistory do not change fields themselves;
 * they hand the work to the owner's Writer, while the internal SetOnly and RaiseChanged let
 * callers update fields and notify subscribers. Values asks the owner's Reader to load history
 * whenever the cache is null, and MarkValuesToReload clears that cache.
 */
using Valnevia.Data.DateTimes;
using Valnevia.Data.Space;
using Valnevia.Services.Space.Extensions;
using Valnevia.Services.Space.Properties;
using Valnevia.Space.Storage;

namespace Valnevia.Services.Space;

using FireEvent = EventHandler<PropertyChangedEventArgs<Property>>;

public class Property : IProperty, IReadOnlyProperty
{
    /// <summary>
    /// Null means not loaded. Once filled, index 0 is a PropertyValue built from this property,
    /// followed by any historical values.
    /// </summary>
    private PropertyValue[] _values;
    /// <summary>
    /// Holds handlers added through the non-generic IReadOnlyProperty.Changed, kept apart from the
    /// generic Changed event so they receive the arguments unchanged.
    /// </summary>
    private EventHandler<PropertyChangedEventArgs> _baseSubscribers;
    
    public int Id { get; }
    public SpaceObject Owner { get; }
    IReadOnlyObject IReadOnlyProperty.Owner => Owner;

    public object Value { get; private set; }
    public PropertyValue[] Values => GetValues();
    public DateTimeOffset Timestamp { get; private set; }
    public Quality Quality { get; private set; }

    public IPropertyDefinition Definition { get; }

    public bool IsZombi { get; internal set; }

    internal Property(SpaceObject owner,
                      ObjectProperty info,
                      IPropertyDefinition definition)
    {
        Owner = owner ?? 
                throw new ArgumentNullException(nameof(owner));

        if (owner.Id != info.OwnerId)
        {
            throw new PropertyException(
                string.Format(Resources.OtherPropertyOwnerPassed, owner.Id, info.Id), info.Id);
        }

        Definition = definition ?? 
                     throw new ArgumentNullException(nameof(definition));
        // The definition's Type enum value, cast to int, must equal the record's DefinitionId.
        if ((int)Definition.Type != info.DefinitionId)
        {
            throw new PropertyException(
                string.Format(Resources.OtherPropertyDefinitionPassed, info.DefinitionId, info.Id), info.Id);
        }

        Id = info.Id;

        FillData(info);
    }

    public void Set(object sender, 
                    object value, 
                    Quality quality = Quality.LocalOverride, 
                    DateTimeOffset? timestamp = null)
    {
        // When no timestamp is given, the local current time is used.
        timestamp ??= DateTimeOffset.Now;
        Owner.Writer.WriteProperty(sender, this, value, quality, timestamp.Value);
    }
    
    public void AddToHistory(object value, 
                             Quality quality = Quality.LocalOverride, 
                             DateTimeOffset? timestamp = null)
    {
        timestamp ??= DateTimeOffset.Now;
        var item = new PropertyHistoryItem<Property>(this, value, quality, timestamp.Value);
        Owner.Writer.AddToHistory(new[] {item});
    }

    public void Deconstruct(out object v, out Quality q, out DateTimeOffset t)
    {
        v = Value;
        q = Quality;
        t = Timestamp;
    }

    public override string ToString() =>
        $"{Definition.Type} = {Value}, {Timestamp}, {Quality}, {Definition.TypeOfValue}";

    public event FireEvent? Changed;
    event EventHandler<PropertyChangedEventArgs> IReadOnlyProperty.Changed
    {
        add => _baseSubscribers += value;
        remove => _baseSubscribers -= value;
    }
    
    internal void RaiseChanged<P>(object sender, PropertyChangedEventArgs<P> args) where P : Property
    {
        // Generic classes are not covariant, so arguments typed for a subclass P are only passed
        // through when they already are PropertyChangedEventArgs<Property>; otherwise a copy is
        // built with this property as the sender's subject.
        Changed?.Invoke(sender, args as PropertyChangedEventArgs<Property> ??
                                new PropertyChangedEventArgs<Property>(this,
                                                                       args.OldValue,
                                                                       args.OldQuality,
                                                                       args.OldTimestamp,
                                                                       args.NewValue,
                                                                       args.NewQuality,
                                                                       args.NewTimestamp));
        // Non-generic subscribers get the original arguments, whatever P is.
        _baseSubscribers?.Invoke(sender, args);
    }

    /// <summary>
    /// Updates the fields only, with the value normalized to the definition; no event is raised and
    /// nothing is written here.
    /// </summary>
    internal void SetOnly(object source, 
                          object value,
                          Quality quality,
                          DateTimeOffset timestamp)
    {
        Value = ToCanonicalType(value);
        Quality = quality;
        Timestamp = timestamp;
    }

    internal void AssignHistoricalValues(PropertyValue[] values)
    {
        // The first assignment wins, and later calls are ignored until MarkValuesToReload resets
        // the cache. For example, three historical values give a four-item array with the current
        // value first.
        if (_values != null)
        {
            return;
        }
        
        if (values == null || 
            values.Length == 0)
        {
            _values = CreatePropertyValueArray();
            return;
        }

        _values = CreatePropertyValueArray()
           .Concat(values)
           .ToArray();
    }
    
    internal void MarkValuesToReload()
    {
        _values = null;
    }

    /// <summary>
    /// Null passes through without normalization.
    /// </summary>
    internal object? ToCanonicalType(object? value) =>
        value == null
            ? null
            : value.NormalizeValue(Definition);

    private void FillData(ObjectProperty info)
    {
        Timestamp = info.Timestamp.ToDateTimeOffsetUtc();
        Quality = info.Quality;
        // If normalization throws, the definition's default value is used and quality becomes
        // Invalid, while the record's timestamp is kept.
        try
        {
            Value = ToCanonicalType(info.Value);
        }
        catch (Exception)
        {
            Value = Definition.DefaultValue;
            Quality = Valnevia.Data.Space.Quality.Invalid;
        }
    }
    
    private PropertyValue[] GetValues()
    {
        if (_values == null)
        {
            Owner.Reader.LoadValues(this);
        }

        // This relies on the Reader's load having filled _values, for example through
        // AssignHistoricalValues.
        return _values!;
    }

    private PropertyValue[] CreatePropertyValueArray() => new[]
    {
        new PropertyValue(this),
    };
}
