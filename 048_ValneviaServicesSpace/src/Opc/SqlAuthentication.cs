namespace Valnevia.Services.Space.Opc
{
    /// <summary>
    /// SQL authentication
    /// </summary>
    public enum SqlAuthentication
    {
        /// <summary>
        /// Windows
        /// </summary>
        Windows,

        /// <summary>
        /// SQL
        /// </summary>
        Sql
    }
}
