using System.Linq;
using Valnevia.Data.Space.Opc;

namespace Valnevia.Services.Space.Opc
{
    public static class AddressSpaceHelpers
    {
        /// <summary>
        /// The smallest number from the definition's minimum that no child of the owner with that
        /// definition holds, or -1 when all up to the maximum are taken.
        /// </summary>
        public static int GetFreeObjectNumber(IReadOnlyAddressSpace space, IOpcObject owner, IOpcObjectDefinition definition)
        {
            var used = owner.Children.Where(c => c.Definition.ID == definition.ID).Select(c => c.Number).ToHashSet();
            for (var number = definition.MinNum; definition.MaxNum <= 0 || number <= definition.MaxNum; number++)
                if (!used.Contains(number))
                    return number;
            return -1;
        }
    }
}
