// Stand-in for Unity IAP's UnityEngine.Purchasing.IDs: a product's id in each named store.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        /// <summary>
        /// No Add here, unlike Unity's IDs, so this stays empty.
        /// </summary>
        private readonly Dictionary<string, string> _byStore = new Dictionary<string, string>();

        internal string IdFor(string store)
        {
            string id;
            return _byStore.TryGetValue(store, out id) ? id : null;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _byStore.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
