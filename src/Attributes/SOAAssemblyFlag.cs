/*
 * Marker attribute for assemblies: not inherited, visible to COM, and it carries no data.
 */
using System;
using System.Runtime.InteropServices;

namespace Ant.SOA.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    [ComVisible(true)]
    internal sealed class SOAAssemblyFlag : Attribute
    {
        public SOAAssemblyFlag()
            : base()
        {
        }
    }
}
