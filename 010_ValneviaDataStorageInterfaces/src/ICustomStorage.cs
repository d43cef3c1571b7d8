/*
 * Opens a storage context of a caller-chosen IStorageContext type.
 */
namespace Valnevia.Data.Storage.Interfaces
{
    public interface ICustomStorage<TStorageContext>
        where TStorageContext : Context.IStorageContext
    {
        TStorageContext OpenStorageContext();
    }
}
