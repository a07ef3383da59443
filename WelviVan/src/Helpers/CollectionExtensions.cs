/*
 * Adds an extension that copies any sequence into a new ObservableCollection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WelviVan.Helpers
{
    public static class CollectionExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> collection) => new ObservableCollection<T>(collection);
    }
}
