using System;
using System.Collections.Generic;

namespace Valnevia.Data.Buffers
{
    /// <summary>
    /// Кольцевой буфер с фиксированным размером. Операции добавления и удаления не потокобезопасные.
    /// Операции чтения до изменения буфера являются потокобезопасными.
    /// </summary>
    /// <typeparam name="T">Тип хранимых данных.</typeparam>
    public class RingBuffer<T> : FixedSizeBufferBase<T>
    {
        #region [ Поля ]

        /// <summary>
        /// Индекс головы буфера.
        /// </summary>
        private int _head;

        /// <summary>
        /// Определяет, перезаписывать ли старый элемент, если он равен новому.
        /// </summary>
        private bool _isUniquePolicy;

        #endregion [ Поля ]





        #region [ Конструкторы ]

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        /// <param name="capacity">Количество элементов, которое сможет хранить буфер.</param>
        /// <param name="isUniquePolicy">TRUE — уникальные записи в буфере; FALSE — неуникальные записи в буфере.</param>
        public RingBuffer(int capacity, bool isUniquePolicy) : this(capacity, isUniquePolicy, null!)
        {
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="capacity">Количество элементов, которое сможет хранить буфер.</param>
        /// <param name="equalityComparer">Компаратор для проверки равенства элементов.</param>
        /// <param name="isUniquePolicy">TRUE — уникальные записи в буфере; FALSE — неуникальные записи в буфере.</param>
        public RingBuffer(int capacity, bool isUniquePolicy, IEqualityComparer<T> equalityComparer) : base(capacity, equalityComparer)
        {
            _isUniquePolicy = isUniquePolicy;
        }

        #endregion [ Конструкторы ]






        /// <summary>
        /// Добавляет новый элемент в буфер.
        /// <para>Если произошло переполнение буфера, то старое значение будет переписано.</para>
        /// <para>Неполностью потокобезопасный.</para>
        /// </summary>
        /// <param name="item">Добавляемый элемент.</param>
        public override void Add(T item)
        {
            // An equal item is overwritten where it sits. _head and Count stay put, so it keeps
            // its age rather than becoming newest.
            if (_isUniquePolicy)
            {
                var index = FindIndex(item);

                if (index > -1)
                {
                    _internalBuffer[index] = item;
                    return;
                }
            }


            // _head is the next slot to write. Once the buffer is full it also holds the oldest
            // item, which this overwrites.
            _internalBuffer[_head] = item;

            if (Count < _internalBuffer.Length)
            {
                Count++;
            }

            // Length is at least 1 because of the base constructor check. With capacity 3, _head
            // goes 0, 1, 2, 0.
            _head = (_head + 1) % _internalBuffer.Length;
        }

        /// <summary>
        /// Очищает буфер.
        /// </summary>
        public override void Clear()
        {
            _head = 0;
            base.Clear();
        }

        /// <summary>
        /// Элемент буфера.
        /// <para>Потокобезопасный.</para>
        /// </summary>
        /// <param name="index">Индекс элемента.</param>
        /// <returns>Возвращает значение из внутреннего буфера.</returns>
        public override T this[int index]
        {
            get
            {
                if (index >= Count)
                {
                    throw new IndexOutOfRangeException();
                }

                // _head equal to Count means the buffer has not wrapped and items start at slot 0.
                // Otherwise the buffer is full and _head marks the oldest item. For example, with
                // capacity 3, after adding a,b,c,d the slots are [d,b,c] and _head is 1, so index
                // 0 gives b and index 2 gives slot (1+2)%3, which is d.
                if (_head >= Count)
                {
                    return _internalBuffer[index];
                }
                else
                {
                    return _internalBuffer[(_head + index) % Count];
                }
            }
        }







        /// <summary>
        /// Ищет позицию во внутреннем буфере, содержащую переданный элемент.
        /// </summary>
        /// <param name="item">Искомый элемент.</param>
        /// <returns>Возвращает положительное число, если найден, в противном случае -1.</returns>
        private int FindIndex(T item)
        {
            for (int i = 0; i < Count; i++)
            {
                if (_equalityComparer.Equals(_internalBuffer[i], item))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Изменяет размер внутреннего буфера.
        /// <para>После работы метода Head и Count могут принимать другие значения.</para>
        /// </summary>
        /// <param name="newCapacity">Новый размер внутреннего буфера.</param>
        protected override void ResizeBuffer(int newCapacity)
        {
            var newBuffer = new T[newCapacity];

            // Copying goes through the indexer, so it must run before _head and _internalBuffer
            // change. The new array holds items oldest first, and shrinking keeps the oldest ones.
            for (int i = 0; i < newCapacity && i < Count; i++)
            {
                newBuffer[i] = this[i];
            }

            // With room left, the next write follows the copied items. When full, slot 0 holds the
            // oldest item and is overwritten next.
            _head = Count < newCapacity ? Count : 0;
            Count = Math.Min(Count, newCapacity);
            _internalBuffer = newBuffer;
        }
    }
}
