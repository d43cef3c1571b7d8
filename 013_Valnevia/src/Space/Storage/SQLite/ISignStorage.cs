/*
 * Contract for storing, looking up and deleting string values keyed by sign.
 */
namespace Valnevia.Space.Storage.SQLite;

public interface ISignStorage
{
  bool IsSignPresent(string sign, out string value);

  void SetSign(string sign, string value);

  bool DeleteSign(string sign);
}
