/*
 * A dictionary that keeps every value added under a key.
 */
using System.Collections.Generic;

namespace DRARITEC.Generic {
    public class MultiValueDictionary<TKey, TValue> : Dictionary<TKey, List<TValue>> {
        public void Add(TKey key, TValue value) {
            List<TValue> values;
            if (!TryGetValue(key, out values)) {
                values = new List<TValue>();
                Add(key, values);
            }
            values.Add(value);
        }
    }
}
