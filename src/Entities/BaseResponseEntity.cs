/*
 * Base for response types, with two members marked obsolete that map between the entity and XML
 * through Serializer. SetEntity fills public properties from same-named child nodes of a body
 * node. ToXml wraps Serializer.ToXml output in a Body element that names the type and its
 * assembly.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using Ant.SOA.Core.Utility;

namespace Ant.SOA.Core.Entities
{
    //基础响应实体
    [DataContract]
    public abstract class BaseResponseEntity : IResonseEntity
    {
        [Obsolete("废弃的方法")]
        public void SetEntity(XmlNode nodeBody)
        {
            var properties = this.GetType().GetProperties();
            foreach (PropertyInfo property in properties)
            {
                var node = nodeBody.SelectSingleNode(property.Name);

                // A property whose node is missing or holds only whitespace keeps its current
                // value; a null conversion result is skipped the same way.
                if (node == null || String.IsNullOrWhiteSpace(node.InnerText.Trim()))
                {
                    continue;
                }

                var val = Serializer.ToObject(node, property);

                if (val == null) continue;
                Serializer.SetPropertyVal(this, property, val);
            }

            return;
        }

        [Obsolete("废弃的方法")]
        public String ToXml()
        {
            var type = GetType();
            var sb = new StringBuilder();
            // The Type and Assembly attributes carry the full type name and the full assembly
            // name.
            sb.AppendFormat("<Body Type=\"{0}\" Assembly=\"{1}\">", type.FullName, type.Assembly.FullName);
            sb.Append(Serializer.ToXml(this, null));
            sb.Append("</Body>");

            return sb.ToString();
        }
    }
}
