namespace Valnevia.Utils.Threads
{
    /// <summary>
    /// Определяет синхронный ресурс, к которому можно обращаться в коде с указанием типа
    /// выполняемых операций.
    /// </summary>
    public interface ISynchronizable
    {
        /// <summary>
        /// Входит в блокировку в режиме чтения.
        /// </summary>
        /// <remarks>При использовании несколько раз должен быть освобожден the same count.</remarks>
        void BeginRead();
        /// <summary>
        /// Выходит из блокировки режима чтения.
        /// </summary>
        void EndRead();
        /// <summary>
        /// Входит в блокировку режима чтения с возможностью обновления блокировки.
        /// </summary>
        /// <remarks>
        /// При использовании несколько раз должен быть освобожден the same count.
        /// </remarks>
        void BeginUpgradeableRead();
        /// <summary>
        /// Выходит из блокировки режима чтения с возможностью обновления блокировки.
        /// </summary>
        void EndUpgradeableRead();
        /// <summary>
        /// Входит в блокировку режима записи.
        /// </summary>
        /// <remarks>При использовании несколько раз должен быть освобожден the same count.</remarks>
        void BeginWrite();
        /// <summary>
        /// Выходит из блокировки режима записи.
        /// </summary>
        void EndWrite();
    }
}
