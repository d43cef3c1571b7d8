using Valnevia.Data.Measures;

namespace Valnevia.Hawk.Drivers.Spodes;

internal static class MeasuresExtensions
{
    /// <summary>
    /// Returns the six-part logical name the meter uses for this measure. Any measure not listed
    /// gives an empty string, and ToParamId relies on that to return null.
    /// </summary>
    public static string ToLN(this MeasureType measure) => measure switch
    {
        MeasureType.ti1vbLastAccessTime => "1.0.32.7.0.255",
        MeasureType.ti4abVoltageMaxTime => "1.0.124.7.0.255",
        MeasureType.ti2vbLastAccessTime => "1.0.52.7.0.255",
        MeasureType.ti5acVoltageMaxTime => "1.0.125.7.0.255",
        MeasureType.ti3vbLastAccessTime => "1.0.72.7.0.255",
        MeasureType.ti6ccVoltageMaxTime => "1.0.126.7.0.255",
        MeasureType.tu1vaLastAccessTime => "1.0.31.7.0.255",
        MeasureType.tu2vaLastAccessTime => "1.0.51.7.0.255",
        MeasureType.tu3vaLastAccessTime => "1.0.71.7.0.255",
        MeasureType.ti0vbnLastAccessTime => "1.0.91.7.131.255",
        MeasureType.ti0vbLastAccessTime => "1.0.91.7.0.255",
        MeasureType.tama1vLastAccessTime => "1.0.9.7.0.255",
        MeasureType.tama2vLastAccessTime => "1.0.29.7.0.255",
        MeasureType.tama3vLastAccessTime => "1.0.49.7.0.255",
        MeasureType.tama4vLastAccessTime => "1.0.69.7.0.255",
        MeasureType.tap0aLastAccessTime => "1.0.1.7.0.255",
        MeasureType.tap1aLastAccessTime => "1.0.21.7.0.255",
        MeasureType.tap2aLastAccessTime => "1.0.41.7.0.255",
        MeasureType.tap3aLastAccessTime => "1.0.61.7.0.255",
        MeasureType.taq0gLastAccessTime => "1.0.3.7.0.255",
        MeasureType.taq1gLastAccessTime => "1.0.23.7.0.255",
        MeasureType.taq2gLastAccessTime => "1.0.43.7.0.255",
        MeasureType.taq3gLastAccessTime => "1.0.63.7.0.255",
        MeasureType.tai4gLastAccessTime => "1.0.13.7.0.255",
        MeasureType.tai1gLastAccessTime => "1.0.33.7.0.255",
        MeasureType.tai2gLastAccessTime => "1.0.53.7.0.255",
        MeasureType.tai3gLastAccessTime => "1.0.73.7.0.255",
        MeasureType.tai0gLastAccessTime => "1.0.14.7.0.255",
        MeasureType.tafLastAccessTime => "0.0.96.9.0.255",
        MeasureType.ta0aEnergy => "1.0.1.8.0.255",
        MeasureType.ta14aEnergy => "1.0.1.8.1.255",
        MeasureType.ta58aEnergy => "1.0.1.8.2.255",
        MeasureType.ta912aEnergy => "1.0.1.8.3.255",
        MeasureType.ta1316aEnergy => "1.0.1.8.4.255",
        MeasureType.tap0aEnergy => "1.0.21.8.0.255",
        MeasureType.tap1aEnergy => "1.0.41.8.0.255",
        MeasureType.tap2aEnergy => "1.0.61.8.0.255",
        MeasureType.tr0gEnergy => "1.0.2.8.0.255",
        MeasureType.tr14gEnergy => "1.0.2.8.1.255",
        MeasureType.tr58gEnergy => "1.0.2.8.2.255",
        MeasureType.tr912gEnergy => "1.0.2.8.3.255",
        MeasureType.tr1316gEnergy => "1.0.2.8.4.255",
        MeasureType.trq0gEnergy => "1.0.22.8.0.255",
        MeasureType.trq1gEnergy => "1.0.42.8.0.255",
        MeasureType.trq2gEnergy => "1.0.62.8.0.255",
        MeasureType.tri0gEnergy => "1.0.3.8.0.255",
        MeasureType.tri14gEnergy => "1.0.3.8.1.255",
        MeasureType.tri58gEnergy => "1.0.3.8.2.255",
        MeasureType.tri912gEnergy => "1.0.3.8.3.255",
        MeasureType.tri1316gEnergy => "1.0.3.8.4.255",
        MeasureType.triq0gEnergy => "1.0.23.8.0.255",
        MeasureType.triq1gEnergy => "1.0.43.8.0.255",
        MeasureType.triq2gEnergy => "1.0.63.8.0.255",
        MeasureType.tai0gEnergy => "1.0.4.8.0.255",
        MeasureType.tai14gEnergy => "1.0.4.8.1.255",
        MeasureType.tai58gEnergy => "1.0.4.8.2.255",
        MeasureType.tai912gEnergy => "1.0.4.8.3.255",
        MeasureType.tai1316gEnergy => "1.0.4.8.4.255",
        MeasureType.taiq0gEnergy => "1.0.24.8.0.255",
        MeasureType.taiq1gEnergy => "1.0.44.8.0.255",
        MeasureType.taiq2gEnergy => "1.0.64.8.0.255",
        _ => string.Empty
    };

    /// <summary>
    /// Builds a register identifier for a measure. It always reads attribute 2. It returns null
    /// when the measure has no logical name, so callers must check for null before using it.
    /// </summary>
    public static Protocols.Spodes.SpodesParamId? ToParamId(this MeasureType measure)
    {
        // An empty name means the measure is not mapped. Building an identifier from it would fail
        // when the name is parsed.
        var ln = measure.ToLN();
        return string.IsNullOrEmpty(ln) ? null : new Protocols.Spodes.SpodesParamId(Protocols.Spodes.SpodesClass.Register, ln, 0x02);
    }
}
