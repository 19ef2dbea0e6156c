/*
 * Searches the assemblies loaded in the current application domain for the first whose full name
 * starts with "log4net", ignoring case.
 */
using System;
using System.Linq;

namespace Ant.SOA.Core.Utility
{
    internal static class LogUtil
    {
        public static void Log()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            var logAssembly =
                assemblies.ToList().Find(p => p.FullName.StartsWith("log4net", StringComparison.OrdinalIgnoreCase));
        }
    }
}
