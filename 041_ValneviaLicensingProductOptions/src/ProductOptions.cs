/*
 * Six records each hold one unsigned 64-bit limit for a product module and turn themselves into
 * JSON through the shared JsonSerialization.ToJson2 helper.
 */
namespace Valnevia.Licensing.ProductOptions;

public record EmAccountingModuleOptions(ulong MaxDevicesCount)
{
    /// <summary>
    /// Internal, so only code in this assembly can serialize the options; the five records below
    /// repeat the same call.
    /// </summary>
    internal string ToJson() => JsonSerialization.ToJson2(this);
}

public record EmEnergyModuleOptions(ulong MaxChannelsCount)
{
    internal string ToJson() => JsonSerialization.ToJson2(this);
}

public record EmSunriseModuleOptions(ulong MaxDevicesCount)
{
    internal string ToJson() => JsonSerialization.ToJson2(this);
}

public record Opc5Options(ulong MaxChannelsCount)
{
    internal string ToJson() => JsonSerialization.ToJson2(this);
}

public record PersonalAccountOptions(ulong MaxUsersCount)
{
    internal string ToJson() => JsonSerialization.ToJson2(this);
}

public record RemoteDataReaderOptions(ulong MaxDevicesCount)
{
    internal string ToJson() => JsonSerialization.ToJson2(this);
}
