/*
 * Describes one diagnostic finding: the affected channel or device, a type and a severity.
 * Messages come from resources for the two address-uniqueness types and are empty otherwise.
 * Equality and hashing use all three fields and need identical runtime types, which lets problem
 * lists be diffed with Distinct and Except.
 */
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Strings.Properties;
using System;

namespace Valnevia.Swift.Model.Core.Diagnostics
{
	public class Problem : IProblem
	{
		public Problem(BaseObject affectedObject, ProblemType type, Severity severity)
		{
			if (affectedObject == null)
			{
				throw new ArgumentNullException(nameof(affectedObject));
			}

			// Only channels and devices are accepted; any other object throws.
			if (!(affectedObject is Channel) && !(affectedObject is Device))
			{
				throw new ArgumentException("Объект должен быть или каналом или устройством", nameof(affectedObject));
			}

			AffectedObject = affectedObject;
			Type = type;
			Severity = severity;
		}

		public BaseObject AffectedObject { get; }

		public ProblemType Type { get; }

		public Severity Severity { get; }

		public virtual string GetMessage()
		{
			switch (Type)
			{
				case ProblemType.NonUniqueAddressesInPlc:
					return Resources.NonUniqueAddressesInPlcProblem;
				case ProblemType.NonUniqueAddressesInZigBee:
					return Resources.NonUniqueAddressesInZigBeeProblem;
			}

			return string.Empty;
		}

		public override bool Equals(object other)
		{
			// The exact-type test keeps equality symmetric between this class and subclasses such
			// as ParameterProblem.
			if (other.GetType() != this.GetType())
			{
				return false;
			}

			return Equals((Problem)other);
		}

		public virtual bool Equals(IProblem other)
		{
			if (other.GetType() != this.GetType())
			{
				return false;
			}

			return Equals((Problem)other);
		}

		public virtual bool Equals(Problem other)
		{
			if ((object)other == null)
			{
				return false;
			}

			if (object.ReferenceEquals(this, other))
			{
				return true;
			}

			return AffectedObject == other.AffectedObject && Type == other.Type && Severity == other.Severity;
		}

		public override int GetHashCode()
		{
			// XOR of the same three fields that Equals compares, so equal problems share a hash.
			return AffectedObject.GetHashCode() ^ Type.GetHashCode() ^ Severity.GetHashCode();
		}

		public static bool operator ==(Problem m1, Problem m2)
		{
			if ((object)m1 == null || (object)m2 == null)
			{
				return object.Equals(m1, m2);
			}

			return m1.Equals(m2);
		}

		public static bool operator !=(Problem m1, Problem m2)
		{
			if ((object)m1 == null || (object)m2 == null)
			{
				return !object.Equals(m1, m2);
			}

			return !m1.Equals(m2);
		}
	}
}
