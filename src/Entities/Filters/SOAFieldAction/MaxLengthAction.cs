/*
 * Rejects a non-null field value whose string form is longer than the MaxLength set on its
 * SOAField, throwing a parameter error; a MaxLength below 1 turns the check off.
 */
using Ant.SOA.Core.Entities.MetaData;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.Exceptions;
using Ant.SOA.Core.Utility;
namespace Ant.SOA.Core.Entities.Filters.SOAFieldAction
{
    internal class MaxLengthAction : ISOAFieldAction
    {
        public void Execute(EntityMetaData meta)
        {
            if (meta.FieldAttr.MaxLength < 1) return;
            if (meta.Entity == null) return;
            // Length < MaxLength + 1 means length <= MaxLength: with MaxLength 5, "abcde" passes
            // and "abcdef" throws.
            if (meta.Entity.ToString().Length < meta.FieldAttr.MaxLength + 1) return;

            throw new SOAException(ResponseCode.ParamError.C1001,string.Format("参数{0}长度不能超出{1}", meta.MetaName,meta.FieldAttr.MaxLength));
        }
    }
}
