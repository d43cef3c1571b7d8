/*
 * Declares the kinds a measure can have and a read-only contract that pairs one kind with one
 * numeric value.
 */
namespace Diagrams
{
    public enum MeasureType
    {
        Pa,
        Pb,
        Pc,

        P,

        Qa,
        Qb,
        Qc,

        Q,

        S,

        Ua,
        Ub,
        Uc,

        U,

        Ia,
        Ib,
        Ic,

        I,

        UaUbAngle,
        UbUcAngle,
        UcUaAngle,
    }

    public interface IMeasure
    {
        MeasureType Type { get; }

        double Value { get; }
    }
}
