using System;
using System.Security.Cryptography;

namespace Valnevia.Data.Space
{
    /// <summary>
    /// Загружаемые на объект данные дополнительно к основным - Name, и т.п.
    /// </summary>
    [Flags]
    public enum LoadMode
    {
        /// <summary>
        /// Ничего не загружать
        /// </summary>
        Nothing = 0,

        /// <summary>
        /// Загружать исходящие связи
        /// </summary>
        Links = 1,

        /// <summary>
        /// Загружать входящие связи
        /// </summary>
        IncomingLinks = 2,

        /// <summary>
        /// Загружать свойства
        /// </summary>
        Properties = 4,

        /// <summary>
        /// Загружать информацию из таблицы "удаленных" объектов.
        /// </summary>
        LookInDeadObjects = 8,
        /// <summary>
        /// Загружать свойства, входящие, исходящие связи
        /// </summary>
        AllLive = Properties | IncomingLinks | Links, //7

        /// <summary>
        /// Загружать свойства, входящие, исходящие связи, из основной и из таблицы удаленных объектов.
        /// </summary>
        All = AllLive | LookInDeadObjects //15
    }
}
