/*
 * Converts property values between their .NET types and the form kept in storage. GetPropertyType
 * picks a PropertyType for a CLR type. PackValue turns a value into text, or leaves a byte array
 * as bytes, and RestoreValue parses that stored form back, so both calls must be given the same
 * PropertyType. Float, double and decimal use the invariant culture on both sides, dates use a
 * fixed pattern, and byte arrays that look gzipped are unpacked on read.
 */
using System;
using System.Globalization;
using Microsoft.Extensions.Logging;
using Valnevia.Space.Storage.SQLite;
using Valnevia.Utils.Helpers;

namespace Valnevia.Services.Space.StorageLite.Model;

/// <summary>
/// Хелпер для работы с типами данных свойств.
/// </summary>
public static class PropertyTypeHelper
{
  private const int BlobUnpackSize = 1024;

  /// <exception cref="NotImplementedException"></exception>
  public static PropertyType GetPropertyType(Type type)
  {
    // A null type maps to PropertyType.Null, which PackValue rejects for any non-null value.
    if (type == null)
      return PropertyType.Null;

    if (type == typeof(bool))
      return PropertyType.Bool;

    if (type == typeof(byte))
      return PropertyType.UInt8;

    if (type == typeof(sbyte))
      return PropertyType.Int8;

    if (type == typeof(short))
      return PropertyType.Int16;

    if (type == typeof(ushort))
      return PropertyType.UInt16;

    if (type == typeof(int))
      return PropertyType.Int32;

    if (type == typeof(uint))
      return PropertyType.UInt32;

    if (type == typeof(long))
      return PropertyType.Int64;

    if (type == typeof(ulong))
      return PropertyType.UInt64;

    if (type == typeof(float))
      return PropertyType.Float;

    if (type == typeof(double))
      return PropertyType.Double;

    if (type == typeof(decimal))
      return PropertyType.Decimal;

    if (type == typeof(DateTime))
      return PropertyType.DateTime;

    if (type == typeof(DateTimeOffset))
      return PropertyType.DateTimeOffset;

    if (type == typeof(TimeSpan))
      return PropertyType.TimeSpan;

    if (type == typeof(string))
      return PropertyType.String;

    if (type == typeof(byte[]))
      return PropertyType.ByteArray;

    // Enums are checked only after every exact match and are stored as Int64, so PackValue writes
    // their numeric value and RestoreValue gives back a long, not the enum.
    if (type.IsEnum)
      return PropertyType.Int64;

    // Any other type throws, including nullable wrappers such as int?, since typeof(int?) is not
    // typeof(int).
    throw new NotImplementedException();
  }

  /// <summary>
  /// True for every type whose packed form is text; ByteArray, Null and undefined codes give false.
  /// </summary>
  public static bool CanPresentAsString(PropertyType type)
  {
    return type switch
           {
             PropertyType.Bool => true,
             PropertyType.Int8 => true,
             PropertyType.UInt8 => true,
             PropertyType.Int16 => true,
             PropertyType.UInt16 => true,
             PropertyType.Int32 => true,
             PropertyType.UInt32 => true,
             PropertyType.Int64 => true,
             PropertyType.UInt64 => true,
             PropertyType.Float => true,
             PropertyType.Double => true,
             PropertyType.Decimal => true,
             PropertyType.DateTime => true,
             PropertyType.DateTimeOffset => true,
             PropertyType.TimeSpan => true,
             PropertyType.String => true,
             _                 => false
           };
  }

  /// <summary>
  /// преобразует значение для сохранения в хранилище.
  /// </summary>
  /// <param name="value">значение</param>
  /// <param name="type">тип на выходе</param>
  public static object PackValue(object value, PropertyType type)
  {
    // A null value returns null for any type, so no case below ever sees null.
    if (value == null)
      return null;

    // Cases that cast (String, the date and time types, Float, Double, Decimal, ByteArray) need
    // the value boxed as exactly that type: a boxed int passed with PropertyType.Double throws
    // InvalidCastException. The Null code and undefined codes fall to the default and throw.
    return type switch
           {
             PropertyType.String => (string)value,
             PropertyType.Bool => value.ToString(),
             PropertyType.Int8 => value.ToString(),
             PropertyType.UInt8 => value.ToString(),
             PropertyType.Int16 => value.ToString(),
             PropertyType.UInt16 => value.ToString(),
             PropertyType.Int32 => value.ToString(),
             PropertyType.UInt32 => value.ToString(),
             PropertyType.Int64 => value is Enum ? Convert.ToInt64(value).ToString() : value.ToString(),
             PropertyType.UInt64 => value.ToString(),
             PropertyType.DateTime => PackDateTime((DateTime)value),
             PropertyType.DateTimeOffset => PackDateTimeOffset((DateTimeOffset)value),
             PropertyType.Float => PackFloat((float)value),
             PropertyType.Double => PackDouble((double)value),
             PropertyType.Decimal => PackDecimal((decimal)value),
             PropertyType.TimeSpan => PackTimeSpan((TimeSpan)value),
             PropertyType.ByteArray => PackByteArray((byte[])value),
             _                    => throw new NotImplementedException()
           };
  }

  /// <summary>
  /// преобразует значение из хранилища к нормальному виду.
  /// </summary>
  /// <exception cref="NotImplementedException"></exception>
  public static object RestoreValue(object value, PropertyType type)
  {
    if (value == null)
      return null;

    // A DBNull value, which stands for a database NULL, also restores to null.
    if (value is DBNull)
      return null;

    // Every numeric, bool, date and time case casts the stored value to string, so the reader must
    // hand back the text PackValue wrote; ByteArray expects a byte[] instead.
    switch (type)
    {
      case PropertyType.String: return value;
      case PropertyType.Bool: return RestoreBool(value);
      case PropertyType.UInt8: return byte.Parse((string)value);
      case PropertyType.Int8: return sbyte.Parse((string)value);
      case PropertyType.Int16: return short.Parse((string)value);
      case PropertyType.UInt16: return ushort.Parse((string)value);
      case PropertyType.Int32: return int.Parse((string)value);
      case PropertyType.UInt32: return uint.Parse((string)value);
      // Int64 yields a long even for values packed from an enum; no conversion back to the enum
      // happens here.
      case PropertyType.Int64: return long.Parse((string)value);
      case PropertyType.UInt64: return ulong.Parse((string)value);
      case PropertyType.Float: return RestoreFloat((string)value);
      case PropertyType.Double: return RestoreDouble((string)value);
      case PropertyType.Decimal: return RestoreDecimal((string)value);
      case PropertyType.DateTime: return RestoreDateTime((string)value);
      case PropertyType.DateTimeOffset: return RestoreDateTimeOffset((string)value);
      case PropertyType.TimeSpan: return RestoreTimeSpan((string)value);
      case PropertyType.ByteArray: return RestoreBase64String((byte[])value);
      case PropertyType.Null: return null;
      default: throw new NotImplementedException();
    }
  }

  private static bool RestoreBool(object value)
  {
    // Reads the "True"/"False" text that bool.ToString writes in PackValue; bool.Parse ignores
    // case.
    return bool.Parse((string)value);
  }

  /// <summary>
  /// If IsGZip reports the bytes as gzip, they are unpacked. When unpacking throws, the error is
  /// logged and the original bytes are returned, so data whose first bytes only resemble a gzip
  /// header still comes back unchanged.
  /// </summary>
  private static object RestoreBase64String(byte[] value)
  {
    if (value.IsGZip())
    {
      try
      {
        return value.Unpack();
      }
      catch (Exception)
      {
        LoggerHolder.Logger.LogError("Обнаружена возможная коллизия с заголовком GZip");
      }
    }

    return value;
  }

  private static float RestoreFloat(string value)
  {
    // The invariant culture matches PackFloat, so 1.5 is written and read as "1.5" even where the
    // current culture uses a comma.
    return float.Parse(value, CultureInfo.InvariantCulture);
  }

  private static double RestoreDouble(string value)
  {
    return double.Parse(value, CultureInfo.InvariantCulture);
  }

  private static decimal RestoreDecimal(string value)
  {
    return decimal.Parse(value, CultureInfo.InvariantCulture);
  }

  private static DateTime RestoreDateTime(string value)
  {
    // Parses the text PackDateTime writes; no zone is stored, so the result has
    // DateTimeKind.Unspecified.
    return DateTime.Parse(value);
  }

  private static DateTimeOffset RestoreDateTimeOffset(string value)
  {
    return DateTimeOffset.Parse(value);
  }

  private static TimeSpan RestoreTimeSpan(string value)
  {
    // Reads the constant format from TimeSpan.ToString; for example, one day and two hours is
    // "1.02:00:00".
    return TimeSpan.Parse(value);
  }

  private static string PackFloat(float value)
  {
    return value.ToString(CultureInfo.InvariantCulture);
  }

  private static string PackDouble(double value)
  {
    return value.ToString(CultureInfo.InvariantCulture);
  }

  private static string PackDecimal(Decimal value)
  {
    return value.ToString(CultureInfo.InvariantCulture);
  }

  private static string PackDateTime(DateTime value)
  {
    // Seven fraction digits keep every tick, so the restored value matches to 100 ns, but
    // DateTime.Kind is not written.
    return value.ToString("yyyy-MM-ddTHH:mm:ss.fffffff");
  }

  private static string PackDateTimeOffset(DateTimeOffset value)
  {
    // "zzz" writes hours and minutes of the offset, e.g. +05:30, so the offset is kept when
    // restored.
    return value.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz");
  }

  private static string PackTimeSpan(TimeSpan value)
  {
    return value.ToString();
  }

  /// <summary>
  /// Byte arrays stay as bytes, not text, which is why CanPresentAsString gives false for them.
  /// </summary>
  private static byte[] PackByteArray(byte[] value)
  {
    return value;
  }
}
