/*
 * Queries the list of loaded entity assemblies held by EntityAssembly.Instance.
 */
using Ant.SOA.Core.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ant.SOA.Core.Entities;

namespace Ant.SOA.Core.SOAAssembly
{
    internal static class SOAAssemblyHelper
    {
        /// <summary>
        /// 通过命名空间获取程序集
        /// </summary>
        /// <param name="namespaceVal">程序集命名空间</param>
        /// <returns></returns>
        public static Assembly GetAssembly(string namespaceVal)
        {
            try
            {
                // Returns the first assembly whose full name starts with the given value, ignoring
                // case, so "A.B" also matches an assembly named "A.BC". No match gives null, and
                // any exception is also reported as null.
                return EntityAssembly.Instance.CurrentAssemblyList
                    .Find(p => p.FullName.StartsWith(namespaceVal, StringComparison.OrdinalIgnoreCase));//查询实体程序集
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Collects, without duplicates, each type namespace containing ".Entities", with every
        /// ".Entities" occurrence removed, so "A.B.Entities.Sub" yields "A.B.Sub". Exceptions from
        /// GetTypes are not caught here.
        /// </summary>
        public static List<string> GetImportNamespaceList()
        {
            List<Assembly> assemblyList = EntityAssembly.Instance.CurrentAssemblyList;
            List<string> importNsList = new List<string>();
            foreach(Assembly item in assemblyList)
            {
                Type[] types = item.GetTypes();
                foreach(Type t in types.Where(p=>p.Namespace != null && p.Namespace.Contains(".Entities")))
                {
                    if (string.IsNullOrWhiteSpace(t.Namespace)) continue;
                    string ns = t.Namespace.Replace(".Entities", "");
                    if (!importNsList.Any(p => p.Equals(ns))) importNsList.Add(ns);
                }
            }
            return importNsList;
        }

    }
}
