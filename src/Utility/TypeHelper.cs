/*
 * Extension helpers that classify a type by reflection and by its full name: whether it can hold
 * null, whether it converts from string, whether it is a generic list, and whether it lies outside
 * the System namespaces. None of them keeps state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ant.SOA.Core.Utility
{
    internal static class TypeHelper
    {
        /// <summary>
        /// 判断某一类型是否为可空类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool IsNullable<T>(this T obj)
        {
            if (obj == null)
                return true;

            // The static type T is tested, not the value's runtime type: IsNullable<object>(5) is
            // true, while with T as int, 5.IsNullable() is false.
            Type type = typeof(T);
            if (!type.IsValueType)
                return true;

            return Nullable.GetUnderlyingType(type) != null;
        }

        /// <summary>
        /// 判断某一类型是否为可空类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsNullable(this Type type)
        {
            if (!type.IsValueType)
                return true;

            return Nullable.GetUnderlyingType(type) != null;
        }

        /// <summary>
        /// 判断该类型是否为复合类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsComplex(this Type type)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            // Example: int has a converter that accepts strings, so it is not complex; a type with
            // only the base TypeConverter is complex.
            return !converter.CanConvertFrom(typeof(string));
        }

        /// <summary>
        /// 判断该类型是否为一个列表类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsList(this Type type)
        {
            // Only List<T> and IList<T> themselves match, by their generic definition names, so
            // int[], ICollection<T> or a class deriving from List<T> give false.
            var typeName = GetTypeStartName(type);
            var listName = GetTypeStartName(typeof(List<object>));
            var iListName = GetTypeStartName(typeof(IList<object>));
            if (typeName.Equals(listName))
            {
                return true;
            }
            else
            {
                if (typeName.Equals(iListName))
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// 判断是否不是系统元类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsCustom(this Type type)
        {
            return !type.FullName.StartsWith("system.", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 获取类型名称，去除最外层的类型参数
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        static string GetTypeStartName(Type type)
        {
            // Example: System.Collections.Generic.List`1[[System.Int32, ...]] gives
            // System.Collections.Generic.List`1, the same result for every T.
            return type.FullName.Split('[')[0];
        }
    }
}
