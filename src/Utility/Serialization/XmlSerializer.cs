/*
 * Performs the same round trip as the JSON helper, but with DataContractSerializer, writing and
 * parsing XML through a UTF-8 in-memory stream. Writing uses the runtime type of the value;
 * reading uses the type the caller gives. Only the writer guards its input: a null object gives an
 * empty string.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;

namespace Ant.SOA.Core.Utility.Serialization {
    /// <summary>
    /// XML格式序列化帮助类
    /// </summary>
    internal static class XmlSerializer {
        /// <summary>
        /// 获取Xml字符串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string GetXML(object obj) {
            if (obj == null)
                return "";

            string xml;
            DataContractSerializer serializer = new DataContractSerializer(obj.GetType());

            using (MemoryStream stream = new MemoryStream()) {
                serializer.WriteObject(stream, obj);
                xml = Encoding.UTF8.GetString(stream.ToArray());
                stream.Close();
            }

            return xml;
        }

        /// <summary>
        /// 将XML字符串，转为实体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xmlString"></param>
        /// <returns></returns>
        public static T GetObject<T>(string xmlString) {
            // There is no blank test here. A null string makes Encoding.GetBytes throw
            // ArgumentNullException, and an empty one hands ReadObject an empty stream.
            var serializer = new DataContractSerializer(typeof(T));

            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(xmlString))) {
                T obj = (T)serializer.ReadObject(stream);
                stream.Close();
                return obj;
            }
        }

        /// <summary>
        /// 将XML字符串，转为实体
        /// </summary>
        /// <param name="xmlString"></param>
        /// <returns></returns>
        public static object GetObject(string xmlString, Type objType) {
            // The root element must match the contract of objType, or ReadObject throws a
            // SerializationException.
            DataContractSerializer serializer = new DataContractSerializer(objType);

            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(xmlString))) {
                object obj = serializer.ReadObject(stream);
                stream.Close();
                return obj;
            }
        }
    }
}
