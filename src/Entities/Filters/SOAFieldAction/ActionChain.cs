/*
 * Lazily created singleton that runs field actions on an entity's metadata. Check applies
 * RequisiteAction, MaxLengthAction and RegexAction in that order, Filter applies UnSaveLogAction,
 * and Encode and Decode each apply a single Base64 action. The two lists are built once in the
 * constructor and shared by all callers through Instance.
 */
using System.Collections.Generic;
using Ant.SOA.Core.Entities.MetaData;

namespace Ant.SOA.Core.Entities.Filters.SOAFieldAction
{
    internal class ActionChain
    {
        /// <summary>
        /// 检查列表
        /// </summary>
        private readonly List<ISOAFieldAction> _checkActionList;
        /// <summary>
        /// 过滤列表
        /// </summary>
        private readonly List<ISOAFieldAction> _filterActionList;

        /// <summary>
        /// 加锁同步
        /// </summary>
        private static readonly object SyncRoot = new object();
        /// <summary>
        /// 缓存实例
        /// </summary>
        private static volatile ActionChain _instance;

        /// <summary>
        /// List order is execution order. ExecuteList doesn't catch, so an exception from one
        /// action stops the actions after it.
        /// </summary>
        private ActionChain()
        {
            _checkActionList = new List<ISOAFieldAction>
                                   {
                                       new RequisiteAction(),
                                       new MaxLengthAction(),
                                       new RegexAction(),
                                   };
            _filterActionList = new List<ISOAFieldAction>
                               {
                                    new UnSaveLogAction()
                               };

        }

        internal static ActionChain Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The second null test under the lock keeps two racing threads from building
                    // two chains.
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new ActionChain();
                        }
                    }
                }
                return _instance;
            }
        }
        /// <summary>
        /// Runs nothing when meta or its FieldAttr is null.
        /// </summary>
        public void Check(EntityMetaData meta)
        {
            ExecuteList(meta, _checkActionList);
        }

        public void Filter(EntityMetaData meta)
        {
            ExecuteList(meta, _filterActionList);
        }

        public void Encode(EntityMetaData meta)
        {
            // Encode and Decode run a single action directly, so they skip the null checks in
            // ExecuteList.
            var encodeAction = new Base64EncodeAction();
            encodeAction.Execute(meta);
        }

        /// <summary>
        /// 如果前台对字段进行编码，后台进行解码时从这儿添加Action
        /// </summary>
        /// <param name="meta"></param>
        public void Decode(EntityMetaData meta)
        {
            // Creates a new action on each call. Unlike Check and Filter, no FieldAttr is
            // required, and the action does its own null tests.
            var decodeAction = new Base64DecodeAction();
            decodeAction.Execute(meta);
        }
        /// <summary>
        /// 执行一个Action列表
        /// </summary>
        /// <param name="meta"></param>
        /// <param name="actionList"></param>
        private void ExecuteList(EntityMetaData meta, IEnumerable<ISOAFieldAction> actionList)
        {
            // Fields without a field attribute get no check or filter actions.
            if (meta == null) return;
            if (meta.FieldAttr == null) return;
            foreach (var action in actionList)
            {
                action.Execute(meta);
            }
        }
    }
}
