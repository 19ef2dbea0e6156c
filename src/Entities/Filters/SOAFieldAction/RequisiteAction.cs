/*
 * Throws a parameter error naming the field when a field marked IsRequisite has a null value.
 */
using System;
using Ant.SOA.Core.Entities.MetaData;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.Exceptions;
using Ant.SOA.Core.Utility;

namespace Ant.SOA.Core.Entities.Filters.SOAFieldAction
{
    class RequisiteAction : ISOAFieldAction
    {
        public void Execute(EntityMetaData meta)
        {
            if (!meta.FieldAttr.IsRequisite) return;
            // Only null counts as missing, so an empty string passes.
            if (meta.Entity != null) return;

            throw new SOAException(ResponseCode.ParamError.C1001, String.Format("参数{0}不能为空",meta.MetaName));

        }
    }
}
