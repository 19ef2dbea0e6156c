/*
 * Finds the business class named by the SOABusiness attribute on the handler type and, at
 * construction, gets the response entity from HandlerUtility using that class and the respond
 * object.
 */
using System;
using Ant.SOA.Core.Entities;
using Ant.SOA.Core.Utility;
using Ant.SOA.Interface.Attributes;

namespace Ant.SOA.Core.Respond
{
    class SOABusinessInvoker : ISOABusinessInvoker
    {
        private Type HandlerType { get; set; }
        public SOABusinessInvoker(ISOARespond soaRespond)
        {
            HandlerType = soaRespond.HandlerType;
            // HandlerType must be set first, because GetBusinessClass reads it; the response is
            // computed only once, here.
            ResponseEntity = HandlerUtility.GetSOAResponse(GetBusinessClass(), soaRespond);
        }

        private Type GetBusinessClass()
        {
            var attr = HandlerUtility.GetCustomAttr<SOABusiness>(HandlerType);
            // Both asserts check the attribute and then its ClassType before ClassType is
            // returned.
            Assert.SOADebugger.AssertIsNotNull(attr, new Exceptions.SOAException("未声明SOABusiness"));
            Assert.SOADebugger.AssertIsNotNull(attr.ClassType, new Exceptions.SOAException("声明SOABusiness未给ClassType赋值"));
            return attr.ClassType;
        }

        public IResonseEntity ResponseEntity { get; private set; }
    }
}
