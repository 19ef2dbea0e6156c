using System.Collections.Generic;

namespace Ant.SOA.Core.DynamicEntity
{
    /// <summary>
    /// The string-keyed members of one parsed JSON object.
    /// </summary>
    public class EntityDataDictionary : Dictionary<string, object>
    {
        public EntityDataDictionary()
        {
        }

        public EntityDataDictionary(IEnumerable<KeyValuePair<string, object>> data)
        {
            foreach (var pair in data)
            {
                this[pair.Key] = pair.Value;
            }
        }
    }
}
