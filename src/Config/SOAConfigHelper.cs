/*
 * Reads and validates settings on the SOAConfig singleton and parses XML configuration text.
 * GetConfigRoot turns a config string into its Ant.SOA.Interface root node. The GetConfigNodeValue
 * and GetConfigNodeAttr extensions read trimmed, converted values from child nodes or attributes,
 * falling back to a default. The Check methods throw SOACallerException or SOAProviderException
 * with a config error code on the first missing setting.
 */
using System;
using System.Linq;
using System.Xml;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.Exceptions;
using Ant.SOA.Core.Utility;

namespace Ant.SOA.Core.Config
{
    /// <summary>
    /// SOAConfig辅助类
    /// </summary>
    internal static class SOAConfigHelper
    {
        /// <summary>
        /// Holds whatever SOAConfig.Instance returned when this class was initialised. All later
        /// reads go through this reference.
        /// </summary>
        private static readonly SOAConfig Config = SOAConfig.Instance;

        /// <summary>
        /// True only when an IoC config exists with a non-null, non-empty interface list.
        /// </summary>
        public static bool HasIoCConfig()
        {
            if (Config.IoCConfig != null && Config.IoCConfig.InterfaceList != null)
            {
                return Config.IoCConfig.InterfaceList.Count > 0;
            }

            return false;
        }

        public static XmlNode GetConfigRoot(string configString)
        {
            XmlDocument doc = new XmlDocument();
            // With a null resolver, LoadXml does not fetch external DTDs or entities.
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(configString);
            }
            catch (Exception ex)
            {
                // Any parse failure is rewrapped as a C7000 config error, with the original kept
                // as the inner exception.
                throw new SOAException(ResponseCode.ConfigError.C7000, "配置文件内容不是正确的XML," + ex.Message,ex);
            }
            // A bare name relative to the document selects the root element, so the root must be
            // named Ant.SOA.Interface.
            XmlNode node = doc.SelectSingleNode("Ant.SOA.Interface");
            // InnerText joins all descendant text, so a root that holds only whitespace, or only
            // attributes, is also rejected.
            if (node == null || string.IsNullOrWhiteSpace(node.InnerText)) throw new SOAException(ResponseCode.ConfigError.C7000, "配置文件内容为空");

            return node;
        }

        public static void CheckEsbUrlConfig(string from = "接入端")
        {
            
        }

        #region xml操作方法

        public static T GetConfigNodeValue<T>(this XmlNode parentNode, string nodeName, T defaultT = default(T))
        {
            // A null parent or blank name returns defaultT. A missing or blank child also returns
            // defaultT; otherwise the trimmed text is converted.
            if (parentNode == null || string.IsNullOrWhiteSpace(nodeName)) return defaultT;

            XmlNode node = parentNode.SelectSingleNode(nodeName);
            if (node != null && !string.IsNullOrWhiteSpace(node.InnerText))
            {
                return Convertor.ConvertType<T>(node.InnerText.Trim());
            }

            return defaultT;
        }

        public static T GetConfigNodeAttr<T>(this XmlNode node, string attrName, T defaultT = default(T))
        {
            // For example, with <Node Timeout=" 30 "/>, GetConfigNodeAttr<int>("Timeout", 10)
            // passes "30" and 10 to Convertor.ConvertType. Without the attribute, it returns 10.
            if (node == null || node.Attributes == null || node.Attributes.Count == 0 || string.IsNullOrWhiteSpace(attrName)) return defaultT;

            XmlAttribute attribute = node.Attributes[attrName];
            if (attribute == null || string.IsNullOrWhiteSpace(attribute.InnerText)) return defaultT;

            return Convertor.ConvertType<T>(attribute.InnerText.Trim(),defaultT);
        }
        #endregion xml操作方法


        /// <summary>
        /// Checks run in order: account GUID, protocol version present, then a recognised version.
        /// The first failure throws.
        /// </summary>
        public static void CheckCallerConfig()
        {
            if (Config.AccountID == Guid.Empty)
            {
                throw new SOACallerException(
                     "账号未配置或不是有效的GUID类型",
                    ResponseCode.ConfigError.C7002);
            }

            if (string.IsNullOrWhiteSpace(Config.ProtocolVersion))
            {
                throw new SOACallerException(
                    "协议版本未配置或者不是有效的ulong类型",
                    ResponseCode.ConfigError.C7003);
            }

            ProtocolVersion pv;
            // The TryParse result is ignored. The name check below decides instead: "99" parses to
            // an undefined value whose ToString() is "99", which is not an enum name, so it is
            // rejected.
            Enum.TryParse(Config.ProtocolVersion,false,out pv);
            if (!Enum.GetNames(typeof(ProtocolVersion)).Contains(pv.ToString()) || pv == ProtocolVersion.Unidentifiability)
            {
                throw new SOACallerException(
                    "未配置有效的协议版本",
                    ResponseCode.ConfigError.C7003);
            }
        }

        /// <summary>
        /// For providers, only the account GUID is checked. When it is set, the method returns
        /// false.
        /// </summary>
        public static bool CheckProviderConfig()
        {
            if (Config.AccountID == Guid.Empty)
            {
                throw new SOAProviderException(
                    "账号未配置或不是有效的GUID类型",
                    ResponseCode.ConfigError.C7002);
            }
            return false;
        }

        public static bool IsOpenEncode()
        {
            return Config.SOASwitch.Encoding;
        }
    }
}
