/*
 * Converts values read from an entity dictionary into forms that suit dynamic access. Nested
 * string-keyed maps become DynamicEntityDictionary, and lists are converted element by element,
 * recursively.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Ant.SOA.Core.DynamicEntity
{
    internal class DynamicMemberReader
    {
        public object TryGetMember(object entity = null)
        {
            try
            {
                var result = entity;
                if (result == null)
                    return null;

                // is this a DynamicEntityDictionary type?
                if (result is DynamicEntityDictionary)
                    return result;

                // An ArrayList becomes a List<object>, which the next test then converts element
                // by element.
                if (result is ArrayList)
                {
                    result = HandleArrayList(result as ArrayList);
                }
                if (result is List<Object>)
                {
                    result = HandleList(result as List<Object>);
                }

                // Any sequence of string-keyed pairs is wrapped, such as a Dictionary<string,
                // object>. A list produced above never matches this test.
                if (result is IEnumerable<KeyValuePair<string, object>>)
                {
                    result = HandleDictionary(result as IEnumerable<KeyValuePair<string, object>>);
                }
                return result;
            }
            catch (Exception)
            {
                // On any failure the value is returned unchanged.
                return entity;
            }
        }

        private object HandleDictionary(IEnumerable<KeyValuePair<string, object>> dictionary)
        {
            return new DynamicEntityDictionary(new EntityDataDictionary(dictionary));
        }

        private object HandleList(IEnumerable<object> result)
        {
            // Each element goes back through TryGetMember, so a list of maps becomes a list of
            // DynamicEntityDictionary.
            return result.Select(TryGetMember).ToList();
        }

        private object HandleArrayList(ArrayList result)
        {
            return new List<object>(result.ToArray());
        }
    }
}
