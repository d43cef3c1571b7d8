/*
 * Extension methods over ISpaceLogic that add objects by type constant and swap objects for copies
 * of another type. The public ChangeObjectsType calls the private overload for each input object.
 * That overload creates the replacement, either an agent/device pair through AddDevice or a single
 * object through AddObject. It carries over name, number, properties and the links the dictionary
 * still allows, then returns the old objects. The outer method collects those old objects by id
 * and deletes them together in one call.
 */
using System ;
using System . Collections . Generic ;
using System . Linq ;
using Valnevia . Data ;
using Valnevia . Data . Space ;
using Valnevia . Space . Dictionary ;
using Valnevia.Services.Space.Extensions;

namespace Valnevia . Services . Space . Logic
{
    public static class SpaceLogicExtentions
    {
        /// <summary>
        /// Looks up the definition whose ID equals the constant's integer value and adds it under
        /// the given parent.
        /// </summary>
        public static O Add < O , P , L > ( this ISpaceLogic < O , P , L > logic , O where , ObjectConsts what )  where O : class , IObject
            where P : class , IReadOnlyProperty
            where L : class , ILink =>
                logic . AddObject ( where , logic . Space . Dictionary . GetObjectByID ( ( int ) what ) ) ;

        /// <summary>
        /// Uses the same lookup but goes through AddObject2 with a name and the fixed arguments 1,
        /// null and null. The next overload also passes -1 and an explicit object id.
        /// </summary>
        public static O Add < O , P , L > ( this ISpaceLogic < O , P , L > logic , O where , ObjectConsts what , string name )  where O : class , IObject
            where P : class , IReadOnlyProperty
            where L : class , ILink =>
                logic . AddObject2 ( where , logic . Space . Dictionary . GetObjectByID ( ( int ) what ) , name , 1 , null , null ) ;

        public static O Add < O , P , L > ( this ISpaceLogic < O , P , L > logic , O where , ObjectConsts what , string name , Guid objectId )  where O : class , IObject
            where P : class , IReadOnlyProperty
            where L : class , ILink =>
                logic . AddObject2 ( where , logic . Space . Dictionary . GetObjectByID ( ( int ) what ) , name , 1d , null , null , -1 , objectId ) ;

        /// <summary>
        /// Returns one entry per object actually replaced, pairing the original with its copy.
        /// Skipped objects get no entry.
        /// </summary>
        public static List < ObjectChangeTypeResult < O > > ChangeObjectsType < O , P , L > ( this ISpaceLogic < O , P , L > spaceLogic , IReadOnlyList < O > what , ObjectConsts newType )
            where O : class , IObject
            where P : class , IReadOnlyProperty
            where L : class , ILink {
            var space = spaceLogic . Space ;
            Dictionary < int , O > deleteObjsCollection = new Dictionary < int , O > ( ) ;
            List < ObjectChangeTypeResult < O > > resultObjects = new List < ObjectChangeTypeResult < O > > ( what . Count ) ;

            foreach ( O o in what ) {
                // An object is skipped if an earlier replacement already queued it for deletion,
                // or if it already has the new type. For example, changing an agent also queues
                // its DeviceForAgent object, so that object is not processed again if it appears
                // later in the input.
                if ( ! deleteObjsCollection . ContainsKey ( o . Id ) && o . Definition . ID != ( int ) newType ) {
                    IReadOnlyList < O > objsForDelete = ChangeObjectsType ( spaceLogic , o , newType , out O replaceObject ) ;

                    resultObjects . Add ( new ObjectChangeTypeResult < O > ( o , replaceObject ) ) ;

                    foreach ( O obj in objsForDelete ) {
                        deleteObjsCollection . Add ( obj . Id , obj ) ;
                    }
                }
            }

            // Nothing is deleted inside the loop; all queued originals go in one call after every
            // copy has been created and linked.
            space . Delete ( [ ..deleteObjsCollection . Values ] ) ;

            return resultObjects ;
        }

        /// <summary>
        /// Lazily yields (from, to) pairs: each incoming link's source paired with destObj, and
        /// destObj paired with each outgoing link's target. A pair is kept only when the dictionary
        /// defines a relation between the two definitions and LinkTo finds no existing link. Links
        /// the new type cannot hold are therefore dropped.
        /// </summary>
        private static IEnumerable < ( O , O ) > MakeSameLinks < O , P , L > ( this ISpaceLogic < O , P , L > logic , O sourceObj , O destObj )
            where O : class , IObject
            where P : class , IReadOnlyProperty
            where L : class , ILink {
            IAddressSpace < O , P , L > space = logic . Space ;
            IEnumerable < ILink > incomingLinks = sourceObj . IncomingLinks ( ) ;
            IEnumerable < ILink > destLinks = sourceObj . Links ( ) ;

            foreach ( ILink l in incomingLinks ) {
                var relation = space . Dictionary . RelationBetweenObjects ( l . From . Definition . ID , destObj . Definition . ID ) ;
                var link = ( ( IReadOnlyObject ) l . From ) . LinkTo ( destObj , true ) ;
                if ( relation != null && link == null ) {
                    yield return ( ( O ) l . From , destObj ) ;
                }
            }

            foreach ( ILink l in destLinks ) {
                var relation = space . Dictionary . RelationBetweenObjects ( destObj . Definition . ID , l . To . Definition . ID ) ;
                var link = destObj . LinkTo ( l . To , true ) ;
                if ( relation != null && link == null ) {
                    yield return ( destObj , ( O ) l.To ) ;
                }
            }
        }

        /// <summary>
        /// Lazily pairs the first destination property of the same type with each source property's
        /// value; source properties without a counterpart yield nothing.
        /// </summary>
        private static IEnumerable < ( P , object ) > GetSameProperties
            < O , P , L > ( this ISpaceLogic < O , P , L > logic , O sourceObj , O destObject )
            where O : class , IObject
            where P : class , IReadOnlyProperty
            where L : class , ILink {
            foreach ( IReadOnlyProperty sp in sourceObj . Properties ) {
                var destProp = destObject . Properties . FirstOrDefault ( dp => dp . Definition . Type == sp . Type ( ) ) ;
                if ( destProp != null ) {
                    yield return ( ( P ) destProp , sp.Value ) ;
                }
            }
        }

        /// <summary>
        /// Copies every property as type and value for creating the new object. P and L appear only
        /// in the constraints, so callers must name all three type arguments.
        /// </summary>
        private static ObjectPropertyInfo [ ] GetPropertiesAsUserProperties
            < O , P , L > ( this O sourceObj )
            where O : class , IObject
            where P : class , IReadOnlyProperty
            where L : class , ILink {
            // For property type 1491 the value becomes its Get(string.Empty) text plus the old
            // name and definition name. For example, name X of definition Y gives the text
            // followed by " (Смена типа с [Имя:X Тип:Y])".
            return sourceObj
                  . Properties
                  . Select ( p => new ObjectPropertyInfo (
                       p . Type ( ) ,
                       ( int ) p . Type ( ) == 1491
                           ? p . Get ( string . Empty ) +
                             " (Смена типа с [Имя:" + sourceObj . Name + " Тип:" + sourceObj . Definition . Name + "])"
                           : p . Value ) )
                  . ToArray ( ) ;
        }

        /// <summary>
        /// Builds the replacement for one object, reports it through createdCopy and returns the
        /// old objects to delete.
        /// </summary>
        private static IReadOnlyList < O > ChangeObjectsType < O , P , L > ( this ISpaceLogic < O , P , L > spaceLogic , O sourceObj , ObjectConsts destType , out O createdCopy )
            where O : class , IObject
            where P : class , IReadOnlyProperty
            where L : class , ILink {
            var space = spaceLogic . Space ;

            List < O > result = new List < O > ( ) ;

            List < ( O , O ) > links = new List < ( O , O ) > ( ) ;
            List < ( P , object ) > properties = new List < ( P , object ) > ( ) ;

            IObjectDefinition objectDefinition = space . Dictionary . GetDefinition ( destType ) ;


            // The agent branch is taken only when both the target definition and the source are
            // agents; the new pair is created under sourceObj's parent.
            if ( objectDefinition . IsAgent ( ) && sourceObj . IsAgent ( ) ) {
                O sourceDevice = sourceObj . Parent < O > ( ) ;
                O sourceAgent = sourceObj . DeviceForAgent < O > ( ) ;

                // The device type comes from the first relation whose object is a device. If there
                // is none, FirstOrDefault returns null and reading Object throws
                // NullReferenceException.
                ObjectConsts deviceDest = ( ObjectConsts ) objectDefinition
                                                          . Relations
                                                          . FirstOrDefault ( r => r . Object . IsDevice ( ) ) ! . Object
                                                          . ID ;

                ObjectPropertyInfo [ ] properties2 = sourceObj . GetPropertiesAsUserProperties < O , P , L > ( ) ;

                spaceLogic . AddDevice (
                    sourceDevice ,
                    deviceDest ,
                    out O newAgent1 ,
                    out O newDevice ,
                    sourceObj . GetNumber ( ) ,
                    properties2 ) ;

                // The new agent is the copy reported to the caller and the only new object given
                // the old name.
                createdCopy = newAgent1 ;

                newAgent1 . Name = sourceObj . Name ;

                // Each new object takes its counterpart's links: sourceObj's go to the new agent,
                // and the DeviceForAgent object's go to the new device, which also takes that
                // object's property values.
                links . AddRange ( spaceLogic . MakeSameLinks ( sourceObj , newAgent1 ) ) ;
                links . AddRange ( spaceLogic . MakeSameLinks ( sourceAgent , newDevice ) ) ;

                properties . AddRange ( spaceLogic . GetSameProperties ( sourceAgent , newDevice ) ) ;

                result . Add ( sourceObj ) ;
                result . Add ( sourceAgent ) ;
            }
            else if ( objectDefinition . IsDevice ( ) && sourceObj . IsDevice ( ) ) {
                // The device branch mirrors the agent case: the agent is found from the device,
                // and the agent's parent hosts the new pair. destType goes straight to AddDevice,
                // and the agent supplies the creation properties.
                O sourceAgent = sourceObj . AgentForDevice < O > ( ) ;
                O sourceDevice = sourceAgent . Parent < O > ( ) ;

                ObjectPropertyInfo [ ] properties2 = sourceAgent . GetPropertiesAsUserProperties < O , P , L > ( ) ;

                spaceLogic . AddDevice (
                    sourceDevice ,
                    destType ,
                    out O newAgent1 ,
                    out O newDevice ,
                    sourceAgent . GetNumber ( ) ,
                    properties2 ) ;

                // Here the new device is the reported copy, while the name still goes to the new
                // agent.
                createdCopy = newDevice ;

                newAgent1 . Name = sourceAgent . Name ;

                links . AddRange ( spaceLogic . MakeSameLinks ( sourceAgent , newAgent1 ) ) ;
                links . AddRange ( spaceLogic . MakeSameLinks ( sourceObj , newDevice ) ) ;

                properties . AddRange ( spaceLogic . GetSameProperties ( sourceObj , newDevice ) ) ;

                result . Add ( sourceAgent ) ;
                result . Add ( sourceObj ) ;
            }
            else {
                // Any other case, including a kind mismatch, creates one object under the source's
                // parent and copies its name, number, properties and links.
                O sourceDevice = sourceObj . Parent < O > ( ) ;
                ObjectPropertyInfo [ ] properties2 = sourceObj . GetPropertiesAsUserProperties < O , P , L > ( ) ;

                O newObject =
                    spaceLogic . AddObject ( sourceDevice , objectDefinition , sourceObj . GetNumber ( ) , properties2 ) ;

                createdCopy = newObject ;

                newObject . Name = sourceObj . Name ;

                links . AddRange ( spaceLogic . MakeSameLinks ( sourceObj , newObject ) ) ;

                result . Add ( sourceObj ) ;
            }

            // The lazy MakeSameLinks sequences were already enumerated by AddRange, so their
            // LinkTo checks saw the space before any of these links were added.
            if ( links . Count > 0 ) {
                space . Link ( links . ToArray ( ) ) ;
            }

            if ( properties . Count > 0 ) {
                space . UpdateProperties (
                    properties . ToArray ( ) ) ;
            }

            return result ;
        }
    }
}
