/*
 * Abonent types; each Description attribute holds the Russian display text.
 */
using System.ComponentModel;

namespace Valnevia.Data.Space
{
  public enum AbonentType
  {
    [Description("Физическое лицо")] Physical,
    [Description("Юридическое лицо")] Juridical
  }
}
