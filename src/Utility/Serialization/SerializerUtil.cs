/*
 * Walks an object graph by reflection in two passes, driven by SOAField attributes on public
 * properties. CheckEntityAttr validates values (required, regex, maximum length) and throws
 * SOAException at the first broken rule. FilterEntity instead changes the graph in place, setting
 * properties flagged UnSaveLog to null. Both classify each property's declared type with
 * CheckType, switch on the resulting SerializeType bucket, and recurse into entity properties and
 * into generic lists whose element type is an entity. The walking list is shared down the
 * recursion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Ant.SOA.Core.Attributes;
using Ant.SOA.Core.Exceptions;
using Ant.SOA.Core.Enums;
using System.Text.RegularExpressions;

namespace Ant.SOA.Core.Utility.Serialization {
    /// <summary>
    /// 序列化方法
    /// </summary>
    internal static class SerializerUtil {
        #region 检验实体的数据合法性

        /// <summary>
        /// 检验实体的数据合法性
        /// </summary>
        /// <param name="entity"></param>
        public static void CheckEntityAttr(this object entity, List<object> walking = null) {
            // Walks every public property recursively. A broken field rule throws SOAException
            // with C1003; an unsupported type or a bad pattern throws with C4000. An object already
            // being walked, reached again through a back reference, is not walked twice.
            if (entity == null || !UtilTools.TryEnterWalk(ref walking, entity))
                return;
            // Properties come from the runtime type, so members added by a derived class are
            // checked too, and every getter is invoked.
            var type = entity.GetType();
            foreach (PropertyInfo info in type.GetProperties()) {
                CheckAttrByType(info, info.GetValue(entity, null), walking);
            }
        }

        /// <summary>
        /// 根据类型进行检验.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="obj"></param>
        private static void CheckAttrByType(PropertyInfo info, object obj, List<object> walking) {
            // Type has no case here, so a property in the Type bucket passes unchecked.
            switch (CheckType(info.PropertyType)) {
                // The SOAField on the entity property itself is not read here; a null value stops
                // at the null test in CheckEntityAttr.
                case SerializeType.Custom:
                    // 检验实体
                    CheckEntityAttr(obj, walking);
                    break;
                case SerializeType.List:
                    // 检验集合
                    if (CheckListAttr(obj, info, walking))
                        return;
                    break;
                case SerializeType.String:
                case SerializeType.Value:
                case SerializeType.Nullable:
                case SerializeType.Enum:
                    // 检验可空类型
                    if (CheckNullableAttr(info, obj))
                        return;
                    break;
                case SerializeType.Other:
                    // Other is only produced for a type whose FullName is null or blank, and it
                    // fails the whole check with C4000.
                    throw new SOAException(ResponseCode.AppError.C4000, "不支持的类型");
                case SerializeType.System:
                    // 检验系统类型
                    if (CheckSystemTypeAttr(info, obj))
                        return;
                    break;
            }
        }

        /// <summary>
        /// 检验系统类型的特性
        /// </summary>
        /// <param name="info"></param>
        private static bool CheckSystemTypeAttr(PropertyInfo info, object obj) {
            // Only the first SOAField counts, and for this bucket only IsRequisite is enforced;
            // Regex and MaxLength on such a property are not read.
            var attrs = info.GetCustomAttributes(typeof(SOAField), false);
            if (attrs.Length > 0) {
                var attr = attrs[0] as SOAField;
                if (attr == null)
                    return true;
                // 验证必填项
                if (attr.IsRequisite) {
                    if (obj == null)
                        throw new SOAException(ResponseCode.ParamError.C1003, string.Format("参数错误,[{0}]不可为空!", info.Name));
                }
            }
            return false;
        }

        /// <summary>
        /// 检验可空类型的特性
        /// </summary>
        /// <param name="info"></param>
        private static bool CheckNullableAttr(PropertyInfo info, object obj) {
            var attrs = info.GetCustomAttributes(typeof(SOAField), false);
            if (attrs.Length > 0) {
                var attr = attrs[0] as SOAField;
                if (attr == null)
                    return true;
                // 验证必填项
                if (attr.IsRequisite) {
                    // A boxed plain int or enum is never null, so this fires only for null
                    // references and for a Nullable<T> without a value.
                    if (obj == null)
                        throw new SOAException(ResponseCode.ParamError.C1003, string.Format("参数错误,[{0}]不可为空!", info.Name));
                }
                // 验证正则规则
                if (!string.IsNullOrWhiteSpace(attr.Regex)) {
                    Regex reg;
                    try {
                        // The pattern is compiled on every call and before the null test, so a bad
                        // pattern fails with C4000 even when the value is null.
                        reg = new Regex(attr.Regex);
                    }
                    catch (Exception ex) {
                        throw new SOAException(ResponseCode.AppError.C4000, "正则声明错误", ex);
                    }

                    // IsMatch finds a match anywhere in the text: the pattern \d accepts "a1", so
                    // a rule meant for the whole value needs ^ and $ anchors. The value is tested
                    // through ToString, so an enum is matched by its name.
                    if (obj != null && !reg.IsMatch(obj.ToString())) {
                        throw new SOAException(ResponseCode.ParamError.C1003, string.Format("参数错误,[{0}]不满足[{1}]规则", info.Name, (string.IsNullOrWhiteSpace(attr.RegexDesc) ? "正则" : attr.RegexDesc)));
                    }
                }
                // 是否超出最大长度
                if (attr.MaxLength > 0 && obj != null && obj.ToString().Length > attr.MaxLength) {
                    throw new SOAException(ResponseCode.ParamError.C1003, string.Format("参数错误,[{0}]超出最大长度[{1}]限制!", info.Name, attr.MaxLength));
                }
            }
            return false;
        }

        /// <summary>
        /// 检验集合的特性
        /// </summary>
        /// <param name="info"></param>
        private static bool CheckListAttr(object obj, PropertyInfo info, List<object> walking) {
            // A null collection passes even when marked IsRequisite, because SOAField is not read
            // for lists.
            if (obj == null)
                return true;
            // Only the first generic argument decides: List<Order> walks each Order, List<string>
            // is skipped, and a non-generic collection such as ArrayList is never walked.
            if (info.PropertyType.IsGenericType) {
                var child = CheckType(info.PropertyType.GetGenericArguments()[0]);
                if (child != SerializeType.Custom)
                    return true;

                foreach (var item in (IEnumerable)obj) {
                    CheckEntityAttr(item, walking);
                }
            }
            return false;
        }
        #endregion

        #region 删除未序列化的字段.

        /// <summary>
        /// Changes the entity in place and makes no copy. If both passes are used, CheckEntityAttr
        /// should come first, because validation would otherwise see the nulled values.
        /// </summary>
        public static void FilterEntity(this object entity, List<object> walking = null) {
            // As in CheckEntityAttr, a back reference is not walked twice.
            if (entity == null || !UtilTools.TryEnterWalk(ref walking, entity))
                return;
            var type = entity.GetType();
            foreach (PropertyInfo info in type.GetProperties()) {
                FilterEntityByType(info, info.GetValue(entity, null), entity, walking);
            }
        }

        /// <summary>
        /// 根据类型进行过滤.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="objVal"></param>
        private static void FilterEntityByType(PropertyInfo info, object objVal, object belongsObj, List<object> walking) {
            // Unlike the check pass, Other is ignored here instead of thrown, and Type again has
            // no case.
            switch (CheckType(info.PropertyType)) {
                case SerializeType.Custom:
                    var attrs = info.GetCustomAttributes(typeof(SOAField), false);
                    if (attrs.Length > 0) {
                        var attr = attrs[0] as SOAField;
                        if (attr != null) {
                            if (attr.UnSaveLog) {
                                // A flagged entity property is set to null and not descended into.
                                // SetValue needs a setter, so reflection throws for a get-only
                                // flagged property.
                                info.SetValue(belongsObj, null, null);
                                break;
                            }
                        }
                    }
                    FilterEntity(objVal, walking);
                    break;
                case SerializeType.List:
                    // 过滤集合
                    if (FilterEntityList(objVal, info, belongsObj, walking))
                        return;
                    break;
                case SerializeType.String:
                case SerializeType.Value:
                case SerializeType.Nullable:
                case SerializeType.Enum:
                    // 过滤值类型
                    if (FilterValueType(info, belongsObj))
                        return;
                    break;
                case SerializeType.Other:
                    break;
                case SerializeType.System:
                    // 过滤系统类型
                    if (FilterSystemType(info, belongsObj))
                        return;
                    break;
            }
        }

        /// <summary>
        /// 针对系统默认对象直接删除.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="belongsObj"></param>
        /// <returns></returns>
        private static bool FilterSystemType(PropertyInfo info, object belongsObj) {
            var attrs = info.GetCustomAttributes(typeof(SOAField), false);
            if (attrs.Length > 0) {
                var attr = attrs[0] as SOAField;
                if (attr == null)
                    return true;
                // 验证是否序列化
                if (attr.UnSaveLog && !info.PropertyType.IsValueType) {
                    info.SetValue(belongsObj, null, null);
                }
            }
            return false;
        }

        /// <summary>
        /// 针对值对象直接删除
        /// </summary>
        /// <param name="info"></param>
        /// <param name="belongsObj"></param>
        /// <returns></returns>
        private static bool FilterValueType(PropertyInfo info, object belongsObj) {
            var attrs = info.GetCustomAttributes(typeof(SOAField), false);
            if (attrs.Length > 0) {
                var attr = attrs[0] as SOAField;
                if (attr == null)
                    return true;
                // 验证是否序列化
                if (attr.UnSaveLog && (info.PropertyType.IsGenericType || info.PropertyType.Name == "String")) {
                    info.SetValue(belongsObj, null, null);
                }
            }
            return false;
        }

        /// <summary>
        /// 过滤集合中未序列化的字段
        /// </summary>
        /// <param name="info"></param>
        private static bool FilterEntityList(object obj, PropertyInfo info, object belongsObj, List<object> walking) {
            if (obj == null)
                return true;
            // A flagged list is nulled as a whole and its items are not visited. An unflagged list
            // keeps its instance, and its entity items are filtered in place.
            var attrs = info.GetCustomAttributes(typeof(SOAField), false);
            if (attrs.Length > 0) {
                var attr = attrs[0] as SOAField;
                if (attr != null) {
                    if (attr.UnSaveLog) {
                        info.SetValue(belongsObj, null, null);
                        return false;
                    }
                }
            }
            if (info.PropertyType.IsGenericType) {
                var child = CheckType(info.PropertyType.GetGenericArguments()[0]);
                if (child != SerializeType.Custom)
                    return true;

                foreach (var item in (IEnumerable)obj) {
                    FilterEntity(item, walking);
                }
            }
            return false;
        }

        #endregion

        #region 类型判断

        /// <summary>
        /// 序列化的类型
        /// </summary>
        public enum SerializeType {
            /// <summary>
            /// Buckets assigned by CheckType. Both switches treat String, Value, Nullable and Enum
            /// alike, and neither handles Type.
            /// </summary>
            String,
            Value,
            Custom,
            List,
            Nullable,
            Enum,
            Type,
            Other,
            System
        }

        /// <summary>
        /// 检查类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static SerializeType CheckType(Type type) {
            // This test comes first, so enums, Nullable<T> and user structs, all value types, come
            // back as Value here.
            if (type.IsValueType)
                return SerializeType.Value;
            if (type.IsEnum)
                return SerializeType.Enum;

            var name = type.FullName;
            if (string.IsNullOrWhiteSpace(name))
                return SerializeType.Other;

            // Matching uses the lowercased full name, which for a closed generic includes the
            // names of its type arguments. The substring tests below can therefore hit an
            // argument: Dictionary<string,int> has no "list" but contains "string", so it lands in
            // String.
            name = name.ToLower();

            // A type outside System that is no collection is an entity, whatever its name contains.
            if (!name.StartsWith("system", false, System.Globalization.CultureInfo.CurrentCulture) && !typeof(IEnumerable).IsAssignableFrom(type))
                return SerializeType.Custom;

            // Order matters here. "list" is tested first, so List<string> is List, and so is an
            // IEnumerable outside System named, for example, OrderList.
            if (name.Contains("list"))
                return SerializeType.List;

            if (name.Contains("nullable"))
                return SerializeType.Nullable;

            if (name.Contains("string"))
                return SerializeType.String;

            if (name.Contains("type"))
                return SerializeType.Type;

            // Only an IEnumerable outside System whose name matched nothing above, such as
            // MyApp.Items, reaches this point; it is Custom and gets walked as an entity.
            // Everything starting with system is System.
            if (!name.StartsWith("system", false, System.Globalization.CultureInfo.CurrentCulture)) {
                return SerializeType.Custom;
            }
            if (name.StartsWith("system", false, System.Globalization.CultureInfo.CurrentCulture)) {
                return SerializeType.System;
            }

            return SerializeType.Other;
        }
        #endregion
    }
}
