/*
 * Base64-decodes the text of a simple, reference-typed field and writes the decoded string back to
 * that property on its parent object.
 */
using Ant.SOA.Core.Entities.MetaData;
using Ant.SOA.Core.Utility;

namespace Ant.SOA.Core.Entities.Filters.SOAFieldAction
{
    /// <summary>
    /// 将对应的实体数据进行解码
    /// </summary>
    internal class Base64DecodeAction : ISOAFieldAction
    {
        public void Execute(EntityMetaData meta)
        {
            // Skips missing type, property or parent, value types, types that TypeHelper.IsComplex
            // accepts, and null values; the decoded string replaces the property's value.
            if (meta.EntityType == null) return;
            if (meta.MetaProperty == null || meta.FatherObj == null) return;
            if (meta.EntityType.IsValueType) return;
            if (TypeHelper.IsComplex(meta.EntityType)) return;
            if (meta.Entity == null) return;
            var decodedValue = UtilTools.Base64Decode(meta.Entity.ToString());
            meta.MetaProperty.SetValue(meta.FatherObj, decodedValue, null);
        }
    }
}
