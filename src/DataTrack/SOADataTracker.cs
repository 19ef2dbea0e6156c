/*
 * Collects trace strings for one operation and, when DataTraceSwitch is on, posts them as JSON to
 * the URL configured for the ESB log namespace on a background delegate. The constructor requires
 * a configured account ID, so creating a tracker loads SOAConfig and throws C7001 without one.
 * Record returns at once, while AsyncRecord serializes the whole tracker, sends it, then passes
 * the same JSON to the optional log callback.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Ant.SOA.Core.Config;
using Ant.SOA.Core.Exceptions;
using Ant.SOA.Core.Utility;
using Ant.SOA.Core.Utility.Serialization;

namespace Ant.SOA.Core.DataTrack
{
    /// <summary>
    /// 跟踪数据集合
    /// </summary>
    [DataContract]
    public class SOADataTracker
    {
        public SOADataTracker(String trackerKey="")
        {
            GetAccountConfig();
            this.DataList = new List<SOADataContent>();
            // Keys longer than 100 characters keep their first 100; null passes through unchanged.
            if (trackerKey != null && trackerKey.Length > 100) trackerKey = trackerKey.Substring(0, 100);
            this.TrackerKey = trackerKey;
            // Version of the assembly declaring the runtime type, which for a subclass in another
            // assembly is that assembly's version.
            this.CoreVersion = this.GetType().Assembly.GetName().Version.ToString();
        }

        [DataMember]
        public List<SOADataContent> DataList { get; private set; }

        [DataMember]
        public String TrackerKey { get; private set; }

        [DataMember]
        public Guid AccountID { get; private set; }

        [DataMember]
        public String CoreVersion { get; private set; }

        public Boolean TrackerSwitch
        {
            get { return SOAConfig.Instance.SOASwitch.DataTraceSwitch; }
        }

        public void AddData(String content)
        {
            // Blank content is ignored, so DataList holds only non-blank strings.
            if (String.IsNullOrWhiteSpace(content)) return;
            DataList.Add(new SOADataContent() { Content = content, CreationTime = DateTime.Now});
        }

        public void Record(Action<String> logAction = null)
        {
            try
            {
                if (!TrackerSwitch) return;

                Action<Action<String>> asyncAction = AsyncRecord;
                // BeginInvoke runs AsyncRecord on a pool thread. Nothing waits for it, and errors
                // from starting it are swallowed.
                asyncAction.BeginInvoke(logAction, null, null);
            }
            catch
            {

            }
        }

        private void AsyncRecord(Action<String> logAction)
        {
            try
            {
                if (DataList == null || DataList.Count == 0)
                {
                    return;
                }

                // The payload is the tracker itself: key, account, version and all entries.
                var dataString = this.ToSerialize(SerializerType.JSON);

                // A missing log URL makes GetUrl throw; the outer catch discards the error and
                // nothing is sent.
                var config = SOAConfig.Instance.GetUrl(SOAConst.SOA_ESB_LOG_URL_NAMESPACE);
                if (config == null || String.IsNullOrWhiteSpace(config.Url))
                {
                    return;
                }

                // The body is the ESBActionType.datatracker name followed directly by the JSON,
                // with 30000 as the timeout.
                HttpHelper.GetResponse(config.Url, String.Format("{0}{1}", Enums.ESBActionType.datatracker, dataString), 30000);
                try {
                    // Runs only after the send returns, and its own exceptions are discarded
                    // separately.
                    if (logAction != null) logAction(dataString);
                }catch
                {

                }
            }
            catch (Exception)
            {
            }

        }

        private void GetAccountConfig()
        {
            if (SOAConfig.Instance.AccountID != new Guid())
            {
                this.AccountID = SOAConfig.Instance.AccountID;
            }
            else
            {
                throw new SOAException(Enums.ResponseCode.ConfigError.C7001, "未配置账户ID,记录跟踪数据必须");
            }
        }

    }
}
