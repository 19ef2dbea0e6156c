/*
 * Finds the business method for a request header by reflection and invokes it. GetBusinessMethod
 * matches SOAMethod attributes by name and version, falling back to the plain method name when the
 * version is 1 or lower. GetSOAResponse calls it and invokes the found method as static, with the
 * request body and response header, unwrapping reflection's wrapper exception.
 */
using System;
using System.Linq;
using Ant.SOA.Core.Entities;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.Exceptions;
using Ant.SOA.Core.Respond;
using Ant.SOA.Interface.Attributes;

namespace Ant.SOA.Core.Utility
{
    internal static class HandlerUtility
    {
        /// <summary>
        /// 获取指定类型的自定义属性
        /// </summary>
        /// <typeparam name="T">指定的属性类型</typeparam>
        /// <param name="type">指定类型</param>
        internal static T GetCustomAttr<T>(Type type) where T : Attribute
        {

            // Returns null for a null type, for no match, or for any reflection error. Inherited
            // attributes are not searched.
            if (type == null) return null;
            try
            {
                System.Collections.ICollection attMethods = type.GetCustomAttributes(typeof(T), false);
                if (attMethods.Count == 0) return null;
                return attMethods.OfType<T>().ToArray()[0];
            }
            catch (Exception)
            {

                return null;
            }
        }

        /// <summary>
        /// 获取方法的参数类型
        /// </summary>
        internal static System.Reflection.MethodInfo GetBusinessMethod(Type businessType, RequestHeaderEntity header)
        {
            if (businessType == null || header == null || string.IsNullOrWhiteSpace(header.MethodName))
                return null;

            var methods = businessType.GetMethods();  //反射找到方法
            //获取方法的SOA自定义属性
            var methodsAttrList = methods.SelectMany(methodInfo => methodInfo.GetCustomAttributes(typeof(SOAMethod), false)).Cast<SOAMethod>().ToList();
            // Rejects any two SOAMethod attributes, across all public methods, that share a name
            // (ignoring case) and a version but differ in MethodKey. Attributes with the same
            // MethodKey may repeat.
            if (methodsAttrList.Select(apiMethod => methodsAttrList.FindAll(li => li.Name.ToLower() == apiMethod.Name.ToLower() && li.Version == apiMethod.Version && li.MethodKey != apiMethod.MethodKey)).Any(li => li.Count > 0))
            {
                throw new Exception("配置方法中不能包含相同名字和版本");
            }
            //找到指定请求方法对应的方法属性信息（优先）
            var currAPIMethod = methodsAttrList.Find(a => a.Name.ToLower() == header.MethodName.ToLower() && a.Version == header.MethodVersion);
            if (currAPIMethod == null)
            {
                // The name-only fallback applies only for versions of 1 or lower. For example,
                // "Query" v2 with no attribute match throws, while "query" v1 returns the first
                // public method named Query, ignoring case.
                if (header.MethodVersion > 1)
                    throw new Exception("请求方法不存在");
                //如果未找到则找方法名与请求方法名相同的方法
                foreach (var info in methods.Where(p => p.Name.ToLower() == header.MethodName.ToLower()))
                {
                    return info;
                }
            }
            //找到方法属性信息对应的方法信息
            return methods.Select(info => new { info, attList = info.GetCustomAttributes(typeof(SOAMethod), false).ToList().Cast<SOAMethod>() }).Select(a => new { a, m = a.attList.ToList().Find(p => p.Name.ToLower() == header.MethodName.ToLower() && p.Version == header.MethodVersion) }).Where(a => a.m != null).Select(a => a.a.info).FirstOrDefault() ??
                methods.Select(info => new { info, attList = info.GetCustomAttributes(typeof(SOAMethod), false) }).Select(a => new { a, findMethod = a.attList.Cast<SOAMethod>().ToList().Find(p => currAPIMethod != null && p.MethodKey == currAPIMethod.MethodKey) }).Where(a => a.findMethod != null).Select(a => a.a.info).FirstOrDefault();
        }

        /// <summary>
        /// 把json数据转成对应对象给反射的业务类使用
        /// </summary>
        internal static IResonseEntity GetSOAResponse(Type businessType, ISOARespond soaRespond)
        {
            System.Reflection.MethodInfo businessMethod = GetBusinessMethod(businessType, soaRespond.Request.Header);
            if (businessMethod == null) throw new SOAException(ResponseCode.MessageError.C6005, "未找到方法");
            try
            {
                // The target is null, so the business method must be static and take (body,
                // response header) in that order.
                return (IResonseEntity)businessMethod.Invoke(null, new object[] { soaRespond.Request.Body ,soaRespond.ResponseHeader});
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                // Rethrows the business method's own exception rather than the reflection wrapper.
                // The wrapper is rethrown only when it has no inner exception.
                var rawException = ex.InnerException;
                if(rawException != null)
                {
                    throw rawException;
                }

                throw;
            }
        }
    }
}
