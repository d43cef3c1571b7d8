using System;
using System.Diagnostics;
using System.Threading;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Valnevia.Utils.Caching
{
    /// <summary>
    /// Предоставляет потокобезопасный кэш, который отслеживает свои элементы и может
    /// обновлять их с заданным интервалом.
    /// </summary>
    /// <typeparam name="K">Тип ключей в кэше.</typeparam>
    /// <typeparam name="V">Тип значений в кэше.</typeparam>
    /// <remarks>
    /// Отслеживание доступности элементов осуществляется с помощью делегата обновления, который
    /// вызывается с заданным интервалом для каждого элемента, присутствующего в кэше на момент
    /// срабатывания таймера. Обратите внимание: поскольку метод <see cref="GetEnumerator"/>
    /// фиксирует состояние кэша на момент вызова, перечисляемое в результате этого вызова
    /// значение может неточно представлять конечное состояние по мере отслеживания.
    /// </remarks>
    public class RefreshableCache<K, V> : ICache<K, V>, IDisposable
    {
        /// <summary>
        /// Период обновления кэша по умолчанию.
        /// </summary>
        public static TimeSpan DefaultRefreshInterval { get; } = TimeSpan.FromMinutes(2);

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="RefreshableCache{K, V}"/> с
        /// заданным делегатом обновления.
        /// </summary>
        public RefreshableCache(Action<K, V> refreshDelegate)
            :this(DefaultRefreshInterval, refreshDelegate)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="RefreshableCache{K, V}"/> с
        /// заданным делегатом обновления и интервалом отслеживания.
        /// </summary>
        public RefreshableCache(TimeSpan refreshInterval, Action<K, V> refreshDelegate)
        {
            // The delegate is checked before the timer is created, so a null delegate never leaves
            // a running timer behind.
            _refreshDelegate = refreshDelegate ?? throw new ArgumentNullException(nameof(refreshDelegate));

            _internalCache = new();
            _disposed = 0;

            // The timer starts here and first fires after one full interval; each tick calls the
            // refresh delegate for every entry present at that moment.
            _refreshTimer = new (OnTimerElapsed, null, refreshInterval, refreshInterval);
        }

        public void Dispose()
        {
            // Only the first call switches the flag from 0 to 1 and disposes the timer; later or
            // concurrent calls return immediately.
            if (Interlocked.CompareExchange(ref _disposed, 1, 0) > 0) return;

            _refreshTimer.Dispose();
        }

        /// <inheritdoc cref="ICache{K, V}.AddOrUpdate"/>
        public virtual V AddOrUpdate(K key, Func<K, V> addValueFactory, Func<K, V, V> updateValueFactory)
        {
            // Operations after Dispose throw because the timer no longer refreshes entries.
            if (Disposed) throw new ObjectDisposedException(nameof(RefreshableCache<K, V>));

            return _internalCache.AddOrUpdate(key, addValueFactory, updateValueFactory);
        }

        /// <inheritdoc cref="ICache{K, V}.GetOrAdd"/>
        public virtual V GetOrAdd(K key, Func<K, V> valueFactory)
        {
            if (Disposed) throw new ObjectDisposedException(nameof(RefreshableCache<K, V>));

            return _internalCache.GetOrAdd(key, valueFactory);
        }

        /// <inheritdoc cref="ICache{K, V}.TryRemove"/>
        public virtual bool TryRemove(K key, out V value)
        {
            if (Disposed) throw new ObjectDisposedException(nameof(RefreshableCache<K, V>));

            return _internalCache.TryRemove(key, out value);
        }

        /// <summary>
        /// Возвращает перечислитель, осуществляющий перебор коллекции.
        /// </summary>
        /// <remarks>
        /// Осуществляет перечисление в непотокобезопасном режиме, причем окончательный результат
        /// отражает актуальное состояние при выполнении.
        /// </remarks>
        public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
        {
            // Not guarded by Disposed, so enumeration still works after Dispose.
            return _internalCache.GetEnumerator();
        }

        /// <summary>
        /// Возвращает значение признака, был ли объект <see cref="RefreshableCache{K, V}"/> освобожден.
        /// </summary>
        #region public bool Disposed
        public bool Disposed
        {
            // Compare-exchange with equal values reads the flag atomically without changing it.
            get { return Interlocked.CompareExchange(ref _disposed, 1, 1) > 0; }
        }
        #endregion

        #region IEnumerable

        /// <summary>
        /// Возвращает перечислитель, который осуществляет перебор элементов в коллекции.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        } // IEnumerable.GetEnumerator

        #endregion  

        private void OnTimerElapsed(object state)
        {
            RefreshElements();
        }

        private void RefreshElements()
        {
            // Enumerating the concurrent dictionary does not block writers, so entries added or
            // removed during a pass may or may not be visited.
            foreach (var item in _internalCache)
            {
                // Checked per entry so a Dispose during a long pass stops the remaining refreshes.
                if (Disposed) break;

                try
                {
                    _refreshDelegate(item.Key, item.Value);
                }
                catch(Exception e)
                {
                    // One failing entry is reported and the pass continues with the next entry
                    // instead of ending the timer callback.
                    Trace.TraceError($"Сбой при обновлении элемента кэша Key='{item.Key}'. {e.Message}");
                }
            }
        }

        private System.Threading.Timer _refreshTimer;
        private int _disposed;
        private Action<K, V> _refreshDelegate;
        private ConcurrentDictionary<K, V> _internalCache;
    }
}
