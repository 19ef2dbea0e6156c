using System;
using System.Collections.Generic;
using System.Dynamic;

namespace Ant.SOA.Core.DynamicEntity
{
    /// <summary>
    /// Wraps a EntityDataDictionary and makes it available as a dynamic interface to
    /// expose keys as properties.
    /// </summary>
    public class DynamicEntityDictionary: DynamicObject
    {
        private readonly EntityDataDictionary _entityData;
        /// <summary>
        /// Starts with an empty dictionary, so member reads see no keys.
        /// </summary>
        public DynamicEntityDictionary()
        {
            this._entityData = new EntityDataDictionary();
        }

        /// <summary>
        /// The thunk is invoked once here; a null result is stored without a check.
        /// </summary>
        public DynamicEntityDictionary(Func<EntityDataDictionary> dataThunk)
        {
            if (dataThunk == null)
                throw new ArgumentNullException("dataThunk");

            this._entityData = dataThunk();
        }

        public DynamicEntityDictionary(EntityDataDictionary entityData)
        {
            if (entityData == null)
                throw new ArgumentNullException("entityData");

            this._entityData = entityData;
        }

        /// <summary>
        /// Indexer property to get a lookup value by string value.
        /// </summary>
        public object this[string name]
        {
            // Missing keys read as null instead of throwing.
            get
            {
                object result;
                _entityData.TryGetValue(name, out result);
                return result;
            }
            set
            {
                _entityData[name] = value;
            }
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return _entityData.Keys;
        }

        /// <summary>
        /// Reads a property from the dictionary
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // A missing member reaches the dictionary's own indexer, so its behaviour on unknown
            // keys applies here; nested lists and dictionaries are wrapped before return, and true
            // is always returned.
            result = new DynamicMemberReader().TryGetMember(this._entityData[binder.Name]);
            return true;
        }
        /// <summary>
        /// Writes a value into the dictionary
        /// </summary>
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            // Setting adds or overwrites the key; the value is stored as given, not wrapped.
            _entityData[binder.Name] = value;
            return true;
        }
    }

}
