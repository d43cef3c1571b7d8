using System;
using System.Runtime.Serialization;

namespace Valnevia.Measures
{
    /// <summary>
    /// Точка запроса, расширенного на дочерние объекты
    /// </summary>
    [Serializable]
    [DataContract]
    public class ExpandedRequestPoint
    {
        /// <summary>
        /// Исходная точка запроса
        /// </summary>
        [DataMember]
        private readonly int _originalObject;

        /// <summary>
        /// Дочерняя точка запроса (может совпадать с исходной)
        /// </summary>
        [DataMember]
        private readonly int _object;

        /// <summary>
        /// The parameterless constructor leaves both ids at 0.
        /// </summary>
        public ExpandedRequestPoint() { }

        public ExpandedRequestPoint(int originalObject, int obj)
        {
            _originalObject = originalObject;
            _object = obj;
        }

        public int OriginalObject => _originalObject;

        public int Object => _object;
    }
}
