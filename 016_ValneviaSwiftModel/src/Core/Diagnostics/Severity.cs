namespace Valnevia.Swift.Model.Core.Diagnostics
{
    /// <summary>
    /// Опасность проблемы.
    /// </summary>
    public enum Severity
    {
        /// <summary>
        /// Произошла ошибка, требуется обратить внимание.
        /// </summary>
        Warning = 0,
        /// <summary>
        /// Ошибка имеет крутичный характер, работа не возможна без ее решения.
        /// </summary>
        Error = 1
    }
}
