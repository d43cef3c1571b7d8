/*
 * Offers fixes for two problem types on one meter parameter address: a value that is not
 * recommended, and integration periods that differ between profiles. CanSolve accepts only
 * parameter problems on a MeterDevice with that address and one of the two types. Execute checks
 * again and dispatches by type. Title and description pick resource strings by the same address
 * and type and are empty otherwise. The score is always zero.
 */
using Valnevia.Swift.Model.Core.Diagnostics.Detectors;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Strings.Properties;
using System;

namespace Valnevia.Swift.Model.Core.Diagnostics.Solutions
{
	class AccountingProblemsSolution : IProblemSolution
	{
		public bool CanSolve(IProblem problem)
		{
			MeterDevice device = problem.AffectedObject as MeterDevice;
			IParameterProblem parameterProblem = problem as IParameterProblem;

			if (device == null || parameterProblem == null)
			{
				return false;
			}

			string address = parameterProblem.AffectedParameter.Address.ToString();
			return address == "CID=7;LN=1.0.99.1.0.255;Att=4" &&
				(parameterProblem.Type == ProblemType.ValueIsNotRecommended ||
				parameterProblem.Type == ProblemType.DifferentIntegrationPeriodsInPhaseProfiles);
		}

		public bool Execute(IProblem problem)
		{
			// Guards callers that skip CanSolve; after this check the casts below cannot fail.
			if (!CanSolve(problem))
			{
				return false;
			}

			MeterDevice device = (MeterDevice)problem.AffectedObject;
			IParameterProblem parameterProblem = (IParameterProblem)problem;

			string address = parameterProblem.AffectedParameter.Address.ToString();
			if (address == "CID=7;LN=1.0.99.1.0.255;Att=4")
			{
				switch (parameterProblem.Type)
				{
					case ProblemType.ValueIsNotRecommended:
						SetRecommendedPeriod(device);
						break;

					case ProblemType.DifferentIntegrationPeriodsInPhaseProfiles:
						FixDifferentIntegrationPeriodsInPhaseProfiles(device);
						break;
				}

				return true;
			}

			return false;
		}

		public string GetDescription(IProblem problem)
		{
			// No CanSolve check here: a problem that is not a parameter problem on a MeterDevice
			// makes these casts throw.
			MeterDevice device = (MeterDevice)problem.AffectedObject;
			IParameterProblem parameterProblem = (IParameterProblem)problem;

			string address = parameterProblem.AffectedParameter.Address.ToString();
			if (address == "CID=7;LN=1.0.99.1.0.255;Att=4")
			{
				switch (parameterProblem.Type)
				{
					case ProblemType.ValueIsNotRecommended:
						return Resources.SetNotLessRecommendedValueSolutionDescription;

					case ProblemType.DifferentIntegrationPeriodsInPhaseProfiles:
						return Resources.SetSameAsInPhaseABCProfileDescription;
				}
			}

			return string.Empty;
		}

		public int GetScore(IProblem problem) => 0;

		public string GetTitle(IProblem problem)
		{
			MeterDevice device = (MeterDevice)problem.AffectedObject;
			IParameterProblem parameterProblem = (IParameterProblem)problem;

			string address = parameterProblem.AffectedParameter.Address.ToString();
			if (address == "CID=7;LN=1.0.99.1.0.255;Att=4")
			{
				switch (parameterProblem.Type)
				{
					case ProblemType.ValueIsNotRecommended:
						return Resources.SetRecommendedValueSolutionTitle;

					case ProblemType.DifferentIntegrationPeriodsInPhaseProfiles:
						return Resources.SetSameAsInPhaseABCProfileTitle;
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Raises the value to the next step above it: 100 becomes 900, 1000 becomes 1800 and 2000
		/// becomes 3600. A value equal to a step moves up, so 900 becomes 1800. Values of 3600 or
		/// more stay as they are.
		/// </summary>
		private static void SetRecommendedPeriod(MeterDevice meter)
		{
			var integrationPeriodParameter = meter.ElectricPower.IntegrationPeriod;

			int value = integrationPeriodParameter.Value;
			if (value < 900)
			{
				integrationPeriodParameter.Value = 900;
			}
			else if (value < 1800)
			{
				integrationPeriodParameter.Value = 1800;
			}
			else if (value < 3600)
			{
				integrationPeriodParameter.Value = 3600;
			}
		}


		/// <summary>
		/// Copies the meter's integration period into each of the three parameters at the listed
		/// addresses. A parameter is written only when CanCheck is true and its value, converted
		/// with Convert.ToInt32, differs.
		/// </summary>
		private static void FixDifferentIntegrationPeriodsInPhaseProfiles(MeterDevice meter)
		{
			int integrationPeriodValue = meter.ElectricPower.IntegrationPeriod.Value;

			var parameterA = meter.Get("CID=7;LN=1.0.99.1.1.255;Att=4");
			if (parameterA.CanCheck() && integrationPeriodValue != Convert.ToInt32(parameterA.Value))
			{
				parameterA.Value = integrationPeriodValue;
			}

			var parameterB = meter.Get("CID=7;LN=1.0.99.1.2.255;Att=4");
			if (parameterB.CanCheck() && integrationPeriodValue != Convert.ToInt32(parameterB.Value))
			{
				parameterB.Value = integrationPeriodValue;
			}

			var parameterC = meter.Get("CID=7;LN=1.0.99.1.3.255;Att=4");
			if (parameterC.CanCheck() && integrationPeriodValue != Convert.ToInt32(parameterC.Value))
			{
				parameterC.Value = integrationPeriodValue;
			}
		}
	}
}
