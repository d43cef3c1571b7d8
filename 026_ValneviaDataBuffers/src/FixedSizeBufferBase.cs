using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Valnevia.Data.Buffers
{
    /// <summary>
    /// Базовый класс для реализации буферных структур фиксированного размера.
    /// <para>
    /// В отличии от классических коллекций, данный тип коллекции не поддерживает операцию увеличения от(до)бавления
    /// элементов, но поддерживает операции удаления и чтения по индексу.
    /// </para>
    /// </summary>
    /// <typeparam name="T">Тип хранимых данных.</typeparam>
    public abstract class FixedSizeBufferBase<T> : ICollection<T>, IEnumerable<T>, IEnumerable
    {
        #region [ Поля ]

        /// <summary>
        /// Внутренний буфер данных.
        /// </summary>
        protected T[] _internalBuffer;

        /// <summary>
        /// Компаратор для проверки равенства элементов массива.
        /// </summary>
        protected IEqualityComparer<T> _equalityComparer;

        /// <summary>
        /// Синхронизатор доступа к ресурсам.
        /// </summary>
        private SpinLock _spinLock;

        #endregion [ Поля ]

        #region [ Методы ]

        #region [ Конструкторы ]

        /// <summary>
        /// Добавляет новый элемент в буфер.
        /// <para>Если произошло переполнение буфера, то старое значение будет переписано.</para>
        /// </summary>
        /// <param name="item">Добавляемый элемент.</param>
        public abstract void Add(T item);

        /// <summary>
        /// Изменяет размер внутреннего буфера.
        /// </summary>
        /// <param name="newCapacity">Новый размер внутреннего буфера.</param>
        protected abstract void ResizeBuffer(int newCapacity);

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        /// <param name="capacity">Количество элементов, которое сможет хранить буфер.</param>
        public FixedSizeBufferBase(int capacity) : this(capacity, null!)
        {
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="capacity">Количество элементов, которое сможет хранить буфер.</param>
        /// <param name="equalityComparer">Компаратор для проверки равенства элементов. Может принимать значение NULL.</param>
        public FixedSizeBufferBase(int capacity, IEqualityComparer<T> equalityComparer)
        {
            // Zero is rejected as well as negatives: RingBuffer advances its head modulo the array
            // length, which needs at least one slot.
            if (capacity <= 0)
            {
                throw new ArgumentException("Размер буфера должен быть больше 0.");
            }

            // A null comparer falls back to the default one, so later scans never check it for
            // null.
            _equalityComparer = equalityComparer ?? EqualityComparer<T>.Default;
            Count = 0;
            _internalBuffer = new T[capacity];
            // SpinLock is a mutable struct, so the field must stay non-readonly and never be
            // copied, or Enter and Exit would act on a copy.
            _spinLock = new();
        }

        #endregion [ Конструкторы ]




        /// <summary>
        /// Для работы со структурой в потоко-безопасной среде.
        /// <para>В отличии от <see cref="GetEnumerator"/> при каждом использовании захватывает спинлок. Но позволяет выполнять любые операции со структурой.</para>
        /// </summary>
        /// <param name="action">Действие, которое будет выполняться <b>в синхронном режиме</b>.</param>
        public void ExecInLock(Action<ICollection<T>> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            // Only ExecInLock takes this lock. Add, Remove and the other members do not, so they
            // are serialized only when called from inside an action.
            bool lockTaken = false;

            try
            {
                // lockTaken is set only once the lock is held, so the finally block releases it
                // exactly when it was acquired, even if Enter or the action throws.
                _spinLock.Enter(ref lockTaken);

                // SpinLock is not reentrant, so the action must not call ExecInLock on this buffer
                // again.
                action.Invoke(this);
            }
            finally
            {
                if (lockTaken)
                {
                    _spinLock.Exit(false);
                }
            }
        }


        /// <summary>
        /// Очищает буфер.
        /// </summary>
        public virtual void Clear()
        {
            // Slots are not cleared, so earlier items stay referenced in the array until
            // overwritten.
            Count = 0;
        }

        /// <summary>
        /// Проверяет наличие элемента в буфере.
        /// </summary>
        /// <param name="item">Искомый элемент.</param>
        /// <returns>Возвращает TRUE, если элемент <paramref name="item"/> принадлежит буферу, иначе — FALSE.</returns>
        public bool Contains(T item)
        {
            // Physical slots are scanned directly, since membership does not depend on the logical
            // order the indexer gives.
            for (int i = 0; i < Count; i++)
            {
                if (_equalityComparer.Equals(_internalBuffer[i], item))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Копирует элементы буфера в массив.
        /// </summary>
        /// <param name="array">Массив, в который будут скопированы элементы. Массив должен иметь индексацию, которая начинается с нуля.</param>
        /// <param name="arrayIndex">Индекс начала копирования, индексация начинается с нуля.</param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            // This reads through the indexer, so items come out in the subclass's logical order. A
            // short target array throws partway, after some items are already copied.
            for (int i = 0; i < Count; i++)
            {
                array[arrayIndex] = this[i];
                arrayIndex++;
            }
        }

        /// <summary>
        /// Удаляет все элементы равные <paramref name="item"/>.
        /// </summary>
        /// <param name="item">Элемент, который необходимо удалить из буфера.</param>
        /// <returns>Возвращает TRUE, если элемент <paramref name="item"/> удалён, иначе — FALSE.</returns>
        public bool Remove(T item)
        {
            // One pass removes every match over physical slots. gap counts matches seen so far,
            // and each kept item shifts left by gap. For example, [a,x,b,x,c] minus x moves b to
            // slot 1 and c to slot 2, and Count goes from 5 to 3.
            int gap = 0;

            for (int i = 0; i < Count; i++)
            {
                if (_equalityComparer.Equals(_internalBuffer[i], item))
                {
                    gap++;
                    continue;
                }

                if (gap > 0)
                {
                    _internalBuffer[i - gap] = _internalBuffer[i];
                }
            }

            // Для оптимизации, производит уменьшение только после удаления всех необходимых элементов.
            Count -= gap;
            return gap > 0;
        }



        /// <inheritdoc/>
        /// <remarks>Индексация начинается с 0. Операция является потого-безопасной.</remarks>
        public virtual IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion [ Методы ]




        #region [ Свойства ]

        /// <summary>
        /// Элемент буфера.
        /// </summary>
        /// <param name="index">Индекс элемента.</param>
        /// <returns>Возвращает значение из внутреннего буфера.</returns>
        /// <remarks>Индексация начинается с 0.</remarks>
        public virtual T this[int index] => _internalBuffer[index];

        /// <summary>
        /// Количество элементов, хранящихся в буфере.
        /// </summary>
        public int Count { get; protected set; }

        /// <summary>
        /// Количество элементов, которые теоретически могут быть храниться в буфере.
        /// </summary>
        public int Capacity
        {
            get => _internalBuffer.Length;

            set
            {
                // Setting the current capacity does nothing, so no reordering or copying happens.
                if (_internalBuffer.Length != value)
                {
                    ResizeBuffer(value);
                }
            }
        }
        #endregion [ Свойства ]

        #region [ Реализация ICollection ]
        /// <summary>
        /// Указывает только для чтения, является ли коллекция.
        /// В данном случае всегда возвращает значение FALSE.
        /// </summary> 
        public bool IsReadOnly => false;
        #endregion [ Реализация ICollection ]

    }
}
