/*
 * Offers to switch on a disabled PLC or ZigBee interface. The fix applies only when the device
 * information looked up by the device's serial number is not the default and reports that
 * interface; Execute then sets the problem's parameter to true.
 */
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Strings.Properties;

namespace Valnevia.Swift.Model.Core.Diagnostics.Solutions
{
	class InterfaceTurnedOffSolution : IProblemSolution
	{
		public bool CanSolve(IProblem problem)
		{
			Device device = problem.AffectedObject as Device;
			IParameterProblem parameterProblem = problem as IParameterProblem;

			if (device == null || parameterProblem == null)
			{
				return false;
			}

			if (parameterProblem.Type == ProblemType.PlcIsDisabled)
			{
				DeviceCodeInfo deviceInfo = VELRENIA.Model.HopeToDevice.GetDeviceInfo(device.Common.SerialNumber.Value);
				// A default info result rules out the fix whatever its flags say.
				return !deviceInfo.IsDefault() && deviceInfo.HasPLC;
			}
			else if (parameterProblem.Type == ProblemType.ZigBeeIsDisabled)
			{
				DeviceCodeInfo deviceInfo = VELRENIA.Model.HopeToDevice.GetDeviceInfo(device.Common.SerialNumber.Value);
				return !deviceInfo.IsDefault() && deviceInfo.HasZigBee;
			}

			return false;
		}
		
		public bool Execute(IProblem problem)
		{
			if (!CanSolve(problem))
			{
				return false;
			}

			IParameterProblem parameterProblem = (IParameterProblem)problem;
			parameterProblem.AffectedParameter.Value = true;

			return true;
		}

		public string GetDescription(IProblem problem) => Resources.EnableInterfaceModule;

		public int GetScore(IProblem problem) => 0;

		public string GetTitle(IProblem problem) => Common.Strings.Properties.Resources.Enable;
	}
}
