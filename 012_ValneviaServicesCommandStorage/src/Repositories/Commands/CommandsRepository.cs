/*
 * Stores commands and their arguments in two related tables over the context's shared data
 * connection. Add inserts each command row, copies the generated identifier into the command and
 * into each of its arguments, and then inserts the arguments. It runs all of this in one
 * transaction, so a failure rolls back every row. Find left-joins the matching commands with their
 * arguments in one query and rebuilds one Command per identifier. Delete runs the base deletion
 * inside a transaction.
 */
using LinqToDB;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Valnevia.Services.CommandStorage.Repositories.Commands
{
    /// <summary>
    /// Репозиторий команд объектов среды.
    /// </summary>
    /// <seealso cref="RepositoryBase{TItem}" />
    internal class CommandsRepository : DbRepositoryBase<Command>
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="context">Контекст хранилища.</param>
        public CommandsRepository(DbCommandStorageContext context)
            : base(context)
        { }

        /// <summary>
        /// Добавление сущности со ее аргументами.
        /// </summary>
        /// <param name="item">Добавляемая сущность.</param>
        public override void Add(Command item)
        {
            base.Add(item);

            DoInTransaction(() =>
            {
                // InsertWithInt64Identity returns the identity the database generated for the new
                // row. Writing it back lets callers, such as the Add extension, read CommandId
                // after the call.
                var commandId = DbDataContext.InsertWithInt64Identity(item);
                item.CommandId = commandId;
                // Each argument row stores its parent's id in its own column, so the id must be
                // set before any argument is inserted.
                foreach (var argument in item.Arguments)
                {
                    argument.CommandId = commandId;
                }

                foreach (var argument in item.Arguments)
                {
                    var argumentId = DbDataContext.InsertWithInt64Identity(argument);
                    // Argument ids are written back as well, so after Add the in-memory objects
                    // match the stored rows.
                    argument.Id = argumentId;
                }
            });
        }

        /// <summary>
        /// Добавление сущности со ее аргументами.
        /// </summary>
        /// <param name="items">Добавляемые сущности.</param>
        public override void Add(IEnumerable<Command> items)
        {
            base.Add(items);

            DoInTransaction(() =>
            {
                // Every command is inserted before any argument, so each argument already has its
                // parent id when the second loop reaches it. For example, commands with 2 and 1
                // arguments give 2 command inserts followed by 3 argument inserts.
                foreach (var item in items)
                {
                    var commandId = DbDataContext.InsertWithInt64Identity(item);
                    item.CommandId = commandId;
                    foreach (var argument in item.Arguments)
                    {
                        argument.CommandId = commandId;
                    }
                }

                // This enumerates items a second time, so it must yield the same objects each
                // time. The array passed by the Add extension does.
                foreach (var argument in items.SelectMany(i => i.Arguments))
                {
                    var argumentId = DbDataContext.InsertWithInt64Identity(argument);
                    argument.Id = argumentId;
                }
            });
        }

        /// <summary>
        /// Удаление записи.
        /// </summary>
        /// <param name="expression">Выражение.</param>
        public override void Delete(Expression<System.Func<Command, bool>> expression)
        {
            DoInTransaction(() =>
            {
                base.Delete(expression);
            });
        }

        /// <summary>
        /// Поиск записи.
        /// </summary>
        /// <param name="expression">Выражение.</param>
        /// <returns>Список записей, удовлетворяющих выражению.</returns>
        public override IReadOnlyList<Command> Find(Expression<System.Func<Command, bool>> expression)
        {
            base.Find(expression);
            // FindInternal returns an IQueryable, so the join below is sent to the database as a
            // single SQL query.
            var commands = FindInternal(expression);
            var commandArguments = DbDataContext.GetTable<CommandArgument>();
            // The left join keeps commands that have no arguments; such commands are returned
            // with an empty argument list.
            var result = commands.
                Join(
                    commandArguments,
                    SqlJoinType.Left,
                    (c, a) => c.CommandId == a.CommandId,
                    (c, a) => new { c, a }).
                 ToArray().
                 GroupBy(ca => ca.c.CommandId).
                 Select(g =>
                 {
                     // All rows in a group share the same command columns, so the first row
                     // supplies them. For example, command 5 with arguments 10 and 11 gives two
                     // joined rows under key 5, which become one Command holding two arguments.
                     var first = g.First();
                     return new Command(
                             g.Key,
                             first.c.UserId,
                             first.c.ObjectId,
                             first.c.Type,
                             first.c.CreationTime,
                             g.Where(row => row.a != null).Select(row => new CommandArgument(
                                 row.a.Id,
                                 row.a.Type,
                                 row.a.Value,
                                 row.a.ValueType,
                                 row.a.CommandId)).ToList());
                 }).ToArray();
            return result;
        }

        /// <summary>
        /// Возвращает имя свойства (поля) уникального идентификатора записи.
        /// </summary>
        /// <returns>Имя свойства (поля) уникального идентификатора записи.</returns>
        protected override string GetIdentityPropertyName() => nameof(Command.CommandId);
    }
}
