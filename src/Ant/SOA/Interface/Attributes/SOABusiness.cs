/*
 * Marks a class as an SOA business handler and carries the ClassType it names. The internal
 * constructor copies ClassType from the SOABusiness attribute already declared on a given handler
 * type.
 */
using System;
using Ant.SOA.Core.Assert;
using Ant.SOA.Core.Exceptions;

namespace Ant.SOA.Interface.Attributes
{
    /// <summary>
    /// SOA类型
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class SOABusiness:Attribute
    {
        public SOABusiness()
        {
            
        }

        internal SOABusiness(Type handlerType)
        {
            // A null handlerType throws the given SOAException before any reflection runs.
            SOADebugger.AssertIsNotNull(handlerType, new SOAException("handler类型为null"));

            object[] attrs = handlerType.GetCustomAttributes(typeof(SOABusiness), false);
            // Inherited attributes are not searched. A type without the attribute leaves ClassType
            // null.
            if (attrs.Length > 0)
            {
                SOABusiness attr = attrs[0] as SOABusiness;
                if (attr != null)
                {
                    this.ClassType = attr.ClassType;
                }
            }
        }

        #region 属性
        /// <summary>
        /// SOA类型
        /// </summary>
        public Type ClassType { get; set; }
        #endregion 属性

    }
}
