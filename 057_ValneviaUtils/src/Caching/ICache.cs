using System;
using System.Collections;
using System.Collections.Generic;

namespace Valnevia.Utils.Caching
{
    /// <summary>
    /// Определяет потокобезопасный кэш, поддерживающий атомарные добавления и удаления.
    /// </summary>
    /// <typeparam name="K">Тип ключей в кэше.</typeparam>
    /// <typeparam name="V">Тип значений в кэше.</typeparam>
    public interface ICache<K,V> : IEnumerable<KeyValuePair<K,V>>, IDisposable
    {
        /// <summary>
        /// Добавляет ключ и значение в кэш, если ключ не существует, а в противном случае
        /// использует заданную функцию преобразования для того, чтобы присвоить соответствующему
        /// ключу новое значение и вернуть это значение.
        /// </summary>
        /// <param name="key">Ключ, для которого добавляется или обновляется значение.</param>
        /// <param name="addValueFactory">Функция, вызываемая для создания нового значения.</param>
        /// <param name="updateValueFactory">
        /// Функция, вызываемая для преобразования существующего значения в новое значение.
        /// </param>
        /// <returns>
        /// Новое значение для ключа. Это будет результатом вызова addValueFactory, если ключ 
        /// не существует, а в противном случае это будет результатом вызова updateValueFactory.
        /// </returns>
        V AddOrUpdate(K key, Func<K, V> addValueFactory, Func<K, V, V> updateValueFactory);

        /// <summary>
        /// Возвращает значение для заданного ключа или добавляет его, используя заданную
        /// заданную фабрику значений, если ключ еще отсутствует.
        /// </summary>
        /// <param name="key">Ключ искомого значения.</param>
        /// <param name="valueFactory">
        /// Функция, вызываемая для генерации значения по заданному ключу.
        /// </param>
        /// <returns>
        /// Элемент кэша с заданным ключом. Если ключ отсутствовал, то возвращаемое значение будет
        /// результатом вызова valueFactory с заданным ключом, в противном случае возвращаемое
        /// значение будет на текущий момент связано с ранее успешно добавленным значением.
        /// </returns>
        V GetOrAdd(K key, Func<K, V> valueFactory);

        /// <summary>
        /// Удаляет значение с заданным идентификатором из <see cref="ICache{K, V}"/>.
        /// </summary>
        /// <param name="key">Ключ удаляемого элемента.</param>
        /// <param name="value">
        /// Детерминированный параметр out, которому присваивается значение, когда значение
        /// удалено из кэша, или значение по умолчанию для типа V, если удаление не удалось.
        /// </param>
        /// <returns>
        /// Значение true, если объект был удален из кэша успешно; в противном случае false.
        /// </returns>
        bool TryRemove(K key, out V value);

        /// <summary>
        /// Возвращает признак, указывающий, освобожден ли объект <see cref="ICache{K, V}"/>.
        /// </summary>
        bool Disposed { get; }
    }
}
