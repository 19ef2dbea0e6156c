/*
 * Holds one process-wide configuration object loaded from an XML file and kept current.
 * InitSOAConfig creates the instance once. Configurate reads the file and passes its text to
 * ReadConfig, which overwrites version, account, switches, URL list and interface list on the
 * shared instance. Configurate then registers a file listener that reruns ReadConfig under
 * SyncRoot when the file changes. With the RemoteUrl switch on, ReadConfig merges URLs from the
 * ESB handle, or from a JSON cache file when the handle returns none, and writes the merged list
 * back to that file. GetUrl resolves a namespace to its entry, falling back to the ESB handle and
 * caching what it gets.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;
using System.Text;
using Ant.SOA.Core.Exceptions;
using Ant.SOA.Core.Entities.ESB;
using Ant.SOA.Core.Utility;
using Ant.SOA.Core.Utility.Serialization;
using Ant.SOA.Core.Enums;

namespace Ant.SOA.Core.Config
{
    /// <summary>
    /// SOA配置信息
    /// </summary>
    sealed class SOAConfig
    {
        /// <summary>
        /// Lazily created by InitSOAConfig under SyncRoot; volatile so a thread that passes the
        /// unlocked check also sees the assigned reference.
        /// </summary>
        private static volatile SOAConfig _instance;
        private static readonly object SyncRoot = new Object();

        /// <summary>
        /// Set once Configurate has filled _instance. Until then other threads wait on SyncRoot,
        /// while the loading thread, re-entering through ReadConfig, gets the instance being filled.
        /// </summary>
        private static volatile bool _configured;
        /// <summary>
        /// Set while Configurate runs. The lock does not block the thread that already holds it, so
        /// this flag stops that thread from starting a second load. It is cleared in a finally
        /// block so a failed load can be retried.
        /// </summary>
        private static bool _loading;

        /// <summary>
        /// Cached path of the JSON URL cache file. It is filled on the first successful read of
        /// RemoteUrlConfigPath and stays null if building it throws.
        /// </summary>
        private static string _remoteUrlConfigPath;

        /// <summary>
        /// Starts with empty lists and default switches (EnableESB on), so ReadConfig can assign
        /// into SOASwitch and IoCConfig without null checks.
        /// </summary>
        private SOAConfig()
        {
            SOASwitch = new SOASwitchConfig();
            UrlList = new List<UrlConfig>();
            IoCConfig = new SOAIoCConfig();
        }

        /// <summary>
        /// Every read goes through InitSOAConfig. The first read loads the default file and throws
        /// SOAException if that fails; later reads only test _configured.
        /// </summary>
        internal static SOAConfig Instance
        {
            get { return InitSOAConfig(); }
        }

        /// <summary>
        /// Holds the ulong read from the ProtocolVersion node, formatted with the invariant
        /// culture.
        /// </summary>
        public String ProtocolVersion { get; set; }
        /// <summary>
        /// An empty Guid means no account is configured, and SOADataTracker refuses to start in
        /// that case.
        /// </summary>
        public Guid AccountID { get; set; }
        public List<UrlConfig> UrlList { get; set; }
        public List<string> RefEntityList { get; set; }

        public String HttpHost { get; set; }
        public String PhysicalPath { get; set; }

        public SOASwitchConfig SOASwitch { get; set; }
        public SOAIoCConfig IoCConfig { get; set; }

        public string AppIdKey { get; set; }
        public string ReqTranKey { get; set; }

        /// <summary>
        /// Matches key against NameSpace ignoring case. When the entry is missing or its Url is
        /// blank and RemoteUrl is on, it asks the ESB handle and returns that result if its Url is
        /// non-blank. Otherwise it throws SOAException C7000, the same code used for a blank key or
        /// an empty list. Example: local entry {Order, ""} with the switch on returns the
        /// registry's entry for Order.
        /// </summary>
        internal UrlConfig GetUrl(string key)
        {
            if (String.IsNullOrWhiteSpace(key))
            {
                throw new SOAException(ResponseCode.ConfigError.C7000, "接口NameSpace获取错误,key:" + key);
            }

            if (UrlList == null || UrlList.Count == 0)
            {
                throw new SOAException(ResponseCode.ConfigError.C7000, "未读取到接口Url配置,key:"+key);
            }

            // Find returns the first case-insensitive match only; later entries for the same
            // namespace are not consulted here.
            var urlConfig = UrlList.Find(p => key.Equals(p.NameSpace, StringComparison.OrdinalIgnoreCase));

            if (urlConfig == null || String.IsNullOrWhiteSpace(urlConfig.Url))
            {
                if (SOASwitch.RemoteUrl)
                {
                    var handle=ESBFunctionalityHandle.Instance.GetUrlConfig(key);
                    if (handle != null && !String.IsNullOrWhiteSpace(handle.Url))
                    {
                        // The registry result is appended only when no entry with a non-blank Url
                        // exists for the key, so a blank local entry stays in the list beside the
                        // fetched one. SyncRoot keeps other lookups and reloads out of the list.
                        lock (SyncRoot)
                        {
                            if (!UrlList.Any(p => p.NameSpace.Equals(key, StringComparison.OrdinalIgnoreCase) && !String.IsNullOrWhiteSpace(p.Url)))
                            {
                                UrlList.Add(handle);
                            }
                            // The list is rewritten to the cache file whether or not an entry was
                            // added. Write errors are reported by CacheUrlListToFile and do not
                            // prevent the return.
                            CacheUrlListToFile();
                        }
                        return handle;
                    }
                }

                // Reached when the switch is off or the registry gives no usable Url.
                throw new SOAException(ResponseCode.ConfigError.C7000, "未读取到接口Url配置,key:" + key);
            }

            return urlConfig;
        }

        /// <summary>
        /// 初始化SOA配置
        /// </summary>
        /// <param name="configFile">配置文件</param>
        /// <returns></returns>
        internal static SOAConfig InitSOAConfig(FileInfo configFile = null)
        {
            // Once a load has succeeded, calls skip the lock. Reloads through the file listener
            // never reset this flag.
            if (!_configured)
            {
                lock (SyncRoot)
                {
                    // While _loading is set only the loading thread can reach this test, because
                    // other threads are blocked on the lock. That thread then returns without
                    // loading again.
                    if (!_configured && !_loading)
                    {
                        // ReadConfig writes through _instance. If Configurate throws, the next call
                        // reads the file again into the same instance.
                        _instance = _instance ?? new SOAConfig();
                        _loading = true;
                        try
                        {
                            Configurate(configFile);
                            _configured = true;
                        }
                        finally
                        {
                            _loading = false;
                        }
                    }
                }
            }

            return _instance;
        }

        /// <summary>
        /// Plain concatenation of the base directory and SOAConst.SOAConfigDefaultPath, with no
        /// separator inserted.
        /// </summary>
        private static string ConfigPathDefault
        {
            get
            {
                try
                {
                    return String.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, SOAConst.SOAConfigDefaultPath);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex);
                    // An empty path makes new FileInfo in Configurate throw, and that error is
                    // rewrapped there as a C7000 SOAException.
                    return "";
                }
            }
        }

        /// <summary>
        /// Reads the whole file with OpenText and rejects a missing or whitespace-only file with
        /// C7000. It applies the text through ReadConfig, then registers a change listener. Any
        /// other exception is wrapped in a C7000 SOAException that keeps the original as inner
        /// exception.
        /// </summary>
        internal static void Configurate(FileInfo configFile = null)
        {
            try
            {
                if (configFile == null) configFile = new FileInfo(ConfigPathDefault);
                if (!configFile.Exists) throw new SOAException(ResponseCode.ConfigError.C7000, "未读取到配置文件");

                string configContent;
                using (var reader = configFile.OpenText())
                {
                    configContent = reader.ReadToEnd();
                }
                if (String.IsNullOrWhiteSpace(configContent)) throw new SOAException(ResponseCode.ConfigError.C7000, "配置文件内容为空");
                ReadConfig(configContent);
                // The listener is registered only after the first ReadConfig succeeds. Its
                // callback takes SyncRoot so a reload cannot overlap the initial load or GetUrl's
                // list update.
                FileListener.CreateListener(configFile, content => { lock (SyncRoot) ReadConfig(content); });
            }
            catch (Exception ex)
            {
                // SOAExceptions pass through unchanged so their specific message (missing or empty
                // file) is kept.
                if (ex is SOAException)
                {
                    throw;
                }
                throw new SOAException(ResponseCode.ConfigError.C7000, "读取配置文件失败", ex);
            }
        }

        /// <summary>
        /// Built once from the base directory and SOAConst.SOAConfigUrlTempPath, then reused. If
        /// building it throws, the handler is told and null is returned. File.Exists(null) is
        /// false, so ReadUrlFromFile then does nothing, and StreamWriter rejects null, which
        /// CacheUrlListToFile catches.
        /// </summary>
        internal static String RemoteUrlConfigPath
        {
            get
            {
                try
                {
                    if (String.IsNullOrWhiteSpace(_remoteUrlConfigPath)) _remoteUrlConfigPath = String.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, SOAConst.SOAConfigUrlTempPath);
                }
                catch (Exception ex)
                {
                    SOAInnerExceptionHandler.Handle(ex);
                }
                return _remoteUrlConfigPath;
            }
        }

        /// <summary>
        /// Overwrites the shared instance field by field from the XML text, so _instance must
        /// already exist. Scalars fall back to the defaults passed to SOAConfigHelper. Switches
        /// change only when a SOASwitch node exists, so removing that node on reload keeps the
        /// previous flags.
        /// </summary>
        internal static void ReadConfig(string configString)
        {
            var root = SOAConfigHelper.GetConfigRoot(configString);

            _instance.ProtocolVersion = SOAConfigHelper.GetConfigNodeValue(root, "ProtocolVersion", 0UL).ToString(CultureInfo.InvariantCulture);
            _instance.AccountID = SOAConfigHelper.GetConfigNodeValue(root, "AccountID", new Guid());

            _instance.AppIdKey =SOAConfigHelper.GetConfigNodeValue(root, "AppIdKey", "");

            var soaSwitchNode = root.SelectSingleNode("SOASwitch");
            if (soaSwitchNode != null)
            {
                _instance.SOASwitch.DataTraceSwitch = SOAConfigHelper.GetConfigNodeAttr(soaSwitchNode.SelectSingleNode("DataTraceSwitch"), "flag", false);
                _instance.SOASwitch.RemoteUrl = SOAConfigHelper.GetConfigNodeAttr(soaSwitchNode.SelectSingleNode("RemoteUrl"), "flag", false);
                _instance.SOASwitch.Authorization = SOAConfigHelper.GetConfigNodeAttr(soaSwitchNode.SelectSingleNode("Authorization"), "flag", false);
                _instance.SOASwitch.Encoding = SOAConfigHelper.GetConfigNodeAttr(soaSwitchNode.SelectSingleNode("Encoding"), "flag", false);
                // EnableESB is the only switch read with true as its default, matching the
                // SOASwitchConfig constructor.
                _instance.SOASwitch.EnableESB = SOAConfigHelper.GetConfigNodeAttr(soaSwitchNode.SelectSingleNode("EnableESB"), "flag", true);
            }

            var urlNodeList = root.SelectNodes("UrlList/UrlConfig");
            var urlList = new List<UrlConfig>();
            String nameSpace,url;
            if (urlNodeList != null && urlNodeList.Count > 0)
            {
                foreach (XmlNode node in urlNodeList)
                {
                   
                    // Accepts either Namespace or NameSpace as the element name, preferring
                    // Namespace when both carry text.
                    nameSpace = SOAConfigHelper.GetConfigNodeValue<string>(node, "Namespace", null);
                    if (String.IsNullOrWhiteSpace(nameSpace))
                    {
                        nameSpace = SOAConfigHelper.GetConfigNodeValue<string>(node, "NameSpace", null);
                    }

                    url = SOAConfigHelper.GetConfigNodeValue<string>(node, "Url", null);
                    // Entries without a namespace are dropped. An entry with a namespace but no
                    // Url is kept, and GetUrl treats it as missing.
                    if (!String.IsNullOrWhiteSpace(nameSpace))
                    {
                        urlList.Add(
                            new UrlConfig()
                            {
                                NameSpace = nameSpace,
                                Url = url
                            });
                    }
                }
            }
            // A fresh list replaces the old one, so URLs merged earlier from the registry or added
            // by GetUrl are discarded until the remote merge below runs again.
            _instance.UrlList = urlList;

            var interfaceNodeList = root.SelectNodes("InterfaceList/Namespace");
            var interfaceList = new List<SOAIoCInterfaceConfig>();
            string key, value;
            if (interfaceNodeList != null && interfaceNodeList.Count > 0)
            {
                foreach (XmlNode node in interfaceNodeList)
                {
                    key = SOAConfigHelper.GetConfigNodeAttr<string>(node, "key", null);
                    value = SOAConfigHelper.GetConfigNodeAttr<string>(node, "value", null);

                    var interfaceConfig = new SOAIoCInterfaceConfig()
                    {
                        NamespaceKey = key,
                        NamespaceValue = value
                    };

                    var methodNodeList = node.SelectNodes("Method");
                    // A Namespace element with no Method children is skipped and never reaches
                    // interfaceList.
                    if (methodNodeList == null || methodNodeList.Count == 0)
                    {
                        continue;
                    }

                    foreach (XmlNode methodNode in methodNodeList)
                    {
                        // Missing attributes default to version 1 and timeout 30000; name, request
                        // and response default to null.
                        interfaceConfig.MethodList.Add(new SOAIoCMethodConfig()
                        {
                            MethodName = SOAConfigHelper.GetConfigNodeAttr<string>(methodNode, "name", null),
                            MethodVersion = SOAConfigHelper.GetConfigNodeAttr(methodNode, "version", 1),
                            RequestEntityName = SOAConfigHelper.GetConfigNodeAttr<string>(methodNode, "request", null),
                            ResponseEntityName = SOAConfigHelper.GetConfigNodeAttr<string>(methodNode, "response", null),
                            Timeout = SOAConfigHelper.GetConfigNodeAttr(methodNode, "timeout", 30000),
                        });
                    }

                    interfaceList.Add(interfaceConfig);
                }
            }
            _instance.IoCConfig.InterfaceList = interfaceList;

            // Runs after the local list is set, so registry entries only fill namespaces the file
            // does not list. A registry failure skips the cache write and is reported without
            // stopping the load.
            if (_instance.SOASwitch.RemoteUrl)
            {
                try
                {
                    GetRemoteUrl();
                    CacheUrlListToFile();
                }
                catch (Exception ex)
                {
                    SOAInnerExceptionHandler.Handle(ex);
                }
                
            }
        }

        /// <summary>
        /// Adds a registry entry for each key the list does not yet hold, compared ignoring case,
        /// so local entries win even with a blank Url. A null or empty dictionary makes it read the
        /// JSON cache file instead. Example: local {A} and registry {a, B} adds only B.
        /// </summary>
        private static void GetRemoteUrl()
        {
            var remoteDic = ESBFunctionalityHandle.Instance.GetInterfaceUrlDictionary();
            if (remoteDic != null && remoteDic.Count > 0)
            {
                foreach (var remote in remoteDic.Where(remote => !_instance.UrlList.Any(p => p.NameSpace.Equals(remote.Key, StringComparison.OrdinalIgnoreCase))))
                {
                    _instance.UrlList.Add(new UrlConfig() { NameSpace = remote.Key, Url = remote.Value });
                }
            }
            else
            {
                ReadUrlFromFile();
            }
        }

        /// <summary>
        /// Reads the JSON array of UrlConfig that CacheUrlListToFile writes and adds only
        /// namespaces the current list lacks. A missing file or empty array leaves the list
        /// unchanged, and read or parse errors are reported, not thrown.
        /// </summary>
        private static void ReadUrlFromFile()
        {
            if (!File.Exists(RemoteUrlConfigPath))
            {
                return;
            }
            try
            {
                var fileInfo = new FileInfo(RemoteUrlConfigPath);
                using (StreamReader reader = fileInfo.OpenText())
                {
                    string content = reader.ReadToEnd();
                    var urlList = content.ToObject<List<UrlConfig>>(SerializerType.JSON);
                    if (urlList == null || urlList.Count <= 0) return;
                    foreach (UrlConfig temp in urlList.Where(temp => !_instance.UrlList.Any(p => p.NameSpace.Equals(temp.NameSpace, StringComparison.OrdinalIgnoreCase))))
                    {
                        _instance.UrlList.Add(temp);
                    }
                }
            }
            catch (Exception ex)
            {
                SOAInnerExceptionHandler.Handle(ex);
            }
        }

        /// <summary>
        /// Overwrites the file (append is false) with the JSON of the whole current list, local
        /// entries included, encoded as UTF-8. Errors are reported, not thrown, so ReadConfig and
        /// GetUrl continue.
        /// </summary>
        private static void CacheUrlListToFile()
        {
            try
            {
                using (var sw = new StreamWriter(RemoteUrlConfigPath, false, Encoding.UTF8))
                {
                    sw.Write(_instance.UrlList.ToSerialize(SerializerType.JSON));
                    sw.Flush();
                }
            }
            catch (Exception ex)
            {
                SOAInnerExceptionHandler.Handle(ex);
            }
        }
    }

    /// <summary>
    /// 接口Url配置
    /// </summary>
    public class UrlConfig
    {
        /// <summary>
        /// Every lookup in SOAConfig compares this value ignoring case.
        /// </summary>
        public String NameSpace { get; set; }
        /// <summary>
        /// A blank Url is treated by GetUrl as if the namespace were not configured.
        /// </summary>
        public String Url { get; set; }
    }
}
