/*
 * Checks a non-null field value's string form against the Regex pattern on its SOAField, and skips
 * the check when the pattern is blank. A pattern that fails to compile becomes an application
 * error, and a value that does not match becomes a parameter error whose message uses RegexDesc.
 */
using System;
using System.Text.RegularExpressions;
using Ant.SOA.Core.Entities.MetaData;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.Exceptions;
using Ant.SOA.Core.Utility;
namespace Ant.SOA.Core.Entities.Filters.SOAFieldAction
{
    internal class RegexAction : ISOAFieldAction
    {
        public void Execute(EntityMetaData meta)
        {
            if (meta.Entity == null) return;
            if (string.IsNullOrWhiteSpace(meta.FieldAttr.Regex)) return;

            string desc = string.Format("参数:{0}不满足正则[{1}]规则",meta.MetaName,meta.FieldAttr.RegexDesc);
            Regex regex;
            try
            {
                // The pattern is compiled again on every call.
                regex = new Regex(meta.FieldAttr.Regex);
            }
            catch (Exception ex)
            {
                throw new SOAException(ResponseCode.AppError.C4000, "正则声明错误", ex);
            }
            // IsMatch is unanchored, so without ^ and $ a value passes if any substring matches.
            if (!regex.IsMatch(meta.Entity.ToString()))
            {
                throw new SOAException(ResponseCode.ParamError.C1003, desc);
            }
        }
    }
}
