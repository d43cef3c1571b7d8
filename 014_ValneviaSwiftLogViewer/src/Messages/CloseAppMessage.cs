/*
 * An empty signal message, with a shared Default instance to send.
 */
namespace Valnevia.Swift.LogViewer.Messages
{
    public sealed class CloseAppMessage
    {
        public CloseAppMessage()
        {
        }

        public static CloseAppMessage Default { get; } = new CloseAppMessage();
    }
}
