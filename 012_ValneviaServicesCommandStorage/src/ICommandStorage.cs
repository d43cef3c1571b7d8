using Valnevia.Data.Storage.Interfaces;

namespace Valnevia.Services.CommandStorage
{
    /// <summary>
    /// Хранилище команд: открывает контексты <see cref="ICommandStorageContext"/>.
    /// </summary>
    public interface ICommandStorage : ICustomStorage<ICommandStorageContext>
    {
    }
}
