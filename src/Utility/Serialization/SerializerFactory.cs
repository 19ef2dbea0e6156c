/*
 * Extension methods that pick the JSON or XML helper by a SerializerType argument, which defaults
 * to JSON, and pass the object or string on unchanged. Any other SerializerType value returns an
 * empty string, null or default(T) without throwing, so the caller gets the same result as for a
 * null input.
 */
using System;
using System.Web.Script.Serialization;

namespace Ant.SOA.Core.Utility.Serialization {
    /// <summary>
    /// 序列化工厂类
    /// </summary>
    public static class SerializerFactory {
        /// <summary>
        /// 对象转序列化字符串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ToSerialize(this object obj, SerializerType type = SerializerType.JSON)
        {
            switch (type) {
                case SerializerType.JSON:
                    return JsonSerializer.GetJSON(obj);
                case SerializerType.XML:
                    return XmlSerializer.GetXML(obj);
                default:
                    return "";
            }
        }

        /// <summary>
        /// 序列化字符串转为对象
        /// </summary>
        /// <param name="objString"></param>
        /// <param name="objType"></param>
        /// <returns></returns>
        public static object ToObject(this string objString, Type objType, SerializerType type = SerializerType.JSON) {
            // ToObject("", t) returns null on the JSON path, while the XML path passes the empty
            // string straight to DataContractSerializer.
            switch (type) {
                case SerializerType.JSON:
                    return JsonSerializer.GetObject(objString, objType);
                case SerializerType.XML:
                    return XmlSerializer.GetObject(objString, objType);
                default:
                    return null;
            }
        }

        /// <summary>
        /// 序列化字符串转为对象
        /// </summary>
        /// <param name="objString"></param>
        /// <returns></returns>
        public static T ToObject<T>(this string objString, SerializerType type = SerializerType.JSON) {
            switch (type) {
                case SerializerType.JSON:
                    // For a value type such as int, blank JSON input comes back as 0, not as an
                    // error.
                    return JsonSerializer.GetObject<T>(objString);
                case SerializerType.XML:
                    return XmlSerializer.GetObject<T>(objString);
                default:
                    return default(T);
            }
        }
    }
}
