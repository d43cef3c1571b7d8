/*
 * Wraps a space dictionary, rejecting null at construction, and reports whether an ObjectInfo's
 * definition id resolves to an object in that dictionary.
 */
using System ;
using Valnevia . Data . Space ;
using Valnevia . Space . Storage ;

namespace Valnevia . Services . Space . Internals
{
    internal class Utils
    {
        public Utils ( ISpaceDictionary dictionary )
        {
            Dictionary = dictionary ?? throw new ArgumentNullException ( nameof (dictionary ) ) ;
        }

        public bool IsKnownType ( ObjectInfo info ) => Dictionary . GetObjectByID ( info . DefinitionId ) != null ;

        public ISpaceDictionary Dictionary { get ; }
    }
}
