using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace Ant.SOA.Core.DynamicEntity
{
    /// <summary>
    /// You must derive from JavaScriptConverter and override the following members:
    /// Deserialize
    /// Serialize
    /// SupportedTypes
    /// </summary>
    internal class DynamicJsonConverter : JavaScriptConverter
    {

        /// <summary>
        /// This method deserializes a dictionary of data into an instance of the object type
        /// specified by the type parameter.  It's our job to populate the members of the
        /// returned object with the data in the dictionary.
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="type"></param>
        /// <param name="serializer"></param>
        /// <returns></returns>
        public override object Deserialize(IDictionary<string, object> dictionary, Type type,
                                           JavaScriptSerializer serializer)
        {
            if (dictionary == null)
                throw new ArgumentNullException("dictionary");

            // Only requests for plain object are turned into dynamic dictionaries; any other
            // target type yields null.
            if (type == typeof (object))
            {
                return new DynamicEntityDictionary(new EntityDataDictionary(dictionary));
            }
            return null;
        }

        /// <summary>
        /// We don't actually use this converter for serializing objects, so serialization is not supported
        /// </summary>
        /// <param name="obj">The object that is to be serialized.</param>
        /// <param name="serializer">The JavaScriptSerializer closer. If your extensions want to manipulate the serialization engine on the fly, by
        ///             for instance adding converters and/or changeing the recursion limit, they can use this object.</param>
        /// <returns>
        /// A serialized version of the object graph.
        /// </returns>
        public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer)
        {
            // Converter is for reading only; serializing through it always throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// This is called by the JavaScriptSerializer to find out which types we're including
        /// support for in this converter.
        /// </summary>
        public override IEnumerable<Type> SupportedTypes
        {
            // Registering for object makes the serializer route every JSON object through
            // Deserialize above.
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<Type>(new List<Type>(new Type[] {typeof (object)})); }
        }

        /// <summary>
        /// A convenience method for creating and using a DynamicJsonConverter.  Once this method is called, future
        /// requests to deserialize an object graph will include support for dynamic objects.
        /// </summary>
        /// <param name="json">The JSON encoded string to deserialize an object graph from</param>
        /// <returns>A dynamic representation of the object graph specified in the supplied JSON string.</returns>
        public static object ToObject(string json)
        {
            // A fresh serializer per call keeps the converter registration local to this call.
            try
            {
                var jsonSerializer = new JavaScriptSerializer();
                jsonSerializer.RegisterConverters(new[] { new DynamicJsonConverter() });
                return jsonSerializer.Deserialize(json, typeof(object));
            }
            catch (Exception)
            {
                // Any parse failure, including malformed or null input, yields an empty dynamic
                // dictionary rather than an exception.
                return new DynamicEntityDictionary();
            }           
        }
    }
}
