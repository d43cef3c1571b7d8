/*
 * Two serializable descriptions of a target object for a measurement request. RequestPoint pairs
 * an object id with a recursive flag, and RequestPoint3 pairs it with a per-point aggregation.
 * Both keep their state in readonly private fields marked DataMember, so the data contract
 * serializer writes the fields, and both expose that state through read-only properties. Only
 * RequestPoint3 defines value equality and hashing, so two RequestPoint instances compare by
 * reference.
 */
using System;
using System.Runtime.Serialization;

namespace Valnevia.Measures
{
    /// <summary>
    /// Объект, к которому результат запроса измерений будет применён.
    /// </summary>
    [Serializable]
    [DataContract]
    public class RequestPoint
    {
        #region Fields

        [DataMember]
        private readonly int _objectId;

        [DataMember]
        private readonly bool _recursive;

        #endregion

        #region Constructors

        public RequestPoint(int objectId, bool recursive)
        {
            _objectId = objectId;
            _recursive = recursive;
        }

        #endregion

        #region Properties

        public int ObjectId { get { return _objectId; } }

        public bool Recursive { get { return _recursive; } }

        #endregion
    }

    /// <summary>
    /// Объект, к которому результат запроса измерений будет применён.
    /// </summary>
    [Serializable]
    [DataContract]
    public class RequestPoint3
    {
        #region Fields

        [DataMember]
        private readonly int _objectId;

        [DataMember]
        private readonly PointAggregation _pointAggregation;
        #endregion

        #region Constructors
        /// <summary>
        /// Объект, к которому результат запроса измерений будет применён.
        /// </summary>
        /// <param name="objectId">Идентификатор объекта</param>
        public RequestPoint3(int objectId)
        {
            _objectId = objectId;
            // The one-argument form defaults to no aggregation, so it equals a point built with
            // the two-argument form and PointAggregation.None.
            _pointAggregation = PointAggregation.None;
        }
        /// <summary>
        /// Объект, к которому результат запроса измерений будет применён.
        /// </summary>
        public RequestPoint3(int objectId, PointAggregation pointAggregation)
        {
            _objectId = objectId;
            _pointAggregation = pointAggregation;
        }
        #endregion

        #region Properties

        public int ObjectId { get { return _objectId; } }

        public PointAggregation PointAggregation => _pointAggregation;
        #endregion


        #region Type Comparison
        public virtual bool Equals(RequestPoint3 other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return ObjectId == other.ObjectId && PointAggregation == other.PointAggregation;
        }
        #endregion

        #region Virtual Overrides
        public override int GetHashCode()
        {
            // unchecked lets the multiply wrap on overflow instead of throwing when overflow
            // checking is on. For example, object id 5 with an aggregation whose numeric value is
            // 2 gives 5*397 = 1985, then 1985 XOR 2 = 1987.
            unchecked
            {
                var hashCode = _objectId;
                hashCode = (hashCode * 397) ^ (int)_pointAggregation;
                return hashCode;
            }
        }
        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The exact type comparison means a RequestPoint3 never equals an instance of a
            // derived type, even with the same id and aggregation, which keeps Equals symmetric.
            if (other.GetType() != GetType())
            {
                return false;
            }

            return Equals((RequestPoint3)other);
        }

        public override string ToString()
        {
            return $"ID:{ObjectId}({PointAggregation})";
        }
        #endregion
    }
}
