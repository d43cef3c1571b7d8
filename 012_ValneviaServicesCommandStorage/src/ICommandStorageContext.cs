using Valnevia.Data.Storage.Interfaces.Context;
using System;

namespace Valnevia.Services.CommandStorage
{
    /// <summary>
    /// Контекст хранилища данных базы команд разделов.
    /// </summary>
    /// <remarks>
    /// Используйте оператор <see langword="using"/> для <see langword="контекста"/>,
    /// что бы он всегда корректно закрывался после работы.
    /// </remarks>
    /// <seealso cref="ICommandStorage" />
    public interface ICommandStorageContext : IStorageContext, IDisposable
    {
        /// <summary>
        /// Репозиторий создания и контроля команд для объектов СВБД.
        /// </summary>
        RepositoryBase<Command> Commands { get; }
    }
}
