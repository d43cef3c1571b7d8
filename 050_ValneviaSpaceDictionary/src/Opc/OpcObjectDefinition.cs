using System.Collections.Generic;
using System.Linq;
using Valnevia.Data.Space;
using Valnevia.Data.Space.Opc;
using ObjectType = Valnevia.Data.Space.Opc.ObjectType;

namespace Valnevia.Space.Dictionary.Opc
{
    /// <summary>
    /// Object type from the dictionary with its properties and its parent and child links; the
    /// links are filled only after all types are loaded.
    /// </summary>
    public class OpcObjectDefinition : IOpcObjectDefinition
    {
        #region Статическое поле.

        /// <summary>
        /// Пустой список свойств (используется когда отсутствует объект со словарными свойствами).
        /// </summary>
        private static readonly IOpcPropertyDefinition[] NoProperties;

        #endregion

        #region Статический конструктор.

        /// <summary>
        /// Инициализирует поле <see cref="NoProperties"/>.
        /// </summary>
        static OpcObjectDefinition()
        {
            NoProperties = new IOpcPropertyDefinition[0];
        }

        #endregion
        
        #region Поля типа объекта.

        /// <summary>
        /// Типы объектов, являющиеся дочерними.
        /// </summary>
        private readonly List<IOpcObjectDefinition> _children;

        /// <summary>
        /// Типы объектов, являющиеся родительскими.
        /// </summary>
        private readonly List<IOpcObjectDefinition> _parents;

        #endregion

        #region Конструктор.

        /// <summary>
        /// Инициализирует класс <see cref="OpcObjectDefinition"/>.
        /// </summary>
        /// <param name="id">Идентификатор типа объекта в словаре.</param>
        /// <param name="type">Тип объекта.</param>
        /// <param name="userId">Идентификатор объекта.</param>
        /// <param name="name">Наименование объекта.</param>
        /// <param name="printName">Печатное имя объекта.</param>
        /// <param name="minNum">Условный номер минимальный.</param>
        /// <param name="maxNum">Условный номер максимальный.</param>
        /// <param name="properties">Свойства.</param>
        public OpcObjectDefinition(int id, ObjectType type, int userId, string name, string printName, int minNum, int maxNum, IEnumerable<IOpcPropertyDefinition> properties)
        {
            ID = id;
            Type = type;
            UserID = userId;
            Name = name;
            PrintName = printName;
            MinNum = minNum;
            MaxNum = maxNum;
            // A null property sequence becomes the shared empty array, so Properties is never
            // null; a non-null sequence is copied once by ToArray.
            Properties = (properties != null ? properties.ToArray() : null) ?? NoProperties;
            _parents = new List<IOpcObjectDefinition>();
            _children = new List<IOpcObjectDefinition>();
        }

        #endregion

        #region IDefinition Members

        /// <summary>
        /// Тип объекта.
        /// </summary>
        /// <remarks>Например: Словарь групп устройств, кластер, шкаф.</remarks>
        public ObjectType Type { get; }

        /// <summary>
        /// Гетерогенный уникальный идентификатор элемента дерева контейнеров.
        /// </summary>
        public int ID { get; }

        /// <summary>
        /// Имя объекта.
        /// </summary>
        /// <remarks>Например: 2 кластер.</remarks>
        public string Name { get; }

        /// <summary>
        /// Печатное имя.
        /// </summary>
        public string PrintName { get; }

        /// <summary>
        /// Идентификатор объекта.
        /// </summary>
        /// <remarks>Внутренний уникальный идентификатор.</remarks>
        public int UserID { get; }

        /// <summary>
        /// Условный номер минимальный.
        /// </summary>
        public int MinNum { get; }

        /// <summary>
        /// Условный номер максимальный.
        /// </summary>
        public int MaxNum { get; }

        /// <summary>
        /// Свойства.
        /// </summary>
        public IReadOnlyList<IOpcPropertyDefinition> Properties { get; }

        /// <summary>
        /// Типы объектов, являющиеся родительскими.
        /// </summary>
        public IReadOnlyList<IOpcObjectDefinition> Parents { get { return _parents; } }

        /// <summary>
        /// Типы объектов, являющиеся дочерними.
        /// </summary>
        public IReadOnlyList<IOpcObjectDefinition>  Children { get { return _children; } }
        #endregion

        #region Методы.

        /// <summary>
        /// Only one side of the link is added; the caller must also call AddParent on the child to
        /// keep both lists consistent.
        /// </summary>
        internal void AddChild(IOpcObjectDefinition child)
        {
            _children.Add(child);
        }

        internal void AddParent(IOpcObjectDefinition parent)
        {
            _parents.Add(parent);
        }
        #endregion

        #region Переопределенные методы.

        /// <summary>
        /// Переопределяет метод <see cref="object.ToString"/>.
        /// Возвращает имя и тип.
        /// </summary>
        /// <returns>Имя и тип объекта.</returns>
        public override string ToString()
        {
            return $"{Name} {Type}";
        }

        #endregion

    }
}
