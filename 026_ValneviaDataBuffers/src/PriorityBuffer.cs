using System;
using System.Collections.Generic;

namespace Valnevia.Data.Buffers
{
    /// <summary>
    /// Буфер с фиксированным размером, который реализует политику добавления с учётом приоритета элемента.
    /// <para>Операции добавления и удаления не потокобезопасные.</para>
    /// <para>Операции чтения до изменения буфера являются потокобезопасными.</para> 
    /// </summary>
    /// <typeparam name="T">Тип хранимых данных.</typeparam>
    public class PriorityBuffer<T> : FixedSizeBufferBase<T>
    {
        #region [ Поля ]

        /// <summary>
        /// Расчётчик приоритета элемента.
        /// </summary>
        private Func<T, int> _priorityCalculator;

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
        /// <param name="priorityCalculator">Расчётчик приоритета элемента. Элементы с большим значением приоритета замещаются новыми в первую очередь.</param>
        /// <param name="isUniquePolicy">TRUE — уникальные записи в буфере; FALSE — неуникальные записи в буфере.</param>
        public PriorityBuffer(int capacity, Func<T, int> priorityCalculator, bool isUniquePolicy)
            : this(capacity, EqualityComparer<T>.Default, priorityCalculator, isUniquePolicy)
        {
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="capacity">Количество элементов, которое сможет хранить буфер.</param>
        /// <param name="equalityComparer">Компаратор для проверки равенства элементов.</param>
        /// <param name="priorityCalculator">Расчётчик приоритета элемента. Элементы с большим значением приоритета замещаются новыми в первую очередь.</param>
        /// <param name="isUniquePolicy">TRUE — уникальные записи в буфере; FALSE — неуникальные записи в буфере.</param>
        public PriorityBuffer(int capacity, IEqualityComparer<T> equalityComparer, Func<T, int> priorityCalculator, bool isUniquePolicy) : base(capacity, equalityComparer)
        {
            // A null calculator is rejected here because Add on a full buffer and ResizeBuffer
            // both call it.
            _priorityCalculator = priorityCalculator ?? throw new ArgumentNullException(nameof(priorityCalculator));
            _isUniquePolicy = isUniquePolicy;
        }

        #endregion [ Конструкторы ]






        /// <summary>
        /// Добавляет новый элемент в буфер.
        /// <para>Неполностью потокобезопасный.</para>
        /// </summary>
        /// <param name="item">Добавляемый элемент.</param>
        public override void Add(T item)
        {
            // Индекс новой позиции.
            int newPositionIndex = 0;

            // Если буфер не переполнен.
            if (Count < _internalBuffer.Length)
            {
                // With room left, the default is to append after the last item, which later grows
                // Count.
                newPositionIndex = Count;

                // Если разрешено иметь только уникальные записи, в неполном буфере,
                // попытка добавления нового элемента может быть только обновлением старого.
                if (_isUniquePolicy)
                {
                    // An equal item found here is replaced in place. newPositionIndex then stays
                    // below Count, so Count does not grow.
                    for (int i = 0; i < Count; i++)
                    {
                        if (_equalityComparer.Equals(_internalBuffer[i], item))
                        {
                            newPositionIndex = i;
                            break;
                        }
                    }
                }
            }


            // Если произошло переполнение.
            else
            {
                // Данная конструкция пытается найти такие индекс, который удовлетворяет следующим условиям:
                // определяет уникальность записей, перезаписывает элемент с меньшим приоритетом первым.
                // Обновление элемента (если он уникальный).
                // Перезапись элемента с наименьшим приоритетом (в противном случае).
                // Подразумевается, что калькулятор приоритета не возвращает значений меньше нуля, поэтому newPositionIndex инициализируется нулём.
                int maxPriority = 0;


                // The strict comparison keeps the first of equal highest priorities, so priorities
                // 3,7,7 pick slot 1. If no priority is above 0, slot 0 is overwritten.
                for (int i = 0; i < Count; i++)
                {
                    // Если найден уникальный элемент
                    if (_isUniquePolicy && _equalityComparer.Equals(_internalBuffer[i], item))
                    {
                        // An equal item wins over a highest-priority slot chosen in earlier
                        // iterations, since the loop stops here.
                        newPositionIndex = i;
                        break;
                    }


                    var priority = _priorityCalculator(_internalBuffer[i]);

                    if (maxPriority < priority)
                    {
                        maxPriority = priority;
                        newPositionIndex = i;
                    }
                }
            }

            // Запись данных в позицию.
            _internalBuffer[newPositionIndex] = item;

            // Увеличение размера, если это возможно.
            if (Count <= newPositionIndex && Count < _internalBuffer.Length)
            {
                // This is reached only when the item was appended at Count. Replacements and
                // writes into a full buffer leave Count as is.
                Count++;
            }
        }

        /// <summary>
        /// Изменяет размер внутреннего буфера.
        /// <para>После работы метода Count может принимать другие значения.</para>
        /// </summary>
        /// <param name="newCapacity">Новый размер внутреннего буфера.</param>
        protected override void ResizeBuffer(int newCapacity)
        {
            // The old count is kept because the sort must cover all stored items, not only those
            // that survive.
            int count = Count;
            Count = Math.Min(newCapacity, Count);

            // Выполняется сортировка перед изменением размера, чтобы удалить не нужные элементы в первую очередь.
            Array.Sort(_internalBuffer, 0, count, Comparer<T>.Create((x, y) => _priorityCalculator(x) - _priorityCalculator(y)));
            // Array.Resize keeps the first newCapacity slots, which after the ascending sort hold
            // the lowest priorities. For example, priorities 5,1,3 shrunk to 2 keep 1 and 3.
            // Growing keeps every item, but in sorted order.
            Array.Resize(ref _internalBuffer, newCapacity);
        }
    }
}
