/*
 * Represents a problem tied to one parameter of a channel or device. The message is chosen by
 * type; some messages are formatted with the parameter's name or with its source property owner's
 * name, and other types fall back to the base messages. Equality adds the parameter address to the
 * base comparison of object, type and severity. Every overload first requires the exact same
 * runtime type, so a ParameterProblem never equals a plain Problem.
 */
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Strings.Properties;
using System;

namespace Valnevia.Swift.Model.Core.Diagnostics
{
	public class ParameterProblem : Problem, IParameterProblem
	{
		public ParameterProblem(BaseObject affectedObject, Parameter parameter, ProblemType type, Severity severity)
			: base(affectedObject, type, severity)
		{
			// Required because the messages, equality and hashing all read the parameter.
			AffectedParameter = parameter ?? throw new ArgumentNullException(nameof(parameter));
		}

		public override string GetMessage()
		{
			switch (Type)
			{
				case ProblemType.PlcIsDisabled:
					return Resources.PlcIsDisabledProblem;
				case ProblemType.ZigBeeIsDisabled:
					return Resources.ZigBeeIsDisabledProblem;
				case ProblemType.ValueIsNotRecommended:
					return string.Format(Resources.ValueIsNotRecommendedProblem, AffectedParameter.Name);
				case ProblemType.ValueIsNotSameInChannel:
					return string.Format(Resources.ValueIsNotSameInChannelProblem, AffectedParameter.Name);
				case ProblemType.ValueIsLessThanRecommended:
					return string.Format(Resources.ValueIsLessThanRecommendedProblem, AffectedParameter.Name);
				case ProblemType.DifferentIntegrationPeriodsInPhaseProfiles:
					return Resources.DifferentIntegrationPeriodsInPhaseProfilesProblem;
				case ProblemType.DisconnectedRelayInPPMode:
					return string.Format(Resources.DisconnectedRelayInPPModeProblem, AffectedParameter.SourceProperty.Owner.Name);
			}

			// Types listed in neither switch end up with an empty message.
			return base.GetMessage();
		}

		public override bool Equals(object other)
		{
			if (other.GetType() != this.GetType())
			{
				return false;
			}

			return Equals((IParameterProblem)other);
		}

		public override bool Equals(IProblem other)
		{
			if (other.GetType() != this.GetType())
			{
				return false;
			}

			return Equals((IParameterProblem)other);
		}

		public bool Equals(IParameterProblem other)
		{
			if (other == null)
			{
				return false;
			}

			if (object.ReferenceEquals(this, other))
			{
				return true;
			}

			// Example: two ValueIsNotRecommended problems on one device are equal only if their
			// parameter addresses are equal; the same address on different devices still differs
			// through the affected object.
			return base.Equals((Problem)other) && AffectedParameter.Address == other.AffectedParameter.Address;
		}

		public override bool Equals(Problem other)
		{
			if (other.GetType() != this.GetType())
			{
				return false;
			}

			return Equals((IParameterProblem)other);
		}

		public bool Equals(ParameterProblem other)
		{
			if (other.GetType() != this.GetType())
			{
				return false;
			}

			return Equals((IParameterProblem)other);
		}

		public override int GetHashCode()
		{
			// Combines with XOR the same fields that equality compares, so equal problems hash
			// alike, as Distinct and Except in the context require.
			return base.GetHashCode() ^ AffectedParameter.Address.GetHashCode();
		}

		public static bool operator ==(ParameterProblem m1, ParameterProblem m2)
		{
			// With a null on either side the result comes from object.Equals, so two nulls are
			// equal and a single null is not.
			if ((object)m1 == null || (object)m2 == null)
			{
				return object.Equals(m1, m2);
			}

			return m1.Equals(m2);
		}

		public static bool operator !=(ParameterProblem m1, ParameterProblem m2)
		{
			if ((object)m1 == null || (object)m2 == null)
			{
				return !object.Equals(m1, m2);
			}

			return !m1.Equals(m2);
		}

		public Parameter AffectedParameter { get; }
	}
}
