/*
 * Translates measurement kinds into meter parameter identifiers. ToLN looks up a fixed dotted
 * logical name for each supported measure. ToParamId wraps that name in a SpodesParamId of the
 * Register class, reading attribute 2. Measures with no entry in the table produce an empty name
 * and then no identifier at all, so callers must handle a null result.
 */
using Valnevia.Data.Measures;

namespace Valnevia.Hawk.Drivers.Spodes;

internal static class MeasuresExtensions
{
    /// <summary>
    /// Each logical name is six dot-separated decimal bytes, the shape that
    /// ParamIdExtensions.ToParamId expects when packing a SpodesParamId into a ParamId, so a new
    /// entry in another shape would make that parse throw. Any MeasureType not listed falls to the
    /// discard arm and gets string.Empty rather than an exception.
    /// </summary>
    public static string ToLN(this MeasureType measure) => measure switch
    {
        MeasureType.Ua => "1.0.32.7.0.255",
        MeasureType.ULineAB => "1.0.124.7.0.255",
        MeasureType.Ub => "1.0.52.7.0.255",
        MeasureType.ULineBC => "1.0.125.7.0.255",
        MeasureType.Uc => "1.0.72.7.0.255",
        MeasureType.ULineCA => "1.0.126.7.0.255",
        MeasureType.Ia => "1.0.31.7.0.255",
        MeasureType.Ib => "1.0.51.7.0.255",
        MeasureType.Ic => "1.0.71.7.0.255",
        MeasureType.Idiff => "1.0.91.7.131.255",
        MeasureType.In => "1.0.91.7.0.255",
        MeasureType.SPower => "1.0.9.7.0.255",
        MeasureType.SaPower => "1.0.29.7.0.255",
        MeasureType.SbPower => "1.0.49.7.0.255",
        MeasureType.ScPower => "1.0.69.7.0.255",
        MeasureType.PPower => "1.0.1.7.0.255",
        MeasureType.PaPower => "1.0.21.7.0.255",
        MeasureType.PbPower => "1.0.41.7.0.255",
        MeasureType.PcPower => "1.0.61.7.0.255",
        MeasureType.QPower => "1.0.3.7.0.255",
        MeasureType.QaPower => "1.0.23.7.0.255",
        MeasureType.QbPower => "1.0.43.7.0.255",
        MeasureType.QcPower => "1.0.63.7.0.255",
        MeasureType.CosF => "1.0.13.7.0.255",
        MeasureType.CosFa => "1.0.33.7.0.255",
        MeasureType.CosFb => "1.0.53.7.0.255",
        MeasureType.CosFc => "1.0.73.7.0.255",
        MeasureType.F => "1.0.14.7.0.255",
        MeasureType.T => "0.0.96.9.0.255",
        MeasureType.PEEnergy => "1.0.1.8.0.255",
        MeasureType.PEEnergy1 => "1.0.1.8.1.255",
        MeasureType.PEEnergy2 => "1.0.1.8.2.255",
        MeasureType.PEEnergy3 => "1.0.1.8.3.255",
        MeasureType.PEEnergy4 => "1.0.1.8.4.255",
        MeasureType.PEaEnergy => "1.0.21.8.0.255",
        MeasureType.PEbEnergy => "1.0.41.8.0.255",
        MeasureType.PEcEnergy => "1.0.61.8.0.255",
        MeasureType.PIEnergy => "1.0.2.8.0.255",
        MeasureType.PIEnergy1 => "1.0.2.8.1.255",
        MeasureType.PIEnergy2 => "1.0.2.8.2.255",
        MeasureType.PIEnergy3 => "1.0.2.8.3.255",
        MeasureType.PIEnergy4 => "1.0.2.8.4.255",
        MeasureType.PIaEnergy => "1.0.22.8.0.255",
        MeasureType.PIbEnergy => "1.0.42.8.0.255",
        MeasureType.PIcEnergy => "1.0.62.8.0.255",
        MeasureType.QEEnergy => "1.0.3.8.0.255",
        MeasureType.QEEnergy1 => "1.0.3.8.1.255",
        MeasureType.QEEnergy2 => "1.0.3.8.2.255",
        MeasureType.QEEnergy3 => "1.0.3.8.3.255",
        MeasureType.QEEnergy4 => "1.0.3.8.4.255",
        MeasureType.QEaEnergy => "1.0.23.8.0.255",
        MeasureType.QEbEnergy => "1.0.43.8.0.255",
        MeasureType.QEcEnergy => "1.0.63.8.0.255",
        MeasureType.QIEnergy => "1.0.4.8.0.255",
        MeasureType.QIEnergy1 => "1.0.4.8.1.255",
        MeasureType.QIEnergy2 => "1.0.4.8.2.255",
        MeasureType.QIEnergy3 => "1.0.4.8.3.255",
        MeasureType.QIEnergy4 => "1.0.4.8.4.255",
        MeasureType.QIaEnergy => "1.0.24.8.0.255",
        MeasureType.QIbEnergy => "1.0.44.8.0.255",
        MeasureType.QIcEnergy => "1.0.64.8.0.255",
        _ => string.Empty
    };

    /// <summary>
    /// Returns null instead of an identifier with an empty logical name, so an unsupported measure
    /// never yields a SpodesParamId.
    /// </summary>
    public static Protocols.Spodes.SpodesParamId? ToParamId(this MeasureType measure)
    {
        var ln = measure.ToLN();
        // Every mapped measure is read as the same attribute, 0x02, of the Register class; for
        // example MeasureType.F gives (Register, "1.0.14.7.0.255", 2).
        return string.IsNullOrEmpty(ln) ? null : new Protocols.Spodes.SpodesParamId(Protocols.Spodes.SpodesClass.Register, ln, 0x02);
    }
}
