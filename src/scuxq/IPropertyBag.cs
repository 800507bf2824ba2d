/*
 * String-keyed bag with only read members: an indexer, key and value collections, key lookup, and
 * key-value enumeration.
 */
using System.Collections.Generic;

namespace scuxq
{
    internal interface IPropertyBag
    {
        object this[string key] { get; }

        ICollection<string> Keys { get; }

        ICollection<object> Values { get; }

        bool ContainsKey(string key);

        IEnumerator<KeyValuePair<string, object>> GetEnumerator();
    }
}
