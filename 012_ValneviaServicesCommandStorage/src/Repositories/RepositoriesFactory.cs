using Valnevia.Data.Storage.Interfaces.Context;
using Valnevia.Services.CommandStorage.Repositories.Commands;
using System;

namespace Valnevia.Services.CommandStorage.Repositories
{
    /// <summary>
    /// Фабрика репозиториев хранилища.
    /// </summary>
    public static class RepositoriesFactory
    {
        /// <summary>
        /// Получение репозитория.
        /// </summary>
        /// <param name="ctx"> Контекст хранилища. </param>
        /// <typeparam name="TItem"> Тип записи. </typeparam>
        /// <returns> Репозиторий. </returns>
        /// <exception cref="ArgumentException">Не найден тип репозитория.</exception>
        public static IRepository<TItem> GetRepository<TItem>(
            DbCommandStorageContext ctx)
            where TItem : class, new()
        {
            var reposiotoryType = typeof(TItem);

            // Only Command has a repository; any other type throws ArgumentException.
            if (reposiotoryType == typeof(Command))
            {
                return (IRepository<TItem>)new CommandsRepository(ctx);
            }

            throw new ArgumentException("Не найден тип репозитория ");
        }
    }
}
