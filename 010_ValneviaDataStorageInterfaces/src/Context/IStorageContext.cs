/*
 * Declares the storage contract, with no behavior of its own: a disposable context that creates
 * and deletes its storage and hands out a repository per item type, whose items are added singly
 * or in sequences, and found, partly updated or deleted through predicate expressions.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Valnevia.Data.Storage.Interfaces.Context
{
    public interface IRepository<TItem>
        where TItem : class, new()
    {
        void Add(TItem item);
        void Add(IEnumerable<TItem> items);

        bool Exists(Expression<Func<TItem, bool>> expression);

        IReadOnlyList<TItem> Find(Expression<Func<TItem, bool>> expression);
        IReadOnlyList<TItem> GetAll();

        void Update(TItem item);
        void Update<TMember>(Expression<Func<TItem, bool>> itemSelector, Expression<Func<TItem, TMember>> setSelector, TMember value);
        void Update(IEnumerable<TItem> items);

        void Delete(Expression<Func<TItem, bool>> expression);
    }

    public interface IStorageContext : IDisposable
    {
        void CreateStorage();
        void DeleteStorage();

        IRepository<TItem> GetRepository<TItem>()
            where TItem : class, new();
    }
}
