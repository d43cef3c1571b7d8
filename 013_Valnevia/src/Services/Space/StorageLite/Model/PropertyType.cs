/*
 * Numeric codes for the kinds of value a stored property can hold; Null marks a missing type.
 */
namespace Valnevia.Services.Space.StorageLite.Model;

/// <summary>
/// Тип значения свойства.
/// </summary>
public enum PropertyType
{
  Bool = 1,
  Int8 = 2,
  UInt8 = 3,
  Int16 = 4,
  UInt16 = 5,
  Int32 = 6,
  UInt32 = 7,
  Int64 = 8,
  UInt64 = 9,
  Float = 10,
  Double = 11,
  Decimal = 12,
  DateTime = 13,
  DateTimeOffset = 14,
  TimeSpan = 15,
  String = 16,
  ByteArray = 17,
  Null = 18
}
