/*
 * Fixes a parameter that differs across a channel by giving it the value most devices in the
 * channel hold. Values are tallied by their encoded string form, and the winner is decoded back to
 * the parameter's value type before being written.
 */
using Grid;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Strings.Properties;
using System.Linq;

namespace Valnevia.Swift.Model.Core.Diagnostics.Solutions
{
	class ParameterNotSameInChannelSimpleSolution : IProblemSolution
	{
		public int GetScore(IProblem problem) => 0;

		public bool Execute(IProblem problem)
		{
			if (!CanSolve(problem))
			{
				return false;
			}

			IParameterProblem parameterProblem = (IParameterProblem)problem;
			Channel channel = ((Device)parameterProblem.AffectedObject).Channel;

			object newValue = GetMostUserParameterValue(channel, parameterProblem.AffectedParameter);
			parameterProblem.AffectedParameter.Value = newValue;

			return true;
		}

		public bool CanSolve(IProblem problem) => problem is IParameterProblem && problem.AffectedObject is Device && problem.Type == ProblemType.ValueIsNotSameInChannel;

		public string GetTitle(IProblem problem) => Resources.SetSameAsInOtherDevicesSolutionTitle;
		public string GetDescription(IProblem problem) => Resources.SetSameAsInOtherDevicesSolutionDescription;

		/// <summary>
		/// Example: devices holding 5, 5 and 7 tally {"5": 2, "7": 1}, and 5 is returned. On a tie
		/// the pair met later in enumeration wins, since kv1 is kept only when strictly greater. If
		/// no device has the parameter, the tally is empty and First throws.
		/// </summary>
		private object GetMostUserParameterValue(Channel channel, Parameter affectedParameter)
		{
			var parametersCountPair = new System.Collections.Generic.Dictionary<string, int>();
			foreach (Device device in channel.Devices)
			{
				// Devices without this address are skipped and do not vote.
				Parameter parameter = device.Get(affectedParameter.Address);
				if (parameter != null)
				{
					string encodedValue = parameter.SourceProperty.Definition.EncodedValue(parameter.Value);

					if (parametersCountPair.ContainsKey(encodedValue))
					{
						parametersCountPair[encodedValue] = parametersCountPair[encodedValue] + 1;
					}
					else
					{
						parametersCountPair[encodedValue] = 1;
					}
				}
			}

			return parametersCountPair.Aggregate(
					parametersCountPair.First(),
					(kv1, kv2) => kv1.Value > kv2.Value ? kv1 : kv2
			).Key.DecodeValue(affectedParameter.SourceProperty.Definition.ValueType);
		}
	}
}
