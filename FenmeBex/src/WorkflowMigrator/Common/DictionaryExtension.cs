/*
 * Extension methods that copy key/value pairs into an existing dictionary, either failing on a
 * duplicate key or overwriting it.
 */
using System.Collections.Generic;

namespace FenmeBex.WorkflowMigrator.Common
{
    public static class DictionaryExtension
    {
        public static void AddRange<T, U>(this IDictionary<T, U> dic, IEnumerable<KeyValuePair<T, U>> itemsCollection)
        {
            if (dic == null)
            {
                throw new System.ArgumentNullException("dic");
            }
            if (itemsCollection == null)
            {
                throw new System.ArgumentNullException("itemsCollection");
            }
            foreach (var item in itemsCollection)
            {
                // Add throws ArgumentException on a key that is already present, and the pairs
                // added before that key stay in the dictionary.
                dic.Add(item);
            }
        }

        public static void SetRange<T, U>(this IDictionary<T, U> dic, IEnumerable<KeyValuePair<T, U>> itemsCollection)
        {
            if (dic == null)
            {
                throw new System.ArgumentNullException("dic");
            }
            if (itemsCollection == null)
            {
                throw new System.ArgumentNullException("itemsCollection");
            }
            foreach (var item in itemsCollection)
            {
                // Indexer assignment overwrites existing keys, so for repeated input keys the last
                // pair wins: (a,1) then (a,2) leaves a=2.
                dic[item.Key] = item.Value;
            }
        }
    }
}
