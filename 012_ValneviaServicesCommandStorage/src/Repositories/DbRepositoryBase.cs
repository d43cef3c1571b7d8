using LinqToDB;
using LinqToDB.Async;
using Valnevia.Data.Storage.Interfaces.Context;
using Valnevia.Services.CommandStorage.DbContext;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Valnevia.Services.CommandStorage.Repositories
{
    /// <summary>
    /// Репозиторий для работы с Хранилищем данных.
    /// </summary>
    /// <typeparam name="TItem">тип сущности</typeparam>
    /// <seealso cref="LinqToDB.Data.DataConnection" />
    public abstract class DbRepositoryBase<TItem>
        : RepositoryBase<TItem>
        where TItem : class, new()
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="ctx">Контекст базы данных.</param>
        /// <exception cref="ArgumentNullException"/>
        public DbRepositoryBase(DbCommandStorageContext ctx)
        {
            // The repository shares the context's connection and does not own or dispose it.
            DbDataContext = ctx.Context;
        }

        /// <summary>Добавление записи</summary>
        /// <param name="item"> Добавляемый элемент. </param>
        /// <exception cref="ArgumentNullException"/>
        public override void Add(TItem item)
        {
            // The base call only validates the argument; these overrides perform no insert
            // themselves, so derived repositories must do the actual writing.
            base.Add(item);
        }

        /// <summary>Добавление записей.</summary>
        /// <param name="items"> Добавляемые элементы. </param>
        /// <exception cref="ArgumentNullException"/>
        public override void Add(IEnumerable<TItem> items)
        {
            base.Add(items);
        }

        /// <summary>
        /// Возвращает количество сущностей в хранилище.
        /// </summary>
        /// <returns>
        /// Количество записей.
        /// </returns>
        public override int Count()
        {
            return DbDataContext.GetTable<TItem>().Count();
        }

        /// <summary>Удаление записи по ключу.</summary>
        /// <param name="expression">Выражение для поиска.</param>
        /// <exception cref="ArgumentNullException"/>
        public override void Delete(Expression<Func<TItem, bool>> expression)
        {
            // The base call checks the expression first, then the delete runs in SQL against the
            // table of TItem.
            base.Delete(expression);
            DeleteInternal(expression);
        }

        /// <summary>
        /// Возвращает признак существования сущности, удовлетворяющей условию выражения.
        /// </summary>
        /// <param name="expression"> Выражение условия поиска. </param>
        /// <returns>
        /// <see langword="True"/> - если сущность существует.
        /// </returns>
        /// <exception cref="ArgumentNullException"/>
        public override bool Exists(Expression<Func<TItem, bool>> expression)
        {
            // The base result is discarded; the call is kept for its argument check.
            base.Exists(expression);
            // Blocks on the async query via Result, so it must not run on a context that deadlocks
            // on synchronous waits.
            return DbDataContext.GetTable<TItem>().
                FirstOrDefaultAsync(expression).Result != null;
        }

        /// <summary>
        /// Возвращает элемент или элементы по указанному выражению.
        /// </summary>
        /// <param name="expression">Выражение для поиска.</param>
        /// <returns>Сущность</returns>
        /// <exception cref="ArgumentNullException"/>
        public override IReadOnlyList<TItem> Find(Expression<Func<TItem, bool>> expression)
        {
            // Returns only what the base gives; derived repositories override this to query the
            // database.
            return base.Find(expression);
        }

        /// <summary>
        /// Обновление записи.
        /// </summary>
        /// <param name="item"> Обновляемый элемент. </param>
        /// <exception cref="ArgumentNullException"/>
        public override void Update(TItem item)
        {
            base.Update(item);
        }

        /// <summary>Обновление записи.</summary>
        /// <typeparam name="TMember">Тип значения в обновляемой записи</typeparam>
        /// <param name="itemSelector">Селектор сущности.</param>
        /// <param name="setSelector">Селектор обновляемого значения внутри сущности.</param>
        /// <param name="value">Обновляемое значение.</param>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="InvalidOperationException">Выбран идентификатор объекта.</exception>
        /// <exception cref="ArgumentException">Выбран идентификатор объекта.</exception>
        public override void Update<TMember>(
            Expression<Func<TItem, bool>> itemSelector,
            Expression<Func<TItem, TMember>> setSelector,
            TMember value)
        {
            // The base update runs before the identity check, so the exception comes after the
            // base call, not before it.
            base.Update(itemSelector, setSelector, value);

            // Rejects updates of the identity column, whose values are generated by the database.
            if (GetPropertyName(setSelector) == GetIdentityPropertyName())
            {
                throw new ArgumentException("Запрещено обновлять идентификатор объекта.");
            }
        }

        /// <summary>
        /// Обновление записи.
        /// </summary>
        /// <param name="items"> Обновляемые элементы. </param>
        public override void Update(IEnumerable<TItem> items)
        {
            base.Update(items);
        }

        /// <summary>
        /// Вставка данных.
        /// </summary>
        /// <param name="infos"> </param>
        /// <typeparam name="TInfo"></typeparam>
        protected void InsertManyInternal<TInfo>(IEnumerable<TInfo> infos)
            where TInfo : class, new()
        {
            foreach (TInfo info in infos)
            {
                // Each row is inserted with its own statement; wrap calls in DoInTransaction to
                // make the batch atomic.
                DbDataContext.Insert(info);
            }
        }

        /// <summary>
        /// Вставка данных с идентификацией вставляемой записи.
        /// </summary>
        /// <param name="infos"> Коллекция вставляемых записей. </param>
        /// <typeparam name="TInfo"> Тип вставляемых данных. </typeparam>
        protected IReadOnlyList<long> InsertManyWithLongIndentityInternal<TInfo>(
            IEnumerable<TInfo> infos)
            where TInfo : class, new()
        {
            // Identities are collected in input order, one per inserted row.
            List<long> ids = new();
            foreach (TInfo info in infos)
            {
                ids.Add(DbDataContext.InsertWithInt64Identity(info));
            }

            return ids;
        }

        /// <summary>
        /// Вставка данных.
        /// <paramref name="info"></paramref>
        /// <typeparam name="TInfo"></typeparam>
        /// </summary>
        protected void InsertInternal<TInfo>(TInfo info)
            where TInfo : class, new()
        {
            DbDataContext.Insert(info);
        }

        /// <summary>
        /// Выборка данных.
        /// <paramref name="expression"></paramref>
        /// <typeparam name="TInfo"></typeparam>
        /// </summary>
        protected IQueryable<TInfo> FindInternal<TInfo>(Expression<Func<TInfo, bool>> expression)
            where TInfo : class, new()
        {
            // Returns a deferred query; it runs only when enumerated, so the context must still be
            // open then.
            return DbDataContext.GetTable<TInfo>().Where(expression);
        }

        /// <summary>
        /// Удаление данных.
        /// <paramref name="expression"></paramref>
        /// <typeparam name="TInfo"></typeparam>
        /// </summary>
        protected int DeleteInternal<TInfo>(Expression<Func<TInfo, bool>> expression)
             where TInfo : class, new()
        {
            // Returns the number of deleted rows.
            return DbDataContext.GetTable<TInfo>().Delete(expression);
        }

        /// <summary>
        ///  Обновление записи.
        /// </summary>
        /// <param name="itemSelector">Селектор записи.</param>
        /// <param name="setSelector">Селектор обновляемого значения.</param>
        /// <param name="value">Обновляемое значение.</param>
        /// <typeparam name="TInfo">Тип записи обновляемой таблице.</typeparam>
        /// <typeparam name="TMember">Тип значения обновляемой таблицы.</typeparam>
        protected int UpdateInternal<TInfo, TMember>(Expression<Func<TInfo, bool>> itemSelector,
                                                   Expression<Func<TInfo, TMember>> setSelector,
                                                   TMember value)
            where TInfo : class, new()
        {
            // Updates only the selected column on every row matching itemSelector; returns the
            // affected row count.
            return DbDataContext.
                GetTable<TInfo>().
                Where(itemSelector).
                Set(setSelector, value).
                Update();
        }

        /// <summary>
        ///  Обновление записи в хранилище.
        /// </summary>
        /// <param name="item">Обновляемая запись.</param>
        /// <typeparam name="TInfo">Тип записи обновляемой таблице.</typeparam>
        protected int UpdateInternal<TInfo>(TInfo item)
            where TInfo : class, new()
        {
            return DbDataContext.Update(item);
        }

        /// <summary>
        /// Выполняет набор запросов в транзакции.
        /// </summary>
        /// <param name="action">Функция набора запросов.</param>
        protected void DoInTransaction(Action action)
        {
            // Any exception rolls the whole action back and is rethrown; nested calls would begin
            // a second transaction on the same connection.
            DbDataContext.BeginTransaction();
            try
            {
                action();
                DbDataContext.CommitTransaction();
            }
            catch (Exception)
            {
                DbDataContext.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Возвращает имя свойства (поля) записи.
        /// </summary>
        /// <typeparam name="T">Тип записи.</typeparam>
        /// <typeparam name="TMember">Тип свойства.</typeparam>
        /// <param name="getterMember">Селектор свойства или поля.</param>
        /// <returns>
        /// Имя свойства (поля).
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Параметр <paramref name="getterMember"/> имеет значение <see langword="null"/>.
        /// </exception>
        protected static string GetPropertyName<T, TMember>(
            Expression<Func<T, TMember>> getterMember)
        {
            // Value-type members are wrapped in a Convert node, so the unary operand is unwrapped
            // to reach the member.
            var propertyMember = getterMember.Body as MemberExpression;
            if (propertyMember == null)
            {
                // A selector that is neither a member nor a converted member throws
                // InvalidCastException here.
                propertyMember = (MemberExpression)((UnaryExpression)getterMember.Body).Operand;
            }

            return propertyMember.Member.Name;
        }

        /// <summary>
        /// Возвращает имя свойства (поля) уникального идентификатора записи.
        /// </summary>
        /// <returns>Имя свойства (поля) уникального идентификатора записи.</returns>
        protected abstract string GetIdentityPropertyName();

        /// <summary>
        /// Контекст данных.
        /// </summary>
        protected DbDataContext DbDataContext { get; }
    }
}
