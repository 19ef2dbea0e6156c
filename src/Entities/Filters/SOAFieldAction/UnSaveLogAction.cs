/*
 * Clears a field flagged UnSaveLog by setting its property on the parent object to null.
 */
using Ant.SOA.Core.Entities.MetaData;
using Ant.SOA.Core.Utility;

namespace Ant.SOA.Core.Entities.Filters.SOAFieldAction
{
    class UnSaveLogAction : ISOAFieldAction
    {
        public void Execute(EntityMetaData meta)
        {
            if (!meta.FieldAttr.UnSaveLog) return;
            if (meta.EntityType==null) return;
            // Value-type properties are skipped because they cannot hold null.
            if (meta.EntityType.IsValueType) return;
            if (meta.MetaProperty==null || meta.FatherObj==null ) return;

            meta.MetaProperty.SetValue(meta.FatherObj,null,null);
        }
    }
}
