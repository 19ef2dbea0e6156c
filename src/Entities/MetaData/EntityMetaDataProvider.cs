/*
 * Builds an EntityMetaData tree for an object by reflection. CreateMetaData makes a node for the
 * value, and for complex types recurses: list types get one child per item in GenericArgumentData,
 * and custom types get one child per public property in AdditionalData, each with its PropertyInfo
 * and any SOAField attribute. The walking list is threaded through every recursive call to track
 * objects already being visited. Child names form dotted paths, for example Order.Id, and list
 * items are named like Items(List[Line]).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ant.SOA.Core.Attributes;
using Ant.SOA.Core.Utility;

namespace Ant.SOA.Core.Entities.MetaData
{
    internal class EntityMetaDataProvider
    {
        public static EntityMetaData CreateMetaData(object obj, Type objType = null, string name = "", List<object> walking = null)
        {
            // A null value still yields a node carrying the declared type and name but no Entity,
            // so CreateMetaData never returns null.
            if (obj == null) { return InitDefaultMetaData(objType, name); }

            EntityMetaData data = InitMetaData(obj, name, objType);

            // An object already being walked, reached again through a back reference, keeps its
            // own metadata without its members.
            if (!TypeHelper.IsComplex(data.EntityType) || !UtilTools.TryEnterWalk(ref walking, obj)) return data;

            if (TypeHelper.IsList(data.EntityType))
            {
                SetListMetaData(obj, ref data, walking);
            }
            else if (TypeHelper.IsCustom(data.EntityType))
            {
                SetCustomMetaData(obj, ref data, walking);
            }

            return data;
        }

        private static EntityMetaData InitDefaultMetaData(Type objType, string name)
        {
            return new EntityMetaData() { EntityType = objType, MetaName = name };
        }

        private static EntityMetaData InitMetaData(object obj,string name,Type objType=null)
        {
            // A declared type, when given, takes precedence over the runtime type, so a property
            // typed as a base class is described by that base type.
            return new EntityMetaData() { Entity = obj, EntityType = objType ?? obj.GetType(), MetaName = name };
        }
        ///<summary>
        /// 初始化泛型参数列表的IEnumable的元数据
        /// 1. 使用GenericArgumentData更符合这个元数据所属属性的意义
        /// </summary>
        /// <param name="obj">必须为IEnumerable</param>
        /// <param name="data">元数据</param>
        private static void SetListMetaData(object obj, ref EntityMetaData data, List<object> walking)
        {
            // The item type comes from the first generic argument, so List<Line> gives Line.
            var innerType = data.EntityType.GetGenericArguments()[0];

            string metaName = data.MetaName;
            // Items are described only for complex custom item types, so lists of simple values
            // leave GenericArgumentData null.
            if (TypeHelper.IsComplex(innerType) && TypeHelper.IsCustom(innerType))
            {
                string typeName = string.Format("{0}(List[{1}])", metaName,innerType.Name);
                // Each item gets innerType as its declared type and shares the walking list, so
                // revisits through list items are caught too; items of list Items of Line are
                // named Items(List[Line]).
                var ls = (from object o in ((IEnumerable)obj) select CreateMetaData(o, innerType,typeName, walking)).Where(itemData => itemData != null).ToList();
                data.GenericArgumentData = new List<EntityMetaData>(ls);
            }
        }

        private static void SetCustomMetaData(object obj, ref EntityMetaData data, List<object> walking)
        {
            // Set before the property check, so a type without public properties still has an
            // empty, non-null list.
            data.AdditionalData = new List<EntityMetaData>();
            var properties = data.EntityType.GetProperties();
            if (properties.Length <= 0) return;

            foreach (var info in properties)
            {
                // Every public property is read, including those without SOAField, and an
                // exception thrown by a getter propagates out of the walk.
                object val = info.GetValue(obj, null);
                // Example: prefix Order and property Id give Order.Id; at the root the name is
                // empty, so the result is just Id.
                string item = CombineName(data.MetaName,info.Name);
                var itemData=CreateMetaData(val, info.PropertyType,item, walking);

                if (itemData == null) continue;

                itemData.MetaProperty = info;

                var attrs = info.GetCustomAttributes(typeof(SOAField), false);
                if (attrs.Length > 0)
                {
                    // Only the first SOAField found is used.
                    itemData.FieldAttr = attrs[0] as SOAField;
                    if (itemData.FieldAttr!=null && (itemData.FieldAttr.UnSaveLog || itemData.FieldAttr.Base64Encode))
                    {
                        // The parent is recorded so UnSaveLogAction can set this property to null
                        // on it.
                        itemData.FatherObj = data.Entity;
                    }
                }

                data.AdditionalData.Add(itemData);
            }
        }

        private static string CombineName(string front,string back)
        {
            // A whitespace-only prefix also counts as empty.
            if (string.IsNullOrWhiteSpace(front))
            {
                return back;
            }
            return string.Format("{0}.{1}", front, back);
        }


    }
}
