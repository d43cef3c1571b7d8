/*
 * Typed property bag for a command's arguments or results, keyed by integer property type. The
 * constructor fixes the set of keys from the supported property definitions and seeds each one
 * with its default. Set and TrySet change only existing keys, and Get converts the stored object
 * to the requested type. The extension class lets callers pass PropertyType enum values instead of
 * raw ints.
 */
using System;
using System.Collections.Generic;
using Valnevia.Commands;
using Valnevia.Data.Space;

namespace Valnevia.Services.CommandManager.Objects;

public class ObjectCommandData : IObjectCommandData
{
    private readonly Dictionary<int, ObjectCommandProperty> _properties;

    public ObjectCommandData(Definition definition, IEnumerable<PropertyDefinition> supportedPropertiesTypes)
    {
        Definition = definition;

        _properties = new Dictionary<int, ObjectCommandProperty>();
        foreach (var property in supportedPropertiesTypes)
        {
            // A property type that appears twice in the definitions makes Dictionary.Add throw, so
            // each type must appear once.
            _properties.Add(property.Type, new ObjectCommandProperty(property, property.DefaultValue));
        }
    }

    /// <summary>
    /// An unknown key or a null value returns defaultValue. Enums go through Int64, so a stored 2
    /// requested as IntervalType becomes the member with value 2.
    /// </summary>
    public T Get<T>(int propertyType, T defaultValue = default)
    {
        if (!_properties.TryGetValue(propertyType, out var value))
        {
            return defaultValue;
        }

        if (value.Value is null)
        {
            return defaultValue;
        }

        var toType = typeof(T);
        if (toType.IsEnum)
        {
            return (T)Enum.ToObject(toType, Convert.ToInt64(value.Value));
        }

        if (toType == typeof(Guid))
        {
            // A blank string gives Guid.Empty, and other strings go through Guid.Parse, which
            // throws on bad text. A non-string value falls through to Convert.ChangeType.
            if (value.Value is string guidStr)
            {
                if (string.IsNullOrWhiteSpace(guidStr))
                {
                    return (T)Convert.ChangeType(Guid.Empty, toType);
                }

                return (T)Convert.ChangeType(Guid.Parse(guidStr), toType);
            }
        }
        else if (toType == typeof(string))
        {
            return (T)(object)value.Value?.ToString();
        }
        else if (toType == typeof(DateTime))
        {
            // A DateTimeOffset is converted to UTC first, so 12:00 at +03:00 comes back as 09:00.
            if (value.Value is DateTimeOffset dto)
            {
                return (T)(object)dto.ToUniversalTime().DateTime;
            }
        }

        return (T)Convert.ChangeType(value.Value, toType);
    }

    public void Set(int propertyType, object value)
    {
        if (_properties.ContainsKey(propertyType))
        {
            _properties[propertyType].Value = value;
        }
        else
        {
            // Set rejects keys outside the supported set, while TrySet reports the same case by
            // returning false.
            throw new ArgumentException($"Неизвестный аргумент с типом {propertyType}");
        }
    }

    public bool TrySet(int propertyType, object value)
    {
        if (_properties.ContainsKey(propertyType))
        {
            _properties[propertyType].Value = value;
            return true;
        }

        return false;
    }

    public Definition Definition { get; }

    public IEnumerable<ObjectCommandProperty> Properties => _properties.Values;
}

public static class ObjectCommandDataExtentions
{
    public static T Get<T>(this IObjectCommandData data, PropertyType property, T defaultValue = default)
    {
        return data.Get<T>((int)property, defaultValue);
    }

    public static void Set<T>(this IObjectCommandData data, PropertyType property, T value)
    {
        data.Set((int)property, value);
    }
}
