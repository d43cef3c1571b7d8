/*
 * Chooses, for each metering, no action, saving to the database, or caching only.
 */
namespace Valnevia.Measures;

public enum PublishAction
{
    NoAction,
    SaveToDb,
    CacheOnly
}

public interface IMeteringPublishPolicy
{
    PublishAction GetPublishAction(Metering metering);
}
