/*
 * Generic asynchronous store for items of type T, fetched and deleted by string id; listing takes
 * an optional refresh flag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NORROVIO.Services
{
    public interface IDataStore<T>
    {
        Task<bool> AddItemAsync(T item);
        Task<bool> UpdateItemAsync(T item);
        Task<bool> DeleteItemAsync(string id);
        Task<T> GetItemAsync(string id);
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);
    }
}
