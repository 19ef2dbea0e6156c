/*
 * Converts objects to and from JSON text with DataContractJsonSerializer, passing the bytes
 * through an in-memory stream as UTF-8. Writing uses the runtime type of the value, while reading
 * uses the type the caller names, so both sides must agree on the data contract. In every method,
 * null or blank input returns early and never reaches the serializer.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;

namespace Ant.SOA.Core.Utility.Serialization {
    /// <summary>
    /// Json格式序列化帮助类
    /// </summary>
    internal static class JsonSerializer {
        /// <summary>
        /// 获取Json字符串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string GetJSON(object obj) {
            if (obj == null)
                return "";

            string json;
            // The serializer is built from obj.GetType() rather than the declared type, so a
            // derived instance is written with its own members.
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(obj.GetType());

            using (MemoryStream stream = new MemoryStream()) {
                serializer.WriteObject(stream, obj);
                // ToArray copies only the bytes written, not the whole buffer, so the string has
                // no trailing zero characters.
                json = Encoding.UTF8.GetString(stream.ToArray());
                stream.Close();
            }

            return json;
        }

        /// <summary>
        /// 将Json字符串转为实体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        public static T GetObject<T>(string jsonString) {
            // Blank input gives default(T): null for a reference type, 0 for int.
            if (string.IsNullOrWhiteSpace(jsonString)) {
                return default(T);
            }
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));

            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString))) {
                T obj = (T)serializer.ReadObject(stream);
                stream.Close();
                return obj;
            }
        }

        /// <summary>
        /// 将Json字符串转为实体
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        public static object GetObject(string jsonString, Type objType) {
            if (string.IsNullOrWhiteSpace(jsonString)) {
                return null;
            }
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(objType);

            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString))) {
                object obj = serializer.ReadObject(stream);
                stream.Close();
                return obj;
            }
        }
    }
}
