/*
 * Renumbers an object name by rewriting the numeric suffix after its last underscore.
 */
using System;

namespace Valnevia.Services.Space.Opc
{
    public static class OpcUtils
    {
        /// <summary>
        /// The name comes back unchanged when the numbers already match, when there is no
        /// underscore, when the suffix is not an Int16, or when the suffix differs from a given
        /// oldNumber. The suffix width is kept as a minimum, so "Pump_03" renumbered to 12 gives
        /// "Pump_12" and "Pump_3" to 120 gives "Pump_120".
        /// </summary>
        public static string GetNewObjectName(string oldName, int? oldNumber, int newNumber)
        {
            if (oldNumber != null && oldNumber.Value == newNumber)
            {
                return oldName;
            }
            int pos = oldName.LastIndexOf('_');
            if (pos == -1)
            {
                return oldName;
            }
            string metval = oldName.Substring(pos + 1);
            int number;
            try
            {
                number = Convert.ToInt16(metval);
            }
            catch (Exception)
            {
                return oldName;
            }
            if (oldNumber != null && number != oldNumber)
            {
                return oldName;
            }
            string format = $"D{metval.Length}";
            // Only the suffix after the last underscore changes, so in "A_01_01" the earlier
            // "_01" stays as it is.
            return oldName.Substring(0, pos + 1) + newNumber.ToString(format);
        }
    }
}
