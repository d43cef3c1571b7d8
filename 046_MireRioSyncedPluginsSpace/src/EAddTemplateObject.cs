/*
 * Internal enum of outcome codes; Good is first, so it is the zero default.
 */
namespace MireRio.SyncedPluginsSpace;

internal enum EAddTemplateObject
{
    Good,
    ErrOPCAddObject,
    GetOPCPath,
    StopServer,
    OPCObjectNull,
    SetPropertiesOPCIDs,
    PrepareAddProperties
}
