using MireRio.SyncedPluginsSpace;

namespace MireRio.Manager.Events
{
    /// <summary>
    /// Инициализация песочницы
    /// </summary>
    public class SandboxEventArgs : System.EventArgs
    {
        /// <param name="sandboxId">Номер песочницы</param>
        /// <param name="pluginsSpace">Плагинное адресное пространство</param>
        public SandboxEventArgs(int sandboxId, SyncedPluginsAddressSpaceStub pluginsSpace)
        {
            // The id and address space are stored exactly as passed; no check is made on either.
            SandboxId = sandboxId;
            PluginsSpace = pluginsSpace;
        }

        /// <summary>
        /// Номер песочницы
        /// </summary>
        public int SandboxId { get; }

        /// <summary>
        /// Плагинное адресное пространство
        /// </summary>
        public SyncedPluginsAddressSpaceStub PluginsSpace { get; }

    }
}
