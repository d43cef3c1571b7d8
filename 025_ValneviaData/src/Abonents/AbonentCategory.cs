/*
 * Two abonent categories, Person and Entity, numbered from zero.
 */
namespace Valnevia.Data.Abonents
{
  public enum AbonentCategory
  {
    Person,
    Entity,
  }
}
