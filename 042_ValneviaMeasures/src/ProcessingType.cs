/*
 * Lists processing methods; None is zero, so it is the field default.
 */
namespace Valnevia.Measures
{
    [System.Serializable]
    public enum ProcessingType
    {
        None,
        Sum,
        Avg,
        Max,
        Min,
        Last,
        First
    }
}
