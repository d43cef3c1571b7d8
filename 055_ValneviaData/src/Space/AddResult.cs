namespace Valnevia.Data.Space
{
    /// <summary>
    /// Результат добавления объекта
    /// </summary>
    public enum AddResult
    {
        Success = 0,
        Fail = 1,
        UnknownType = 2,
        /// <summary>
        /// Values are fixed so results can be compared as numbers; zero alone means success.
        /// </summary>
        InsertPointNotFounded = 3
    }
}
