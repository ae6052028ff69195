/*
 * In-memory IDataStore<Item>, registered with the Xamarin.Forms DependencyService by the assembly
 * attribute. Each instance seeds six items with fresh GUID ids and DescriptionPage text, then
 * serves every call from that one list. Methods complete synchronously, and the three writes
 * always return true.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using NORROVIO.Services;
using NORROVIO.Models;

[assembly: Xamarin.Forms.Dependency(typeof(MockDataStore))]
namespace NORROVIO.Services
{

    public class MockDataStore : IDataStore<Item>
    {
        private List<Item> items;

        public MockDataStore()
        {
            // New GUIDs are made on every construction, so ids differ between instances and runs.
            items = new List<Item>
            {
                new Item { Id = Guid.NewGuid().ToString(), Text = DescriptionPage.activeSession, Description=DescriptionPage.session13SE0001CCU },
                new Item { Id = Guid.NewGuid().ToString(), Text = DescriptionPage.paymentComplete, Description=DescriptionPage.session13SE0001CCU },
                new Item { Id = Guid.NewGuid().ToString(), Text = DescriptionPage.paymentFailed, Description=DescriptionPage.session13SE0001CCU },
                new Item { Id = Guid.NewGuid().ToString(), Text = DescriptionPage.expiredSession, Description=DescriptionPage.session13SE0001CCU },
                new Item { Id = Guid.NewGuid().ToString(), Text = DescriptionPage.expiredsessionStatus, Description=DescriptionPage.session13SE0001CCU },
                new Item { Id = Guid.NewGuid().ToString(), Text = DescriptionPage.noRecord, Description=DescriptionPage.session13SE0001CCU }
            };
        }

        public async Task<bool> AddItemAsync(Item item)
        {
            items.Add(item);

            return await Task.FromResult(true);
        }

        public async Task<bool> UpdateItemAsync(Item item)
        {
            // Removes the first match and appends the new item, so an updated item moves to the
            // end of the list; with no match, the item is simply added.
            var oldItem = items.Where((Item arg) => arg.Id == item.Id).FirstOrDefault();
            items.Remove(oldItem);
            items.Add(item);

            return await Task.FromResult(true);
        }

        public async Task<bool> DeleteItemAsync(string id)
        {
            // An unknown id leaves the list unchanged, yet the call still reports true.
            var oldItem = items.Where((Item arg) => arg.Id == id).FirstOrDefault();
            items.Remove(oldItem);

            return await Task.FromResult(true);
        }

        public async Task<Item> GetItemAsync(string id)
        {
            // Returns null when no item has the id.
            return await Task.FromResult(items.FirstOrDefault(s => s.Id == id));
        }

        public async Task<IEnumerable<Item>> GetItemsAsync(bool forceRefresh = false)
        {
            // Hands back the live list, so later adds and removals show through to callers.
            return await Task.FromResult(items);
        }
    }
}
