/*
 * Enum attribute that can be applied several times, each holding a Start number and a Name; both
 * are plain properties with no checks, defaulting to zero and null.
 */
using System;

namespace Ant.SOA.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Enum, AllowMultiple = true, Inherited = false)]
    public class SOAResponseCode : Attribute
    {
        int _start;
        String _name;

        public int Start
        {
            get { return _start; }
            set { _start = value; }
        }
        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
