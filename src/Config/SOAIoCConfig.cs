/*
 * Data holders for the InterfaceList section of the configuration. ReadConfig builds one
 * SOAIoCInterfaceConfig per Namespace element that has Method children and one SOAIoCMethodConfig
 * per Method element, then assigns the result to SOAIoCConfig.InterfaceList.
 */
using System.Collections.Generic;

namespace Ant.SOA.Core.Config
{
    /* 配置文件示例
     * SOAInterfaceConfig.xml
              <InterfaceList>
                <Namespace key="ESA.Order.Promote.Command" value="Ant.SOA.Demo.Interface.Test">
                  <Method name="AddOrderPromote" version="1" request="AddOrderPromote_Request" response="AddOrderPromote_Resonse" timeout="50000" />
                  <Method name="RecoveryPromote" version="1" request="RecoveryPromote_Request" response="RecoveryPromote_Resonse" timeout="30000" />
                </Namespace>
              </InterfaceList>
     */

    sealed class SOAIoCConfig
    {
        public SOAIoCConfig()
        {
            InterfaceList = new List<SOAIoCInterfaceConfig>();
        }

        public List<SOAIoCInterfaceConfig> InterfaceList { get; set; }
    }

    sealed class SOAIoCInterfaceConfig
    {
        /// <summary>
        /// Starts with an empty MethodList so ReadConfig can add methods directly.
        /// </summary>
        public SOAIoCInterfaceConfig()
        {
            MethodList = new List<SOAIoCMethodConfig>();
        }

        /// <summary>
        /// Taken from the key and value attributes; null when the attribute is absent.
        /// </summary>
        public string NamespaceKey { get; set; }
        public string NamespaceValue { get; set; }
        public List<SOAIoCMethodConfig> MethodList { get; set; }
    }

    sealed class SOAIoCMethodConfig
    {
        public string MethodName { get; set; }
        public int MethodVersion { get; set; }
        public string RequestEntityName { get; set; }
        public string ResponseEntityName { get; set; }
        /// <summary>
        /// Set to 30000 when the Method element omits timeout, as MethodVersion is set to 1 without
        /// version.
        /// </summary>
        public int Timeout { get; set; }

        public SOAIoCMethodConfig() { }
    }
}
