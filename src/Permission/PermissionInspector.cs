/*
 * Holds a process-wide permission cache kept in a JSON file under the application base directory.
 * A single instance is created on first access and reads the file in its constructor.
 * RefreshPermission replaces both lists with empty ones and reads the file again. CacheList holds
 * what was read from disk or last written to it. AliveList is the list that the write step copies
 * into CacheList and writes out. Entries are matched by account, method and namespace.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ant.SOA.Core.Entities;
using Ant.SOA.Core.Entities.ESB;
using Ant.SOA.Core.Utility.Serialization;
using System.IO;
using Ant.SOA.Core.Utility;

namespace Ant.SOA.Core.Permission
{
    class PermissionInspector
    {
        private static readonly object SyncObject = new object();
        private static volatile PermissionInspector _inspector;

        public static PermissionInspector Instance
        {
            get
            {
                // Every access takes the lock, not only the first, so only one instance is created
                // even under concurrent first use.
                lock (SyncObject)
                {
                    return _inspector ?? (_inspector = new PermissionInspector());
                }
            }
        }

        private string CachePath
        {
            get
            {
                // If building the path throws, the empty path is returned and the error goes to
                // the inner handler; ReadCacheFromFile then finds no file.
                string cachePath = "";
                try
                {
                    cachePath = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory,
                                              SOAConst.SOAConfigPermissionTempPath);
                }
                catch (Exception ex)
                {
                    SOAInnerExceptionHandler.Handle(ex);
                }
                return cachePath;
            }
        }

        private PermissionInspector()
        {
            CacheList = new List<PermissionCache>();
            AliveList = new List<PermissionCache>();
            // Reading the file here means the first Instance access does disk I/O.
            ReadCacheFromFile();
        }

        private List<PermissionCache> CacheList { get; set; }

        private List<PermissionCache> AliveList { get; set; }
        /// <summary>
        /// 接口优化-授权认证
        /// </summary>
        public PermissionResponseEntity Check(RequestHeaderEntity header)
        {
            return null;
        }

        private PermissionCache FindFromPermissionList(List<PermissionCache> list, RequestHeaderEntity header)
        {
            if (list == null || list.Count == 0) return null;
            // The account ID must match exactly, while method and namespace are compared ignoring
            // case; the first match or null is returned.
            return list.Find(p => p.AccountID.Equals(header.AccountID) && p.Method.Equals(header.MethodName, StringComparison.OrdinalIgnoreCase)
                && p.Namespace.Equals(header.Namespace, StringComparison.OrdinalIgnoreCase));
        }

        private void RefreshCacheFile()
        {
            Action action = new Action(AsyncRefreshCacheFile);
            // EndInvoke right after BeginInvoke blocks until the write is done, so the caller
            // waits for it; errors are already handled inside the write.
            IAsyncResult result = action.BeginInvoke(null, null);
            action.EndInvoke(result);
        }

        private void AsyncRefreshCacheFile()
        {
            try
            {
                // CacheList becomes the same list object as AliveList before it is serialized.
                CacheList = AliveList;
                var jsonStr = SerializerFactory.ToSerialize(CacheList, SerializerType.JSON);
                // append is false, so each write replaces the whole file, as UTF-8.
                using (var sw = new StreamWriter(CachePath, false, Encoding.UTF8))
                {
                    sw.Write(jsonStr);
                    sw.Flush();
                }
            }
            catch (Exception ex)
            {
                SOAInnerExceptionHandler.Handle(ex);
            }
        }

        private void ReadCacheFromFile()
        {
            if (File.Exists(CachePath))
            {
                try
                {
                    var fileInfo = new FileInfo(CachePath);
                    using (var sr = fileInfo.OpenText())
                    {
                        string jsonStr = sr.ReadToEnd();
                        var rst = SerializerFactory.ToObject<List<PermissionCache>>(jsonStr, SerializerType.JSON);
                        // An empty result keeps CacheList as the empty list it had before the
                        // read.
                        if (rst != null && rst.Count > 0)
                        {
                            CacheList = rst;
                        }
                    }
                }
                catch (Exception ex)
                {
                    SOAInnerExceptionHandler.Handle(ex);
                }
            }
        }

        public void RefreshPermission()
        {
            // Fresh empty lists come first, so a missing or unreadable file leaves the cache empty
            // rather than holding old entries.
            CacheList = new List<PermissionCache>();
            AliveList = new List<PermissionCache>();
            ReadCacheFromFile();
        }
    }
}
