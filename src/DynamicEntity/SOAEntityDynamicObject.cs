/*
 * Wraps any non-null object so that dynamic member reads and the string indexer resolve to its
 * public properties by case-insensitive name. The reflection data is taken once, at construction,
 * and reused for every lookup.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using Microsoft.CSharp.RuntimeBinder;

namespace Ant.SOA.Core.DynamicEntity
{
    public class SOAEntityDynamicObject : DynamicObject
    {
        private readonly object _obj;
        private readonly List<PropertyInfo> _objProperties;

        public SOAEntityDynamicObject(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            _obj = obj;
            _objProperties = obj.GetType().GetProperties().ToList();
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // If two property names differ only in case, the first one in the list wins.
            var property = _objProperties.Find(p => p.Name.Equals(binder.Name, StringComparison.OrdinalIgnoreCase));
            if (property != null)
            {
                result = property.GetValue(_obj, null);
                return true;
            }
            result = null;
            // Returning false makes a dynamic read of an unknown name throw RuntimeBinderException
            // at the call site.
            return false;
        }

        public object this[string name]
        {
            get
            {
                try
                {
                    // A C# runtime binder is built only to carry the name into TryGetMember. An
                    // unknown name gives null, and any exception, such as a property getter
                    // throwing, also gives null.
                    var binder = (GetMemberBinder)Microsoft.CSharp.RuntimeBinder.Binder.GetMember(CSharpBinderFlags.None, name, typeof(object),
                        new[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) });
                    object result;
                    TryGetMember(binder, out result);
                    return result;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
    }
}
