namespace Valnevia.Services.Space.Opc
{
    /// <summary>
    /// OPC validity type
    /// </summary>
    public enum OpcValidityType
    {
        /// <summary>
        /// Valid
        /// </summary>
        Valid,

        /// <summary>Not full</summary>
        NotFull = 8,

        /// <summary>
        /// No data
        /// </summary>
        NoData = 2,

        /// <summary>
        /// Corrupted
        /// </summary>
        Corrupted = 3
    }
}
