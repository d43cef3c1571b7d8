/*
 * Gives repositories a base whose public methods only check their arguments and then do nothing,
 * returning zero, false or a shared empty array where a result is due; subclasses override them to
 * reach real storage. Each method carries a ContractMethod name that Executor matches, and
 * overloads such as Add and AddMany get different names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Valnevia.Data.Storage.Interfaces.Reflection.Attributes;

namespace Valnevia.Data.Storage.Interfaces.Context
{
    public abstract class RepositoryBase<TItem> : IRepository<TItem> where TItem : class, new()
    {
        /// <summary>
        /// One zero-length array per closed TItem, shared by every instance as the "nothing found"
        /// result, so no call allocates one.
        /// </summary>
        protected static readonly TItem[] Empty = new TItem[0];

        [ContractMethod(nameof(Add))]
        public virtual void Add(TItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            // do nothing
        }

        [ContractMethod(nameof(Add) + "Many")]
        public virtual void Add(IEnumerable<TItem> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }
            // Any() starts enumerating the sequence, so a lazy source is run here and again by any
            // override that iterates it after calling base; an empty sequence throws instead of
            // being a no-op.
            if (!items.Any())
            {
                throw new ArgumentException("Коллекция добавляемых элементов пуста " + nameof(items));
            }
            // do nothing
        }

        /// <summary>
        /// Count is not part of IRepository, so from outside a subclass it is reached through the
        /// class type or through Executor by its contract name.
        /// </summary>
        [ContractMethod(nameof(Count))]
        public virtual int Count()
        {
            return 0;
            // do nothing
        }

        [ContractMethod(nameof(Delete))]
        public virtual void Delete(Expression<Func<TItem, bool>> expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }
            // do nothing
        }

        [ContractMethod(nameof(Exists))]
        public virtual bool Exists(Expression<Func<TItem, bool>> expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }
            return false;
            // do nothing
        }

        [ContractMethod(nameof(Find))]
        public virtual IReadOnlyList<TItem> Find(Expression<Func<TItem, bool>> expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }
            return Empty;
            // do nothing
        }

        [ContractMethod(nameof(GetAll))]
        public virtual IReadOnlyList<TItem> GetAll()
        {
            // The always-true predicate routes GetAll through Find, so a subclass that overrides
            // Find serves GetAll as well.
            return Find(e => true);
        }

        [ContractMethod(nameof(Update))]
        public virtual void Update(TItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            // do nothing
        }

        [ContractMethod(nameof(Update) + "TargetField")]
        public virtual void Update<TMember>(Expression<Func<TItem, bool>> itemSelector, Expression<Func<TItem, TMember>> setSelector, TMember value)
        {
            if (itemSelector == null)
            {
                throw new ArgumentNullException(nameof(itemSelector));
            }
            if (setSelector == null)
            {
                throw new ArgumentNullException(nameof(setSelector));
            }
            // For a value-type TMember this is false unless TMember is Nullable, so only reference
            // or nullable values are rejected; null cannot be passed to clear a member.
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            // do nothing
        }

        [ContractMethod(nameof(Update) + "Many")]
        public virtual void Update(IEnumerable<TItem> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }
            if (!items.Any())
            {
                throw new ArgumentException("Коллекция добавляемых элементов пуста " + nameof(items));
            }
            // do nothing
        }

        [ContractMethod("FillAssociations")]
        public virtual TItem[] FillAssociatedInfo(IEnumerable<TItem> items, string associatedInfoPropName)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }
            if (!items.Any())
            {
                throw new ArgumentException("Коллекция добавляемых элементов пуста " + nameof(items));
            }

            // Whitespace-only names count as missing and, like null, raise ArgumentNullException.
            if (string.IsNullOrWhiteSpace(associatedInfoPropName))
            {
                throw new ArgumentNullException(nameof(associatedInfoPropName), $"{nameof(associatedInfoPropName)} null или пустая строка");
            }

            return Empty;
        }
    }
}
