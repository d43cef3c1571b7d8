/*
 * Modes a plugin can run in: OPC, Configurator or Sunrise.
 */
namespace Valnevia.Data
{

  public enum PluginWorkMode
  {
    OPC,
    Configurator,
    Sunrise,
  }
}
