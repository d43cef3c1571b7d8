/*
 * Records carrying a newly found device's object, kind and typed property values.
 */
namespace MireRio.Manager.Events;

using Valnevia.Data.Space;

public record NewDeviceProperty(PropertyType Type, object Value);

public record NewDeviceInfo(IReadOnlyObject Object, ObjectConsts Type, NewDeviceProperty[] Properties);
