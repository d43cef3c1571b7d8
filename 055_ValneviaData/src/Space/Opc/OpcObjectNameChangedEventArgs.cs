using System;

namespace Valnevia.Data.Space.Opc
{
    /// <summary>
    /// Аргументы события изменения имени OPC объекта
    /// </summary>
    public class OpcObjectNameChangedEventArgs : OpcObjectChangedEventArgs
    {
        public string OldName { get; }

        /// <summary>
        /// Computed on each read from the object, so once the name changes again this no longer
        /// reports the name this event was raised for.
        /// </summary>
        public string NewName => Object.Name;

        /// <param name="obj">Объект</param>
        /// <param name="oldName">Старое имя объекта</param>
        /// <param name="save">Сохранить ли объект в базу данных</param>
        public OpcObjectNameChangedEventArgs(IOpcObject obj, string oldName, bool save = false)
        {
            Object = obj;
            // The object's current name is never captured; only the old one is stored, so the
            // event must be raised after the rename.
            OldName = oldName;
            Save = save;
        }
    }
}
