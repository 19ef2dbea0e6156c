using System;
using System.ComponentModel;

namespace Ant.SOA.Core.Utility
{
    /// <summary>
    /// 类型转换
    /// </summary>
    internal static class Convertor
    {
        /// <summary>
        /// Converts config text to T; text that does not convert gives defaultT.
        /// </summary>
        public static T ConvertType<T>(string text, T defaultT = default(T))
        {
            try
            {
                return (T)ConvertByType(text, typeof(T));
            }
            catch (Exception)
            {
                return defaultT;
            }
        }

        /// <summary>
        /// Converts a value to the given type through its invariant text; a value that cannot
        /// convert throws.
        /// </summary>
        public static object ConvertByType(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(value.ToString());
        }
    }
}
