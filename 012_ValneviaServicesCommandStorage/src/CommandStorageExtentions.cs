using LinqToDB;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.CommandManager.Objects;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Services.CommandStorage
{
    /// <summary>
    /// Расширения
    /// </summary>
    public static class CommandStorageExtentions
    {
        /// <summary>
        /// Удаление команды
        /// </summary>
        /// <param name="repository"> Хранилище команд. </param>
        /// <param name="command"> Команда. </param>
        public static void Delete(
            this Data.Storage.Interfaces.Context.RepositoryBase<Command> repository,
            Command command)
        {
            // Matches only by CommandId, so a command whose id is still 0 (never inserted) deletes
            // nothing unless a row has id 0.
            repository.Delete(c => c.CommandId == command.CommandId);
        }

        /// <summary>
        /// Очистка базы данных.
        /// </summary>
        /// <param name="commandStorage"> Хранилище команд. </param>
        public static void Clear(this ICommandStorage commandStorage)
        {
            // Each call opens and disposes its own context, so these helpers never share a
            // transaction with each other.
            using var context = commandStorage.OpenStorageContext();
            // Deletes every command row through the repository; argument rows are removed only if
            // the schema cascades them.
            context.Commands.Delete(c => true);
        }

        /// <summary>
        /// Добавление команды в хранилище.
        /// </summary>
        /// <param name="commandStorage"> Хранилище команд. </param>
        /// <param name="command"> Команда. </param>
        /// <returns>
        /// Идентификатор добавленной команды.
        /// </returns>
        public static long Add(this ICommandStorage commandStorage,
            IObjectCommand command)
        {
            // The command is mapped before the context is opened so a mapping failure does not
            // open a connection.
            Command commandInfo = new Command(command);

            using (var context = commandStorage.OpenStorageContext())
            {
                context.Commands.Add(commandInfo);
                // CommandId is valid here only because the repository writes the generated
                // identity back into the object during Add.
                return commandInfo.CommandId;
            }
        }

        /// <summary>
        /// Удаление команды из хранилища.
        /// </summary>
        /// <param name="commandStorage"> Хранилище команд. </param>
        /// <param name="commandId"> Идентификатор команды. </param>
        public static void Delete(
            this ICommandStorage commandStorage,
            long commandId)
        {
            using var context = commandStorage.OpenStorageContext();
            context.Commands.Delete(c => c.CommandId == commandId);
        }

        /// <summary>
        /// Добавление команды в хранилище.
        /// </summary>
        /// <param name="commandStorage"> Хранилище команд. </param>
        /// <param name="command"> Команда. </param>
        public static void Add(this ICommandStorage commandStorage,
            Command command)
        {
            using (var context = commandStorage.OpenStorageContext())
            {
                context.Commands.Add(command);
            }
        }

        /// <summary>
        /// Добавление команд в хранилище.
        /// </summary>
        /// <param name="commandStorage"> Хранилище команд. </param>
        /// <param name="commands"> Команды. </param>
        /// <returns>
        /// Идентификаторы добавленных команд.
        /// </returns>
        public static IReadOnlyList<long> Add(
            this ICommandStorage commandStorage,
            IEnumerable<IObjectCommand> commands)
        {
            // ToArray is needed so the same Command instances that receive identities on insert
            // are the ones read back; a lazy Select would create fresh objects with id 0.
            var commandsInfo = commands.Select(c => new Command(c)).ToArray();
            using (var context = commandStorage.OpenStorageContext())
            {
                context.Commands.Add(commandsInfo);
                // Ids are returned in input order, matching the order of commands.
                return commandsInfo
                    .Select(c => c.CommandId)
                    .ToArray();
            }
        }

        /// <summary>
        /// Возвращает список ранее полученных команд над указанными объектами.
        /// </summary>
        /// <param name="commandStorage">Хранилище команд.</param>
        /// <param name="objectIds">Список идентификаторов объектов на разделе.</param>
        /// <returns>
        /// Список сохраненных команд.
        /// </returns>
        public static IReadOnlyList<Command> GetCommandsForObjects(
            this ICommandStorage commandStorage,
            IEnumerable<int> objectIds)
        {
            using (var context = commandStorage.OpenStorageContext())
            {
                // The object id list is translated into an IN clause; an empty list yields an
                // empty result.
                return context.Commands.Find(c => objectIds.Contains(c.ObjectId));
            }
        }
    }
}
