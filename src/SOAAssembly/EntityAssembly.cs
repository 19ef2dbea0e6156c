/*
 * Lazily created singleton listing the assemblies loaded in the current AppDomain whose full name
 * starts with the SOA contract prefix, ignoring case. The list is taken once, on first access, so
 * assemblies loaded later are not in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ant.SOA.Core.Utility;

namespace Ant.SOA.Core.SOAAssembly
{
    internal class EntityAssembly
    {
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Marked volatile so that, together with the lock, the double-checked creation in Instance
        /// publishes a fully built object.
        /// </summary>
        private static volatile EntityAssembly _instance;

        private EntityAssembly()
        {
            this.CurrentAssemblyList = AppDomain.CurrentDomain.GetAssemblies().ToList().FindAll(p => p.FullName.StartsWith(SOAConst.SOANamespacePrefixContract, StringComparison.OrdinalIgnoreCase));
        }
        internal static EntityAssembly Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        // The second check inside the lock stops two threads that both saw null
                        // from creating two instances.
                        if (_instance == null)
                        {
                            _instance = new EntityAssembly();
                        }
                    }
                }
                return _instance;
            }
        }
        public List<Assembly> CurrentAssemblyList { get; private set; }
    }
}
