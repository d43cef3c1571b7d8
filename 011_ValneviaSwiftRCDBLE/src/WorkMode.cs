/*
 * Application work modes: manual, factory manual and factory automatic.
 */
namespace Valnevia.Swift.RCD.BLE;

public enum WorkMode
{
    ManualMode,
    FactoryManualMode,
    FactoryAutomaticMode
}
