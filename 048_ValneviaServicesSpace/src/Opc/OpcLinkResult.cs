namespace Valnevia.Services.Space.Opc
{
    /// <summary>
    /// OPC link result
    /// </summary>
    public enum OpcLinkResult
    {
        /// <summary>
        /// Success
        /// </summary>
        Success,

        /// <summary>
        /// Reference on reference
        /// </summary>
        ReferenceOnReference,

        /// <summary>
        /// Cyclyc reference
        /// </summary>
        CyclycReference,

        /// <summary>
        /// Fail
        /// </summary>
        Fail
    }
}
