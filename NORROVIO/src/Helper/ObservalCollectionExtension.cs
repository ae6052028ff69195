/*
 * An ObservableCollection that can also announce that an element already in it changed internally,
 * by raising a Replace event for that element so listeners refresh it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace NORROVIO.Helper
{
    public class ObservalCollectionExtension<T> : ObservableCollection<T>
    {
        public ObservalCollectionExtension()
            : base()
        {
        }

        public ObservalCollectionExtension(IEnumerable<T> items)
            : this()
        {
            foreach (var item in items)
            {
                this.Add(item);
            }
        }

        public void ReportItemChange(T item)
        {
            // The same object is passed as old and new item, and its position is the first equal
            // match found by IndexOf.
            var onCollectionChange = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, item, IndexOf(item));
            this.OnCollectionChanged(onCollectionChange);
        }
    }
}
