/*
 * Links CommandType values to object definitions in a space dictionary: a command's definition is
 * fetched by its numeric code, and an object supports a command when any related command object
 * carries that code.
 */
using Valnevia.Data.Space;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Commands
{
    public static class CommandsDefinitionsExtensions
    {
        public static IObjectDefinition GetCommandDefinition(this CommandType commandType, ISpaceDictionary dictionary)
        {
            return dictionary.GetObjectByID((int)commandType);
        }


        public static bool IsCommandSupport(this IObjectDefinition objectDefinition, CommandType commandType)
        {
            // Any stops at the first ID match, so duplicates from SupportedCommands do not matter
            // here, and the commands nested under groups are checked first.
            return objectDefinition.SupportedCommands().Any(d => d.ID == (int)commandType);
        }

        /// <summary>
        /// Yields commands nested under command groups (MoreCommands) first, then commands linked
        /// directly; a command reachable both ways is yielded twice.
        /// </summary>
        public static IEnumerable<IObjectDefinition> SupportedCommands(this IObjectDefinition objectDefinition)
        {
            // MoreCommands groups are searched only one level deep, so groups nested inside them
            // are not followed.
            foreach (var commandsDefinition in objectDefinition.Relations
                .Select(r => r.Object)
                .Where(o => o.Type == ObjectType.MoreCommands))
            {
                foreach (var @object in commandsDefinition.Relations
                    .Select(r => r.Object)
                    .Where(o => o.Type == ObjectType.Command))
                {
                    yield return @object;
                }
            }

            foreach (var @object in objectDefinition.Relations
                .Select(r => r.Object)
                .Where(o => o.Type == ObjectType.Command))
            {
                yield return @object;
            }
        }
    }
}
