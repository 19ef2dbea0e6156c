/*
 * Converts objects to an XML fragment by reflection and reads XmlNode content back into property
 * values. Both directions sort a type with CheckType into list, valuetype, nullable, string,
 * custom or enum, dispatch on that, and reject enums. Writing recurses through ToXml,
 * GetCustomObjXml and GetListObjXml, applies each property's SOAField rules, and raises failures
 * as SOAException with C1001 or C4000. There is no root element: each property becomes an element
 * named after it, and each list item an element named after its type's short name, the same names
 * the reading side selects. Scalars are read as trimmed strings and converted to the target type
 * only when they are set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Ant.SOA.Core.Attributes;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.Exceptions;
using System.Text.RegularExpressions;
using System.Xml;

namespace Ant.SOA.Core.Utility
{
    /// <summary>
    /// 序列化器
    /// </summary>
    [Obsolete("废弃的类_2012-4-24_以后采用契约序列化")]
    internal class Serializer
    {
        /// <summary>
        /// 序列化obj
        /// </summary>
        /// <param name="obj">需要序列化的对象</param>
        /// <param name="info">属性信息[用于属性验证，Info为null时不验证]</param>
        /// <returns></returns>
        public static string ToXml(object obj, PropertyInfo info = null)
        {
            // Only the required flag is checked before the null test below, so a required property
            // that is null or blank fails here with C1001 instead of being written as an empty
            // element.
            if (info != null)
            {
                var attr = GetFieldAttr(info);
                if (attr != null)
                {
                    if (attr.IsRequisite && (obj == null || string.IsNullOrWhiteSpace(obj.ToString())))
                    {
                        throw new SOAException(RspCodeParamError.C1001, string.Format("缺少参数:[{0}]", info.Name));
                    }
                }
            }

            if (obj == null) return "";

            // The runtime type is classified, not the declared one: a boxed int? arrives as Int32,
            // and a property declared as object dispatches on its actual value.
            Type objType = obj.GetType();
            switch (CheckType(objType).ToLower())
            {
                case "list":
                    return GetListObjXml(obj);
                case "valuetype":
                case "nullable":
                case "string":
                    return GetValueObjXml(obj, info);
                case "custom":
                    return GetCustomObjXml(obj, objType);
                // CheckType tests IsEnum before IsValueType, so enum values land here and are
                // refused instead of being written as value types.
                case "enum":
                    throw new SOAException(RspCodeAppError.C4000, "暂不支持Enum类型");
            }
            return "";
        }

        /// <summary>
        /// 获取值类型Xml
        /// </summary>
        /// <param name="info"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static string GetValueObjXml(object obj, PropertyInfo info)
        {
            // Stays "{0}" unless the attribute asks for CDATA or the special-character test
            // further down forces it; that test checks this value so a value is never wrapped
            // twice.
            string format = "{0}";

            if (info != null)
            {
                var attr = GetFieldAttr(info);
                if (attr != null)
                {
                    if (attr.IsRequisite && (obj == null || string.IsNullOrWhiteSpace(obj.ToString())))
                    {
                        throw new SOAException(RspCodeParamError.C1001, string.Format("缺少参数:[{0}]", info.Name));
                    }

                    if (attr.IsCdata)
                    {
                        format = "<![CDATA[{0}]]>";
                    }

                    // A required null has already thrown, so in practice the pattern runs only on
                    // non-null values, against obj.ToString(); IsMatch accepts a match anywhere in
                    // the text, so a pattern without anchors such as \d accepts "a1".
                    if ((attr.IsRequisite || obj != null) && !string.IsNullOrWhiteSpace(attr.Regex))
                    {
                        try
                        {
                            var r = new Regex(attr.Regex);
                            if (!r.IsMatch(obj.ToString()))
                            {
                                string msg = attr.RegexDesc;
                                if (string.IsNullOrWhiteSpace(msg)) msg = "不符合参数声明的正则";
                                throw new SOAException(RspCodeParamError.C1001, string.Format("参数[{0}]错误:[{1}]", info.Name, msg));
                            }
                        }
                        catch (SOAException ex)
                        {
                            // The mismatch thrown just above is caught here first and rethrown as
                            // C1001 with the same message; otherwise the general catch below would
                            // report it as a faulty pattern.
                            throw new SOAException(RspCodeParamError.C1001, ex.Message, ex);
                        }
                        catch (Exception ex)
                        {
                            // Anything else, such as an invalid pattern rejected by the Regex
                            // constructor, becomes C4000.
                            throw new SOAException(RspCodeAppError.C4000, "正则属性错误", ex);
                        }
                    }
                }
            }

            // Blank values give an empty string even when they are not required, so
            // whitespace-only text such as " " is never written.
            if (obj == null || string.IsNullOrWhiteSpace(obj.ToString())) return "";

            // A value containing any of the five XML special characters is wrapped in CDATA
            // instead of being escaped. A "]]>" inside the value is split across two sections so it
            // does not close the section early.
            if (format == "{0}" && (obj.ToString().Contains("&") || obj.ToString().Contains("<") || obj.ToString().Contains(">") || obj.ToString().Contains("'") || obj.ToString().Contains("\"")))
            {
                format = "<![CDATA[{0}]]>";
            }
            StringBuilder sb = new StringBuilder();
            // Example: a]]>b contains '>', so it gets CDATA and becomes
            // <![CDATA[a]]]]><![CDATA[>b]]>. Values go through ToString(), so numbers and dates
            // follow the current culture's format.
            sb.AppendFormat(format, obj.ToString().Replace("]]>", "]]]]><![CDATA[>"));
            return sb.ToString();
        }

        /// <summary>
        /// 获取自定义对象Xml
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="objType"></param>
        /// <returns></returns>
        private static string GetCustomObjXml(object obj, Type objType)
        {
            if (obj == null) return "";
            StringBuilder sb = new StringBuilder();

            // Each public property is written, null ones too, which give an empty element unless
            // required; passing the PropertyInfo lets ToXml apply that property's SOAField rules.
            // Example: {Id=5, Name=null} gives <Id>5</Id><Name></Name>.
            foreach (var item in objType.GetProperties())
            {
                object val = item.GetValue(obj, null);
                sb.AppendFormat("<{0}>", item.Name);
                sb.Append(ToXml(val, item));
                sb.AppendFormat("</{0}>", item.Name);
            }

            return sb.ToString();
        }

        /// <summary>
        /// 获取属性声明的特性
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private static SOAField GetFieldAttr(PropertyInfo info)
        {
            if (info == null) return null;

            // Only an attribute declared on the property itself counts (inherit is false), and of
            // several the first one returned is used.
            object[] val = info.GetCustomAttributes(typeof(SOAField), false);
            if (val.Length > 0)
                return val[0] as SOAField;
            else
                return null;
        }

        /// <summary>
        /// 获取列表类型的Xml
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static string GetListObjXml(object obj)
        {
            if (obj == null) return "";

            IEnumerable list = obj as IEnumerable;
            StringBuilder sb = new StringBuilder();
            // Items are written without a PropertyInfo, so no SOAField checks apply inside lists.
            // Example: List<int>{1,2} gives <Int32>1</Int32><Int32>2</Int32>, and Int32 is the
            // element name GetListObj selects when reading.
            foreach (var item in list)
            {
                // A null item has no type to name its element, so it is left out.
                if (item == null) continue;
                sb.AppendFormat("<{0}>", item.GetType().Name);
                sb.Append(ToXml(item));
                sb.AppendFormat("</{0}>", item.GetType().Name);
            }

            return sb.ToString();
        }

        /// <summary>
        /// 属性属于系统内核类型
        /// </summary>
        /// <param name="typeFullName"></param>
        /// <returns></returns>
        private static bool IsSystemType(string typeFullName)
        {
            if (string.IsNullOrWhiteSpace(typeFullName)) return false;

            return typeFullName.StartsWith("System.", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 将XmlNode转换为Object
        /// </summary>
        /// <param name="node"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        public static object ToObject(XmlNode node, PropertyInfo property)
        {
            // Blank content counts as absent, so the property is left unset instead of being set
            // to an empty value.
            if (node == null || string.IsNullOrWhiteSpace(node.InnerText.Trim()) || property == null) return null;

            Type valueType = property.PropertyType;

            switch (CheckType(valueType).ToLower())
            {
                case "list":
                    return GetListObj(node, property);
                case "valuetype":
                case "nullable":
                case "string":
                    return GetValueTypeObj(node);
                case "custom":
                    return GetCustomObj(node, property);
                case "enum":
                    throw new SOAException(RspCodeAppError.C4000, "暂不支持Enum类型");
            }

            return null;
        }

        /// <summary>
        /// 获取ValueType的Val
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private static object GetValueTypeObj(XmlNode node)
        {
            // Scalars come back as trimmed text, e.g. " 42 " gives "42"; conversion to the
            // property type happens later in SetPropertyVal or GetListObj.
            return node.InnerText.Trim();
        }

        /// <summary>
        ///  获取自定义类型的Val
        /// </summary>
        /// <param name="node"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        private static object GetCustomObj(XmlNode node, PropertyInfo property)
        {
            // The type is created by full name from the property's assembly; when CreateInstance
            // returns null, SetPropertyVal below does nothing and null is returned.
            var val = property.PropertyType.Assembly.CreateInstance(property.PropertyType.FullName, false);

            foreach (var item in property.PropertyType.GetProperties())
            {
                // Each property is read from the child element carrying its name, the same name
                // GetCustomObjXml writes; a missing or blank child leaves that property at its
                // default.
                XmlNode subNode = node.SelectSingleNode(item.Name);
                if (subNode == null || string.IsNullOrWhiteSpace(subNode.InnerText)) continue;

                var subObj = ToObject(subNode, item);

                SetPropertyVal(val, item, subObj);
            }

            return val;
        }

        /// <summary>
        /// 获取集合类型的Val
        /// </summary>
        /// <param name="node"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        internal static object GetListObj(XmlNode node, PropertyInfo property)
        {
            try
            {
                // An array is filled through an ArrayList; otherwise only the first generic argument
                // is used, so the property type must be a generic list type such as List<T>.
                bool isArray = property.PropertyType.IsArray;
                Type itemTypeInfo = isArray ? property.PropertyType.GetElementType() : property.PropertyType.GetGenericArguments()[0];
                IList listVal = isArray ? new ArrayList() : property.PropertyType.Assembly.CreateInstance(property.PropertyType.FullName, false) as IList;
                // This is thrown inside the try, so the catch below rewraps it as C4000, as it
                // does every other failure, including a non-generic, non-array property type whose
                // GetGenericArguments()[0] fails.
                if (listVal == null) throw new SOAException("反序列化失败[创建List<T>失败]");
                if (CheckType(itemTypeInfo) == "custom")
                {
                    // Item elements are selected by the item type's short name, e.g. Address for
                    // List<Address>, matching what GetListObjXml writes.
                    XmlNodeList nodes = node.SelectNodes(itemTypeInfo.Name);
                    // No matching items gives null rather than an empty list, so SetPropertyVal
                    // leaves the property untouched.
                    if (nodes == null || nodes.Count == 0) return null;

                    foreach (XmlNode item in nodes)
                    {
                        var itemValue = itemTypeInfo.Assembly.CreateInstance(itemTypeInfo.FullName, false);
                        // Blank item elements are skipped, so the result can hold fewer items than
                        // there were elements.
                        if (itemValue == null || item == null || string.IsNullOrWhiteSpace(item.InnerText)) continue;

                        foreach (var subProperty in itemTypeInfo.GetProperties())
                        {
                            var subXmlNode = item.SelectSingleNode(subProperty.Name);
                            var subValue = ToObject(subXmlNode, subProperty);
                            // Each non-null value is converted to the sub-property's type with
                            // Convertor.ConvertByType and set only when the sub-property has a
                            // setter.
                            if (subValue != null && subProperty.CanWrite)
                                subProperty.SetValue(itemValue, Convertor.ConvertByType(subValue, subProperty.PropertyType), null);
                        }

                        listVal.Add(itemValue);
                    }
                    // ArrayList.ToArray(itemTypeInfo) builds a typed array, e.g. int[] rather than
                    // object[], so it can be assigned to the array property.
                    return isArray ? ((ArrayList)listVal).ToArray(itemTypeInfo) : listVal;
                }
                else
                {
                    XmlNodeList nodes = node.SelectNodes(itemTypeInfo.Name);

                    // With no matching elements this branch gives null, like the custom branch.
                    if (nodes == null || nodes.Count == 0) return null;

                    foreach (XmlNode item in nodes)
                    {
                        string val = item.InnerText.Trim();
                        // Example: List<string> read from <String>a</String><String>b</String>
                        // gives [a, b]; each text is trimmed, then converted to the item type.
                        listVal.Add(Convertor.ConvertByType(val, itemTypeInfo));
                    }
                    return isArray ? ((ArrayList)listVal).ToArray(itemTypeInfo) : listVal;
                }
            }
            catch (Exception ex)
            {
                throw new SOAException(RspCodeAppError.C4000, "反序列化List<T>失败,不支持的类型", ex);
            }
        }

        /// <summary>
        /// 检查属性类型是否为SOA有效类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string CheckType(Type type)
        {
            // Order matters: enum comes before value type because enums are value types, and array
            // comes before the System test because string[] has the full name System.String[] and
            // would otherwise match "String".
            string typeFullName = type.FullName;
            if (string.IsNullOrWhiteSpace(typeFullName)) return "";

            if (type.IsEnum) return "enum";

            // Nullable<T> is a struct, so a type such as int? returns valuetype here.
            if (type.IsValueType) return "valuetype";

            // Arrays, such as string[], are lists of their items.
            if (type.IsArray) return "list";

            if (IsSystemType(typeFullName))
            {
                // These are substring tests on the full name, taken in the order List, Nullable,
                // String; e.g. System.Collections.Generic.List`1[[System.String, ...]] is list
                // because List is tested first.
                if (typeFullName.Contains("List"))
                    return "list";

                if (typeFullName.Contains("Nullable"))
                    return "nullable";

                if (typeFullName.Contains("String"))
                    return "string";
            }
            else
            {
                // Any type outside System namespaces that is not an enum, value type or array
                // counts as custom, e.g. a user-defined class.
                return "custom";
            }

            // A System reference type matching none of the names, e.g. System.Object, gets an
            // empty category, and every switch in this class ignores it.
            return "";
        }

        /// <summary>
        /// 设置对象属性
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="property"></param>
        /// <param name="val"></param>
        internal static void SetPropertyVal(object obj, PropertyInfo property, object val)
        {
            try
            {
                // A null value leaves the property unchanged and is not written as null; a
                // property without a setter is left as it is.
                if (obj == null || property == null || val == null || !property.CanWrite) return;

                // Scalars, which ToObject returns as trimmed strings, are converted to the
                // property type; custom objects and lists are already built and are assigned as
                // they are; enum and unrecognised types are skipped.
                switch (CheckType(property.PropertyType).ToLower())
                {
                    case "string":
                    case "valuetype":
                    case "nullable":
                        property.SetValue(obj, Convertor.ConvertByType(val, property.PropertyType), null);
                        break;
                    case "custom":
                    case "list":
                        property.SetValue(obj, val, null);
                        break;
                    default: break;
                }
            }
            catch (Exception ex)
            {
                throw new SOAException(RspCodeAppError.C4000, "反序列化出错[设置Property值失败]", ex);
            }
        }
    }
}
