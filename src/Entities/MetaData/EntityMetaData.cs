/*
 * Describes one node of an entity's metadata tree: the value, its type, its SOAField attribute,
 * the property and parent object it was read from, and child nodes for properties and list items.
 * Each operation hands the node to the shared ActionChain instance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Ant.SOA.Core.Attributes;
using Ant.SOA.Core.Entities.Filters.SOAFieldAction;
using Ant.SOA.Core.Utility;

namespace Ant.SOA.Core.Entities.MetaData
{
    sealed class EntityMetaData
    {
        public object Entity { get; set; }
        public Type EntityType { get; set; }
        public SOAField FieldAttr { get; set; }
        public List<EntityMetaData> AdditionalData { get; set; }
        public List<EntityMetaData> GenericArgumentData { get; set; }
        public string MetaName { get; set; }
        public PropertyInfo MetaProperty { get; set; }
        /// <summary>
        /// EntityMetaDataProvider fills this only for fields flagged UnSaveLog or Base64Encode.
        /// </summary>
        public object FatherObj { get; set; }

        public void Check()
        {
            ActionChain.Instance.Check(this);
        }
        public void Filter()
        {
            ActionChain.Instance.Filter(this);
        }
        public void Encode()
        {
            ActionChain.Instance.Encode(this);
        }

        public void Decode()
        {
            ActionChain.Instance.Decode(this);
        }

    }
}
