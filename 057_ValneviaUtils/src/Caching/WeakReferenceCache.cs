using System;
using System.Collections.Generic;
using System.Collections;

namespace Valnevia.Utils.Caching
{
    /// <summary>
    /// Предоставляет потокобезопасный кэш с ослаблеными ссылками, то есть кэш отслеживает свои 
    /// элементы и может обновлять их с заданным интервалом, что позволяет удалять элементы из
    /// кэша, когда они становятся доступны для сборки мусора.
    /// </summary>
    /// <typeparam name="K">Тип ключей в кэше.</typeparam>
    /// <typeparam name="V">Тип значений в кэше.</typeparam>
    /// <remarks>
    /// <para>
    /// Отслеживание доступности элементов осуществляется с помощью делегата обновления, который
    /// вызывается с заданным интервалом для каждого элемента, присутствующего в кэше на момент
    /// срабатывания таймера. После того как объект <see cref="WeakReferenceCache{K, V}"/> определяет,
    /// что элемент стал доступен для сборки мусора, он удаляется из кэша.
    /// </para>
    /// <para>
    /// Значения хранятся в упаковочных объектах <see cref="WeakReference"/>, что позволяет
    /// обнаруживать, когда значение уже было собрано сборщиком мусора. При удалении элемента
    /// из кэша вызывается заданный делегат обратного вызова удаления, если он указан.
    /// </para>
    /// <para>
    /// Обратите внимание: поскольку метод <see cref="GetEnumerator"/> фиксирует состояние кэша на 
    /// момент вызова, результат перечисления не гарантирует получение живых ссылок. Используйте
    /// вызов обработчика, чтобы предотвратить обработку уничтоженных объектов.
    /// </para>
    /// </remarks>
    public class WeakReferenceCache<K,V> : ICache<K, V>
    {
        /// <summary>
        /// Период обновления кэша по умолчанию.
        /// </summary>
        public static TimeSpan DefaultRefreshInterval => RefreshableCache<K, WeakReference>.DefaultRefreshInterval;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="WeakReferenceCache{K, V}"/> с
        /// заданным делегатом обновления и интервалом отслеживания.
        /// </summary>
        public WeakReferenceCache(TimeSpan refreshInterval, Action<K, V> refreshDelegate, Action<K, V> removeCalback)
        {
            _refreshDelegate = refreshDelegate ?? throw new ArgumentNullException(nameof(refreshDelegate));
            _removeCallback = removeCalback;

            _internalCache = new(refreshInterval, Refresh);
        }

        /// <summary>
        /// Освобождает все ресурсы, потребляемые данным объектом.
        /// </summary>
        public void Dispose()
        {
            if (_internalCache.Disposed) return;
            _internalCache.Dispose();
        }

        /// <inheritdoc cref="ICache{K,V}.AddOrUpdate"/>
        /// <remarks>
        /// Обратите внимание: вызов делегата фабрики должен использовать ссылку на значение, 
        /// а не фактический объект, поскольку объект определен как объект с ослабленной ссылкой.
        /// </remarks>
        public V AddOrUpdate(K key, Func<K, V> addValueFactory, Func<K, V, V> updateValueFactory)
        {
            if (addValueFactory == null) throw new ArgumentNullException(nameof(addValueFactory));
            // AddOrUpdate is used so both new entries and entries whose values were collected end
            // up holding a reference to a live value.
            return (V)_internalCache.AddOrUpdate(
                key, 
                k => new WeakReference(addValueFactory(k)),
                (k, v) =>
            {
                //Try to resurrect
                if (TryGetTargetValue(v, out V val))
                {
                    // The existing WeakReference is reused while its target is alive, so only the
                    // target changes.
                    v.Target = updateValueFactory(k, val);
                    return v;
                }

                // The target is already collected here, so the update factory receives null or
                // default in place of the old value.
                return new WeakReference(updateValueFactory(k, (V)v.Target));
            }).Target;
        }

        /// <inheritdoc cref="ICache{K,V}.GetOrAdd"/>
        public V GetOrAdd(K key, Func<K, V> valueFactory)
        {
            // GetOrAdd on the inner cache would return a dead reference for a collected value, so
            // AddOrUpdate replaces it with a freshly created value.
            return (V)_internalCache.AddOrUpdate(
                key,
                k => new WeakReference(valueFactory(k)),
                (k, v) =>
            {
                // A live reference is kept unchanged and valueFactory is not called.
                if (TryGetTargetValue(v, out V _)) return v;

                // The key exists but its value was collected, so the value is rebuilt as if the
                // key were absent.
                return new WeakReference(valueFactory(k)); 
            }).Target;
        }

        /// <inheritdoc cref="ICache{K,V}.TryRemove"/>
        public bool TryRemove(K key, out V value)
        {
            value = default(V);

            // Removal counts as successful even when the value is already collected; value then
            // stays default.
            if (_internalCache.TryRemove(key, out var wr))
            {
                TryGetTargetValue(wr, out value);
                // The callback runs after the entry has left the cache, so it cannot see the entry
                // through the cache any more.
                _removeCallback?.Invoke(key, value);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Возвращает признак, указывающий, был ли кэш освобожден.
        /// </summary>
        public bool Disposed => _internalCache.Disposed;

        /// <summary>
        /// Возвращает перечислитель, осуществляющий перебор коллекции.
        /// </summary>
        /// <remarks>
        /// Осуществляет перечисление в непотокобезопасном режиме, причем окончательный результат
        /// отражает актуальное состояние при выполнении.
        /// </remarks>
        public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
        {
            foreach (var kvp in _internalCache)
            {
                // Entries with collected values are skipped, so enumeration yields only values
                // that were alive when read.
                if (TryGetTargetValue(kvp.Value, out V value))
                {
                    yield return new KeyValuePair<K, V>(kvp.Key, value);
                }
            }
        }

        #region IEnumerable

        /// <summary>
        /// Возвращает перечислитель, который осуществляет перебор элементов в коллекции.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        } // IEnumerable.GetEnumerator

        #endregion

        /// <summary>
        /// Passed to the inner cache as its refresh delegate, so it runs on the timer thread for
        /// each entry.
        /// </summary>
        private void Refresh(K key, WeakReference wr)
        {
            // Refreshing a live value holds a strong reference to it for the whole delegate call.
            if (TryGetTargetValue(wr, out V value))
            {
                _refreshDelegate(key, value);
            }
            else
            {
                //Dead, so remove it
                if (_internalCache.TryRemove(key, out var _))
                {
                    // value is default here because the target has been collected.
                    _removeCallback?.Invoke(key, value);
                }
            }
        }

        private bool TryGetTargetValue(WeakReference wr, out V value)
        {
            value = default(V);
            // Target is read into a local first, so the value stays reachable between the liveness
            // check and the cast.
            var t = wr.Target;
            // IsAlive alone could change right after the check; the non-null local is what
            // actually keeps the value.
            if(wr.IsAlive && t != null)
            {
                value = (V)t;
                return true;
            }

            return false;
        }

        private Action<K, V> _refreshDelegate;
        private Action<K, V> _removeCallback;
        private RefreshableCache<K, WeakReference> _internalCache;
    }
}
