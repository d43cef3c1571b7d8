/*
 * Pairs an argument kind with a boxed value; the constructor rejects a null value with
 * ArgumentNullException, so Value is never null.
 */
using System;

namespace Valnevia.Commands
{
    public class CommandArgument
    {

        public CommandArgument(CommandArgumentType argumentType, object value)
        {
            Value = value ?? throw new ArgumentNullException(nameof(value));
            ArgumentType = argumentType;
        }

        public CommandArgumentType ArgumentType { get; }
        public object Value { get; }
    }
}
