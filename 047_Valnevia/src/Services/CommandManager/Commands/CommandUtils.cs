/*
 * Reads a command's AverInterval property and maps it to an IntervalType.
 */
using System.Diagnostics.CodeAnalysis;
using Valnevia.Data;
using Valnevia.Data.Measures;
using Valnevia.Data.Space;
using Valnevia.Services.CommandManager.Objects;

namespace Valnevia.Services.CommandManager.Commands
{
    public static class CommandUtils
    {
        /// <summary>
        /// Получить тип интервала из аргументов команды.
        /// </summary>
        public static IntervalType GetIntervalType(this IObjectCommand command)
        {
            // A stored 2 gives Month and a stored 3 gives Year. A 0, a missing or null property,
            // or any other number such as 1 gives Hour.
            switch (command.CommandData.Get(PropertyType.AverInterval, 0))
            {
                default:
                case 0: return IntervalType.Hour;
                case 2: return IntervalType.Month;
                case 3: return IntervalType.Year;
            }
        }
    }
}
