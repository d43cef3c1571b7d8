using System;
using Valnevia.Data.Measures;

namespace Valnevia.Measures
{
	/// <summary>
	/// Description of <see cref="Metering"/> type of data.
	/// </summary>
	[Serializable]
	[Obsolete("Use v4")]
	public class ChannelDescription : IEquatable<ChannelDescription>
	{
		/// <summary>
		/// Type.
		/// </summary>
		public readonly MeasureType Type;

		/// <summary>
		/// Interval type.
		/// </summary>
		public readonly IntervalType IntervalType;

		/// <summary>
		/// Value interpretation.
		/// </summary>
		public readonly ValueInterpretation ValueInterpretation;

		/// <summary>
		/// Creates description of metering channel with given parameters.
		/// </summary>
		public ChannelDescription(MeasureType type, IntervalType intervalType, ValueInterpretation valueInterpretation)
		{
			Type = type;
			IntervalType = intervalType;
			ValueInterpretation = valueInterpretation;
		}

		/// <summary>
		/// Determines whether the specified object has the same description.
		/// </summary>
		public virtual bool Equals(ChannelDescription other)
		{
			// A null argument is never equal, so a.Equals(null) returns false instead of throwing.
			if (ReferenceEquals(other, null))
				return false;
			if (ReferenceEquals(this, other))
				return true;
			// Equality uses only the three enum fields, so two separate instances built with the
			// same values are interchangeable as dictionary keys.
			return Type == other.Type && IntervalType == other.IntervalType && ValueInterpretation == other.ValueInterpretation;
		}

		/// <summary>
		/// A unique integer that identifies this metering description.
		/// </summary>
		public override int GetHashCode()
		{
			// Mixes the three enums with the multiplier 397; for example, values 1, 2 and 3 give
			// ((397 ^ 2) * 397) ^ 3. The hash agrees with Equals because it reads the same three
			// fields.
			return ((int)Type*397 ^ (int)IntervalType)*397 ^ (int)ValueInterpretation;
		}

		/// <summary>
		/// Determines whether the specified object has the same description.
		/// </summary>
		public override bool Equals(object other)
		{
			if (other == null)
				return false;
			if (ReferenceEquals(this, other))
				return true;
			// An exact type check keeps a subclass from comparing equal to its base class, which
			// keeps Equals symmetric.
			if (other.GetType() != GetType())
				return false;

			return Equals((ChannelDescription)other);
		}

		/// <summary>
		/// Determines whether the specified descriptions are equal.
		/// </summary>
		public static bool operator ==(ChannelDescription cd1, ChannelDescription cd2)
		{
			// When either side is null this falls back to static object.Equals, so null == null is
			// true and null == x is false, with no NullReferenceException.
			if (ReferenceEquals(cd1, null) || ReferenceEquals(cd2, null))
				return Equals(cd1, cd2);

			return cd1.Equals(cd2);
		}

		/// <summary>
		/// Determines whether the specified descriptions are different..
		/// </summary>
		public static bool operator !=(ChannelDescription cd1, ChannelDescription cd2)
		{
			// Mirrors operator == so that != is always its exact negation.
			if (ReferenceEquals(cd1, null) || ReferenceEquals(cd2, null))
				return !Equals(cd1, cd2);

			return !cd1.Equals(cd2);
		}

        public override string ToString()
        {
            return $"{Type},{IntervalType},{ValueInterpretation}";
        }
    }
}
