/*
 * Tells a processing queue what to do with an item or batch once its handler returns.
 */
namespace Valnevia.Data.Queues
{
    public enum QueueItemAction
    {
        Drop = 0,
        Retry = 1,
        MoveToEnd = 2
    }
}
