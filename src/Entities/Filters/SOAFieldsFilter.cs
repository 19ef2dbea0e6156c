/*
 * Wraps one entity and runs one per-node operation (check, filter, encode or decode) over the
 * metadata tree built for that entity. The tree is built on first use and cached, so later calls
 * on the same instance reuse it even if the entity has changed since. The traversal is depth-first
 * and pre-order: a node's own action runs first, then the action recurses into its property
 * children (AdditionalData) and then into its list items (GenericArgumentData).
 */
using System;
using System.Collections.Generic;
using Ant.SOA.Core.Entities.MetaData;
namespace Ant.SOA.Core.Entities.Filters
{
    class SOAFieldsFilter
    {
        public SOAFieldsFilter(object entity)
        {
            Entity = entity;
        }
        private EntityMetaData _metaData;
        private object Entity { get; set; }

        private EntityMetaData MetaData
        {
            // The tree is created once per filter instance, from the entity passed to the
            // constructor.
            get { return _metaData ?? (_metaData = EntityMetaDataProvider.CreateMetaData(Entity)); }
        }

        public void Check()
        {
            ExecuteMetaDataActions(MetaData, SingleMetaCheck);
        }

        public void Filter()
        {
            ExecuteMetaDataActions(MetaData, SingleMetaFilter);
        }

        public void Encode()
        {
            ExecuteMetaDataActions(MetaData,SingleMetaEncode);
        }

        public void Decode()
        {
            ExecuteMetaDataActions(MetaData, SingleMetaDecode);
        }


        private static void ListMetas(ICollection<EntityMetaData> list, Action<EntityMetaData> action)
        {
            // A null or empty child list ends the recursion on that branch.
            if (list == null || list.Count < 1) return;

            foreach (var itemData in list)
            {
                ExecuteMetaDataActions(itemData,action);
            }
        }

        ///<summary>
        /// 执行针对特定SOA自定义属性的动作
        /// </summary>
        private static void ExecuteMetaDataActions(EntityMetaData data,Action<EntityMetaData> action)
        {//先执行当前实体的SOA自定属性
            // The action runs on the parent before any child, so a parent node is handled before
            // its properties and items.
            action(data);
            
            ListMetas(data.AdditionalData, action);
            ListMetas(data.GenericArgumentData,action);
        }

        private static void SingleMetaCheck(EntityMetaData metaData)
        {
            // Each Single* method skips null nodes and otherwise forwards to the matching
            // EntityMetaData method.
            if (metaData == null) return;

            metaData.Check();
        }
        private static void SingleMetaFilter(EntityMetaData metaData)
        {
            if (metaData == null) return;
            metaData.Filter();
        }

        private static void SingleMetaDecode(EntityMetaData metaData)
        {
            if (metaData == null) return;

            metaData.Decode();
        }
        private static void SingleMetaEncode(EntityMetaData metaData)
        {
            if (metaData == null) return;

            metaData.Encode();
        }

    }
}
