/*
 * Offers a fix for the PLC net size warning raised on communicators, setting the size from the
 * size of the PLC network map.
 */
using System;
using System.Linq;
using Valnevia.Swift.Strings.Properties;
using Valnevia.Swift.Model.Objects.Devices;

namespace Valnevia.Swift.Model.Core.Diagnostics.Solutions
{
    internal class PlcNetSizeWithoutReserveSolution : IProblemSolution
    {
        public string GetDescription(IProblem problem)
        {
            return Resources.PlcNetSizeWithoutReserveSolutionDescription;
        }

        public string GetTitle(IProblem problem)
        {
            return Resources.SetRecommendedValueSolutionTitle;
        }

        public bool CanSolve(IProblem problem)
        {
            var parameterProblem = problem as IParameterProblem;
            // Matches only when the affected parameter's address is this exact string, its owner
            // is a ValneviaMk01 and the problem type is ValueIsLessThanRecommended.
            return parameterProblem != null &&
                (parameterProblem.AffectedObject is ValneviaMk01) &&
                parameterProblem.AffectedParameter.Address.ToString() == "CID=0;LN=0.0.128.0.1.255;Att=3" &&
                parameterProblem.Type == ProblemType.ValueIsLessThanRecommended;
        }

        public bool Execute(IProblem problem)
        {
            if (!CanSolve(problem))
            {
                return false;
            }

            IParameterProblem parameterProblem = problem as IParameterProblem;
            var communicator = (ValneviaMk01)parameterProblem.AffectedObject;
            // Truncates the larger of 10 and 1.2 times the map's device count, then adds 1, so the
            // result always exceeds the detector's threshold. Example: 20 devices give 24 + 1 =
            // 25; 9 devices give 10.8, truncated to 10, then 11; 3 devices give 10 + 1 = 11.
            parameterProblem.AffectedParameter.Value = (int)Math.Max(10, communicator.NetMap.Plc.Devices.Count() * 1.2) + 1;

            return true;
        }

        public int GetScore(IProblem problem)
        {
            return 0;
        }
    }
}
